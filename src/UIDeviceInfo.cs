/*
 * Fills diagnostic fields when opened: device score and summary from DeviceInfo, memory sizes from
 * Unity's SystemInfo, and the device detail text and cash-flow log in input fields, before the
 * base class opens the panel.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI界面
/// </summary>
public class UIDeviceInfo : UIController {
  public UILabel Score;
  public UILabel Summary;
  public UILabel SMemory;
  public UILabel GMemory;
  public UIInput Info;
  public UIInput MoneyFlow;
  protected override void OnOpenUI(bool callByPrevius, object[] paramList)
  {
    Score.text = DeviceInfo.Inst.CalScore().ToString();
    Summary.text = DeviceInfo.Inst.GetDeviceSummary();
    // Unity reports both memory sizes in megabytes.
    SMemory.text = SystemInfo.systemMemorySize.ToString();
    GMemory.text = SystemInfo.graphicsMemorySize.ToString();
    Info.value = DeviceInfo.Inst.ShowDetail();
    MoneyFlow.value = CashFlow.Inst._Log.ToString();
    base.OnOpenUI(callByPrevius, paramList);
  }
  protected override bool OnCloseUI(object[] paramList)
  {
    return base.OnCloseUI(paramList);
  }
  protected override void OnLoadComplete()
  {

  }

  public void Close_OnClick() {
    UIs.CloseUI<UIDeviceInfo>();
  }
}
