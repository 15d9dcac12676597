/*
 * Base class for the market, exchange and bar buildings. On entry it offers at most one quest from
 * the current place's list for that building type. count limits how many quests are picked: a
 * required quest raises it by one, while an optional quest or a miss sets it to 2, which blocks
 * further picks until Clear is called.
 */
using System.Collections.Generic;

public class Building 
{

  public int count;
  private Quest curQuest;
  public List<Quest> quests = new List<Quest>();

  public Quest GetQuest()
  {
    return this.curQuest;
  }

  public void OnEnter()
  {
    if (this.curQuest != null || this.count == 2)
      return;
    List<Quest> questList;
    int activeQuests = TraderManager.Instance.ActiveQuestsCount;
    // The building kind is chosen by runtime type; any subclass other than MarketPSM and Exchange
    // asks for bar quests.
    if (this is MarketPSM)
      questList = TraderManager.Instance.GetQuestsByParams(BuildingType.Market, TraderManager.Instance.CurrentPlaceId);
    else if (this is Exchange)
      questList = TraderManager.Instance.GetQuestsByParams(BuildingType.Exchange, TraderManager.Instance.CurrentPlaceId);
    else
      questList = TraderManager.Instance.GetQuestsByParams(BuildingType.Bar, TraderManager.Instance.CurrentPlaceId);
    for (int index = 0; index < questList.Count; ++index)
    {
      if (questList[index].MustBeAvailable())
      {
        ++this.count;
        this.curQuest = questList[index];
        return;
      }
    }
    if (activeQuests < 3)
    {
      for (int index1 = 0; index1 < questList.Count; ++index1)
      {
        // Next(10) < 4 gives a 40 percent chance for each eligible quest, and this is tried only
        // while fewer than three quests are active.
        if (questList[index1].CanBeAvailable() && TraderManager.r.Next(10) < 4)
        {
          this.count = 2;
          this.curQuest = questList[index1];
          // The reward grows by half for each cart beyond the first; for example, 100 gold with 3
          // carts gives 100 × 2 = 200.
          int reward = (int) (this.curQuest.GoldReward * (1f + 0.5f * (TraderManager.Instance.CurrentPlayer.Carts - 1)));
          this.curQuest.UpdateReward(reward);
          for (int index2 = index1 + 1; index2 < questList.Count; ++index2)
          {
            // The first ending quest later in the list gets the same scaled reward.
            if (questList[index2].IsEnd())
            {
              questList[index2].UpdateReward(reward);
              break;
            }
          }
          return;
        }
      }
    }
    this.count = 2;
    this.curQuest = null;
  }

  public void OnQuestAccepted()
  {
    this.curQuest = null;
  }

  public void Clear()
  {
    this.curQuest = null;
    this.count = 0;
  }
}
