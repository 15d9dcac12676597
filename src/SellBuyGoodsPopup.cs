/*
 * Lets the player choose between buying and selling the good set by SetGoods, which must be called
 * before the popup is shown. EndShow decides whether the buy button, Buttons[1], and the sell
 * button, Buttons[2], appear, whether they are enabled and where they sit. Either action hides the
 * market wagon and opens the Calculator in the matching mode.
 */
using UnityEngine;

public class SellBuyGoodsPopup: BasePopup
{
    public Sprite spriteGoods;

    protected Goods goods;

    public override void EndShow()
    {
        base.EndShow();
        spriteGoods.ChangeFrame( (int)goods );
        // The name comes from the localization key I_ followed by the good's numeric value.
        text.Text = Localization.current["I_"+(int)goods];

        var canBuy = TraderManager.Instance.CanBuy(goods);
        var maxSell = TraderManager.Instance.GetMaxSell( goods );

        Buttons[2].SetEnable( true );

        // Buy is shown when the good is on sale here, and it is enabled only if CanBuy returns OK.
        var showBuyConditionOne = TraderManager.Instance.isGoodAvailable( goods ) && TraderManager.Instance.CanBuy( goods ) == CanBuyMessage.OK;
        var showBuyConditionTwo = TraderManager.Instance.isGoodAvailable(goods) && TraderManager.Instance.CanBuy(goods) != CanBuyMessage.OK;
        // Sell is shown when GetMaxSell is above zero, and it is shown disabled when the good is
        // on sale here but the player holds none.
        var showSellCondition = TraderManager.Instance.GetMaxSell(goods) > 0;
        var showSellConditionTwo = TraderManager.Instance.isGoodAvailable(goods) && TraderManager.Instance.CurrentPlayer.GetQuantityOf(goods) <= 0;
        
        Buttons[1].SetEnable( true );
        Buttons[2].SetEnable( true );

        // The default layout puts buy at offset 13 and sell at 27, side by side.
        Buttons[1].SetLocalPosition_XOffset(13);
        Buttons[2].SetLocalPosition_XOffset(27);

        Buttons[1].gameObject.SetActive(false);
        Buttons[2].gameObject.SetActive(false);

        if (showBuyConditionOne || showBuyConditionTwo )
        {
            Buttons[1].gameObject.SetActive(true);
            if (showBuyConditionTwo)
            {
                Buttons[1].SetEnable(false);
            }
        }

        if( showSellCondition || showSellConditionTwo)
        {
            Buttons[2].gameObject.SetActive(true);
            if (showSellConditionTwo)
            {
                Buttons[2].SetEnable(false);   
            }
            if (!showBuyConditionOne && !showBuyConditionTwo)
            {
                // When buy is absent, sell moves to offset 20.
                Buttons[2].SetLocalPosition_XOffset(20);
            }
        }

        // If no sell condition holds and buying is not possible, a disabled sell button still
        // appears at 20. For example, a good that is not on sale here and cannot be sold shows
        // only that button.
        if( !showBuyConditionOne && !showSellCondition && !showSellConditionTwo )
        {
            Buttons[2].gameObject.SetActive( true );
            Buttons[2].SetLocalPosition_XOffset( 20 );
            Buttons[2].SetEnable( false );
        }
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();

        ge.SetDialog( (int)GameDialogs.Market );
    }

    public void Button_Sell( Button source )
    {
        ge.GetDialog<Market>( (int)GameDialogs.Market ).HideWagon();
        ge.GetDialog<Calculator>( (int)GameDialogs.Calculator ).Setup( goods, CalculatorMode.Sell );
        ge.SetDialog( (int)GameDialogs.Calculator );
    }

    public void Button_Buy( Button source )
    {
        ge.GetDialog<Market>( (int)GameDialogs.Market ).HideWagon();
        ge.GetDialog<Calculator>( (int)GameDialogs.Calculator ).Setup( goods, CalculatorMode.Buy );
        ge.SetDialog( (int)GameDialogs.Calculator );
    }

    public void Button_Close( Button source )
    {
        ge.SetDialog( (int)GameDialogs.Market );
    }
    
    public void SetGoods( Goods g )
    {
        goods = g;
    }
}
