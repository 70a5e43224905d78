/*
 * Shows a before-and-after preview of raising a warrior's star. SetChangeStarData must run first:
 * it stores the current star and four stats in fields and remembers the save data. OnOpenUI draws
 * nothing unless the save data it receives has that same npcId. For an unowned npc both sides come
 * from table grow data, at the table star and one above; for an owned npc both come from
 * FightFormula.GetAttribute. The skill tied to the shown star is displayed at level 1.
 */
using UnityEngine;

class UIWarriorStarUp : UIController
{
	public GameObject[] StarGroup = new GameObject[5];
	public GameObject[] PreStarGroup = new GameObject[5];
	public GameObject[] CurStarGroup = new GameObject[5];

	public UITexture texture_BG;

	public UITexture texture_Warrior;
	public UILabel label_WarrionrName;

	public UILabel label_PreHp;
	public UILabel label_PreDef;
	public UILabel label_PreAtk;
	public UILabel label_PreMagic;

	public UILabel label_AfterHp;
	public UILabel label_AfterDef;
	public UILabel label_AfterAtk;
	public UILabel label_AfterMagic;

	public UISprite sprite_Skill;
	public UILabel label_SkillName;
	public UILabel label_SkillLv;
	public UILabel label_SkillInfo;
	public GameObject GoSkillButton;

	public UIGrid gridStar;
	public UIGrid preGridStar;
	public UIGrid curGridStar;

	/// <summary>
	/// Set by SetChangeStarData; its npcId decides whether OnOpenUI draws.
	/// </summary>
	private WarriorSaveData preWarriorSaveData = new WarriorSaveData();
	private WarriorSaveData warriorSaveData = new WarriorSaveData();

	/// <summary>
	/// Preview mode hides the skill-upgrade button.
	/// </summary>
	private bool preView;

	private ushort openSkillId = 0;

	/// <summary>
	/// The "before" star and stats, computed by SetChangeStarData and only displayed here.
	/// </summary>
	private byte preStar = 0;
	private int preHp = 0;
	private int preDef = 0;
	private int preAtk = 0;
	private int preMagic = 0;

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// Parameters: the save data to show as "after", then the preview flag.
		warriorSaveData = paramList.Length >= 1 ? (WarriorSaveData)paramList[0] : new WarriorSaveData();
		preView = paramList.Length >= 2 ? (bool)paramList[1] : false;

		GoSkillButton.SetActive(!preView);

		if (warriorSaveData.npcId != preWarriorSaveData.npcId)
		{
			return;
		}

		if (!Singleton<Data>.Inst.npcData.ContainsKey(warriorSaveData.npcId))
		{
			return;
		}
		NpcData data = Singleton<Data>.Inst.npcData[warriorSaveData.npcId];

		string textureName = "Warrior_" + data.warriorImage.ToString();

		TextureManager.Load("store_pap", BaseCallBack, texture_BG);

		texture_Warrior.gameObject.SetActive(false);
		TextureManager.Load(textureName, BaseCallBack, texture_Warrior);

		float offsetX = 0;
		offsetX += data.imageX;
		float offsetY = 0f;
		offsetY += data.imageY;
		texture_Warrior.transform.localPosition = new Vector3(offsetX, offsetY, 0);

		label_WarrionrName.text = Function.GetNpcName(data.Id);
		label_WarrionrName.color = Function.GetNpcColor(data.color);

		for (int i = 0; i < 5; ++i)
		{
			PreStarGroup[i].SetActive(preStar > i);
		}
		preGridStar.enabled = true;

		label_PreHp.text = preHp.ToString();
		label_PreDef.text = preDef.ToString();
		label_PreAtk.text = preAtk.ToString();
		label_PreMagic.text = preMagic.ToString();

		int afterHp = 0;
		int afterDef = 0;
		int afterAtk = 0;
		int afterMagic = 0;

