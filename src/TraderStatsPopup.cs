/*
 * Fills eight text fields from TraderGame.GameStats and reports the score, shows or hides itself
 * together with its OK button, and advances the slide show when OK is pressed.
 */
using UnityEngine;

/// <summary>
/// Displays quick stats for players who finished
/// the game.
/// </summary>
public class TraderStatsPopup : MonoBehaviour {
	public SpriteText[] texts;
	public Button btnOK;
	public TraderSlideShow slideShow;

	/// <summary>
	/// texts needs at least eight entries in this fixed order: cash, day, finished/total quests
	/// such as 3/10, maps, people, carts, diamonds, points. ReportScore runs on every call.
	/// </summary>
	public void Initialize(TraderSlideShow slideShow) {
		this.slideShow = slideShow;
		texts[0].Text = TraderGame.GameStats.Cash.ToString();
		texts[1].Text = TraderGame.GameStats.Day.ToString();
		texts[2].Text = string.Format("{0}/{1}", TraderGame.GameStats.FinishedQuests, TraderGame.GameStats.TotalQuests);
		texts[3].Text = TraderGame.GameStats.Maps.ToString();
		texts[4].Text = TraderGame.GameStats.People.ToString();
		texts[5].Text = TraderGame.GameStats.Carts.ToString();
		texts[6].Text = TraderGame.GameStats.AmountOfDiamonds.ToString();
		texts[7].Text = TraderGame.GameStats.Points.ToString();
		TraderGame.GameStats.ReportScore();
	}

	public void Show() {
		SetVisible(true);
	}

	public void Hide() {
		SetVisible(false);
	}

	public void SetVisible(bool visible) {
		gameObject.SetActiveRecursively(visible);
		btnOK.gameObject.SetActiveRecursively(visible);
	}

	public void Button_OK(Button source) {
		slideShow.NextScene();
	}
}
