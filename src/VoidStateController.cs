using UnityEngine;


/// <summary>
/// Detail panel for a skill's current and next level.
/// </summary>
public class VoidStateController : MonoBehaviourEx
{
    public UILabel label_SkillTitle;//技能标题
    public UILabel label_SkillLv;//技能等级
    public UILabel label_Lv;//当前等级
    public UILabel label_LvEffect;//当前等级效果
    public UILabel label_LvUp;//下一级等级
    public UILabel label_LvUpEffect;//下一级效果
    public UILabel label_LvUpRequire;//下一级需求
    /// <summary>
    /// Each name entry pairs with the label_RequireQuantity entry at the same index.
    /// </summary>
    public UILabel[] label_RequireName;//需求素材
    public UILabel[] label_RequireQuantity;//需求数量
}
