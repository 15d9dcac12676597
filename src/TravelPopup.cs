/*
 * Runs the travel confirmation shown from the map. EndShow reads the target from Map and shows the
 * place's name and description. Button_Travel either asks for confirmation with the cost or, when
 * travel is not possible, shows TravelTo's message. Button_Travel_Yes travels, saves and shows the
 * event text with a picture and sound. travelCloseOnly is reset by Show and set after a journey;
 * it tells Deactivate to stop the sound and to hide and refresh the map when the popup is left.
 */
using UnityEngine;





public class TravelPopup : BasePopup
{
	public SpriteText[] texts;
	public Sprite eventPic;
	/// <summary>
	/// parts[0], parts[1] and parts[2] are the panels toggled below; EndShow hides the last two.
	/// </summary>
	public GameObject[] parts;
	
	protected TraderGame traderCtrl;
	
	protected int targetTownId;
	protected bool travelSuccessful;
	protected bool travelCloseOnly;
	protected SFX travelSFX;
	
	#region IDialog implementation
	public override void Initialize (IDialogController ctrl)
	{
		base.Initialize(ctrl);
		this.traderCtrl = ctrl as TraderGame;
	}
	
	public override void Deactivate ()
	{
		base.Deactivate();
		
		// Runs only after a journey, so cancelling with Close or No leaves the map visible for the
		// return.
		if (travelCloseOnly) {
			BelvilorSoundSystem.Instance.StopSfx(travelSFX);
			(ge as TraderGame).RequestGUIUpdate();
			ge.HideDialog((int)GameDialogs.Map);
			ge.GetDialog<Map>((int)GameDialogs.Map).UpdateGUI();
		}
	}
	
	public override void Show ()
	{
		base.Show();
		travelCloseOnly = false;
	}
	
	public override void EndShow() {
		base.EndShow();
		
		this.targetTownId = ge.GetDialog<Map>((int)GameDialogs.Map).TargetTownId;
		
		parts[1].SetActiveRecursively(false);
		parts[2].SetActiveRecursively(false);
		
		texts[0].Text = TraderManager.Instance.GetPlaceById(targetTownId).Name;
		texts[1].Text = TraderManager.Instance.GetPlaceById(targetTownId).Description;
	}
	#endregion
	
	public override void OnEscapeKeyDown() {
		base.OnEscapeKeyDown();
		Button_Close(null);
	}
	
	public void Button_Travel(Button source) {
		if ( TraderManager.Instance.CanTravelTo(targetTownId) ) {
			// When travel is possible this shows the cost and the confirmation panel; the journey
			// itself starts in Button_Travel_Yes.
			texts[2].Text = TraderManager.Instance.GetTravelCostString(targetTownId);
			parts[0].SetActiveRecursively(false);
			parts[1].SetActiveRecursively(true);
			travelSuccessful = true;
		} else {
			parts[0].SetActiveRecursively(false);
			parts[1].SetActiveRecursively(false);
			parts[2].SetActiveRecursively(true);
			// When travel is not possible, TravelTo is still called and its message is shown
			// without a picture.
			texts[3].Text = TraderManager.Instance.TravelTo(targetTownId).text;
			eventPic.gameObject.SetActive(false);
			travelSuccessful = false;
		}
	}
	
	public void Button_Travel_Yes(Button source) {
		
		this.travelSFX = SFX.None;
		
		TravelEvent te = TraderManager.Instance.TravelTo(this.targetTownId);

		parts[1].SetActiveRecursively(false);
		parts[2].SetActiveRecursively(true);
		
		texts[3].Text = te.text;
			
		// Saves after any result other than NotEnoughCash, unless the journey ended the game; on
		// NotEnoughCash only a sound plays.
		if ( te.msgType != TravelMessage.NotEnoughCash ) {
			// save current state
			if ( ! TraderManager.Instance.IsGameOver && !TraderManager.Instance.HaveWon ) {
				traderCtrl.SaveGame();
			}
		} else {
			BelvilorSoundSystem.Instance.PlaySfx(SFX.Sakiewka, false);
		}
		
		// change picture
		switch ( te.msgType ) {
		case TravelMessage.ArmyEvent:
			eventPic.ChangeFrame(0, true);
			break;
		case TravelMessage.WetRoadEvent:
			eventPic.ChangeFrame(6, true);
			break;
		case TravelMessage.BanditsEvent:
			this.travelSFX = SFX.Bandyci;
			eventPic.ChangeFrame(1, true);
			break;
		case TravelMessage.BearEvent:
			this.travelSFX = SFX.Niedzwiedz;
			eventPic.ChangeFrame(2, true);
			break;
		case TravelMessage.BridgeEvent:
			this.travelSFX = SFX.Most;
			eventPic.ChangeFrame(3, true);
			break;
		case TravelMessage.DiseaseEvent:
			this.travelSFX = SFX.Wiatr;
			eventPic.ChangeFrame(4, true);
			break;
		case TravelMessage.KrakenEvent:
			this.travelSFX = SFX.Kraken;
			eventPic.ChangeFrame(5, true);
			break;
		case TravelMessage.OK:
			{
				switch ( te.evtType ) {
				case EventType.LandEvent:
					this.travelSFX = SFX.Wyjazd;
					eventPic.ChangeFrame(Game.RandomRange(9, 14), true);
					break;
				case EventType.SeaEvent:
					eventPic.ChangeFrame(Game.RandomRange(14, 16), true);
					break;
				default:
					break;
				}
			}
			break;
		case TravelMessage.SandBankEvent:
			this.travelSFX = SFX.Wiatr;
			eventPic.ChangeFrame(7, true);		
			break;
		case TravelMessage.StormEvent:
			this.travelSFX = SFX.Sztorm;
			eventPic.ChangeFrame(8, true);
			break;
		case TravelMessage.TreeEvent:
			this.travelSFX = SFX.Drzewo;
			eventPic.ChangeFrame(16, true);
			break;
		case TravelMessage.WheelEvent:
			eventPic.ChangeFrame( 17, true);
			break;
		case TravelMessage.NotEnoughCash:
			break;
		default:
			break;
		}
		BelvilorSoundSystem.Instance.PlaySfx(this.travelSFX, false);
		// Records that a journey happened so Deactivate tidies up the map and the sound.
		travelCloseOnly = true;
	}
	
	public void Button_Travel_Ok(Button source) {
		BelvilorSoundSystem.Instance.StopSfx(this.travelSFX);
		(ge as TraderGame).RequestGUIUpdate();
		// Map is hidden directly because Town, not Map, is shown next.
		ge.HideDialog((int)GameDialogs.Map);
		ge.SetDialog((int)GameDialogs.Town);
	}
	
	public void Button_Travel_No(Button source) {
		// Returns to the map without the smooth transition that Town's map button requests.
		traderCtrl.GetDialog<Map>(GameDialogs.Map).nextShowSmooth = false;
		traderCtrl.SetDialog((int)GameDialogs.Map);
	}
	
	public void Button_Close(Button source) {
		traderCtrl.GetDialog<Map>(GameDialogs.Map).nextShowSmooth = false;
		traderCtrl.SetDialog((int)GameDialogs.Map);
	}
}
