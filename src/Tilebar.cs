/*
 * Fills the top bar with the day, place name and cash. Each frame it may also show one finished
 * achievement through an animated icon, waiting until the previous animation stops.
 */
using UnityEngine;

public class Tilebar : MonoBehaviour
{
	public SpriteText[] texts;
	public Sprite achievementIcon;
	
	void Awake() {
		// The achievement banner starts hidden; Update turns it on.
		achievementIcon.transform.parent.gameObject.SetActive(false);
	}
	
	public void Setup(int day, string townName, int money) {
		texts[(int)TilebarSprite.Date].Text = string.Format(Localization.current["M_Day:X"], day);
		texts[(int)TilebarSprite.Name].Text = townName;
		UpdateCash(money);
	}
	
	public void UpdateCash(int cash) {
		texts[(int)TilebarSprite.Cash].Text = cash.ToString();
	}
	
	public void UpdateGUI() {
		Setup(TraderManager.Instance.CurrentPlayer.Day, TraderManager.Instance.CurrentPlace.Name,
			  TraderManager.Instance.CurrentPlayer.Cash);
	}
	
	public void OnLeave() {
		
	}
	
	public void Update()
	{
		// Returning while the parent animation plays defers any further achievement until the
		// current one has finished.
		if ( !this.gameObject.activeInHierarchy || achievementIcon.transform.parent.animation.isPlaying ) {
			return;
		}
		
		if ( !Platform.hasAchievement ) {
			return;
		}
		
		int achIndex = Platform.GetFinishedAchievementID();
		
		// IDs are zero-based while frame names start at one, so ID 0 uses achi_1.
		achievementIcon.ChangeFrame(string.Format("achi_{0}", achIndex + 1), true);
		texts[3].Text = TraderGlobals.Instance.achievments[achIndex];
		achievementIcon.transform.parent.gameObject.SetActive(true);
		achievementIcon.transform.parent.gameObject.animation.Play();
		
		Platform.SetAchShown(achIndex);
	}
}
