/*
 * Lists timed announcements in a scroll list and shows the selected one, either as a title and
 * body text or by opening its URL. OnLoadComplete wires the scroll controller callbacks, which
 * build and fill the row widgets, so it has to run before the panel is opened. When
 * Role.appPublished is true, URL entries (kind 2) are listed before text entries (kind 1), and
 * each group is sorted by descending id. Otherwise only text entries are listed. The first entry
 * becomes currentAnnouncementId, and a click on another row replaces it and redraws the highlight.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAnnouncement : UIController
{
	public UILabel label_Title;
	public UILabel label_Content;
	public UIScrollView scrollView_Content;
	public UIScrollController scrollController;
	public GameObject gameObject_Close;
    public GameObject gameObject_Title;
	public UISprite sprite_BG;
	public GameObject gameobject_info_Bg;

	private Vector3 gameObject_Close_Pos;//回退位置；
	private Vector3 gameObject_Title_Pos;
	/// <summary>
	/// Widget handles for each pooled cell, indexed by the same line and item indices the scroll
	/// controller later passes to ScrollController_OnUpdate.
	/// </summary>
	private AnnouncementItem[,] announcementItem;
	/// <summary>
	/// Announcement ids in display order; the scroll controller's dataIndex is a position in this
	/// list.
	/// </summary>
	private List<ushort> announcementList = new List<ushort>();
	/// <summary>
	/// Scratch list holding the kind 1 ids, which are appended after the kind 2 ids so text entries
	/// come last.
	/// </summary>
	private List<ushort> announcementList_unUrl = new List<ushort>();
	/// <summary>
	/// Id of the highlighted entry, or 0 when the list is empty.
	/// </summary>
	private ushort currentAnnouncementId;
	private bool isURLAnnouncement = false;
	/// <summary>
	/// Cleared after the first URL selection, so the blank page is opened only once per instance.
	/// </summary>
	private bool firstClick = true;


	class AnnouncementItem
	{
		public UIEventTrigger eventTrigger;
		public UILabel label_Title;
		public UISprite sprite_New;
		public UISprite sprite_BG;
	}

	/// <summary>
	/// Each pooled cell must have children named Sprite_BG (carrying both a UISprite and a
	/// UIEventTrigger), Label_Title and Sprite_New, or the lookups below fail.
	/// </summary>
	private void ScrollController_OnInit(GameObject[,] items)
	{
		announcementItem = new AnnouncementItem[items.GetLength(0),items.GetLength(1)];
		for(int lineIndex = 0;lineIndex < items.GetLength(0);lineIndex ++)
		{
			for(int itemIndex = 0;itemIndex < items.GetLength(1);itemIndex ++)
			{
				announcementItem[lineIndex,itemIndex] = new AnnouncementItem();
				announcementItem[lineIndex,itemIndex].sprite_BG = items[lineIndex,itemIndex].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
				announcementItem[lineIndex,itemIndex].eventTrigger = items[lineIndex,itemIndex].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				announcementItem[lineIndex,itemIndex].label_Title = items[lineIndex,itemIndex].transform.FindChild("Label_Title").GetComponent<UILabel>();
				announcementItem[lineIndex,itemIndex].sprite_New = items[lineIndex,itemIndex].transform.FindChild("Sprite_New").GetComponent<UISprite>();
			}
		}
	}

	/// <summary>
	/// Returns false, leaving the cell untouched, when dataIndex is outside announcementList or the
	/// id has no data entry.
	/// </summary>
	private bool ScrollController_OnUpdate (int dataIndex,int lineIndex,int itemIndex,Vector3 itemPosition)
	{
		if(dataIndex < 0 || dataIndex >= announcementList.Count)
		{
			return false;
		}

		if(!Singleton<Data>.Inst.announcementData.ContainsKey(announcementList[dataIndex]))
		{
			return false;
		}

		// The row matching currentAnnouncementId gets the chosen tag and text colours, and every
		// other row gets the unchosen ones.
		announcementItem[lineIndex,itemIndex].sprite_BG.color = currentAnnouncementId == announcementList[dataIndex] ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		announcementItem[lineIndex,itemIndex].label_Title.color = currentAnnouncementId == announcementList[dataIndex] ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		// The id is stored as a boxed ushort, which is the type Announcement_OnClick checks for
		// before reading it back.
		announcementItem[lineIndex,itemIndex].eventTrigger.triggerInfo = announcementList[dataIndex];
		announcementItem[lineIndex,itemIndex].label_Title.text = Text.Get(Singleton<Data>.Inst.announcementData[announcementList[dataIndex]].title);
		announcementItem[lineIndex,itemIndex].sprite_New.gameObject.SetActive(Singleton<Data>.Inst.announcementData[announcementList[dataIndex]].isNew);

		return true;
	}
	
	protected override void OnLoadComplete()
	{
		// The callbacks are assigned before Initialize so they are already in place when it runs.
		scrollController.OnInitializeEnd = ScrollController_OnInit;
		scrollController.OnItemUpdate = ScrollController_OnUpdate;
		scrollController.Initialize();

		gameObject_Close_Pos = gameObject_Close.transform.localPosition;//拿到回退的位置.
		gameObject_Title_Pos = gameObject_Title.transform.localPosition;
	}
	
	protected override void OnOpenUI (bool callByPrevius,object[] paramList)
	{
		if (Singleton<Role>.Inst.appPublished == true) //进入这个流程，不是提审期间的情况
		{
			OpenUI_UnForSubmit (callByPrevius, paramList);
		} 
		else //如果是提审期间
		{
			OpenUI_ForSubmit (callByPrevius, paramList);
		}
	}
	
	protected override bool OnCloseUI(object[] paramList)
	{
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Kind 1 entries whose time window holds for the server start and current time are the only
	/// entries listed on this path.
	/// </summary>
	private void OpenUI_ForSubmit(bool callByPrevius,object[] paramList)
	{
		announcementList.Clear();
		
		//提取所有不是Url的公告
		foreach(AnnouncementData item in Singleton<Data>.Inst.announcementData.Values)
		{
			if(item.CheckInTime(Singleton<Role>.Inst.serverStartTime,Singleton<Role>.Inst.serverDateTime) == true && item.kind == 1)
			{
				announcementList.Add(item.Id);
			}
		}
		
		announcementList.Sort(SortAnnouncement);
		
		if(announcementList.Count > 0)
		{
			currentAnnouncementId = announcementList[0];
		}
		else
		{
			currentAnnouncementId = 0;
		}
		
		// The list and current id are set before the base open and the scroll reset, so the first
		// redraw already shows the right rows and highlight.
		base.OnOpenUI (callByPrevius,paramList);
		
		scrollController.UpdateTo(0,0);
		
		UpdateContent();
	}

	/// <summary>
	/// Example: kind 2 ids {3, 7} and kind 1 ids {5, 9} become [7, 3, 9, 5], and 7 is selected and
	/// opened as a URL.
	/// </summary>
	private void OpenUI_UnForSubmit(bool callByPrevius,object[] paramList)
	{
		announcementList.Clear();
		announcementList_unUrl.Clear();
		
		//提取所有Url公告
		foreach(AnnouncementData item in Singleton<Data>.Inst.announcementData.Values)
		{
			if(item.CheckInTime(Singleton<Role>.Inst.serverStartTime,Singleton<Role>.Inst.serverDateTime) == true && item.kind == 2)//如果是URL的话
			{
				announcementList.Add(item.Id);
			}
		}
		
		announcementList.Sort(SortAnnouncement);
		
		//提取所有不是Url的公告
		foreach(AnnouncementData item in Singleton<Data>.Inst.announcementData.Values)
		{
			if(item.CheckInTime(Singleton<Role>.Inst.serverStartTime,Singleton<Role>.Inst.serverDateTime) == true && item.kind == 1)//如果不是URL的话
			{
				announcementList_unUrl.Add(item.Id);
			}
		}
		
		announcementList_unUrl.Sort(SortAnnouncement);
		
		//融合两个list
		announcementList.AddRange(announcementList_unUrl);
		
		if(announcementList.Count > 0)
		{
			currentAnnouncementId = announcementList[0];
		}
		else
		{
			currentAnnouncementId = 0;
		}
		
		base.OnOpenUI (callByPrevius,paramList);
		
		scrollController.UpdateTo(0,0);
		
		// When the current id has no data entry, as happens with the 0 set for an empty list
		// unless 0 is a key, UpdateContent blanks both labels.
		if(!Singleton<Data>.Inst.announcementData.ContainsKey(currentAnnouncementId))
		{
			UpdateContent();
			return;
		}
		
		// Text entries show the info background with their text, while URL entries hide it and
		// hand the URL to LoadUrl.
		if(Singleton<Data>.Inst.announcementData[currentAnnouncementId].kind == 1)
		{
			UpdateContent();
			gameobject_info_Bg.SetActive(true);
			isURLAnnouncement = false;
		}
		else if(Singleton<Data>.Inst.announcementData[currentAnnouncementId].kind == 2)
		{
			gameobject_info_Bg.SetActive(false);
			LoadUrl(Singleton<Data>.Inst.announcementData[currentAnnouncementId].url);
			isURLAnnouncement = true;
		}
	}

	/// <summary>
	/// 公告照最新上架排序，ID越大越靠前
	/// </summary>
	private int SortAnnouncement(ushort a,ushort b)
	{
		if(a > b) 
		{
			return -1;
		}
		else if(a < b)
		{
			return 1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Scrolls the body back to the top, then fills the labels from the current entry, or empties
	/// them when the id is unknown.
	/// </summary>
	public void UpdateContent()
	{
		scrollView_Content.ResetPosition();
		
		if(Singleton<Data>.Inst.announcementData.ContainsKey(currentAnnouncementId))
		{
            label_Title.text = Text.Get(Singleton<Data>.Inst.announcementData[currentAnnouncementId].title);
			label_Content.text = Text.Get(Singleton<Data>.Inst.announcementData[currentAnnouncementId].content);
		}
		else 
		{
			label_Title.text = string.Empty;
			label_Content.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Ignores clicks without a ushort trigger payload, with an unknown id, or on the entry that is
	/// already selected.
	/// </summary>
	public void Announcement_OnClick()
	{
		if(UIEventTrigger.current == null)
		{
			return;
		}
		
		if(UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		
		if(UIEventTrigger.current.triggerInfo is ushort == false)
		{
			return;
		}
		
		ushort announcementId = (ushort)UIEventTrigger.current.triggerInfo;

	    if(!Singleton<Data>.Inst.announcementData.ContainsKey(announcementId))
		{
			return;
		}

		if(currentAnnouncementId == announcementId)
		{
			return;
		}
		
		currentAnnouncementId = announcementId;
		// Redraws the visible rows so the highlight colours follow the new currentAnnouncementId.
		scrollController.Refresh();

		if (Singleton<Role>.Inst.appPublished == true)//非提审期间
		{
			if(Singleton<Data>.Inst.announcementData[currentAnnouncementId].kind == 1)
			{
				gameobject_info_Bg.SetActive(true);
				UpdateContent();
				isURLAnnouncement = false;
			}
			else if(Singleton<Data>.Inst.announcementData[currentAnnouncementId].kind == 2)
			{
				// On the first URL selection in this instance, about:blank is opened before the
				// entry's own URL.
				if(firstClick == true)
				{
					LoadUrl("about:blank", false);
					firstClick = false;
				}
				gameobject_info_Bg.SetActive(false);
				LoadUrl(Singleton<Data>.Inst.announcementData[currentAnnouncementId].url);
				isURLAnnouncement = true;
			}
		} 
		else//如果是在提审期间
		{
			// While the app is not published, only text entries are listed, so only the text view
			// is refreshed.
			UpdateContent();
		}
	}
	
	/// <summary>
	/// Passes url straight to Application.OpenURL.
	/// </summary>
	private void LoadUrl(string url, bool open = true)
	{
		Application.OpenURL(url);
	}
	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIAnnouncement>();
	}
}
