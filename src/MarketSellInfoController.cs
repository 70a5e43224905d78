/*
 * Holds editor-assigned widgets of a market sell panel: an item slot, count and price inputs, and
 * increment and decrement sprites.
 */
using UnityEngine;
using DG.Tweening;

public class MarketSellInfoController : MonoBehaviourEx
{
    public UISprite sprite_BG;
    public UIItemController item;
    public UIInput input_Count;
    public UIInput input_Price;
    public UISprite sprite_Inc;
    public UISprite sprite_Dec;
}
