/*
 * Scenery parts of the cantor view: body, head and background.
 */
using UnityEngine;

public enum CantorScenery
{
    Body,
    Head,
    Bkg
}
