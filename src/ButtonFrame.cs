/// <summary>
/// Frames of the language button's sprite: the plain icon first, then one flag per language.
/// </summary>
public enum ButtonFrame
{
    Lang_GB,
    Flag_GB,
    Flag_ES,
    Flag_FR,
    Flag_DE,
    Flag_PL
}
