/// <summary>
/// Handler for cash changes, receiving the new total and the change.
/// </summary>
public delegate void CashChangedEventHandler(int cash, int delta);
