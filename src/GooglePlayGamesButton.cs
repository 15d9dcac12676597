/*
 * Shows or hides a panel of platform-service buttons and shades a material's gray value according
 * to sign-in state. Awake starts the "ShowButtons" clip at time 0 with negative speed so the panel
 * begins hidden, and wires each collider's Input event to ButtonInput with its array index as ID.
 * Toggle, Show and Hide steer the panel only through the sign of the clip's speed, which
 * LateUpdate reads to hold the end pose once the clip stops. Update fades gray to 0 when signed in
 * and to 1 when signed out, and pulses it while sign-in is in progress.
 */
using UnityEngine;

public class GooglePlayGamesButton : MonoBehaviour {

	public enum ButtonID {
		GPGShowHide,
		GPGLeaderBoards,
		GPGAchivements,
		GPGStatus
	}

	/// <summary>
	/// Static, so only the first Awake in a run tries the automatic sign-in, even if the menu is
	/// built again.
	/// </summary>
	public static bool _firstRun = true;

	public Animation anim;
	public BroadcastCollider[] buttons;
	public Material mat;
	protected AnimationState state;
	private bool wasPlaying = false;

	private int grayPropertyID = -1;
	private float targetGray = 1f;
	private float dir = 1f;
	
	// Use this for initialization
	void Awake () {
		state = anim["ShowButtons"];
		state.time = 0f;
		// Negative speed is the hidden direction; Toggle reads this sign to pick Show or Hide
		// next.
		state.speed = -1;
		anim.Sample();
		anim.Play();

		grayPropertyID = Shader.PropertyToID("_gray");

		for (int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].Input += ButtonInput;
			// The ID is the array index, so inspector order must match ButtonID order.
			buttons[i].ID = i;
		}

		if (_firstRun)
		{
			_firstRun = false;
			if (Platform.AutoLogin)
			{
				Platform.Current.Authenticate(onAuthComplete);
			}
		}
	}

	void onAuthComplete(bool success) {
		// Only a successful sign-in sets AutoLogin; a failure leaves it unchanged.
		if (success)
			Platform.AutoLogin = true;
	}

	void ButtonInput(InputPhase inputPhase, BroadcastCollider bCollider)
	{
		if (inputPhase == InputPhase.InputEnded)
		{
			switch ((ButtonID)bCollider.ID)
			{
				case ButtonID.GPGShowHide:
				ClickToggle();
				break;
				
				case ButtonID.GPGLeaderBoards:
				ShowLeaderboards();
				break;
				
				case ButtonID.GPGAchivements:
				ShowAchievements();
				break;
				
				case ButtonID.GPGStatus:
				Authenticate();
				break;
			}
		}
	}
	
	void ClickToggle()
	{
		Toggle(false);
	}
	
	void ShowAchievements() {
		Platform.Current.ShowAchievements();
	}
	
	void ShowLeaderboards() {
		Platform.Current.ShowLeaderboards();
	}

	void Authenticate() {
		if (Platform.Current.AuthenticationInProgress)
			return;

		if (Platform.Current.Authenticated)
		{
			// AutoLogin is cleared before signing out so the next first run does not sign in
			// again.
			Platform.AutoLogin = false;
			Platform.Current.SignOut();
			Toggle(false);
		}
		else
			Platform.Current.Authenticate(onAuthComplete);
	}

	void onAchievementsLoaded (UnityEngine.SocialPlatforms.IAchievement[] achievs) {
		try {
			if (achievs.Length == 0) {
				Debug.Log ("No achievements retrieved");
				return;
			}
		}
		catch (System.Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	// Update is called once per frame
	void Update () {
		float g = mat.GetFloat(grayPropertyID);
		if (Platform.Current.Authenticated)
		{
			targetGray = 0f;
			// The Lerp moves g by deltaTime*3 of the remaining gap; at 60 fps that is about 5% per
			// frame.
			g = Mathf.Lerp(g, targetGray, Time.deltaTime*3f);
		}
		else if (Platform.Current.AuthenticationInProgress)
		{
			// Sweeps at 2 units per second, so 0 to 1 takes 0.5 s; at each bound g is clamped and
			// dir flips.
			g += Time.deltaTime*2f*dir;
			if (g > 1f)
			{
				dir = -dir;
				g = 1f;
			} else
			if (g < 0f)
			{
				dir = -dir;
				g = 0f;
			}
		}
		else
		{
			targetGray = 1f;
			g = Mathf.Lerp(g, targetGray, Time.deltaTime*3f);
		}
		mat.SetFloat(grayPropertyID, g);
	}
	
	public void Show()
	{
		state.speed = 1;
		if (!anim.isPlaying)
			anim.Play();
	}
	
	public void Hide()
	{
		state.speed = -1;
		if (!anim.isPlaying)
			anim.Play();
	}
	
	public void Toggle(bool forceHide = false)
	{
		if (forceHide)
		{
			Hide();
		} else
		if (state.speed < 0f)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	void LateUpdate()
	{
		// Fires once, on the first frame after the clip stops, and pins the end pose (speed > 0)
		// or start pose.
		if (!anim.isPlaying && wasPlaying)
		{
			if (state.speed > 0f)
			{
				state.normalizedTime = 1f;
				anim.Sample();
			}
			else
			{
				state.normalizedTime = 0f;
				anim.Sample();
			}
		}

		wasPlaying = anim.isPlaying;
	}
}