		// For an unowned npc, the grow data is one star above the table star. Each stat is the
		// base value times (1 + rate / 1000), truncated to int. For example, base 1000 and rate
		// 250 give 1250.
		if (!Singleton<Warrior>.Inst.HaveWarrior(warriorSaveData.npcId))
		{
			NpcGrowData npcData;
			if (!FightFormula.GetNpcGrowData(warriorSaveData.npcId, (byte)(data.star + 1), out npcData))
			{
				return;
			}
			afterHp = (int)((double)FightFormula.GetWarriorBaseValue(npcData, EFightFormulaAttribute.Hp) * (1 + (double)FightFormula.GetWarriorBaseRateValue(npcData, EFightFormulaAttribute.Hp) * 1e-3));
			afterDef = (int)((double)FightFormula.GetWarriorBaseValue(npcData, EFightFormulaAttribute.Def) * (1 + (double)FightFormula.GetWarriorBaseRateValue(npcData, EFightFormulaAttribute.Def) * 1e-3));
			afterAtk = (int)((double)FightFormula.GetWarriorBaseValue(npcData, EFightFormulaAttribute.Atk) * (1 + (double)FightFormula.GetWarriorBaseRateValue(npcData, EFightFormulaAttribute.Atk) * 1e-3));
			afterMagic = (int)((double)FightFormula.GetWarriorBaseValue(npcData, EFightFormulaAttribute.Magic) * (1 + (double)FightFormula.GetWarriorBaseRateValue(npcData, EFightFormulaAttribute.Magic) * 1e-3));

			for (int i = 0; i < 5; ++i)
			{
				StarGroup[i].SetActive(data.star + 1 > i);
			}
			for (int i = 0; i < 5; ++i)
			{
				CurStarGroup[i].SetActive(data.star + 1 > i);
			}
			curGridStar.enabled = true;
		}
		else
		{
			// UIWarriorInfo passes a copy whose star is already raised by one, so these stats and
			// stars reflect the next star.
			afterHp = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Hp);
			afterDef = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Def);
			afterAtk = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Atk);
			afterMagic = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Magic);
			for (int i = 0; i < 5; ++i)
			{
				StarGroup[i].SetActive(warriorSaveData.star > i);
			}
			for (int i = 0; i < 5; ++i)
			{
				CurStarGroup[i].SetActive(warriorSaveData.star > i);
			}
			curGridStar.enabled = true;
		}

		label_AfterHp.text = afterHp.ToString();
		label_AfterDef.text = afterDef.ToString();
		label_AfterAtk.text = afterAtk.ToString();
		label_AfterMagic.text = afterMagic.ToString();

		gridStar.enabled = true;

		openSkillId = 0;
		// Star 0 or 1 shows the attack skill and star 2 the normal skill. Stars 3 to 9 index
		// passiveSkill at star - 3, so star 4 uses passiveSkill[1]. Any other star leaves
		// openSkillId at 0.
		switch (warriorSaveData.star)
		{
			case 0 :
			case 1 :
				openSkillId = data.attackSkill;
				break;
			case 2 :
				openSkillId = data.normalSkill;
				break;
			default :
				if (warriorSaveData.star - 3 >= 0 && warriorSaveData.star - 3 <= 6)
				{
					openSkillId = data.passiveSkill[warriorSaveData.star - 3];
				}
				break;
		}

		// When the skill id is not in the table, the method returns before base.OnOpenUI.
		if (!Singleton<Data>.Inst.skillData.ContainsKey(openSkillId))
		{
			return;
		}
		SkillData skillData = Singleton<Data>.Inst.skillData[openSkillId];
		// The icon number is zero-padded to five digits, so 123 becomes "00123".
		sprite_Skill.spriteName = skillData.icon.ToString("00000");
		label_SkillName.text = Text.Get(skillData.name);
		label_SkillLv.text = "Lv.1";
		label_SkillInfo.text = Singleton<Skill>.Inst.GetSkillEffectString(skillData, 1, ESkillUiKind.Warrior, warriorSaveData);

		base.OnOpenUI(callByPrevius, paramList);
	}

	private void BaseCallBack(Texture texture, object parameter)
	{
		if (texture == null)
		{
			return;
		}

		UITexture callBackTexture = parameter as UITexture;

		// Only the warrior texture starts hidden and needs activating; the background only gets
		// its texture.
		if (ReferenceEquals(callBackTexture, texture_Warrior))
		{
			texture_Warrior.gameObject.SetActive(true);
		}

		callBackTexture.mainTexture = texture;
	}

	/// <summary>
	/// Computes the "before" values, using table grow data at the table star for an unowned npc and
	/// the save data for an owned one. If the npc or its grow data is missing, it returns before
	/// preWarriorSaveData is updated, so a later OnOpenUI for that npc draws nothing.
	/// </summary>
	public void SetChangeStarData(WarriorSaveData saveData)
	{

		if (Singleton<Warrior>.Inst.HaveWarrior(saveData.npcId) == false)
		{
			if (!Singleton<Data>.Inst.npcData.ContainsKey(saveData.npcId))
			{
				return;
			}

			NpcData npcData = Singleton<Data>.Inst.npcData[saveData.npcId];
			NpcGrowData growData;
			if (!FightFormula.GetNpcGrowData(saveData.npcId, npcData.star, out growData))
			{
				return;
			}
			preStar = npcData.star;
			preHp = (int)((double)FightFormula.GetWarriorBaseValue(growData, EFightFormulaAttribute.Hp) * (1 + (double)FightFormula.GetWarriorBaseRateValue(growData, EFightFormulaAttribute.Hp) * 1e-3));
			preDef = (int)((double)FightFormula.GetWarriorBaseValue(growData, EFightFormulaAttribute.Def) * (1 + (double)FightFormula.GetWarriorBaseRateValue(growData, EFightFormulaAttribute.Def) * 1e-3));
			preAtk = (int)((double)FightFormula.GetWarriorBaseValue(growData, EFightFormulaAttribute.Atk) * (1 + (double)FightFormula.GetWarriorBaseRateValue(growData, EFightFormulaAttribute.Atk) * 1e-3));
			preMagic = (int)((double)FightFormula.GetWarriorBaseValue(growData, EFightFormulaAttribute.Magic) * (1 + (double)FightFormula.GetWarriorBaseRateValue(growData, EFightFormulaAttribute.Magic) * 1e-3));
		}
		else
		{
			preStar = saveData.star;
			preHp = FightFormula.GetAttribute(saveData, EFightFormulaAttribute.Hp);
			preDef = FightFormula.GetAttribute(saveData, EFightFormulaAttribute.Def);
			preAtk = FightFormula.GetAttribute(saveData, EFightFormulaAttribute.Atk);
			preMagic = FightFormula.GetAttribute(saveData, EFightFormulaAttribute.Magic);
		}

		preWarriorSaveData = saveData;

	}

	public void CloseUI_OnClick()
	{
		UIs.CloseUI<UIWarriorStarUp>();
	}

	/// <summary>
	/// Opens the skill window on the warrior tab with this npc and the skill shown here.
	/// </summary>
	public void GoSkillLvUp_Onclick()
	{
		UIs.OpenUI<UISkill>(UISkill.eTab.Warrior, warriorSaveData.npcId, openSkillId);
	}
}
