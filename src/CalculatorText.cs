/// <summary>
/// Three members, numbered by declaration order: Amount 0, Weight 1, Price 2.
/// </summary>
public enum CalculatorText {
    Amount,
    Weight,
    Price
}
