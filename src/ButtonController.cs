/*
 * Holds inspector references for one button's background, selection sprite, caption, tip label and
 * tip sprite, plus an assigned index; it has no behaviour.
 */
using UnityEngine;

public class ButtonController : MonoBehaviourEx
{
    public UISprite sprite_BG;
    public UISprite sprite_Choice;
    public UILabel label_Caption;
    public UILabel label_Tip;
    public SubTagInfo subTagInfo;
    public UISprite sprite_Tip;

    public uint index
    {
        get;
        set;
    }
}
