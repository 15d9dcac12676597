/*
 * Drives the tavern screen as an IDialog run by TraderGame. Show turns the screen on, takes a
 * quest from the current place's bar and, once per place, picks a random portrait, then reports
 * visibility so the controller calls Activate, which may divert to the tavern tutorial. The button
 * handlers hide the buttons and switch to the matching popup. changeBody is set by Initialize and
 * OnPlaceChange and cleared by the next Show.
 */
using UnityEngine;

public class Tavern : MonoBehaviour, IDialog
{
	public Button[] buttons;
	protected TraderGame ctrl;
	public Quest currentQuest;
	public Sprite headSprite;
	public Sprite bodySprite;
	
	private bool changeBody = true;
	
	#region IDialog implementation
	public void Initialize (IDialogController ctrl)
	{
		this.ctrl = ctrl as TraderGame;
		gameObject.SetActive(false);
		changeBody = true;
	}
	
	public void Activate ()
	{
		// The tutorial appears only when entering from Town before TavernStart is set, for example
		// when Town showed the exchange or market tutorial instead; both flags are then set so it
		// appears once.
		bool fromTown = ( ctrl.LastDialog == (int)GameDialogs.Town );
		if (fromTown && ! TraderManager.Instance.IsTutorialFinished(Tutorials.TavernStart)) {
			HideButtons();
			TraderManager.Instance.SetTutorialFinished(Tutorials.TavernStart | Tutorials.Tavern);
			ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Tavern, Tutorials.Tavern);
			ctrl.SetDialog((int)GameDialogs.TutorialPopup);
		}

	}
	
	public void Deactivate ()
	{
		
	}
	
	public void Show ()
	{
		gameObject.SetActiveRecursively(true);
		ctrl.EnableBackround(true);
		ctrl.EnableTilebar(true);
		
		currentQuest = TraderManager.Instance.CurrentPlace.Bar.GetQuest();
		
		if ( currentQuest == null ) {
			// Hides buttons[4] when the bar has no quest; otherwise that button is enabled.
			buttons[4].gameObject.SetActive(false);
		} else {
			buttons[4].SetEnable(true);
		}
		
		if ( changeBody ) {
			changeBody = false;
			// Random.Range with int arguments excludes the maximum, so heads run from head_1 to
			// head_11 and bodies from body_1 to body_5.
			headSprite.ChangeFrame2(string.Format("head_{0}", Random.Range(1, 12)), true);
			bodySprite.ChangeFrame2(string.Format("body_{0}", Random.Range(1, 6)), true);
		}
		
		ctrl.OnDialogBecameVisible(this);
	}
	
	public void OnPlaceChange(){
		changeBody = true;
	}
	
	public void Hide ()
	{
		gameObject.SetActiveRecursively(false);
		ctrl.OnDialogBecameInvisible(this);
	}
	
	public bool IsPopup ()
	{
		return false;
	}
	
	public void OnLeave ()
	{
		currentQuest = null;
	}
	
	public void OnEscapeKeyDown ()
	{
		ctrl.SetDialog((int)GameDialogs.Town);
	}
	
	#endregion
	
	public void HideButtons() {
		// Assumes buttons holds at least five entries.
		for (int i = 0; i < 5; ++i)
			buttons[i].gameObject.SetActive(false);
	}
	
	public void Button_Back(Button source) {
		ctrl.SetDialog((int)GameDialogs.Town);
	}
	
	public void Button_BuyBeer(Button source) {
		HideButtons();
		ctrl.SetDialog((int)GameDialogs.BuyBeerPopup);
	}
	
	public void Button_FireMan(Button source) {
		HideButtons();
		ctrl.SetDialog((int)GameDialogs.FireManPopup);
	}
	
	public void Button_Quest(Button source) {
		HideButtons();
		// The quest popup gets the quest taken in Show and Tavern as the dialog to return to.
		ctrl.GetDialog<QuestPopup>((int)GameDialogs.QuestPopup).SetCaller(currentQuest, GameDialogs.Tavern);
		ctrl.SetDialog((int)GameDialogs.QuestPopup);
	}
	
	public void Button_HireMan(Button source) {
		HideButtons();
		ctrl.SetDialog((int)GameDialogs.HireManPopup);
	}
}
