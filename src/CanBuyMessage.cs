/// <summary>
/// Reason a purchase can or cannot happen, ending with OK.
/// </summary>
public enum CanBuyMessage
{
    NoMoney,
    NotEnoughSpace,
    NotAvailable,
    OK
}
