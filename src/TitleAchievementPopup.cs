/*
 * Announces a new player title. It shows a background frame picked from the player level and the
 * localized title text. On close it returns to Town or, in the demo, to the full-version offer.
 */
using UnityEngine;

public class TitleAchievementPopup : BasePopup
{
	private Sprite backSprite;
	
	public override void Initialize(IDialogController ctrl)
	{
		base.Initialize(ctrl);
		
		backSprite = backgrounds[3].GetComponent<Sprite>();
	}

	public override void Show()
	{
		base.Show();
		
		// Offsets the level by 64 and clamps the result to 66..74: level 0 gives 66, level 5 gives
		// 69 and level 20 gives 74.
		int pl_level = TraderManager.Instance.CurrentPlayer.Level + 64;
		if ( pl_level < 66 ) {
			pl_level = 66;
		} else if ( pl_level > 74 ) {
			pl_level = 74;
		}
		backSprite.ChangeFrame(pl_level, true);
		
		text.Text = string.Format("{0}\n\n{1}", Localization.current["M_GotTitle"], TraderManager.Instance.PlayerLevelName);
	}
	
	
	public override void OnEscapeKeyDown()
	{
		base.OnEscapeKeyDown();
		OnDialogClose();
	}
	
	private void OnDialogClose() {
		if (Platform.IsDemo) {
			// Hides Town's first button before leaving, as Town.Activate does in the demo case.
			ge.GetDialog<Town>((int)GameDialogs.Town).buttons[0].gameObject.SetActive(false);
			ge.SetDialog((int)GameDialogs.BuyFullVersion);
		} else {
			ge.SetDialog((int)GameDialogs.Town);
		}
	}
	
	#region button callbacks
	public void Button_Close(Button source) {
		OnDialogClose();
	}
	#endregion	
}
