/*
 * Buttons in the tavern view: back, buy beer, fire and hire.
 */
using UnityEngine;

public enum TavernButtonType
{
    Back,
    BuyBeer,
    FireMan,
    HireMan
}
