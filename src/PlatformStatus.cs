/// <summary>
/// Platform state: not yet initialized, initialized, or not available.
/// </summary>
public enum PlatformStatus
{
    NotInitialized,
    Initalized,
    NotAvailable
}
