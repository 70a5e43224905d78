/*
 * Fills one NPC slot widget with its background, icon, stack count and click handler, showing or
 * hiding each part depending on whether an npc id is given. The parameterless overload empties and
 * hides the slot. Every widget reference is optional, and null ones are skipped.
 */
using System;
using UnityEngine;


public class UINpcController : MonoBehaviourEx
{
    public UIEventTrigger eventTrigger;
    public UISprite sprite_BG;
    public UISprite sprite_Icon;
    public UILabel label_Stack;
    public UILabel label_Name;

    public ParticleSystem Particle_Light;

    /// <summary>
    /// Replaced only when npcId is found in Data.Inst.npcData; otherwise the previous value stays.
    /// </summary>
    NpcData npcData;

    public ItemSaveInfo itemSaveInfo;
    public UInt16 warriorIndex;

    public void UpdateWidget()
    {
        // npcId 0 with emptyHideBG true makes showAll false, which hides the whole object.
        UpdateWidget(true, 0, 0, null, null, false);
    }

    public void UpdateWidget(bool emptyHideBG, UInt16 npcId = 0, UInt32 stackCount = 1, EventDelegate onClickEvent = null, ItemSaveInfo saveInfo = null, bool isHave = true)
    {
        // Keeps a new ItemSaveInfo built from the caller's three fields, while the trigger below
        // receives the caller's own object.
        itemSaveInfo = saveInfo != null ? new ItemSaveInfo(saveInfo.bagIndex, saveInfo.itemIndex, saveInfo.stackCount) : null;
        // For example, npcId 0 with emptyHideBG false still shows an empty framed slot.
        bool showAll = npcId != 0 || !emptyHideBG;

        if (Data.Inst.npcData.ContainsKey(npcId))
        {
            npcData = Data.Inst.npcData[npcId];
        }

        gameObject.SetActive(showAll);

        if (eventTrigger != null)
        {
            // The click handler and trigger enable state change only when a new handler is passed;
            // otherwise the previous ones remain.
            if (onClickEvent != null)
            {
                eventTrigger.enabled = showAll;
                eventTrigger.onClick.Clear();
                eventTrigger.onClick.Add(onClickEvent);
            }

            eventTrigger.triggerInfo = saveInfo;
        }

        if (sprite_BG != null)
        {
            sprite_BG.gameObject.SetActive(showAll);
            if (showAll)
            {
                if (npcId != 0)
                {
                    sprite_BG.color = Function.GetNpcColor(npcData.color);
                }
                else
                {
                    // An empty but visible slot gets the dark gold frame.
                    sprite_BG.color = Text.darkgold;
                }
            }
        }

        if (sprite_Icon != null)
        {
            sprite_Icon.gameObject.SetActive(npcId != 0);
            if (showAll)
            {
                sprite_Icon.atlas = UIs.GetAtlas(UIs.EAtlas.Npc);
                sprite_Icon.spriteName = Function.GetNpcPicture(npcId);
            }

            if (isHave)
            {
                sprite_Icon.color = Text.white;
            }
            else
            {
                // Not owned: the icon is dimmed to gray at half alpha.
                sprite_Icon.color = Text.gray;
                sprite_Icon.alpha = 0.5f;
            }
        }

        if (label_Stack != null)
        {
            // Counts of 0 or 1 show no number; for example, 5 shows "5".
            label_Stack.gameObject.SetActive(showAll && stackCount > 1);
            if (showAll && stackCount > 1)
            {
                label_Stack.text = stackCount.ToString();
            }
        }
    }

}
