/*
 * Offers to sell the player's diamonds at TraderManager's diamond price, and returns to the Cantor
 * dialog after selling, closing or escape.
 */
using System;

public class SellDiamondsPopup: BasePopup
{
    public override void Show()
    {
        base.Show();
        // Enabled here, then set again in EndShow from the diamond count.
        Buttons[1].SetEnable( true );
    }

    public override void EndShow()
    {
        base.EndShow();
        int diams = TraderManager.Instance.CurrentPlayer.AmountOfDiamonds;

        // Zero diamonds shows the none message and disables the sell button. One diamond uses a
        // singular text with the price, and more pass both the count and the price.
        if( diams == 0 )
        {
            text.Text = Localization.current["M_SDiamondsNo"];
            Buttons[1].SetEnable( false );
        }
        else if( diams == 1 )
        {
            Buttons[1].SetEnable( true );
            text.Text = String.Format( Localization.current["M_SDiamonds1/X"], TraderManager.Instance.DiamondPrice );
        }
        else
        {
            Buttons[1].SetEnable( true );
            text.Text = String.Format( Localization.current["M_SDiamondsX/X"], diams, TraderManager.Instance.DiamondPrice );
        }
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();
        ge.SetDialog( (int)GameDialogs.Cantor );
    }

    public void Button_SellDiamonds( Button source )
    {
        BelvilorSoundSystem.Instance.PlaySfx( SFX.Diament );
        TraderManager.Instance.SellDiamonds();
        ge.SetDialog( (int)GameDialogs.Cantor );
    }

	public void Button_Credits_Close( Button source )
	{
	    ge.SetDialog( (int)GameDialogs.Cantor );
	}
}
