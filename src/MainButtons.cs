using UnityEngine;

public class MainButtons : MonoBehaviour, IDialog {
	public Button[] Buttons;
	public GameObject[] objs;
	public Sprite soundIcon;

	public GameObject[] platformButtons;

	public Button buyNowButton;

	protected TraderMenu ctrl;

	#region IDialog implementation

	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl as TraderMenu;
		gameObject.SetActive(false);

		for (int i = 0; i < objs.Length; i++) {
			objs[i].SetActive(false);
		}

		soundIcon.ChangeFrame(Platform.IsFlagEnabled(PlayerPrefsFlags.AudioEnabled)?(int)MobileButtonFrame.Sound_On:(int)MobileButtonFrame.Sound_Off, true);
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

		SetupDemo(Platform.IsDemo);

		for (int i = 0; i < objs.Length; i++) {
			objs[i].SetActive(true);
		}

		platformButtons[0].SetActive(Platform.Current.HardwarePlatform == GamePlatform.Android);
		platformButtons[1].SetActive(Platform.Current.HardwarePlatform == GamePlatform.AndroidAmazon);
		platformButtons[2].SetActive(Platform.Current.HardwarePlatform == GamePlatform.Windows8Universal && Platform.IsDemo);
		platformButtons[3].SetActive(Platform.Current.IsPlatform(GamePlatform.Standalone));

		// Set LanguageID
		int flagFrame = (int)ButtonFrame.Lang_GB;
		switch(Platform.LanguageID) {
		case (int)GameLang.GB:
			flagFrame = (int)ButtonFrame.Flag_GB;
			break;
		case (int)GameLang.RU:
			flagFrame = (int)ButtonFrame.Flag_GB;
			break;
		case (int)GameLang.ES:
			flagFrame = (int)ButtonFrame.Flag_ES;
			break;
		case (int)GameLang.FR:
			flagFrame = (int)ButtonFrame.Flag_FR;
			break;
		case (int)GameLang.DE:
			flagFrame = (int)ButtonFrame.Flag_DE;
			break;
		case (int)GameLang.PL:
			flagFrame = (int)ButtonFrame.Flag_PL;
			break;
		}
		Sprite sprLang = Buttons[5].bkg.GetComponent<Sprite>();
		sprLang.ChangeFrame2(flagFrame);

		if (!Platform.HasSaveGame(0))
		{
			Buttons[1].SetEnable(false);
		}

		ctrl.OnDialogBecameVisible(this);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		buyNowButton.gameObject.SetActive(false);

		for (int i = 0; i < platformButtons.Length; i++) {
			platformButtons[i].SetActive(false);
		}

		ctrl.OnDialogBecameInvisible(this);
	}


	public bool IsPopup() {
		return false;
	}


	public void OnLeave()
	{
	}


	public void OnPlaceChange()
	{
	}

	public void OnEscapeKeyDown() {
		Application.Quit();
	}
	#endregion

	public void SetupDemo(bool isDemo)
	{
		if (isDemo) {
			buyNowButton.gameObject.SetActive(true);
		}
		else {
			buyNowButton.gameObject.SetActive(false);
		}
	}



	public void Button_NewGame(Button source) {
		if (Platform.HasSaveGame(0))
		{
			ctrl.SetDialog((int)MenuDialog.NewGamePopup);
		}
		else
		{
			ctrl.StartGame();
		}
	}

	public void Button_Credits(Button source) {
		ctrl.SetDialog((int)MenuDialog.CreditsPopup);
	}

	public void Button_Load(Button source) {
		ctrl.SetDialog((int)MenuDialog.LoadGamePopup);
	}

	public void Button_Continue(Button source) {
		ctrl.LoadGame(0);
	}
	
	public void Button_Language(Button source) {
		if (ctrl.CurrentDialog == (int)MenuDialog.LanguageSelect)
			ctrl.SetDialog((int)MenuDialog.MainButtons);
		else
			ctrl.SetDialog((int)MenuDialog.LanguageSelect);
	}

	public void Button_Sound(Button source) {
		Sprite spr = source.bkg.GetComponent<Sprite>();
		
		if (spr.frameIdx == (int)MobileButtonFrame.Sound_Off)
		{
			spr.ChangeFrame((int)MobileButtonFrame.Sound_On, true);
			Platform.EnableFlag(PlayerPrefsFlags.AudioEnabled, true);
			BelvilorSoundSystem.Instance.SetAudioEnabled(true);
		}
		else
		{
			spr.ChangeFrame((int)MobileButtonFrame.Sound_Off, true);
			Platform.EnableFlag(PlayerPrefsFlags.AudioEnabled, false);
			BelvilorSoundSystem.Instance.SetAudioEnabled(false);
		}
	}

	public void Button_Help(Button source) {
		for (int i = 0; i < objs.Length; i++) {
			objs[i].SetActive(false);
		}
		
		ctrl.SetDialog((int)MenuDialog.HelpPopup);
	}

	public void Button_BuyNow(Button source) {
	}

	public void Button_Exit(Button source) {
# if UNITY_EDITOR
		return;
#endif
		Application.Quit();
	}
	
	public void OnPurchaseFinished(bool state){
		SetupDemo(state);
	}
}
