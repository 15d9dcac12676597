/// <summary>
/// Sound effect ids on an int base, None at -1 so Click is 0.
/// </summary>
public enum SFX : int {
	None = -1,
	Click,
	MapOpen,
	MapClose,
	Gold,
	Sakiewka,
	Scroll,
	Skrzyp_1,
	Skrzyp_2,
	Diament,
	Bazar,
	Karczma,
	
	Bandyci,
	Drzewo,
	Kraken,
	MokraDroga,
	Most,
	Niedzwiedz,
	Sztorm,
	Wiatr,

	Wyjazd
}
