/*
 * Buttons in the cantor view: back, diamonds, buy cart and sell cart.
 */
using UnityEngine;

public enum CantorButtonType
{
    Back,
    Dimonds,
    BuyCart,
    SellCart
}
