/*
 * Shows a skill's icon, colour, name and level on one widget; nothing changes when skillId has no
 * entry in Data.Inst.skillData. Every UI reference is optional.
 */
using System;
using UnityEngine;


public class UISkillController : MonoBehaviourEx
{
    public UISprite sprite_Skill;
    public UISprite sprite_SkillColor;
    public UISprite sprite_SkillMask;
    public UILabel label_SkillName;
    public UILabel label_SkillLv;


    public void UpdateSkillShow(UInt16 skillId, UInt16 skillLv, ESkillUiKind skillUiKind, UInt16 pressWarriorIndex = 0)
    {
        SkillData skillData;
        if (Data.Inst.skillData.TryGetValue(skillId, out skillData) == false)
        {
            return;
        }

        if (sprite_Skill != null)
        {
            sprite_Skill.spriteName = Function.GetSkillPicture(skillId);
        }

        if (sprite_SkillColor != null)
        {
            sprite_SkillColor.color = Function.GetSkillColor(skillId);
        }

        if (sprite_SkillMask != null)
        {
            // The mask covers unlearned level-0 skills unless a level-up hint is due, so learnable
            // skills appear unmasked.
            sprite_SkillMask.gameObject.SetActive(skillLv == 0 && Skill.Inst.IsShowSkillLvUpHint(skillId, skillUiKind, pressWarriorIndex) == false);
        }

        if (label_SkillName != null)
        {
            label_SkillName.text = Function.GetSkillName(skillId);
        }

        if (label_SkillLv != null)
        {
            // For example, level 3 shows "Lv: 3".
            label_SkillLv.text = "Lv: " + skillLv.ToString();
        }
    }
}
