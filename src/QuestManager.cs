/*
 * Owns the full quest list, built from static tables by ImportQuests or read from a save by
 * LoadQuests, and answers queries by building, place or state. A quest's ID is its position in the
 * list. GetQuestById relies on this to relink each non-Start quest to its required quest after
 * import or load.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class QuestManager {
    private List<Quest> questList; 

    public QuestManager()
    {
        questList = new List<Quest>();
    }

    /// <summary>
    /// Each row's text ID picks a row in texts whose columns 0 and 1 give the main and short text
    /// keys. The row index becomes the quest ID. Linking runs as a second pass because a required
    /// quest can appear later in the table.
    /// </summary>
    public void ImportQuests(int[,]quests, string[,] texts)
    {
        questList = new List<Quest>();
        for (int i = 0; i < quests.GetLength(0); i++)
        {
            questList.Add(new Quest(quests[i, (int)QuestArray.PlaceId], (BuildingType)quests[i, (int)QuestArray.BuildingType], texts[quests[i, (int)QuestArray.TextId], 0],texts[quests[i, (int)QuestArray.TextId], 1], quests[i, (int)QuestArray.ReqQuest], quests[i, (int)QuestArray.GoldRew], quests[i, (int)QuestArray.PersonId], (QuestType)quests[i, (int)QuestArray.Type], i));
        }

        for (int index = 0; index < questList.Count; index++)
        {
            if (questList[index].Type != QuestType.Start)
            {
                questList[index].RequiredQuest = GetQuestById(questList[index].RequiredID);
            }
        }
        
    }

    public List<Quest> GetQuests(BuildingType type, int placeId)
    {
        List<Quest> result = new List<Quest>();
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i].BldngType == type && questList[i].PlaceId == placeId)
            {
                result.Add(questList[i]);
            }
        }
        return result;
    }

    public void SaveQuests(BinaryWriter bw)
    {
        bw.Write(questList.Count);

        for (int i = 0; i < questList.Count; i++)
        {
            questList[i].WriteQuest(bw);
        }
    }

    /// <summary>
    /// Relinking works only if each saved quest's ID matches its position in the saved order.
    /// </summary>
    public void LoadQuests(BinaryReader br)
    {
        int count = br.ReadInt32();
        questList = new List<Quest>();

        for (int i = 0; i < count; i++)
        {
            questList.Add(Quest.ReadQuest(br));
        }

        for (int index = 0; index < questList.Count; index++)
        {
            if (questList[index].Type != QuestType.Start)
            {
                questList[index].RequiredQuest = GetQuestById(questList[index].RequiredID);
            }
        }
    }

    /// <summary>
    /// Counts finished End quests; compare GetTotalQuestCount, which counts Start quests.
    /// </summary>
    public int GetFinishedQuestCount ()
    {
        int finishedCount = 0;
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i].Type == QuestType.End && questList[i].Finished)
            {
                finishedCount++;
            }
        }
        return finishedCount;
    }

    public int GetTotalQuestCount() {
        int sum = 0;
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i].Type == QuestType.Start)
            {
                sum++;
            }
        }
        return sum;
    }

    /// <summary>
    /// Only sets the active flag. Unlike Quest.AcceptQuest, it notifies no building, closes no
    /// required quest and pays no reward.
    /// </summary>
    public void AcceptQuest(Quest quest)
    {
        quest.Activate();
    }

    public List<Quest> getActiveQuests()
    {
        List<Quest> result = new List<Quest>();
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i].Active)
            {
                result.Add(questList[i]);
            }
        }
        return result;
    }

    public int GetActiveQuestsCount()
    {
        int active = 0;
        
        for (int i = 0; i < questList.Count; i++)
        {
            if (questList[i].Active)
            {
                active++;
            }
        }
        return active;
    }

    /// <summary>
    /// Plain list indexing, so an ID outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public Quest GetQuestById(int id)
    {
        return questList[id];
    }
}
