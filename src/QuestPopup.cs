/*
 * Shows one quest's text and portrait and lets the player accept or decline it. SetCaller must be
 * called before Show, because Show and EndShow read currentQuest, and SetCaller also names the
 * dialog to return to. Accepting, or pressing NO on a quest that is not a start quest, calls
 * AcceptQuest and then OnEnter on the quest's building at the current place. Only a start quest is
 * ever declined.
 */
using System;

using UnityEngine;

public class QuestPopup: BasePopup
{
    public Sprite beerman;

    public Quest currentQuest;
    public GameDialogs backDlg;

    public TextScroller scroller;

    public override void Show()
    {
        base.Show();

        text.Text = currentQuest.Text;
        beerman.ChangeFrame2(currentQuest.PersonID);

        if (currentQuest.Type == QuestType.Start)
        {
            // The first button's x offset is 15 for start quests, which keep Buttons[1], and 20
            // for other quests, whose Buttons[1] is hidden in EndShow.
            Buttons[0].SetLocalPosition_XOffset(15f);
        }
        else
        {
            Buttons[0].SetLocalPosition_XOffset(20f);
        }
    }

    public override void EndShow()
    {
        base.EndShow();

        scroller.Initialize();

        if ( currentQuest.Type != QuestType.Start )
        {
            Buttons[1].gameObject.SetActive(false);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();

        scroller.SetActiveState( false );
    }

    public override void OnLeave()
    {
        base.OnLeave();

        currentQuest = null;
    }

    public void Button_OK( Button source )
    {
        currentQuest.AcceptQuest();
        // check what to do
        switch (currentQuest.BldngType)
        {
            case BuildingType.Bar:
                TraderManager.Instance.CurrentPlace.Bar.OnEnter();
                break;
            case BuildingType.Exchange:
                TraderManager.Instance.CurrentPlace.Exchange.OnEnter();
                break;
            case BuildingType.Market:
                TraderManager.Instance.CurrentPlace.Market.OnEnter();
                break;
            default:
                break;
        }
        ge.SetDialog( (int)backDlg );
    }

    public void Button_NO( Button source )
    {
        if( currentQuest.Type == QuestType.Start )
        {
            // Start quests are declined. Every other type is accepted and its building entered,
            // exactly as in Button_OK.
            currentQuest.Deny();
        }
        if (currentQuest.Type != QuestType.Start)
        {
            currentQuest.AcceptQuest();
            switch (currentQuest.BldngType)
            {
                case BuildingType.Bar:
                    TraderManager.Instance.CurrentPlace.Bar.OnEnter();
                    break;
                case BuildingType.Exchange:
                    TraderManager.Instance.CurrentPlace.Exchange.OnEnter();
                    break;
                case BuildingType.Market:
                    TraderManager.Instance.CurrentPlace.Market.OnEnter();
                    break;
                default:
                    break;
            }
        }
        ge.SetDialog( (int)backDlg );
    }

    public void SetCaller(Quest q, GameDialogs back)
    {
        currentQuest = q;
        backDlg =  back;
    }
}
