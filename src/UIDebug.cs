/*
 * Builds a debug command menu: when loading finishes it fills a popup list with the command labels
 * held in function. When the selection changes, Menu_OnChange clears all parameter inputs and then
 * sets each input's placeholder text for the chosen command. The same labels appear twice, once in
 * function and once as case labels in Menu_OnChange. A label edited in only one place still shows
 * in the list, but its inputs stay at the dash placeholder. Static fields hold state at class
 * level, so every instance shares it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDebug : UIController
{
    public static bool battleLog;
    public static bool showID;
    public static bool showHUDInfo;

    public UIPopupList popupList_Menu;
    public UIInput input_Perpaid;
    public UIInput input_PerpaidKind;
    public UIInput input_ChangeVipLv;
    public UIInput input_BreakPoint;

    /// <summary>
    /// Menu_OnChange reads every element up to input_Para.Length, so any null slot throws when the
    /// menu changes. The widest command fills indices 0 to 13, so the array needs at least 14
    /// entries. If the scene gives it, for example, 10, choosing that command throws an
    /// IndexOutOfRangeException at index 10.
    /// </summary>
    public UIInput[] input_Para = new UIInput[15];

    /// <summary>
    /// The order here is the order of entries in the popup list. There are 25 labels, and each
    /// currently matches one case in Menu_OnChange exactly. A label that matches no case brings up
    /// only dashed placeholders.
    /// </summary>
    private string[] function = new string[]{"新增物品","新增高手","新增精元","新增主線",
                                            "成就次數", "成就標記",
                                            "進入關卡","玩家數值","穴位等級","高手數值","狀態效果",
                                            "幫會等級","客棧等級", "完成副本",
                                            "紅顏好感", "紅顏魅力", "獲得標記", "黑榜對手",
                                            "開啟福袋","關卡開放","查詢座標","玩家血量","個人運標",
                                            "高手絕學","活動任務"};
                                                
    public static int breakPointValue = 0;

    protected override void OnLoadComplete()
    {
        // Clearing first means a repeated load rebuilds the list rather than appending a second
        // copy of every label.
        popupList_Menu.Clear();
        for (int i = 0; i < function.Length; i++)
            popupList_Menu.AddItem(function[i]);
        
        // The base handler runs only after all labels have been added, so the list is already
        // filled by the time it runs.
        base.OnLoadComplete();
    }

    public void BreakPoint_OnChange()
    {
    }

    public void Menu_OnChange()
    {
        // Every field is reset before the new command's placeholders are set. A command that uses
        // fewer fields leaves the rest blank and dashed, with no text left over from the previous
        // command. For example, switching from the 14-field command to a 2-field one leaves
        // indices 2 to 14 cleared.
        for (int i = 0; i < input_Para.Length; i++)
        {
            input_Para[i].value = string.Empty;
            input_Para[i].defaultText = "----------";
        }

        // The switch compares the selected label text as a literal string. There is no default
        // branch, so a value that matches no case keeps the dashes set by the loop above.
        switch (popupList_Menu.value)
        {
            // This is the widest case and fills indices 0 to 13. Index 14 is never given a
            // placeholder by any case, so it always shows dashes.
            case "新增物品":
                input_Para[0].defaultText = "物品編號";
                input_Para[1].defaultText = "數量";
                input_Para[2].defaultText = "品級";
                input_Para[3].defaultText = "成長值";
                input_Para[4].defaultText = "隨機數值1";
                input_Para[5].defaultText = "隨機數值2";
                input_Para[6].defaultText = "隨機數值3";
                input_Para[7].defaultText = "套裝編號";
                input_Para[8].defaultText = "靈魂數值1";
                input_Para[9].defaultText = "靈魂數值2";
                input_Para[10].defaultText = "鍊結數值1";
                input_Para[11].defaultText = "鍊結數值2";
                input_Para[12].defaultText = "進化屬性";
                input_Para[13].defaultText = "進化等級";
                break;
            case "新增高手":
                input_Para[0].defaultText = "高手編號";
                input_Para[1].defaultText = "星等";
                break;
            case "新增精元":
                input_Para[0].defaultText = "高手編號";
                input_Para[1].defaultText = "數量";
                break;
            // Single-parameter commands set only index 0. The reset loop has already dashed
            // indices 1 to 14.
            case "新增主線":
                input_Para[0].defaultText = "任務編號";
                break;
            case "成就次數":
                input_Para[0].defaultText = "成就項目";
                input_Para[1].defaultText = "次數";
                break;
            case "成就標記":
                input_Para[0].defaultText = "成就編號";
                input_Para[1].defaultText = "新增刪除";
                break;
            case "進入關卡":
                input_Para[0].defaultText = "關卡編號";
                input_Para[1].defaultText = "出戰陣容";
                break;
            case "玩家數值":
                input_Para[0].defaultText = "數值種類";
                input_Para[1].defaultText = "數值";
                // The range in this placeholder is only hint text. Nothing in this method checks
                // the value typed into the field.
                input_Para[2].defaultText = "(1~5)獎勵種類";
                break;
            case "穴位等級":
                input_Para[0].defaultText = "目標";
                input_Para[1].defaultText = "部位";
                input_Para[2].defaultText = "等級";
                break;
            case "高手數值":
                input_Para[0].defaultText = "高手編號";
                input_Para[1].defaultText = "數值種類";
                input_Para[2].defaultText = "數值";
                break;
            case "狀態效果":
                input_Para[0].defaultText = "目標";
                input_Para[1].defaultText = "狀態編號";
                input_Para[2].defaultText = "狀態時間";
                break;
            case "幫會等級":
                input_Para[0].defaultText = "數值種類";
                input_Para[1].defaultText = "數值";
                break;
            case "客棧等級":
                input_Para[0].defaultText = "數值種類";
                input_Para[1].defaultText = "數值";
                break;
            case "完成副本":
                input_Para[0].defaultText = "完成支線";
                break;
            case "紅顏好感":
                input_Para[0].defaultText = "紅顏編號";
                input_Para[1].defaultText = "數值";
                break;
            case "紅顏魅力":
                input_Para[0].defaultText = "紅顏編號";
                input_Para[1].defaultText = "數值";
                break;
            case "獲得標記":
                input_Para[0].defaultText = "標記編號";
                input_Para[1].defaultText = "標記開關";
                break;
            case "黑榜對手":
                input_Para[0].defaultText = "對手排名";
                break;
            case "開啟福袋":
                input_Para[0].defaultText = "福袋編號";
                input_Para[1].defaultText = "強制開獎";
                input_Para[2].defaultText = "開啟次數";
                break;
            case "關卡開放":
                // Like several other cases, this one sets only the first two placeholders. The
                // fields it does not name keep the cleared state from the reset loop.
                input_Para[0].defaultText = "關卡數量";
                input_Para[1].defaultText = "關卡星數";
                break;
            case "查詢座標":
                input_Para[0].defaultText = "角色ID";    
                break;
            case "玩家血量":
                input_Para[0].defaultText = "血量";
                break;
            case "個人運標":
                input_Para[0].defaultText = "數值種類";
                input_Para[1].defaultText = "數值";
                break;
            // This is the last case in the switch, and it fills indices 0 to 2. Indices 3 to 14
            // keep their dashes.
            case "高手絕學":
                input_Para[0].defaultText = "武功編號";
                input_Para[1].defaultText = "武功等級";
                input_Para[2].defaultText = "數量";
                break;
            // This case matches the final entry in function, so every label in the list leads to a
            // matching branch.
            case "活動任務":
                input_Para[0].defaultText = "任務編號";
                break;
        }
    }

    public void Submit_OnClick()
    {
    }

    public void Reset_OnClick()
    {
    }

    public void CleanupBag_OnClick()
    {
    }

    public void PassStage_OnClick()
    {
    }


    public void ZeroHurt_OnClick()
    {
    }

    public void ShowID_OnClick()
    {
    }

    public void BattleLog_OnClick()
    {
    }

    public void SuperSuperman_OnClick()
    {
    }

    public void Superman_OnClick()
    {
    }

    public void CrossDay_OnClick()
    {
    }

    public void StupidNpc_OnClick()
    {
    }

    public void HUDInfo_OnClick()
    {
    }

    public void ClearCD_OnClick()
    {
    }

    public void Disconnect_OnClick()
    {
    }

    public void Perpaid_OnClick()
    {
    }

    public void ChangeVipLv_OnClick()
    {
    }

    public void ServerPing_OnClick()
    {
    }

    public void Query_OnClick()
    {
    }

    public void RoleFlagOutTxt_OnClick()
    {
    }

    public void FullFury_OnClick()
    {
    }

    public void MillionHurt_OnClick()
    {
    }

    public void DeviceInfo_OnClick()
    {
    }

    public void ForceLoot_OnClick()
    {

    }

    public void ResetEndlessTower_OnClick()
    {

    }
    public void SkillLvMax_OnClick()
    {
    }

    public void ResetSkillLv_OnClick()
    {
    }

    public void TreasureYang_OnClick()
    {
    }

    public void ScrachCard_OnClick()
    {

    }
    private static Dictionary<string, int> mi;
}
