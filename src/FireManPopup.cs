using UnityEngine;

/// <summary>
/// Popup to fire people
/// </summary>
public class FireManPopup : BasePopup
{
	/// <summary>
	/// Initialize the specified ctrl.
	/// </summary>
	/// <param name="ctrl">Reference to the GUI System.</param>
	public override void Initialize(IDialogController ctrl)
    {
        base.Initialize(ctrl);

        Buttons[1].text.Text = string.Format(Localization.current["M_FireX"], 1);
        Buttons[2].text.Text = string.Format(Localization.current["M_FireX"], 2);
        Buttons[3].text.Text = string.Format(Localization.current["M_FireX"], 5);
    }

	/// <summary>
	/// End the animation.
	/// </summary>
    public override void EndShow()
    {
        base.EndShow();

        // If even one man can't be dismissed, only the message and the OK button at index 4 are
        // shown.
        if (TraderManager.Instance.CanSackPeople(1) != SellPeopleMessage.OK)
        {
            ShowMessage(Localization.current["M_FMenQuestionNo"]);
        }
        else
        {
            text.Text = Localization.current["M_FMenQuestion"];
            Buttons[1].SetEnable(TraderManager.Instance.CanSackPeople(1) == SellPeopleMessage.OK ? true : false);
            Buttons[2].SetEnable(TraderManager.Instance.CanSackPeople(2) == SellPeopleMessage.OK ? true : false);
            Buttons[3].SetEnable(TraderManager.Instance.CanSackPeople(5) == SellPeopleMessage.OK ? true : false);
            Buttons[4].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Shows a message.
	/// </summary>
	/// <param name="msg">Message.</param>
    public void ShowMessage(string msg)
    {
        // Buttons 1 to 3 are the fire choices, and button 4 is the OK that closes the message.
        for (int i = 1; i < 4; i++)
        {
            Buttons[i].gameObject.SetActive(false);
        }

        Buttons[4].gameObject.SetActive(true);
        text.Text = msg;
    }
	
	/// <summary>
	/// On pressing the escape key: go back.
	/// </summary>
	public override void OnEscapeKeyDown()
	{
		base.OnEscapeKeyDown();
		ge.SetDialog((int)GameDialogs.Tavern);
	}

	/// <summary>
	/// Buttons clicked.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_OK(Button source)
	{
		ge.SetDialog((int)GameDialogs.Tavern);
	}

	/// <summary>
	/// Buttons pressed to fire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Fire1(Button source)
    {
        SackThenBack(1);
    }

	/// <summary>
	/// Buttons pressed to fire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Fire2(Button source)
    {
        SackThenBack(2);
    }

	/// <summary>
	/// Buttons pressed to fire people
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Fire5(Button source)
    {
        SackThenBack(5);
    }

	/// <summary>
	/// Close button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
    public void Button_Credits_Close(Button source)
    {
        ge.SetDialog((int)GameDialogs.Tavern);
    }
	
	/// <summary>
	/// Sacks the people.
	/// </summary>
	/// <param name="ppl">Ppl.</param>
    public void SackThenBack(int ppl)
    {
        TraderManager.Instance.SackPeople(ppl);
        ge.SetDialog((int)GameDialogs.Tavern);
    }
}
