/// <summary>
/// Switches for the log lines of each part; all off.
/// </summary>
public static class Debugger
{
    public static bool Exception = false;
    public static bool Platform = false;
    public static bool Sound = false;
}
