/*
 * Shows a scrollable, centered row of npcs, either warriors or beauties, with details for the one
 * in the middle. OnLoadComplete wires the two scroll controllers and the centering callback.
 * OnOpenUI then stores the id list and the mode and scrolls to the requested npc.
 * warriorItemController_OnUpdate renames each pooled item to its data index, and warriorOnCenter
 * parses that name back to set currentNpcId, which the detail panels and button handlers read.
 * preNpcId survives reopening, so the last centered npc comes back until Close_OnClick clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWarriorInfo : UIController
{
    /// <summary>
    /// Chooses between two modes, which differ in the textures, their size and tint, the visible
    /// buttons and the star row.
    /// </summary>
    public enum EWhoUse
    {
        Warrior = 0,
        Beauty
    }

	private EWhoUse whoUse = 0;

	/// <summary>
	/// Five star objects; for a star count n, the first n are active.
	/// </summary>
	public GameObject[] StarGroup = new GameObject[5];

	public UIScrollController warriorItemController = null;
	private struct WarriorItem
	{
		public GameObject ItemObject;
		public UITexture Texture_Warrior;
	}
	private List<ushort> warriorList = new List<ushort>();
	/// <summary>
	/// Cached components of the pooled scroll items, indexed [lineIndex, itemIndex] as the scroll
	/// controller reports them.
	/// </summary>
	private WarriorItem[,] warriorItem = null;

	public UICenterOnChild warriorOnChild = null;

	public UIScrollController sourceItemController = null;
	private struct WarriorSourceItem
	{
		public UIEventTrigger eventTrigger;
		public UISprite sprite_ButtonBG;
		public UILabel label_ButtonLable;
	}
	private List<SourceData.WarriorSource> warriorSourceList = new List<SourceData.WarriorSource>();
	private WarriorSourceItem[,] warriorSourceItem = null; 

	public UITexture texture_BG;

	//名将名字
	public UILabel label_WarrionrName;
    public UILabel label_BigWarrionrName;
	//名将介绍
	public UILabel label_WarriorInfo;
	//无获取来源时的字符
	public UILabel label_WarriorSourceEmpty;
    public GameObject StartUpButton;
    public GameObject ExperenceButton;
    public GameObject HowToGetButton;
	public GameObject SkillButton;

    public GameObject HoToGetGroup;

    public GameObject IntroudctionGroup;

    public GameObject StarGroupObj;
	public UIGrid gridStar;

	private ushort currentNpcId = 0;
	/// <summary>
	/// The last centered npc. It is kept across opens and reset to 0 only by Close_OnClick.
	/// </summary>
	private ushort preNpcId = 0;

	/// <summary>
	/// Flips every frame in Update to alternate the star row's nudge direction.
	/// </summary>
	private bool shakeUse = false;

	/// <summary>
	/// When set, the details open on the source group instead of the introduction.
	/// </summary>
	private bool isOpenSource = false;

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// Parameter order: id list, npc id, mode as a boxed int, open-on-source flag. Any missing
		// parameter takes its default.
		warriorList = paramList.Length >= 1 ? (List<ushort>)paramList[0] : new List<ushort>();
		currentNpcId = paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0;
		whoUse = (EWhoUse)(paramList.Length >= 3 ? (int)paramList[2] : 0);
	    isOpenSource = paramList.Length >= 4 ? (bool)paramList[3] : false;
		// A remembered npc that is in the list overrides the id passed in.
		if (preNpcId != 0 && warriorList.Contains(preNpcId))
		{
			currentNpcId = preNpcId;
		}

		TextureManager.Load("store_pap", BaseCallBack, texture_BG);

		// If the npc is not in the list, the method returns here, so nothing is scrolled and
		// base.OnOpenUI is not reached.
		int targetIndex = -1;
		targetIndex = warriorList.FindIndex((ushort npcId) => { return currentNpcId == npcId; });
		if (targetIndex < 0 || targetIndex >= warriorList.Count)
		{
			return;
		}

		// UpdateTo puts the target's data on the root item, which is then centered.
		warriorItemController.UpdateTo(0, targetIndex);
		warriorOnChild.CenterOn(warriorItemController.RootItem.transform);

		base.OnOpenUI(callByPrevius, paramList);
	}

    /// <summary>
    /// In Warrior mode, the skill button shows only for an owned warrior and star-up hides once
    /// ExcessMaxStar is true. In Beauty mode, all four action buttons and the star row are hidden
    /// and the big name label is filled.
    /// </summary>
    private void SetWhoUseShow()
    {
        switch (whoUse)
        {
            case EWhoUse.Warrior :
				bool haveWarrior = Singleton<Warrior>.Inst.HaveWarrior(currentNpcId);
				SkillButton.SetActive(haveWarrior);
                ExperenceButton.SetActive(true);
                HowToGetButton.SetActive(true);
                StartUpButton.SetActive(!ExcessMaxStar());
                label_BigWarrionrName.text = string.Empty;
		        RefreshWarriorStar();
                break;
            case EWhoUse.Beauty:
                StartUpButton.SetActive(false);
                ExperenceButton.SetActive(false);
                HowToGetButton.SetActive(false);
				SkillButton.SetActive(false);
                label_BigWarrionrName.text = Function.GetNpcName(currentNpcId);
                StarGroupObj.SetActive(false);
                break;
        }
        HoToGetGroup.SetActive(isOpenSource);
        IntroudctionGroup.SetActive(!isOpenSource);
    }

	/// <summary>
	/// Callbacks are assigned before Initialize so that the init callbacks can build the item
	/// caches.
	/// </summary>
	protected override void OnLoadComplete()
	{
		warriorItemController.OnInitializeEnd = warriorItemController_OnInit;
		warriorItemController.OnItemUpdate = warriorItemController_OnUpdate;
		warriorItemController.Initialize();

		warriorOnChild.onCenter = warriorOnCenter;

		sourceItemController.OnInitializeEnd = sourceItemController_OnInit;
		sourceItemController.OnItemUpdate = sourceItemController_OnUpdate;
		sourceItemController.Initialize();

		base.OnLoadComplete();
	}

	/// <summary>
	/// Expects each item to have a child named Texture_Warrior.
	/// </summary>
	private void warriorItemController_OnInit(GameObject[,] items)
	{
		warriorItem = new WarriorItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); ++i)
		{
			for (int j = 0; j < items.GetLength(1); ++j)
			{
				warriorItem[i, j] = new WarriorItem();
				warriorItem[i, j].ItemObject = items[i, j];
				warriorItem[i, j].Texture_Warrior = items[i, j].transform.Find("Texture_Warrior").GetComponent<UITexture>();
			}
		}
	}

	/// <summary>
	/// Returns false for an index outside warriorList or an npc missing from the table. Otherwise
	/// it fills the item and returns true.
	/// </summary>
	private bool warriorItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= warriorList.Count)
		{
			return false;
		}
		if (!Singleton<Data>.Inst.npcData.ContainsKey(warriorList[dataIndex]))
		{
			return false;
		}

		NpcData npcData = Singleton<Data>.Inst.npcData[warriorList[dataIndex]];

		string textureName = string.Empty;
		switch (whoUse)
		{
			case EWhoUse.Warrior :
				textureName = Function.GetWarriorTextureName(npcData.Id);
				warriorItem[lineIndex, itemIndex].Texture_Warrior.color = Consts.Unity_Color_White;
				warriorItem[lineIndex, itemIndex].Texture_Warrior.width = 350;
				warriorItem[lineIndex, itemIndex].Texture_Warrior.height = 350;
				break;
			case EWhoUse.Beauty :
				// Beauties use a 602x502 texture, tinted dark gray (25,25,25) when the player does
				// not have that beauty; warriors use a white 350x350 one.
				textureName = Function.GetBeautyTextureName(npcData.Id);
                if (Singleton<Inn>.Inst.IsHaveBeauty(npcData.Id))
                {
                    warriorItem[lineIndex, itemIndex].Texture_Warrior.color = Consts.Unity_Color_White;
                }
                else
                {
                    warriorItem[lineIndex, itemIndex].Texture_Warrior.color = new Color32(25, 25, 25, 255);
                }
				warriorItem[lineIndex, itemIndex].Texture_Warrior.width = 602;
				warriorItem[lineIndex, itemIndex].Texture_Warrior.height = 502;
				break;
		}
		
		TextureManager.Load(textureName, BaseCallBack, warriorItem[lineIndex, itemIndex].Texture_Warrior);
		// The texture stays hidden until BaseCallBack receives the loaded texture and activates
		// it.
		warriorItem[lineIndex, itemIndex].Texture_Warrior.gameObject.SetActive(false);

		// The texture is placed at the npc's imageX, imageY offset within the item.
		float offsetX = 0;
		offsetX +=  npcData.imageX;
		float offsetY = 0f;
		offsetY += npcData.imageY;
		warriorItem[lineIndex, itemIndex].Texture_Warrior.transform.localPosition = new Vector3(offsetX, offsetY, 0);

		// The name carries the data index, for example "3", which warriorOnCenter parses back into
		// a warriorList index.
		warriorItem[lineIndex, itemIndex].ItemObject.name = dataIndex.ToString();

		return true;
	}

	/// <summary>
	/// Ignores a null object, a name that is not a non-negative integer, or an index past the list.
	/// It then updates both npc ids before checking the npc table, so an unknown id still becomes
	/// current while the labels keep their old text.
	/// </summary>
	private void warriorOnCenter(GameObject centeredObject)
	{
		if (centeredObject == null)
		{
			return;
		}
		int centeredObjectIndex = -1;

		if (string.IsNullOrEmpty(centeredObject.name) ||
			!int.TryParse(centeredObject.name, out centeredObjectIndex) ||
			centeredObjectIndex > int.MaxValue ||
			centeredObjectIndex < 0 )
		{
			return;
		}
		if (centeredObjectIndex >= warriorList.Count)
		{
			return;
		}

		currentNpcId = warriorList[centeredObjectIndex];
		preNpcId = currentNpcId;

		if (!Singleton<Data>.Inst.npcData.ContainsKey(currentNpcId))
		{
			return;
		}

		NpcData npcData = Singleton<Data>.Inst.npcData[currentNpcId];
		label_WarrionrName.text = Function.GetNpcName(npcData.Id);
		label_WarrionrName.color = Function.GetNpcColor(npcData.color);
	    label_BigWarrionrName.color = Function.GetNpcColor(npcData.color);
		label_WarriorInfo.text = Text.Get(npcData.warriorIntroduction);
		// Rebuilds the source list and reapplies the mode layout for the new npc.
		UpdateWarriorSource(npcData.sourceId);
	    SetWhoUseShow();

		TextureManager.Load("store_pap", BaseCallBack, texture_BG);
	}

	/// <summary>
	/// Expects a Button_GoToGet child with Background and Label children.
	/// </summary>
	private void sourceItemController_OnInit(GameObject[,] items)
	{
		warriorSourceItem = new WarriorSourceItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); ++i)
		{
			for (int j = 0; j < items.GetLength(1); ++j)
			{
				warriorSourceItem[i, j] = new WarriorSourceItem();
				warriorSourceItem[i, j].eventTrigger = items[i, j].transform.Find("Button_GoToGet").GetComponent<UIEventTrigger>();
				warriorSourceItem[i, j].sprite_ButtonBG = items[i, j].transform.Find("Button_GoToGet").Find("Background").GetComponent<UISprite>();
				warriorSourceItem[i, j].label_ButtonLable = items[i, j].transform.Find("Button_GoToGet").Find("Label").GetComponent<UILabel>();
			}
		}
	}

	private bool sourceItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= warriorSourceList.Count)
		{
			return false;
		}

		SourceData.WarriorSource sourceData = warriorSourceList[dataIndex];

		Singleton<Source>.Inst.UpdateSourceLabel(warriorSourceItem[lineIndex, itemIndex].label_ButtonLable, sourceData);
	    Singleton<Source>.Inst.UpdateSourceSprite(warriorSourceItem[lineIndex, itemIndex].sprite_ButtonBG, sourceData);

		// GoToGet_OnClick reads this back through UIEventTrigger.current.
		warriorSourceItem[lineIndex, itemIndex].eventTrigger.triggerInfo = sourceData;

		return true;
	}

	/// <summary>
	/// True only when the activity exists, CheckInDay accepts the server start and current times,
	/// and the role level is at least requireLv.
	/// </summary>
	private bool IsActivityInDayAndLv(ushort activityId)
	{
	    bool result = false;

	    if (Singleton<Data>.Inst.activityData.ContainsKey(activityId))
	    {
            ActivityData activityData = Singleton<Data>.Inst.activityData[activityId];
            if (activityData.CheckInDay(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime))
            {
                if (Singleton<Role>.Inst.roleData.level >= activityData.requireLv)
                {
                    result = true;
                }
            }
        }

        return result;
	}

	/// <summary>
	/// Reads the star of the owned warrior, or the table star if the npc is not owned, and is true
	/// when star + 1 exceeds 5. Star 4 gives false and star 5 gives true. An unowned npc missing
	/// from the table gives false.
	/// </summary>
	private bool ExcessMaxStar()
	{
		bool result = false;

		if (!Singleton<Warrior>.Inst.HaveWarrior(currentNpcId))
		{
			if (!Singleton<Data>.Inst.npcData.ContainsKey(currentNpcId))
			{
				return result;
			}
			NpcData npcData = Singleton<Data>.Inst.npcData[currentNpcId];
			if ((npcData.star + 1) > 5)
			{
				result = true;
			}
		}
		else
		{
			ushort targetIndex = Singleton<Warrior>.Inst.GetWarriorIndex(currentNpcId);
			WarriorSaveData saveData = Singleton<Warrior>.Inst.GetWarrior(targetIndex);
			if ((saveData.star + 1) > 5)
			{
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// Lights the first n of the five stars, with n taken from the owned warrior's star, or from
	/// the table star when the npc is not owned.
	/// </summary>
	private void RefreshWarriorStar()
	{
		if (!Singleton<Warrior>.Inst.HaveWarrior(currentNpcId))
		{
			if (!Singleton<Data>.Inst.npcData.ContainsKey(currentNpcId))
			{
				return;
			}
			NpcData npcData = Singleton<Data>.Inst.npcData[currentNpcId];
			for (int i = 0; i < 5; ++i)
			{
				StarGroup[i].SetActive(npcData.star > i);
			}
		}
		else
		{
			ushort targetIndex = Singleton<Warrior>.Inst.GetWarriorIndex(currentNpcId);
			WarriorSaveData saveData = Singleton<Warrior>.Inst.GetWarrior(targetIndex);
			for (int i = 0; i < 5; ++i)
			{
				StarGroup[i].SetActive(saveData.star > i);
			}
		}

		gridStar.enabled = true;
		StarGroupObj.SetActive(false);
		StarGroupObj.SetActive(true);
	}

	/// <summary>
	/// A null texture leaves the target hidden. The parameter must be the UITexture that was passed
	/// to TextureManager.Load.
	/// </summary>
	private void BaseCallBack(Texture texture, object parameter)
	{
		if (texture == null)
		{
			return;
		}

		UITexture callBackTexture = parameter as UITexture;
		callBackTexture.gameObject.SetActive(true);
		callBackTexture.mainTexture = texture;
	}

	/// <summary>
	/// Clearing preNpcId makes the next open honor the npc id passed in.
	/// </summary>
	public void Close_OnClick()
	{
		preNpcId = 0;
		UIs.CloseUI<UIWarriorInfo>();
	}

	public void Next_OnClick()
	{
		int targetIndex = -1;
		targetIndex = warriorList.FindIndex((ushort npcId) => { return currentNpcId == npcId; });
		// With 4 npcs and the current one at index 3, 4 >= 4 stops the scroll at the end.
		if (targetIndex + 1 < 0 || targetIndex + 1 >= warriorList.Count)
		{
			return;
		}

	    HoToGetGroup.SetActive(false);
	    IntroudctionGroup.SetActive(true);
		warriorItemController.UpdateTo(0, targetIndex + 1);
		warriorOnChild.CenterOn(warriorItemController.RootItem.transform);
	}

	public void Previous_OnClick()
	{
		int targetIndex = -1;
		targetIndex = warriorList.FindIndex((ushort npcId) => { return currentNpcId == npcId; });
		// At index 0, or when the current npc is not found (index -1), the result is negative and
		// nothing moves.
		if (targetIndex - 1 < 0 || targetIndex -1 >= warriorList.Count)
		{
			return;
		}

        HoToGetGroup.SetActive(false);
        IntroudctionGroup.SetActive(true);
        warriorItemController.UpdateTo(0, targetIndex - 1);
		warriorOnChild.CenterOn(warriorItemController.RootItem.transform);
	}

	/// <summary>
	/// SetChangeStarData must run before OpenUI, because UIWarriorStarUp.OnOpenUI draws only when
	/// its npcId matches the data stored there. The second argument opens it in preview mode.
	/// </summary>
	public void StarUp_OnClick()
	{
		UIWarriorStarUp starUpInfo = UIs.GetUI<UIWarriorStarUp>();
		if (!starUpInfo)
		{
			return;
		}

		if (ExcessMaxStar())
		{
			return;
		}

		if (!Singleton<Warrior>.Inst.HaveWarrior(currentNpcId))
		{
			// An unowned npc gets fresh save data with only npcId set, and the star-up window
			// takes its stats from the table.
			WarriorSaveData saveData = new WarriorSaveData();
			saveData.npcId = currentNpcId;
			starUpInfo.SetChangeStarData(saveData);
			UIs.OpenUI<UIWarriorStarUp>(saveData, true);
		}
		else
		{
			ushort a_Index = Singleton<Warrior>.Inst.GetWarriorIndex(currentNpcId);
			WarriorSaveData saveData = Singleton<Warrior>.Inst.GetWarrior(a_Index);
			starUpInfo.SetChangeStarData(saveData);
			// WarriorSaveData is a struct, so this raises the star of this copy only, for the
			// preview's next star; the stored warrior keeps its own.
			saveData.star += 1;
			UIs.OpenUI<UIWarriorStarUp>(saveData, true);
		}
	}

	public void Experence_OnClick()
	{
		UIs.OpenUI<UIRelation>(currentNpcId);
	}

	public void HowToGet_OnClick()
	{
		if (!Singleton<Data>.Inst.npcData.ContainsKey(currentNpcId))
		{
			return;
		}
		NpcData npcData = Singleton<Data>.Inst.npcData[currentNpcId];
		UpdateWarriorSource(npcData.sourceId);

		// The introduction group always takes the opposite of the source group's new state.
		HoToGetGroup.SetActive(!HoToGetGroup.activeSelf);
		IntroudctionGroup.SetActive(!HoToGetGroup.activeSelf);
	}

    public void Audio_OnClick()
    {
        switch (whoUse)
        {
            case EWhoUse.Warrior :
                Function.PlayNpcHireAudio(currentNpcId);
                break;
            case EWhoUse.Beauty :
                // In Beauty mode, audio plays only for a beauty the player has.
                if (Singleton<Inn>.Inst.IsHaveBeauty(currentNpcId))
                {
                    Function.PlayNpcHireAudio(currentNpcId);
                }
                break;
        }
        
    }

	/// <summary>
	/// Moves the star row 0.1 right on one frame and 0.1 left on the next, so it jitters in place
	/// with no net drift.
	/// </summary>
	void Update()
	{
		shakeUse = !shakeUse;
		if (shakeUse)
		{
			StarGroupObj.transform.localPosition = new Vector3(StarGroupObj.transform.localPosition.x + 0.1f,
				StarGroupObj.transform.localPosition.y,
				StarGroupObj.transform.localPosition.z);
		}
		else
		{
			StarGroupObj.transform.localPosition = new Vector3(StarGroupObj.transform.localPosition.x - 0.1f,
				StarGroupObj.transform.localPosition.y,
				StarGroupObj.transform.localPosition.z);
		}

	}

	private void UpdateWarriorSource(ushort sourceId)
	{
		SourceData sourceData;

		// For an unknown source id, the previous list and label are left as they were.
		if (!TryGetSource(sourceId, out sourceData))
		{
			return;
		}

		warriorSourceList.Clear();

		// Scans the nine source slots and skips those whose kind is 0.
		for (int i = 0; i < 9; ++i)
		{
			if ((byte)sourceData.warriorSource[i].kind == 0)
			{
				continue;
			}

			warriorSourceList.Add(sourceData.warriorSource[i]);
		}

		// An empty list shows text 318 instead of buttons.
		if (warriorSourceList.Count <= 0)
		{
			label_WarriorSourceEmpty.text = Text.Get(318);
		}
		else
		{
			label_WarriorSourceEmpty.text = string.Empty;
		}

		// Rebinds the source scroll from its first item.
		sourceItemController.UpdateTo(0, 0);
	}

	/// <summary>
	/// Linear search for the first matching id. On a miss it returns false, with data set to a new
	/// SourceData.
	/// </summary>
	private bool TryGetSource(ushort sourceId, out SourceData data)
	{
		bool result = false;
		data = new SourceData();
		for (int i = 0; i < Singleton<Data>.Inst.sourceData.Length; ++i)
		{
			if (sourceId == Singleton<Data>.Inst.sourceData[i].id)
			{
				result = true;
				data = Singleton<Data>.Inst.sourceData[i];
				break;
			}
		}

		return result;
	}

	public void GoToGet_OnClick()
	{
		SourceData.WarriorSource sourceData = (SourceData.WarriorSource)UIEventTrigger.current.triggerInfo;

		Singleton<Source>.Inst.GoSourceUI(sourceData);
	}

	/// <summary>
	/// The skill window opens only for an owned warrior.
	/// </summary>
	public void Skill_OnClick()
	{
		if (!Singleton<Warrior>.Inst.HaveWarrior(currentNpcId))
		{
			return;
		}

		UIs.OpenUI<UISkill>(UISkill.eTab.Warrior, currentNpcId);
	}
}
