/// <summary>
/// The language id kept in Platform.LanguageID; GB is 0, the default. Each language but RU has a
/// strings file named after its member.
/// </summary>
public enum GameLang
{
    GB,
    RU,
    ES,
    FR,
    DE,
    PL
}
