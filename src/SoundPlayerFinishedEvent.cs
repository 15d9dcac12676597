/// <summary>
/// Handler raised when a SoundPlayer finishes, receiving that player.
/// </summary>
public delegate void SoundPlayerFinishedEventHandler(SoundPlayer source);
