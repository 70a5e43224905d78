/*
 * Fills a warrior slot. The background shows unless hideAll is set, and the icon and level show
 * only when npcId has NPC data. Unknown ids fall back to a blank NpcData, whose Id of 0 counts as
 * absent.
 */
using System;
using UnityEngine;


public class UIWarriorController : MonoBehaviourEx
{
    public UIEventTrigger eventTrigger;
    public UISprite sprite_BG;
    public UISprite sprite_Icon;
    public UILabel label_Level;

    public void UpdateWidget(bool hideAll, UInt16 npcId = 0, UInt16 level = 0, EventDelegate onClickEvent = null)
    {
        NpcData npcData = Data.Inst.npcData.ContainsKey(npcId) ? Data.Inst.npcData[npcId] : new NpcData();

        bool existNpc = npcData.Id != 0 && !hideAll;

        if (eventTrigger != null)
        {
            // The trigger stays enabled for a shown but empty slot, with info 0. Handlers are
            // always cleared, so a null onClickEvent leaves no click action.
            eventTrigger.triggerInfo = existNpc ? npcId : (UInt16)0;
            eventTrigger.enabled = !hideAll;
            eventTrigger.onClick.Clear();
            if (onClickEvent != null)
            {
                eventTrigger.onClick.Add(onClickEvent);
            }
        }

        if (sprite_BG != null)
        {
            sprite_BG.gameObject.SetActive(!hideAll);
            // activeSelf is read back right after being set, so it mirrors the condition above.
            if (sprite_BG.gameObject.activeSelf)
            {
                sprite_BG.color = Color.white;
            }
        }

        if (sprite_Icon != null)
        {
            sprite_Icon.gameObject.SetActive(existNpc);
            if (sprite_Icon.gameObject.activeSelf)
            {
                sprite_Icon.spriteName = Function.GetNpcPicture(npcId);
            }
        }

        if (label_Level != null)
        {
            // Level 0 hides the label; for example, level 5 shows "Lv.5".
            label_Level.gameObject.SetActive(existNpc && level > 0);
            if (label_Level.gameObject.activeSelf)
            {
                label_Level.text = "Lv." + level.ToString();
            }
        }
    }
}
