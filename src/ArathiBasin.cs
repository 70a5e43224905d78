/*
 * Holds client-side occupation state for the ArathiBasin areas. Reset returns it to no occupied
 * area, with both timers at the current server time and the info, record and defense data set to
 * null, so readers must handle null. GiveUpCheckCallback closes the confirm box and sends request
 * 20, 80 only when OK was chosen.
 */
using System.Collections.Generic;

public class ArathiBasin : Singleton<ArathiBasin>
{
    #region 法
    public void Reset()
    {
        ownStageId = 0;
        currentArathiBasinId = 0;
        nextFightTime = Singleton<Role>.Inst.serverDateTime;
        nextResourceTime = Singleton<Role>.Inst.serverDateTime;
        arathiBasinInfos = null;
        recordList = null;
        defenseInfo = null;
    }
    
    public void GiveUpCheckCallback( UICheckBox.ECheckResult result, object param, bool extraCheck )
    {
        UIs.CloseUI<UICheckBox>();
        switch(result)
        {
        case UICheckBox.ECheckResult.OK:
            ClientSocket.Send( 20, 80, true );
            break;
        }
    }
    #endregion

    #region 成員
    public ushort ownStageId; //玩家佔領的中立區域ID，0為未佔領任何區域
    public byte currentArathiBasinId;
    public System.DateTime nextFightTime;
    public System.DateTime nextResourceTime;
    public ArathiBasinInfo[] arathiBasinInfos;
    public List<ArathiBasinRecordData> recordList;
    public ArathiBasinDefenseInfo defenseInfo;
    #endregion
}
