/// <summary>
/// Handler signature for a button click, receiving the clicked ButtonBase.
/// </summary>
public delegate void ButtonClickedEventHandler(ButtonBase source);
