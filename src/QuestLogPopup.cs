/*
 * Lists the short texts of all active quests as dash bullets separated by blank lines. It hides
 * the town's buttons while open and returns to the town on close or escape. The text is built in
 * EndShow, so it reflects the quests at that moment.
 */
using UnityEngine;

public class QuestLogPopup : BasePopup
{
    public SpriteText title;

	public override void Show ()
	{
		base.Show ();
	    ge.GetDialog<Town>( (int)GameDialogs.Town ).HideButtons();

	}

	public override void EndShow ()
	{
		base.EndShow ();

	    // Up to three active quests are padded to the height of three entries; more are listed
	    // one after another.
	    switch (TraderManager.Instance.AllActiveQuests.Count)
	    {
	        case 0:
                text.Text = string.Empty;
	            break;
            case 1:
                // With one quest, the entry is followed by four line breaks.
                text.Text = string.Format("- {0}\n\n\n\n", TraderManager.Instance.AllActiveQuests[0].ShortText);
	            break;
            case 2:
                text.Text = string.Format("- {0}\n\n- {1}\n\n", 
                    TraderManager.Instance.AllActiveQuests[0].ShortText, 
                    TraderManager.Instance.AllActiveQuests[1].ShortText);
                break;
            case 3:
                text.Text = string.Format("- {0}\n\n- {1}\n\n- {2}", 
                    TraderManager.Instance.AllActiveQuests[0].ShortText, 
                    TraderManager.Instance.AllActiveQuests[1].ShortText, 
                    TraderManager.Instance.AllActiveQuests[2].ShortText);
                break;
            default:
                // With more than three quests, entries are joined with a blank line and a dash, so
                // four quests give - A, - B, - C and - D separated by blank lines, with no
                // trailing padding.
                text.Text = "- " + string.Join("\n\n- ", TraderManager.Instance.AllActiveQuests.ConvertAll(q => q.ShortText).ToArray());
                break;
	    }
	}

	public override void OnEscapeKeyDown ()
	{
		base.OnEscapeKeyDown ();
		ge.SetDialog( (int)GameDialogs.Town );
	}

	public void Button_Close( Button source )
	{
		ge.SetDialog( (int)GameDialogs.Town );
	}
}
