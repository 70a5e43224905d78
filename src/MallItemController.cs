/*
 * Holds editor-assigned widgets for one mall entry, with its item slot, time and
 * label_Prece1/label_Prece2 labels, buy button, markers, large picture and the MallData it holds;
 * it has no logic.
 */
using UnityEngine;
using DG.Tweening;

public class MallItemController : MonoBehaviourEx
{
    public UIItemController item;
    public UILabel label_Time;
    public UILabel label_Prece1;
    public UILabel label_Prece2;
    public ButtonController sprite_Buy;
    public UISprite sprite_Special;
    public UISprite sprite_PriceLine;
    public MallData mallData;
    public UITexture bigPic;
    public UISprite sprite_SoldOut;
}
