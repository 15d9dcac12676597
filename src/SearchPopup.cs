/*
 * Digs once each time the popup is shown and displays the result. When a map was used, a map
 * notice comes first: the first close swaps in the dig message, and the next close returns to the
 * town.
 */
using UnityEngine;

public class SearchPopup: BasePopup
{
    private string msg;
    private bool usedMap;

    public override void Show()
    {
        base.Show();
        ge.GetDialog<Town>( (int)GameDialogs.Town ).HideButtons();
        bool foundDiamond = false;
        msg = TraderManager.Instance.Dig( out usedMap,out foundDiamond );
        if( foundDiamond == true )
        {
           BelvilorSoundSystem.Instance.PlaySfx( SFX.Diament );
        }

        if( usedMap == true )
        {
            text.Text = Localization.current["M_SearchMapUse"];
        }
        else
        {
            text.Text = msg;
        }
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();
        // Escape goes through the same two-step close.
        Button_Close( null );
    }

    public void Button_Close( Button source )
    {
        if( usedMap == true )
        {
            usedMap = false;
            text.Text = msg;
        }
        else
        {
            ge.SetDialog( (int)GameDialogs.Town );
        }
    }
}
