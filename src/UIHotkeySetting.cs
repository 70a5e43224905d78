/*
 * Lists every function flagged isHotkey that the role isn't restricted from, and lets the player
 * toggle it in Setting.hotKeys. Up to three can be chosen. Each change is saved, and the main UI's
 * hotkeys are refreshed when it is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHotkeySetting : UIController
{
	private class FunctionItem
	{
		public UIEventTrigger eventTrigger;

		public UILabel label_Name;

		public UISprite sprite_Choose;
	}

	public UIScrollController scrollController;

	private UIHotkeySetting.FunctionItem[,] functionItems;

	/// <summary>
	/// Function ids in display order, rebuilt by UpdateUI and indexed by dataIndex in the update
	/// handler.
	/// </summary>
	private List<byte> functionList = new List<byte>();

	private void ScrollController_OnInit(GameObject[,] items)
	{
		this.functionItems = new UIHotkeySetting.FunctionItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.functionItems[i, j] = new UIHotkeySetting.FunctionItem();
				this.functionItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				this.functionItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				this.functionItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
			}
		}
	}

	/// <summary>
	/// Ids missing from functionUIData return false and aren't drawn. The choose mark is shown when
	/// the id is already a hotkey.
	/// </summary>
	private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= this.functionList.Count)
		{
			return false;
		}
		if (!Singleton<Data>.Inst.functionUIData.ContainsKey(this.functionList[dataIndex]))
		{
			return false;
		}
		this.functionItems[lineIndex, itemIndex].eventTrigger.triggerInfo = this.functionList[dataIndex];
		this.functionItems[lineIndex, itemIndex].label_Name.text = Text.Get(Singleton<Data>.Inst.functionUIData[this.functionList[dataIndex]].name);
		this.functionItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive(Singleton<Setting>.Inst.hotKeys.Contains(this.functionList[dataIndex]));
		return true;
	}

	protected override void OnLoadComplete()
	{
		this.scrollController.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_OnInit);
		this.scrollController.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_OnUpdate);
		this.scrollController.Initialize();
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// CheckHotKey runs before the list is built so the marks reflect the checked hotkey set.
		Singleton<Setting>.Inst.CheckHotKey();
		this.UpdateUI();
		base.OnOpenUI(callByPrevius, paramList);
	}

	public void UpdateUI()
	{
		this.functionList.Clear();
		foreach (byte current in Singleton<Data>.Inst.functionUIData.Keys)
		{
			if (Singleton<Data>.Inst.functionUIData[current].isHotkey && !Singleton<Role>.Inst.functionRestricted.Contains(current))
			{
				this.functionList.Add(current);
			}
		}
		this.scrollController.UpdateTo(0, 0);
	}

	public void Function_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		// triggerInfo is an object. The type test keeps the byte cast from throwing
		// InvalidCastException when the value is something else.
		if (!(UIEventTrigger.current.triggerInfo is byte))
		{
			return;
		}
		byte functionId = (byte)UIEventTrigger.current.triggerInfo;
		// Tapping a chosen function removes it. Any other function is added only while fewer than
		// 3 are chosen, and otherwise a message is shown with nothing saved.
		if (Singleton<Setting>.Inst.hotKeys.Contains(functionId))
		{
			Singleton<Setting>.Inst.hotKeys.Remove(functionId);
			Singleton<Setting>.Inst.Save();
		}
		else if (Singleton<Setting>.Inst.hotKeys.Count < 3)
		{
			Singleton<Setting>.Inst.hotKeys.Add(functionId);
			Singleton<Setting>.Inst.Save();
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(799u));
		}
		// The list is redrawn in both cases so the choose marks match the new hotkey set.
		this.scrollController.Refresh();
		UIMain ui = UIs.GetUI<UIMain>();
		if (ui && ui.isVisible)
		{
			ui.UpdateHotKey();
		}
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIHotkeySetting>(new object[0]);
	}
}
