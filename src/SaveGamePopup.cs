/*
 * Runs the save menu as three panels on one popup: 0 is the main view with the slot buttons, 1
 * shows player statistics, and 2 asks to confirm overwriting a used slot. ShowPanel switches which
 * Buttons and texts are visible and records the panel, so escape steps back from 1 or 2 to 0, and
 * from 0 to the town. An empty slot is saved at once. For a used slot, SaveSlot keeps the slot in
 * selSlot, fills the confirmation text from its save info and waits for Button_Yes. Save and exit
 * writes slot 0 and loads the main menu.
 */
using System;

using UnityEngine;

public class SaveGamePopup: BasePopup
{
    public SpriteText[] texts;

    /// <summary>
    /// Panel shown now: 0 main, 1 stats, 2 overwrite confirmation.
    /// </summary>
    int currPanel;
    /// <summary>
    /// Slot waiting for confirmation; SaveSlot sets it before switching to panel 2.
    /// </summary>
    protected int selSlot;

    public override void Initialize( IDialogController ctrl )
    {
        // Buttons 3, 4 and 5 are labeled for slots 1, 2 and 3 before the base initialization runs.
        Buttons[3].text.Text = String.Format( Localization.current["M_SlotX"], 1 );
        Buttons[4].text.Text = String.Format( Localization.current["M_SlotX"], 2 );
        Buttons[5].text.Text = String.Format( Localization.current["M_SlotX"], 3 );

        base.Initialize( ctrl );
    }

    public override void Show()
    {
        base.Show();
        ge.GetDialog<Town>( (int)GameDialogs.Town ).HideButtons();
    }

    public override void EndShow()
    {
        base.EndShow();

        // Every opening starts on the main panel.
        ShowPanel( 0 );
    }

    public override void OnEscapeKeyDown()
    {
        base.OnEscapeKeyDown();

        switch (currPanel)
        {
            case 0:
				ge.SetDialog( (int)GameDialogs.Town );
                break;

            case 1:
                ShowPanel( 0 );
                break;

            case 2:
                ShowPanel( 0 );
                break;
        }
    }

    public void Button_Slot1( Button source )
    {
        SaveSlot( 1 );
    }

    public void Button_Slot2( Button source )
    {
        SaveSlot( 2 );
    }

    public void Button_Slot3( Button source )
    {
        SaveSlot( 3 );
    }

    public void Button_Stats( Button source )
    {
        ShowPanel( 1 );

        // Left stats column: gold, fortune, people, maps and diamonds, one per line, each from its
        // own localized format.
        texts[1].Text = string.Format( "{0}\n{1}\n{2}\n{3}\n{4}",
            String.Format( Localization.current["M_Gold:X"], TraderManager.Instance.CurrentPlayer.Cash ),
            String.Format( Localization.current["M_Fortune:X"], TraderManager.Instance.CurrentPlayer.ValueOfCashAndBag ),
            String.Format( Localization.current["M_People:X"], TraderManager.Instance.CurrentPlayer.People ),
            String.Format( Localization.current["M_Maps:X"], TraderManager.Instance.CurrentPlayer.Maps ),
            String.Format( Localization.current["M_Diamonds:X"]      , TraderManager.Instance.CurrentPlayer.AmountOfDiamonds ) );
        // Right stats column: day, title, carts, and load against maximum load.
        texts[2].Text = string.Format( "{0}\n{1}\n{2}\n{3}",
            String.Format( Localization.current["M_Day:X"]     , TraderManager.Instance.CurrentPlayer.Day ),
            String.Format( Localization.current["M_Title:S"]   , TraderManager.Instance.PlayerLevelName ),
            String.Format( Localization.current["M_Cars:X"]    , TraderManager.Instance.CurrentPlayer.Carts ),
            String.Format( Localization.current["M_Capa:X/X"]  , TraderManager.Instance.CurrentPlayer.Load, TraderManager.Instance.CurrentPlayer.GetMaximumLoad() ) );
    }

    public void Button_SaveExit( Button source )
    {
        // Slot 0 is separate from the three slots, 1 to 3, that the slot buttons use.
        TraderManager.Instance.SaveGame( 0 );
        Game.ChangeScene( MenuScene.SCENE_MAINMENU );
    }

    public void Button_Yes( Button source )
    {
        TraderManager.Instance.SaveGame( selSlot );
        ge.SetDialog( (int)GameDialogs.Town );
    }

    public void Button_No( Button source )
    {
        ShowPanel( 0 );
    }

    public void Button_Close( Button source )
    {
        ge.SetDialog( (int)GameDialogs.Town );
    }

    void ShowPanel( int panel )
    {
        currPanel = panel;
        if( panel == 0 )
        {
            // Main panel: Buttons 1 to 5 shown, all five texts hidden, and confirmation Buttons 6
            // and 7 hidden.
            for( int i = 1; i <= 5; ++i )
            {
                Buttons[i].gameObject.SetActive(true);
            }
            for( int i = 0; i < 5; ++i )
            {
                texts[i].gameObject.SetActive(false);
            }
            Buttons[6].gameObject.SetActive(false);            
            Buttons[7].gameObject.SetActive(false);            
        }
        else if (panel == 1)
        {
            // Stats panel: texts 0 to 2 shown, texts[3] and Buttons 1 to 7 hidden; texts[4] is
            // left untouched.
            texts[3].gameObject.SetActive(false);
            texts[0].gameObject.SetActive(true);
            texts[1].gameObject.SetActive(true);
            texts[2].gameObject.SetActive(true);

            for (int i = 1; i <= 7; ++i)
            {
                Buttons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Any other value is the confirmation panel: the slot buttons and texts 0 to 2 are
            // hidden, while texts 3 and 4 and Buttons 6 and 7 are shown.
            for( int i = 1; i <= 5; ++i )
            {
                Buttons[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < 3; ++i)
            {
                texts[i].gameObject.SetActive(false);
            }
            texts[3].gameObject.SetActive(true);
            texts[4].gameObject.SetActive(true);
            Buttons[6].gameObject.SetActive(true);
            Buttons[7].gameObject.SetActive(true);
        }
    }

    public void SaveSlot( int slot )
    {
        // If Platform reports no save in this slot, the game is written without asking.
        if (Platform.HasSaveGame( slot ) == false)
        {
            TraderManager.Instance.SaveGame( slot );
            ge.SetDialog( (int)GameDialogs.Town );
        }
        else
        {
            selSlot = slot;
            ShowPanel( 2 );

            SaveGameInfo info = TraderManager.Instance.GetSaveGameInfo( slot );
            // Confirmation text: the save time converted from its binary form to local time, the
            // town name from the localization key in the towns table's first column, the day, the
            // gold, and after a blank line the question naming the slot.
            texts[3].Text = string.Format( "{0}\n{1}\n{2}\n{3}\n\n{4}",
                                          String.Format( Localization.current["M_SaveDate:S"], DateTime.FromBinary( info.time ).ToLocalTime().ToString( "ddd, MMM d, HH:mm" ) ),
                                          String.Format( Localization.current["M_Town:S"], Localization.current[TraderGlobals.towns[info.place,0]] ),
                                          String.Format( Localization.current["M_Day:S"], info.day ),
                                          String.Format( Localization.current["M_Gold:S"], info.gold ),
                                          String.Format( Localization.current["M_WantSaveX?"], slot ) );
        }
    }
}
