/*
 * Title bar sprite slots: date, name and cash.
 */
using UnityEngine;

public enum TilebarSprite
{
    Date,
    Name,
    Cash
}
