using UnityEngine;

/// <summary>
/// Popup used to buy carts.
/// </summary>
public class BuyCartPopup : BasePopup
{	

	/// <summary>
    /// Initialize the specified ctrl.
	/// </summary>
	/// <param name="ctrl">Reference to the GUI System.</param>
    public override void Initialize(IDialogController ctrl)
    {
        base.Initialize(ctrl);

        Buttons[1].text.Text = string.Format(Localization.current["M_BuyX"], 1);
        Buttons[2].text.Text = string.Format(Localization.current["M_BuyX"], 2);
        Buttons[3].text.Text = string.Format(Localization.current["M_BuyX"], 5);
    }

	/// <summary>
    /// Later in this method some actions are triggered.
	/// </summary>
    public override void EndShow()
    {
        base.EndShow();

        // Money is checked before people. When both are short, the money message is the one shown.
        if (TraderManager.Instance.CanBuyCarts(1) == BuyCartMessage.NotEnoughGold)
        {
            text.Text = string.Format(Localization.current["M_BCarQuestionNo"], TraderManager.Instance.CartBuyPrice);
            Buttons[1].SetEnable(false);
            Buttons[2].SetEnable(false);
            Buttons[3].SetEnable(false);
        }
        else if (TraderManager.Instance.CanBuyCarts(1) == BuyCartMessage.NotEnoughPeople)
        {
            
			// A separate text for a single man keeps the sentence grammatical.
			if (TraderManager.Instance.CurrentPlayer.People == 1)
			{
                text.Text = string.Format(Localization.current["M_BCarQuestion1Men"], TraderManager.Instance.CurrentPlayer.Carts + 1);
            }
            else
	            text.Text = string.Format(Localization.current["M_BCarQuestionXMens"], TraderManager.Instance.CurrentPlayer.Carts+1, TraderManager.Instance.CurrentPlayer.People);

            Buttons[1].SetEnable(false);
            Buttons[2].SetEnable(false);
            Buttons[3].SetEnable(false);
        }
        else
        {
            Buttons[1].SetEnable(true);
            text.Text = string.Format(Localization.current["M_BCarQuestion"], TraderManager.Instance.CartBuyPrice); 
            // Buttons for 2 and 5 carts are checked on their own, since the player may afford one
            // cart but not more.
            Buttons[2].SetEnable(TraderManager.Instance.CanBuyCarts(2) == BuyCartMessage.OK);
            Buttons[3].SetEnable(TraderManager.Instance.CanBuyCarts(5) == BuyCartMessage.OK);
        }
    }
	
	/// <summary>
	/// On pressing escape, switch to cantor.
	/// </summary>
	public override void OnEscapeKeyDown()
	{
		base.OnEscapeKeyDown();
		ge.SetDialog((int)GameDialogs.Cantor);
	}

	/// <summary>
	/// 'Buy 1 cart' button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Buy1(Button source)
	{
		BuyCarts(1);
	}
	
	/// <summary>
	/// 'Buy 2 carts' button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Buy2(Button source)
	{
		BuyCarts(2);
	}

	/// <summary>
	/// 'Buy 5 carts' button pressed.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Buy5(Button source)
	{
		BuyCarts(5);
	}
	
	/// <summary>
	/// Back button pressed - back to the cantor.
	/// </summary>
	/// <param name="source">Source.</param>
	public void Button_Credits_Close(Button source)
	{
		ge.SetDialog((int)GameDialogs.Cantor);
	}

	/// <summary>
	/// Buys the specified amount of carts.
	/// </summary>
	/// <param name="amount">Amount.</param>
	private void BuyCarts(int amount)
	{
		TraderManager.Instance.BuyCarts(amount);
		ge.SetDialog((int)GameDialogs.Cantor);
	}

}
