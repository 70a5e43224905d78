/*
 * Holds editor-assigned references to the widgets of an item hint panel, including its item slot,
 * text labels, comparison display and rows of star and mosaic sprites; it has no behaviour of its
 * own.
 */
using UnityEngine;
using DG.Tweening;

public class HintController : MonoBehaviourEx
{
    public UIItemController item;
    public UILabel label_Name;
    public UILabel label_Direction;
    public UILabel label_Detail;
    public UISprite sprite_BG;
    public UISprite sprite_CompareInfo;
    public UILabel label_CompareInfo;
    public UILabel label_FightPointCaption;
    public UISprite sprite_Line;
    public UISprite[] sprite_Stars;
    public UISprite[] sprite_Mosaic;
    public UISprite[] sprite_MosaicEquip;
}
