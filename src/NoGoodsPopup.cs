/*
 * Shows a popup about a good's quantity limit. Setup reads the limit and writes either a none-left
 * text or an offer of that many units for price times limit, so a limit of 4 at price 12 shows 48.
 * EndShow then shows either Buttons[1] and [2] or only Buttons[3], which is why Setup must run
 * before the popup is shown.
 */
using System;

using UnityEngine;

public class NoGoodsPopup: BasePopup
{
    protected Goods productId;
    protected int limit;

    public override void Initialize( IDialogController ctrl )
    {
        base.Initialize( ctrl );

        ge = ctrl as TraderGame;
    }

    public override void EndShow()
    {
        base.EndShow();
        if (limit == 0)
        {
            Buttons[1].gameObject.SetActive(false);
            Buttons[2].gameObject.SetActive(false);
            Buttons[3].gameObject.SetActive(true);
        }
        else
        {
            Buttons[1].gameObject.SetActive(true);
            Buttons[2].gameObject.SetActive(true);
            Buttons[3].gameObject.SetActive(false);
        }
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();

        ge.SetDialog( (int)GameDialogs.Calculator );
    }

    public void Button_Close( Button source )
    {
        ge.SetDialog( (int)GameDialogs.Calculator );
    }

    public void Button_Yes( Button source )
    {
        // Buys exactly the limit and returns to the market. Every other exit goes back to the
        // Calculator.
        TraderManager.Instance.BuyGoods( productId, limit );
        ge.SetDialog( (int)GameDialogs.Market );
    }

    public void Button_No( Button source )
    {
        ge.SetDialog( (int)GameDialogs.Calculator );
    }
	
	public void Setup( Goods g, int am )
	{
		productId = g;
		limit = TraderManager.Instance.GetQuanLimitOfGood(productId);
		
		if( limit == 0 )
		{
			text.Text = Localization.current["M_MarktNo"];
		}
		else
		{
			text.Text = String.Format( Localization.current["M_MarktNoGoodsXForX"], limit, TraderManager.Instance.GetPrice(productId) * limit );
		}
	}
}
