/*
 * Buttons in the town view: map, search, quest log and options.
 */
using UnityEngine;

public enum TownButtonType
{
    Map,
    Search,
    QuestLog,
    Options
}
