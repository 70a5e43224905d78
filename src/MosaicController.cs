using UnityEngine;

/// <summary>
/// One panel of the mosaic screen: the gear being inlaid, or one of its two mosaic slots, with its
/// item widget, name and effect text, level stars, and (on the gear panel) the colour and equip
/// marks of both slots.
/// </summary>
public class MosaicController : MonoBehaviourEx
{
    public UIItemController itemWidgets;
    public UILabel label_Title;
    public UILabel label_Detail;
    public UISprite[] stars;
    public UISprite mosaic1;
    public UISprite mosaic2;
    public UISprite mosaicEquip1;
    public UISprite mosaicEquip2;
}
