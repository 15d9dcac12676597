using UnityEngine;

/// <summary>
/// Wrapper class for game statistics (e.g. saldo, total points)
/// </summary>
public class GameStatistics
{
    /// <summary>
	/// Saldo.
	/// </summary>
	public int Cash;

    /// <summary>
	/// Number of days.
	/// </summary>
	public int Day;

	/// <summary>
	/// Finished quests.
	/// </summary>
    public int FinishedQuests;

	/// <summary>
	/// Total quests.
	/// </summary>
    public int TotalQuests;

	/// <summary>
	/// Number of herring (maps) owned.
	/// </summary>
	public int Maps;

	/// <summary>
    /// Amount of people (men).
	/// </summary>
    public int People;

	/// <summary>
    /// Amount of carts.
	/// </summary>
    public int Carts;

    /// <summary>
    /// Amount of diamonds.
    /// </summary>
    public int AmountOfDiamonds;

	/// <summary>
	/// Total points.
	/// </summary>
	public int Points;

    /// <summary>
	/// Updates the data.
	/// </summary>
	public void Update()
    {
        Cash = TraderManager.Instance.CurrentPlayer.Cash;
        Day = TraderManager.Instance.CurrentPlayer.Day;
        FinishedQuests = TraderManager.Instance.FinishedQuests;
        TotalQuests = TraderManager.Instance.TotalQuests;
        Maps = TraderManager.Instance.CurrentPlayer.Maps;
        People = TraderManager.Instance.CurrentPlayer.People;
        Carts = TraderManager.Instance.CurrentPlayer.Carts;
        AmountOfDiamonds = TraderManager.Instance.CurrentPlayer.AmountOfDiamonds;
		Points = TraderManager.Instance.TotalPoints;
    }

	public void ReportScore()
	{
		// Sends the points from the last Update, not the live total.
		Platform.Current.ReportScore(LeaderboardID.Score, Points);
	}
}
