/// <summary>
/// Calculator mode, Sell being 0 and Buy being 1.
/// </summary>
public enum CalculatorMode {
    Sell,
    Buy
}
