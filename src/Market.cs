/*
 * Runs the market screen: a scrollable list of goods with one MarketListItem row per index of
 * TraderManager's price list, plus a quest button, a back button and the player's cart and load
 * figures. The dialog controller calls Initialize once. It stores the controller, places the
 * heading, binds each row to its index, sizes the background and scroll button to the list area,
 * writes clip bounds into the row materials and then hides the object. Show refills every row each
 * time the market opens. Rows call back into SelectItem and ClickItem, and ClickItem passes the
 * chosen good to SellBuyGoodsPopup. Initialize must run before Show, Activate or the button
 * handlers, because they read the controller it stores.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Market: MonoBehaviour, IDialog
{
    // public references
    public MarketScroller scroller;
    public Button[] buttons;
    public GameObject[] scenery;
    /// <summary>
    /// Row templates. Show writes row i from price list entry i, so there must be at least as many
    /// rows as price list entries.
    /// </summary>
    public MarketListItem heading;
    public MarketListItem[] items;
    /// <summary>
    /// minListPos and maxListPos mark the lower and upper ends of the list area. Layout, background
    /// scale and shader clipping are all derived from their world y values.
    /// </summary>
    public GameObject minListPos;
    public GameObject maxListPos;

    public SpriteText numCarts;
    public SpriteText kgs;

    // internal state
    protected TraderGame ctrl;
    /// <summary>
    /// Quest offered at this market. It is fetched on each Show, passed to QuestPopup by
    /// Button_Quest and cleared by OnLeave.
    /// </summary>
    public Quest currentQuest;

    /// <summary>
    /// Heading row height in world units, 1.2. The same 1.2 offset also appears in PrepareScrollers
    /// and UpdateShaders.
    /// </summary>
    protected float height;
    protected List<PriceListItem> priceList;

    public Transform bkgTransform;
    public Transform btnTransform;
    // shader handle
    protected int shaderMinMax;

    /// <summary>
    /// Index of the highlighted row, or -1 after any unselect.
    /// </summary>
    int selected = -1;
    /// <summary>
    /// False until the first Show, which calls scroller.Initialize. Later shows only switch the
    /// scroller's state.
    /// </summary>
    private bool scrollerInitialized;

    #region IDialog methods

    public void Initialize( IDialogController ctrl )
    {
        // The as-cast gives null if the controller is not a TraderGame, and later calls through
        // ctrl would then throw.
        this.ctrl = ctrl as TraderGame;

        Vector3 pos1 = minListPos.transform.TransformPoint( Vector3.zero );
        Vector3 pos2 = maxListPos.transform.TransformPoint( Vector3.zero );

        float pos = pos2.y;

        float k = 1f;
        height = 1.2f * k;

        // Pins the heading's parent to the top of the list area by writing maxListPos's world y as
        // its local y.
        Vector3 scrollPos = heading.texts[0].transform.parent.transform.localPosition;
        scrollPos.y = pos;
        heading.texts[0].transform.parent.transform.localPosition = scrollPos;

        pos -= height;
        for( int i = 0; i < items.Length; i++ )
        {
            // Gives each row its index and a back reference, so its focus and click events reach
            // SelectItem and ClickItem with the right index.
            items[i].Initialize(i, this );
        }

        PrepareScrollers();
        // The order matters. UpdateShaders writes _MinMax into shared materials. The unselect loop
        // below colors each row line through renderer.material, which in Unity clones the shared
        // material, so the clones carry the clip bounds only if those were set first.
        UpdateShaders();
        for( int i = 0; i < items.Length; i++ )
        {
            SelectItem( i, false );
        }
        // Starts hidden; Show re-enables the hierarchy.
        gameObject.SetActiveRecursively(false);
    }
    
    private void PrepareScrollers()
    {
        scroller.Reset();

        Vector3 btnScale = btnTransform.localScale;

        Vector3 pos1 = minListPos.transform.TransformPoint(Vector3.zero);
        Vector3 pos2 = maxListPos.transform.TransformPoint(Vector3.zero);

        // Scales the background by the list span minus 0.4, relative to 14.13. A span of 14.53
        // gives a factor of 1 and leaves the scale unchanged, while a span of 7.265 halves it. The
        // scroll button gets the same vertical factor.
        float bkgK = (pos2.y - pos1.y - 0.4f) / 14.13f;


        Vector3 bkgScale = bkgTransform.localScale;
        bkgScale.y *= bkgK;
        bkgTransform.localScale = bkgScale;

        btnScale.y *= bkgK;

        btnTransform.localScale = btnScale;

        Vector3 btnPos = btnTransform.transform.localPosition;
        // Centers the scroll button in the span below the 1.2 heading, then lowers it by 0.1. With
        // pos1.y at 0 and pos2.y at 10, it lands at 0 + 8.8 * 0.5 - 0.1 = 4.3.
        btnPos.y = pos1.y + (pos2.y - pos1.y - 1.2f) * 0.5f - 0.1f;
        btnTransform.transform.localPosition = btnPos;


        // Called after the button has been rescaled and moved, so the knob takes its start
        // parameters from the new placement.
        scroller.scrollKnob.UpdateStartParams();
    }
    private void UpdateShaders()
    {
        shaderMinMax = Shader.PropertyToID("_MinMax");
		// Twice the orthographic size is the camera's visible height in world units.
		float res = TraceCollider.Instance.camera.orthographicSize*2;
        // InverseLerp maps a world y to a clamped 0..1 fraction of that height. With orthographic
        // size 5 and the top marker at y 8, h1 = (8 - 1.2) / 10 = 0.68, which is the upper bound
        // just under the heading.
        var h1 = Mathf.InverseLerp( 0, res, maxListPos.transform.position.y - 1.2f);
        var h2 = Mathf.InverseLerp( 0, res, minListPos.transform.position.y );
		
		// Packs the lower bound twice and then the upper bound twice into the _MinMax vector.
		Vector4 v = new Vector4(h2,h2,h1,h1);

        // Writing to sharedMaterial affects every renderer that uses that material. Text and dot
        // materials are written here only through row 0, while the line material is written for
        // each row.
        items[0].texts[0].renderer.sharedMaterial.SetVector( shaderMinMax, v );
        items[0].texts[1].renderer.sharedMaterial.SetVector( shaderMinMax, v);
        items[0].dot.renderer.sharedMaterial.SetVector(shaderMinMax, v);

        for (int i = 0; i < items.Length; ++i)
        {
            items[i].lines[0].renderer.sharedMaterial.SetVector(shaderMinMax, v);
        }
    }

    public void Activate()
    {
        // True only when the previous dialog was Town, so coming back here from another dialog
        // does not repeat the tutorial check.
        bool firstStart = ctrl.LastDialog == (int)GameDialogs.Town;

        // check for tutorial popups
        if (firstStart)
        {
            if (!TraderManager.Instance.IsTutorialFinished(Tutorials.MarketStart))
            {
                // Marks both tutorial flags finished before showing the popup, so the check fails
                // on later visits. The popup is set up to return to the market.
                TraderManager.Instance.SetTutorialFinished(Tutorials.MarketStart | Tutorials.Market);
                ctrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup).Setup((int)GameDialogs.Market, Tutorials.Market);
                ctrl.SetDialog((int)GameDialogs.TutorialPopup);
            }
        }
    }

    public void Deactivate()
    {
        scroller.SetActiveState(false);
        // Makes rows ignore focus and taps while the market is covered; Show sets availability
        // again.
        for (int i = 0; i < priceList.Count; i++)
        {
            items[i].SetAvailable(false);
        }
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
        ctrl.EnableBackround(true);
        ctrl.EnableTilebar(true);

        // If this place has no quest, the quest button, buttons[1], is hidden.
        currentQuest = TraderManager.Instance.CurrentPlace.Market.GetQuest();
        if (currentQuest == null)
        {
            buttons[1].gameObject.SetActive( false );
        }

        priceList = TraderManager.Instance.PriceList;
        // Row columns are texts[0] name, [1] buy price, [2] sell price, [3] amount owned and [4]
        // average price.
        for (int i = 0; i < priceList.Count; i++)
        {
            items[i].texts[0].Text = priceList[i].name;
            // Goods on sale here show both prices and accept focus and taps.
            if (priceList[i].isAvailable)
            {
                items[i].texts[1].Text = priceList[i].price.ToString();
                items[i].texts[2].Text = priceList[i].sellPrice.ToString();
                items[i].SetAvailable(true);
            }
            else
            {
                items[i].texts[1].Text = Localization.current["M_N/A"];
                // Not on sale but accepted by isGoodAvailablePL: buy shows N/A, the sell price
                // stays and the row stays clickable. The index is cast to Goods, so the price list
                // order must match the enum.
                if (TraderManager.Instance.isGoodAvailablePL((Goods)i))
                {
                    items[i].texts[2].Text = priceList[i].sellPrice.ToString();
                    items[i].SetAvailable(true);
                }
                else
                {
                    // In neither case both prices show N/A and the row ignores focus and taps.
                    items[i].texts[2].Text = Localization.current["M_N/A"];
                    items[i].SetAvailable(false);
                }
            }

            items[i].texts[3].Text = priceList[i].youHave.ToString();
            items[i].texts[4].Text = priceList[i].avgPrice.ToString();
        }

        UpdateLoad();

        ctrl.OnDialogBecameVisible( this );

        // The first show builds the scroller. Later shows switch it on only if IsScrollable holds,
        // and otherwise disable it.
        if (scrollerInitialized == false)
        {
            scroller.Initialize();
            scrollerInitialized = true;
        }
        else
	    {
           if (scroller.IsScrollable)
            {
                scroller.SetActiveState(true);
            }
            else
            {
                scroller.SetEnable(false);
            }
        }
    }

    /// <summary>
    /// Carts count, and a load over maximum load string built from a localized format with two
    /// placeholders.
    /// </summary>
    public void UpdateLoad()
    {
        numCarts.Text = TraderManager.Instance.CurrentPlayer.Carts.ToString();
        kgs.Text = String.Format( Localization.current["M_X/XKg"], TraderManager.Instance.CurrentPlayer.Load, TraderManager.Instance.CurrentPlayer.GetMaximumLoad() );
    }

    public void Hide()
    {
        // Puts the scroller back to its top position before hiding.
        scroller.SetOnTopPosition();
        gameObject.SetActiveRecursively( false );
        ctrl.OnDialogBecameInvisible( this );
    }

    public bool IsPopup()
    {
        return false;
    }

    public void OnLeave()
    {
        currentQuest = null;
    }

    public void OnPlaceChange()
    {
    }

    public void OnEscapeKeyDown()
    {
        gameObject.SetActive( false );
        ctrl.SetDialog( (int)GameDialogs.Town );
    }
    #endregion

    #region Actions

    public void UnSelectAll()
    {
        for (int i = 0; i < items.Length; i++)
        {
            SelectItem(i, false);
        }
    }

    /// <summary>
    /// Highlights or restores row sel. Unselecting always resets selected to -1, even if a
    /// different row was the selected one.
    /// </summary>
    public void SelectItem(int sel, bool state)
    {
        if (state)
        {
            items[sel].Select();
            selected = sel;
        }
        else
        {
            items[sel].UnSelect(sel);
            selected = -1;
        }
    }

    public void ClickItem(int sel)
    {
        BelvilorSoundSystem.Instance.PlaySfx(SFX.Click);
        // Ends any scroll in progress with an argument of 0 (StopDragging passes its inertia here
        // instead) before the good popup opens.
        scroller.ScrollEnd(0f);
        ctrl.GetDialog<SellBuyGoodsPopup>((int)GameDialogs.SellBuyGoodsPopup).SetGoods((Goods)sel);
        ctrl.SetDialog((int)GameDialogs.SellBuyGoodsPopup);
    }
	public void Button_Quest( Button source )
	{
		// Hides scenery[2] and the quest button, then opens QuestPopup with this market's quest
		// and Market as the dialog to return to.
		HideWagon();
        HideQuestButton();
	    ctrl.GetDialog<QuestPopup>( (int)GameDialogs.QuestPopup ).SetCaller( currentQuest, GameDialogs.Market );
		ctrl.SetDialog( (int)GameDialogs.QuestPopup );
	}

	public void Button_Back( Button source )
	{
		gameObject.SetActive( false );
		ctrl.SetDialog( (int)GameDialogs.Town );
	}

    public void HideQuestButton()
    {
        buttons[1].gameObject.SetActive(false);
    }

    public void HideWagon()
    {
        scenery[2].SetActive( false );
    }

    #endregion
}
