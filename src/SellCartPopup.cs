/*
 * Offers to sell 1, 2 or 5 carts and returns to the Cantor dialog after a sale, a close or an
 * escape. EndShow enables each amount by asking TraderManager.CanSellCarts. It blocks all three
 * when the player has exactly one cart or cannot sell even one.
 */
using System;

using UnityEngine;


public class SellCartPopup: BasePopup
{
    public override void Initialize( IDialogController ctrl )
    {
        base.Initialize( ctrl );
        // The labels pass the amounts, each with a leading space, into the localized sell format.
        Buttons[1].text.Text = String.Format( Localization.current["M_SellX"], " 1" );
        Buttons[2].text.Text = String.Format( Localization.current["M_SellX"], " 2" );
        Buttons[3].text.Text = String.Format( Localization.current["M_SellX"], " 5" );
    }
    /// <summary>
    /// Activate and Deactivate are overridden with empty bodies, so the base versions do not run
    /// for this popup.
    /// </summary>
    public override void Activate()
    {
        
    }

    public override void Deactivate()
    {
    }

    public override void Show()
    {
        // Starts the show directly instead of calling base.Show.
        StartShow();
    }

    public override void EndShow()
    {
        base.EndShow();

        // A single cart gets its own message and all buttons disabled; this check comes before any
        // CanSellCarts call.
        if (TraderManager.Instance.CurrentPlayer.Carts == 1)
        {
            text.Text = Localization.current["M_SCarQuestionNo"];
            Buttons[1].SetEnable(false);
            Buttons[2].SetEnable(false);
            Buttons[3].SetEnable(false);
        }
        else if (!TraderManager.Instance.CanSellCarts(1))
        {
            text.Text = Localization.current["M_SCarQuestionNoEmpty"];
            Buttons[1].SetEnable(false);
            Buttons[2].SetEnable(false);
            Buttons[3].SetEnable(false);
        }
        else
        {
            Buttons[1].SetEnable(true);
            text.Text = Localization.current["M_SCarQuestion"];
            // Once one cart can be sold, 2 and 5 are enabled separately, so a player who can sell
            // 2 carts but not 5 sees only the last button disabled.
            Buttons[2].SetEnable(TraderManager.Instance.CanSellCarts(2));
            Buttons[3].SetEnable(TraderManager.Instance.CanSellCarts(5));
        }
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();

        ge.SetDialog( (int)GameDialogs.Cantor );
    }

    public void Button_Sell1( Button source )
    {
        SellCarts( 1 );
    }

    public void Button_Sell2( Button source )
    {
        SellCarts( 2 );
    }

    public void Button_Sell5( Button source )
    {
        SellCarts( 5 );
    }

    public void Button_Credits_Close( Button source )
    {
        ge.SetDialog( (int)GameDialogs.Cantor );
    }

    void SellCarts( int amount )
    {
        TraderManager.Instance.SellCarts( amount );
        ge.SetDialog( (int)GameDialogs.Cantor );
    }

}
