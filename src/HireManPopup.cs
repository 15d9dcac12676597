using UnityEngine;

/// <summary>
/// Popup which lets the player hire people (men)
/// </summary>
public class HireManPopup : BasePopup
{
	/// <summary>
	///  Initialize the specified ctrl.
	/// </summary>
	/// <param name="ctrl">Reference to the GUI System.</param>
	public override void Initialize(IDialogController ctrl)
    {
        base.Initialize(ctrl);

		// Initialize the text parts
        Buttons[1].text.Text = string.Format(Localization.current["M_HireX"], 1);
        Buttons[2].text.Text = string.Format(Localization.current["M_HireX"], 2);
        Buttons[3].text.Text = string.Format(Localization.current["M_HireX"], 5);
    }

	/// <summary>
	/// Things to do after animation ends.
	/// </summary>
    public override void EndShow()
    {
        base.EndShow();

        // When not even one man can be hired, the message is shown in place of the hire choices.
        if (!TraderManager.Instance.CanBuyPeople(1))
        {
            ShowMessage(Localization.current["M_HMenQuestionNo"]);
        }
        else
        {
            text.Text = Localization.current["M_HMenQuestion"];
            // Each option is checked on its own, so hiring 5 can be disabled while hiring 1 is
            // allowed.
            Buttons[1].SetEnable(TraderManager.Instance.CanBuyPeople(1));
            Buttons[2].SetEnable(TraderManager.Instance.CanBuyPeople(2));
            Buttons[3].SetEnable(TraderManager.Instance.CanBuyPeople(5));
            Buttons[4].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Show a message.
	/// </summary>
	/// <param name="msg">Message.</param>
    public void ShowMessage(string msg)
    {
        for (int i = 1; i < 4; i++)
        {
            Buttons[i].gameObject.SetActive(false);
        }

        Buttons[4].gameObject.SetActive(true);
        text.Text = msg;
    }

	/// <summary>
	/// On pressing escape, go back.
	/// </summary>
	public override void OnEscapeKeyDown()
	{
		base.OnEscapeKeyDown();
		ge.SetDialog((int)GameDialogs.Tavern);
	}
	
	/// <summary>
	/// Buttons pressed to hire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Hire1(Button source)
    {
        TraderManager.Instance.BuyPeople(1);
        ge.SetDialog((int)GameDialogs.Tavern);
    }

	/// <summary>
	/// Buttons pressed to hire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Hire2(Button source)
    {
        TraderManager.Instance.BuyPeople(2);
        ge.SetDialog((int)GameDialogs.Tavern);
    }

	/// <summary>
	/// Buttons pressed to hire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Hire5(Button source)
    {
        TraderManager.Instance.BuyPeople(5);
        ge.SetDialog((int)GameDialogs.Tavern);
    }

	/// <summary>
	/// Close button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Credits_Close(Button source)
    {
        ge.SetDialog((int)GameDialogs.Tavern);
    }

    public void Button_OK(Button source)
    {
        ge.SetDialog((int)GameDialogs.Tavern);
    }
}
