/*
 * Runs the main place screen. Show hides the previous place scene and deactivates everything. It
 * then refreshes the GUI and turns on the buttons and the scene for the current place's type,
 * which is looked up by prefab name for cities, villages and ports, and reports visibility so
 * TraderGame calls Activate. Activate is a chain of checks that can redirect at once to the lose
 * or win slideshow, the title popup, the demo purchase screen or one tutorial. The button handlers
 * play sounds, mark tutorials finished and open the sub-screens. placeIndex and placeType persist
 * between Shows so that the old scene can be hidden.
 */
using UnityEngine;

public class Town : MonoBehaviour, IDialog
{
	public LevelOptions[] towns;
	public LevelOptions[] villages;
	public LevelOptions[] ports;
	public GameObject[] ruins;
	public GameObject[] mines;
	public GameObject skyQuad;
	public Button[] buttons;

	private TraderGame ctrl;
	private int placeIndex = -1;
	private int prevPlaceIndex = -1;
	private PlaceType placeType;
	
	#region IDialog implementation
	public void Initialize(IDialogController ctrl) {
		this.ctrl = ctrl as TraderGame;
		gameObject.SetActiveRecursively(false);
	}
	
	public void Activate() {
		if (TraderManager.Instance.IsGameOver) {
			Game.Slideshow("lose");
			return;
		}
		
		if (TraderManager.Instance.HaveWon) {
			Game.Slideshow("win");
			return;
		}
		
		// The checks below are skipped when returning from the quest log, save, tutorial or title
		// popups, so closing one of those brings back the plain town screen.
		bool cond = ( ctrl.LastDialog != (int)GameDialogs.QuestLogPopup && ctrl.LastDialog != (int)GameDialogs.SaveGamePopup &&
					  ctrl.LastDialog != (int)GameDialogs.TutorialPopup &&
					  ctrl.LastDialog != (int)GameDialogs.TitleAchievementPopup );
		
		if (cond) {
			if (TraderManager.Instance.HasPlayerLevelChanged()) {
				// HideButtons relies on the placeIndex set by the preceding Show.
				HideButtons();
				ctrl.SetDialog((int)GameDialogs.TitleAchievementPopup);
				return;
			}
			
			if (Platform.IsDemo && TraderManager.Instance.CurrentPlayer.Level > 0) {
				HideButtons();
				buttons[0].gameObject.SetActive(false);
				ctrl.SetDialog((int)GameDialogs.BuyFullVersion);
				return;
			}
			
			// Only the first matching tutorial is shown per activation, in the order exchange,
			// market, bar, map. Each branch sets its Start flag; the Cantor, Market and Tavern
			// handlers below then mark the tutorial itself finished once the player enters.
			if (! TraderManager.Instance.IsTutorialFinished(Tutorials.Cantor) && TraderManager.Instance.CurrentPlace.HasExchange) {
				buttons[0].gameObject.SetActive(false);
				TraderManager.Instance.SetTutorialFinished(Tutorials.CantorStart);
				ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Town, Tutorials.Cantor);
				ctrl.SetDialog((int)GameDialogs.TutorialPopup);
				return;
			} else if (! TraderManager.Instance.IsTutorialFinished(Tutorials.Market) && TraderManager.Instance.CurrentPlace.HasMarket) {
				buttons[0].gameObject.SetActive(false);
				TraderManager.Instance.SetTutorialFinished(Tutorials.MarketStart);
				ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Town, Tutorials.Market);
				ctrl.SetDialog((int)GameDialogs.TutorialPopup);
				return;
			} else if (! TraderManager.Instance.IsTutorialFinished(Tutorials.Tavern) && TraderManager.Instance.CurrentPlace.HasBar) {
				// Unlike the other branches, this one leaves buttons[0] visible.
				TraderManager.Instance.SetTutorialFinished(Tutorials.TavernStart);			
				ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Town, Tutorials.Tavern);
				ctrl.SetDialog((int)GameDialogs.TutorialPopup);			
				return;
			} else if (! TraderManager.Instance.IsTutorialFinished(Tutorials.Map)) {
				buttons[0].gameObject.SetActive(false);
				TraderManager.Instance.SetTutorialFinished(Tutorials.MapStart);
				ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Town, Tutorials.MapTown);
				ctrl.SetDialog((int)GameDialogs.TutorialPopup);
				return;
			}
		}
	}
	
	public void Deactivate() {
		
	}
	
	public void Show() {
		BelvilorSoundSystem.Instance.StopSfx(SFX.Bazar);
		BelvilorSoundSystem.Instance.StopSfx(SFX.Karczma);
		
		// Uses the index and type from the previous Show to hide the old scene; the bounds check
		// covers the initial -1 and mine or ruins places.
		switch (placeType) {
		case PlaceType.City:
			if (placeIndex > -1 && placeIndex < towns.Length)
				towns[placeIndex].OnHide();
			break;
		case PlaceType.Village:
			if (placeIndex > -1 && placeIndex < villages.Length)
				villages[placeIndex].OnHide();
			break;
		case PlaceType.Port:
			if (placeIndex > -1 && placeIndex < ports.Length)
				ports[placeIndex].OnHide();
			break;
		}

		// Deactivating the whole hierarchy first hides any mine or ruins scene and all buttons
		// from the last visit. Only the root is reactivated, and the lines below re-enable what
		// this place needs.
		gameObject.SetActiveRecursively(false);
		gameObject.SetActive(true);
		
		ctrl.UpdateGUI();
		
		ObjectManager.Instance.ButtonsCamera.backgroundColor = Color.black;
		buttons[0].gameObject.SetActiveRecursively(true);
		// buttons[1] is shown only at mines or ruins.
		buttons[1].gameObject.SetActiveRecursively(TraderManager.Instance.CurrentPlace.isMineOrRuins);
		buttons[2].gameObject.SetActiveRecursively(true);
		buttons[3].gameObject.SetActiveRecursively(true);
		// The previous index is kept so each scene's Show receives true when the same index is
		// shown again.
		prevPlaceIndex = this.placeIndex;
		// Mines and ruins give -1 here; the switch never indexes with it and always uses the first
		// mines or ruins object.
		placeIndex = this.PlaceIndex;
		placeType = TraderManager.Instance.CurrentPlace.Type;
		switch (TraderManager.Instance.CurrentPlace.Type) {
		case PlaceType.City:
			towns[placeIndex].Show(placeIndex == prevPlaceIndex);
			skyQuad.SetActive(true);
			break;
		case PlaceType.Village:
			villages[placeIndex].Show(placeIndex == prevPlaceIndex);
			skyQuad.SetActive(true);
			break;
		case PlaceType.Port:
			ports[placeIndex].Show(placeIndex == prevPlaceIndex);
			skyQuad.SetActive(true);
			break;
		case PlaceType.Mine:
			mines[0].SetActiveRecursively(true);
			skyQuad.SetActive(false);
			break;
		case PlaceType.Ruins:
			ruins[0].SetActiveRecursively(true);
			skyQuad.SetActive(false);
			break;
		}
		ctrl.EnableBackround(false);
		ctrl.EnableTilebar(true);
		
		ctrl.OnDialogBecameVisible(this);
	}
	
	protected int PlaceIndex {
		get {
			return this.FindPlaceIndex(TraderManager.Instance.CurrentPlace);
		}
	}
	
	/// <summary>
	/// Cities and villages are matched by prefab name against their own arrays; every other
	/// non-mine, non-ruins type is looked up among the ports.
	/// </summary>
	protected int FindPlaceIndex(Place place) {
		if (place.isMineOrRuins) return -1;
		if (place.Type == PlaceType.City) {
			return this.FindPlaceIndexByName(towns, place.prefabName);
		} else if (place.Type == PlaceType.Village) {
			return this.FindPlaceIndexByName(villages, place.prefabName);
		} else {
			// port
			return this.FindPlaceIndexByName(ports, place.prefabName);
		}
	}
	
	/// <summary>
	/// Returns the first entry whose GameObject name equals prefabName. When nothing matches it
	/// falls back to 0, so an unknown name shows the first scene of that array.
	/// </summary>
	protected int FindPlaceIndexByName(LevelOptions[] opts, string prefabName) {
		for (int i = 0; i < opts.Length; ++i) {
			if (opts[i].gameObject.name.Equals(prefabName)) {
				return i;
			}
		}
		return 0;
	}
	
	public void Hide() {
		gameObject.SetActiveRecursively(false);
		ctrl.OnDialogBecameInvisible(this);
	}
	
	public bool IsPopup() {
		return false;
	}
	
	public void OnLeave() {
		
	}
	
	public void OnPlaceChange() {
	}
	
	public void OnEscapeKeyDown() {
		
	}
	#endregion
	
	#region button callbacks
	public void Button_Map(Button source) {
		BelvilorSoundSystem.Instance.PlaySfx(SFX.MapOpen, false);
		// When the current dialog is not Town, for example a popup shown over it, Town's object is
		// switched off here, because only the current dialog's Hide runs in this switch.
		if (ctrl.CurrentDialog != (int)GameDialogs.Town) {
			ctrl.GetDialog<Town>((int)GameDialogs.Town).gameObject.SetActive(false);
		}
		// Requests a smooth map transition; TravelPopup clears the flag when it goes back to the
		// map.
		ctrl.GetDialog<Map>(GameDialogs.Map).nextShowSmooth = true;
		ctrl.SetDialog((int)GameDialogs.Map);
	}

	public void Button_Search(Button source) {
		ctrl.SetDialog((int)GameDialogs.SearchMineRuins);
	}

	public void Button_Options(Button source) {
		ctrl.SetDialog((int)GameDialogs.SaveGamePopup);
	}

	public void Button_QuestLog(Button source) {
		ctrl.SetDialog((int)GameDialogs.QuestLogPopup);
	}
	
	public void Button_Cantor(Button source) {
		// A tutorial completes only after Activate has set its Start flag, so entering before the
		// tutorial popup was shown leaves it pending. The market and tavern handlers follow the
		// same rule.
		if ( TraderManager.Instance.IsTutorialFinished(Tutorials.CantorStart) ) {
			TraderManager.Instance.SetTutorialFinished(Tutorials.Cantor);
		}
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Skrzyp_1, false);
		TraderManager.Instance.CurrentPlace.Exchange.OnEnter();
		ctrl.SetDialog((int)GameDialogs.Cantor);
	}
	
	public void Button_Market(Button source) {
		if ( TraderManager.Instance.IsTutorialFinished(Tutorials.MarketStart) ) {
			TraderManager.Instance.SetTutorialFinished(Tutorials.Market);
		}
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Skrzyp_2, false);
		// The Bazar sound started here is stopped by the next Town.Show.
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Bazar, true);
		TraderManager.Instance.CurrentPlace.Market.OnEnter();
		ctrl.SetDialog((int)GameDialogs.Market);
	}

	public void Button_Tavern(Button source) {
		if ( TraderManager.Instance.IsTutorialFinished(Tutorials.TavernStart) ) {
			TraderManager.Instance.SetTutorialFinished(Tutorials.Tavern);
		}
		
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Skrzyp_1, false);
		// The Karczma sound started here is stopped by the next Town.Show.
		BelvilorSoundSystem.Instance.PlaySfx(SFX.Karczma, true);
		TraderManager.Instance.CurrentPlace.Bar.OnEnter();
		ctrl.SetDialog((int)GameDialogs.Tavern);
	}
	#endregion
	
	/// <summary>
	/// Hides buttons 1 to 3 and the current scene's buttons; buttons[0] is left as it is. It uses
	/// placeIndex from the last Show, so it must run after Show has set it. At mines and ruins the
	/// scene arrays are not touched.
	/// </summary>
	public void HideButtons() {
		buttons[1].gameObject.SetActive(false);
		buttons[2].gameObject.SetActive(false);
		buttons[3].gameObject.SetActive(false);
		
		switch (TraderManager.Instance.CurrentPlace.Type) {
		case PlaceType.City:
			towns[placeIndex].DisableButtons();
			break;
		case PlaceType.Village:
			villages[placeIndex].DisableButtons();
			break;
		case PlaceType.Port:
			ports[placeIndex].DisableButtons();
			break;
		}
	}
}
