/// <summary>
/// Main menu dialogs, with None at -1 so MainButtons is 0.
/// </summary>
public enum MenuDialog
{
    None = -1,
    MainButtons,
    CreditsPopup,
    LoadGamePopup,
    LanguageSelect,
    NewGamePopup,
    HelpPopup
}
