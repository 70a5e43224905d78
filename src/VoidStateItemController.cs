/*
 * Holds only references for one skill upgrade entry and a settable index.
 */
using UnityEngine;


public class VoidStateItemController : MonoBehaviourEx
{
    public UILabel label_SkillTitle;//技能标题
    public UILabel label_SkillLv;//技能等级
    public UISprite sprite_Light;//技能点亮
    public ButtonController btn_LvUp;//升级按钮
    public ButtonController btn_LvUpMax;//满级按钮

    public int index
    {
        get;
        set;
    }
}
