/*
 * Scenery parts of the market view; only the background exists.
 */
using UnityEngine;

public enum MarketScenery
{
    Bkg
}
