/// <summary>
/// An exchange building; all its behavior, including quest picking, comes from Building.
/// </summary>
public class Exchange : Building
{ 
}
