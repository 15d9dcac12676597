/*
 * Scenery parts of the tavern view: body, head and background.
 */
using UnityEngine;

public enum TavernScenery
{
    Body,
    Head,
    Bkg
}
