/*
 * Shows what one more fly level would give a warrior and, once the player confirms, asks the
 * server for it. OnOpenUI reads the warrior by index, fills the skill panel and four stat gains
 * from its flyLevel, and keeps warriorIndex and warriorSaveData. Yes_OnClick checks coin and items
 * against that same save data before it builds the packet.
 */
using System.Collections.Generic;

public class UIWarriorFly : UIController
{
	public UISprite sprite_BG;
	public UISprite sprite_SkillBG;
	public UISprite sprite_Skill;
	public UILabel label_SkillName;
	public UILabel label_SkillDescription;
	public UILabel label_Attack;
	public UILabel label_Magic;
	public UILabel label_Life;
	public UILabel label_Defense;

	private ushort warriorIndex = 0;
	private WarriorSaveData warriorSaveData = default(WarriorSaveData);

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// The first parameter must be a boxed ushort warrior index. With no parameters, index 0 is
		// used.
		warriorIndex = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

		base.OnOpenUI(callByPrevius, paramList);

		NpcData npcData;
		if (!Singleton<Data>.Inst.npcData.TryGetValue(warriorSaveData.npcId, out npcData))
		{
			UIs.CloseUI<UIWarriorFly>();
			return;
		}
       
	    SkillData skillData;
        // The skill panel appears only when passiveSkill[3] is in the skill table and the next fly
        // level is a multiple of three. For example, flyLevel 5 gives 6 % 3 == 0 and shows it,
        // while flyLevel 3 gives 4 and hides it. The background grows from 260 to 392 to make
        // room.
        bool skillDataUse = Singleton<Data>.Inst.skillData.TryGetValue(npcData.passiveSkill[3], out skillData) && ((warriorSaveData.flyLevel + 1) % 3 == 0);
        sprite_BG.height = skillDataUse ? 392 : 260;
        sprite_SkillBG.gameObject.SetActive(skillDataUse);

        if (skillDataUse)
        {
            // Integer division gives the skill level, so flyLevel 5 shows Lv.2 and flyLevel 8
            // shows Lv.3.
            int skillLevel = (warriorSaveData.flyLevel + 1) / 3;
            label_SkillName.text = Text.Get(skillData.name) + " Lv." + skillLevel;
            label_SkillDescription.text = Singleton<Skill>.Inst.GetSkillEffectString(skillData, skillLevel, ESkillUiKind.Warrior, warriorSaveData);
            sprite_Skill.spriteName = Function.GetSkillPicture(npcData.passiveSkill[3]);
        }

		// Each stat label shows the gain from one more level: the formula result at flyLevel + 1
		// minus the result at flyLevel.
		label_Attack.text = Text.Get(113) +
			" +" +
			(Function.GetFormulaResult(20073, warriorSaveData.flyLevel + 1) -
			Function.GetFormulaResult(20073, warriorSaveData.flyLevel)).ToString();
		label_Magic.text = Text.Get(114) +
			" +" +
			(Function.GetFormulaResult(20075, warriorSaveData.flyLevel + 1) -
			Function.GetFormulaResult(20075, warriorSaveData.flyLevel)).ToString();
		label_Life.text =Text.Get(112) +
			" +" +
			(Function.GetFormulaResult(20074, warriorSaveData.flyLevel + 1) -
			Function.GetFormulaResult(20074, warriorSaveData.flyLevel)).ToString();
		label_Defense.text = Text.Get(115) +
			" +" +
			(Function.GetFormulaResult(20076, warriorSaveData.flyLevel + 1) -
			Function.GetFormulaResult(20076, warriorSaveData.flyLevel)).ToString();
	}

	public void Yes_OnClick()
	{
		//金币检查
		if (Singleton<Warrior>.Inst.GetWarriorCoin(warriorSaveData.npcId) < warriorSaveData.flyRequireCoin)
		{
			UIs.AddCenterMessage(Text.Get(307));
			return;
		}

		//道具检查
		List<TryItemData> tryBag = new List<TryItemData>();
		// A false result stops the request. Otherwise tryBag holds the bag entries that go into
		// the packet.
		if (!Singleton<Bag>.Inst.Get_TryBagList(31042, (ushort)warriorSaveData.flyRequireItem, out tryBag))
		{
            UIs.AddCenterMessage("Need Item");
			return;
		}

		//送名将升级
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add((byte)tryBag.Count);
		for (int i = 0; i < tryBag.Count; ++i)
		{
			ClientSocket.sendPacket.Add(tryBag[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryBag[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBag[i].itemId);
			ClientSocket.sendPacket.Add(tryBag[i].itemNum);
		}
		ClientSocket.Send(8, 16, ClientSocket.sendPacket);

		UIs.CloseUI<UIWarriorFly>();
	}

	public void No_OnClick()
	{
		UIs.CloseUI<UIWarriorFly>();
	}
}
