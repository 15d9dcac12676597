/// <summary>
/// Callback shape that takes a single untyped parameter.
/// </summary>
public delegate void InvokeDelegate( object param );
