using UnityEngine;
using System.Collections;

/// <summary>
/// Language chooser. It also carries a three-finger tap gesture on cartCollider that toggles
/// Game.AllowConsoleToggle.
/// </summary>
public class LangSelectPopup : MonoBehaviour, IDialog
{
	/// <summary>
	/// Insert in the editor all Buttons used in the
	/// <c>this.gameObject.GetComponentsInChildren&lt;Button&gt;()</c>
	/// sorting.
	/// </summary>
	public Button[] Buttons;
	public GameObject[] backgrounds;
	
	/// <summary>
	/// Insert in the editor the clamping edges used by the scroller component.
	/// </summary>
	/// <remarks>
	/// The smaller one must be in index zero. The bigger one in index one.
	/// </remarks>
	public GameObject[] clampEdges;
	public SpriteText text;
	public ButtonBase cartCollider; 

	protected IDialogController ctrl;

	private int cartCount;

	#region IDialog implementation

	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl;
		gameObject.SetActive(false);
		
		// The gesture collider is active only while this popup is visible.
		cartCollider.gameObject.SetActive(false);
	}

	public void Activate()
	{
	}

	public void Deactivate()
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
		ctrl.OnDialogBecameVisible(this);

		ResetCartCount();
		cartCollider.gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		ctrl.OnDialogBecameInvisible(this);
		cartCollider.gameObject.SetActive(false);
	}


	public void OnLeave()
	{
	}


	public void OnPlaceChange()
	{
	}

	#endregion

	public void Update() {
	}

	#region IDialog Members

	public bool IsPopup() {
		return false;
	}
	
	public void OnEscapeKeyDown() {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	#endregion

	public void Button_Close(Button source) {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	public void Button_LangGB(Button source) {
		SetLanguage((int)GameLang.GB);
	}
	
	public void Button_LangDE(Button source) {
		SetLanguage((int)GameLang.DE);
	}
	
	public void Button_LangES(Button source) {
		SetLanguage((int)GameLang.ES);
	}
	
	public void Button_LangFR(Button source) {
		SetLanguage((int)GameLang.FR);
	}
	
	public void Button_LangPL(Button source) {
		SetLanguage((int)GameLang.PL);
	}

	public void SetLanguage(int langId) {
		// Picking the current language just closes the popup without calling ChangeLanguage.
		if (langId == Platform.LanguageID) {
			ctrl.SetDialog((int)MenuDialog.MainButtons);
			return;
		}
		
		Game.localization.ChangeLanguage(langId);
		// The menu is loaded again, so every dialog sets its texts in the new language.
		Game.ChangeScene(MenuScene.SCENE_MAINMENU);
	}
	
	public void ResetCartCount()
	{
		cartCount = 0;
		// Stopping by name reaches the coroutine because it is always started by its string name.
		StopCoroutine("WaitWithCart");
	}

	IEnumerator WaitWithCart()
	{
		yield return new WaitForSeconds(1.0f);
		cartCount = 0;
	}
	
	/// <summary>
	/// Three taps, each with exactly three fingers down, within one second of the first tap toggle
	/// the console flag. Only the first tap starts the timer, and the timer clears the count when
	/// it expires.
	/// </summary>
	public void Button_LangSelectInput(ButtonBase source)
	{
		if (Input.touchCount == 3)
		{
			if (cartCount == 0)
			{
				StopCoroutine("WaitWithCart");
				StartCoroutine("WaitWithCart");
			}

			cartCount++;

			if (cartCount >= 3)
			{
				Game.AllowConsoleToggle = !Game.AllowConsoleToggle;
				ResetCartCount();
			}
		}
	}
	
}
