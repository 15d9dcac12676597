/// <summary>
/// Names sixteen achievements, with Last taking the value 16 after them, and two bit flags,
/// Finished and Shown, that can be combined.
/// </summary>
public enum AchievementID {
	Pious,
	SeaDog,
	JewelEye,
	ABraveHeart,
	Traveller,
	Explorer,
	AnHonestMan,
	HelperOfHumanity,
	PlayFor5ConsecutiveDays,
	ExtraPersistence,
	ASmallArmy,
	BigGun,
	TradeCouncil,
	ToTheTown,
	EnlightenedMind,
	QuickTrade,
	Last
}

public enum AchFlags {
	None = 0,
	Finished = (1 << 0),
	Shown = (1 << 1),
}
