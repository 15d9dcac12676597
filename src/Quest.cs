/*
 * Represents one step of a quest chain, tied to a place, a building and a person, with localized
 * text looked up by key and a gold reward. A non-Start step links to a RequiredQuest, and whether
 * it must be offered depends on that quest being active. Accepting a step activates it, closes the
 * required one and, for an End step, pays the reward and checks achievements. WriteQuest and
 * ReadQuest share one field order. The RequiredQuest link is not saved; QuestManager rebuilds it
 * from RequiredID.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

using System.IO;


public class Quest {
    private int PID; //Place ID
    private int ID;
    private BuildingType bt;
    private string textKey;
    private string descKey;
    private int reqID; //Required quest ID
    /// <summary>
    /// Set by QuestManager from reqID after import or load. It stays null for Start quests.
    /// </summary>
    private Quest reqQuest; //Required quest
    private int reward; //Gold reward
    private int perID; //Person ID
    private QuestType type;
    private bool active;
    private bool finished;
    private bool denied;


    public Quest(int placeId, BuildingType buildingType, string bigTxtKey, string smallTxtKey, int requireAcceptedQuestId, int goldReward, int personId, QuestType type, int questID)
    {
        PID = placeId;
        bt = buildingType;
        textKey = bigTxtKey;
        descKey = smallTxtKey;
        reqID = requireAcceptedQuestId;
        reward = goldReward;
        perID = personId;
        this.type = type;
        ID = questID;
    }

    public int PlaceId
    {
        get {
            return PID;
        }
    }

    public int QuestID 
    {
        get {
            return ID;
        }
    }

    public BuildingType BldngType 
    {
        get {
            return bt;
        }
    }

    /// <summary>
    /// string.Format puts the current reward into the localized text's {0} placeholder.
    /// </summary>
    public string Text 
    {
        get {
            return string.Format(TraderManager.Instance.GetString(textKey), reward);
        }
    }

    public string ShortText
    {
        get{
            return TraderManager.Instance.GetString(descKey);
        }
    }

    public int RequiredID
    {
        get {
            return reqID;
        }
    }

    public Quest RequiredQuest
    {
        get
        {
            return reqQuest;
        }

        set
        {
            reqQuest = value;
        }
    }

    public int GoldReward 
    {
        get {
            return reward;
        }
    }

    /// <summary>
    /// Changes both the amount Text shows and what an End step pays on acceptance.
    /// </summary>
    public void UpdateReward(int reward)
    {
        this.reward = reward;
    }

    public int PersonID {
        get {
            return perID;
        }
    }

    public QuestType Type 
    {
        get {
            return type;
        }
    }

    public bool Active
    {
        get {
            return active;
        }
    }

    public bool Finished
    {
        get {
            return finished;
        }
    }

    public bool Denied
    {
        get {
            return denied;
        }
    }

    /// <summary>
    /// The text key comes before the ID and the description key after it. ReadQuest must read in
    /// exactly this order.
    /// </summary>
    public void WriteQuest(BinaryWriter writer) {
        writer.Write(PID);
        writer.Write((int)bt);
        writer.Write(textKey);
        writer.Write(ID);
        writer.Write(descKey);
        writer.Write(reqID);
        writer.Write(reward);
        writer.Write(perID);
        writer.Write((int)type);
        writer.Write(active);
        writer.Write(finished);
        writer.Write(denied);
        

    }

    /// <summary>
    /// Builds the quest through the constructor, then sets the three flags directly. RequiredQuest
    /// stays null until the manager relinks it.
    /// </summary>
    public static Quest ReadQuest(BinaryReader reader) {
        int placeId = reader.ReadInt32();
        BuildingType bt = (BuildingType)reader.ReadInt32();
        string textKey = reader.ReadString();
        int id = reader.ReadInt32();
        string descKey = reader.ReadString();
        int reqId = reader.ReadInt32();
        int reward = reader.ReadInt32();
        int perId = reader.ReadInt32();
        QuestType type = (QuestType)reader.ReadInt32();
        bool active = reader.ReadBoolean();
        bool finished = reader.ReadBoolean(); 
        bool denied = reader.ReadBoolean();

        Quest q = new Quest(placeId, bt, textKey, descKey, reqId, reward, perId, type, id);
        q.active = active;
        q.finished = finished;
        q.denied = denied;

        return q;
    }

    public void Activate()
    {
        Debug.Log("Activate: " + QuestID);
        active = true;
    }

    public void Deactivate()
    {
        Debug.Log("Deactivate: " + QuestID);
        active = false;
    }

    public void Deny()
    {
        denied = true;
    }

    /// <summary>
    /// Only a Start quest that is not denied, not finished and not active can be offered.
    /// </summary>
    public bool CanBeAvailable()
    {
        if (denied)
        {
            return false;
        } else
        if (type == QuestType.Start && !finished && !Active)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsEnd()
    {
        return type == QuestType.End;
    }

    /// <summary>
    /// A follow-up step must be offered once its required quest is active, provided it is neither
    /// active nor finished itself. Start quests never qualify.
    /// </summary>
    public bool MustBeAvailable()
    {
        if (type == QuestType.Start || finished || active)
        {
            return false;
        } else
        if (reqQuest != null && reqQuest.Active)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Activates first, then notifies the matching building of the current place. For any other
    /// building type it returns at that point, so the required quest stays open and nothing is
    /// paid. Otherwise the required step is marked finished and inactive. An End step also finishes
    /// itself and pays through AddCash, which can end the game. Quest IDs 93 and 87 each grant a
    /// named achievement before the quest-count check.
    /// </summary>
    public void AcceptQuest()
    {
        Activate();
        switch(bt)
        {
            case (BuildingType.Bar):
                TraderManager.Instance.CurrentPlace.Bar.OnQuestAccepted();
                break;
            case BuildingType.Exchange:
                TraderManager.Instance.CurrentPlace.Exchange.OnQuestAccepted();
                break;
            case BuildingType.Market:
                TraderManager.Instance.CurrentPlace.Market.OnQuestAccepted();
                break;
            default:
                return;
        }
        Debug.Log("ON ACCEPT QUEST: " + this.QuestID);


        
        if (RequiredQuest != null) {
            RequiredQuest.finished = true;
            RequiredQuest.active = false;
        }
        if (type == QuestType.End)
        {
            finished = true;
            active = false;
            TraderManager.Instance.CurrentPlayer.AddCash(reward);
            if (ID == 93)
            {
                
                TraderManager.Instance.FinishAchievment((int)AchievementID.Pious);
            }
            else if (ID == 87)
            {
                TraderManager.Instance.FinishAchievment((int)AchievementID.EnlightenedMind);
            }
            TraderManager.Instance.CheckQuestCountAchievment();
        }

    }
}
