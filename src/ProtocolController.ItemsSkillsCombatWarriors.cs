/*
 * Forwards server packets for items, gems, the mall, skills, combat, warriors, team formats and
 * chat to singleton managers and UI panels. Many handlers pass the whole Packet to a
 * Singleton<...>.Inst method, and that method reads the fields itself. The others read the fields
 * inline with packet.Get, in the order they appear in the packet, so each read has to match the
 * packet layout. These handlers check ids against the Singleton<Data>.Inst tables or
 * Singleton<Stage>.Inst.roles before acting. They then update shared state, such as warrior save
 * data, team formats or role state, and refresh any visible panels and fight points.
 */
#define DEBUG_LEVEL_LOG
using UnityEngine;

public partial class ProtocolController {

	/// <summary>
	/// The forwarding handlers below never read from the packet themselves, so the receiving method
	/// starts at the first field after the protocol header.
	/// </summary>
	public void Protocol_005_063(Packet packet) {
		Singleton<Bag>.Inst.Protocol_GetSoulData(packet);
	}
	public void Protocol_005_065(Packet packet) {
		Singleton<Item>.Inst.Protocol_RecEquipGem(packet);
	}

	public void Protocol_005_066(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecOffGem(packet);
    }

	public void Protocol_005_067(Packet packet) {
        Singleton<Item>.Inst.Protocol_MoveToCashPlace(packet);
	}

	public void Protocol_005_068(Packet packet) {
        Singleton<Item>.Inst.Protocol_ThinkGemPractice(packet);
    }

    // Sell Gem
    public void Protocol_005_070(Packet packet) {
        Singleton<Bag>.Inst.Protocol_RecSellGem(packet);
    }

	public void Protocol_005_072(Packet packet) {
		UIs.GetUI<UIComposite>().UpdateServerClipData(packet);
	}

	// UIMall
	public void Protocol_005_080(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecBuyItem(packet);
	}

	public void Protocol_005_081(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecBuyRecord(packet);
	}

	public void Protocol_005_082(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecBlackGoods(packet);
    }

	public void Protocol_005_083(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecBlackIsOpen(packet);
    }

	public void Protocol_005_084(Packet packet) {
        Singleton<Mall>.Inst.Protocol_PreBuyItem(packet);
    }

	public void Protocol_005_090(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecUIConsumer(packet);
    }

	public void Protocol_005_092(Packet packet) {
        // The flag is read before the amount to follow field order; both land in static fields of
        // UILoginAward so they outlive this call.
        UILoginAward.isCri = packet.Get<bool>(false);
        UILoginAward.getMoney = packet.Get<uint>(0);

        // Example: isCri true, getMoney 500, no money-tree text gives Text.Get(50334), a newline,
        // then Text.Get(50315) followed by "500".
        string msg = string.Empty;
        if (UILoginAward.isCri)
            msg += Text.Get(50334) + '\n';
        if (string.IsNullOrEmpty(UILoginAward.speendGoldInMoneyTree))
            msg += Text.Get(50315) + UILoginAward.getMoney.ToString();
        else
            msg += string.Format(Text.Get(50341), (object)UILoginAward.speendGoldInMoneyTree) + UILoginAward.getMoney.ToString();
        // Cleared after use, so the next reply falls back to the plain Text.Get(50315) form unless
        // the string is set again first.
        UILoginAward.speendGoldInMoneyTree = string.Empty;
        UILoginAward ui = UIs.GetUI<UILoginAward>();
        if (ui)
            ui.PlayMoneyEffect();
        UIs.AddCenterMessage(msg);
    }

	public void Protocol_005_098(Packet packet) {
        Singleton<Mall>.Inst.Protocol_RecUIQuery(packet);
    }

	public void Protocol_005_099(Packet packet) {
		// Fields are read in order: npc id (0 means the player), one-based part index, then gear
		// level.
		ushort npcId = packet.Get<ushort>((ushort)0);
		// partIndex is one-based: part 1 writes gearLvDown[0] and part 3 writes gearLvDown[2].
		byte partIndex = packet.Get<byte>((byte)0);
		byte gearLevel = packet.Get<byte>((byte)0);

		// 0 is player
		if (npcId == 0)
			Singleton<Role>.Inst.roleData.gearLvDown[partIndex - 1] = gearLevel;
		else
			Singleton<Warrior>.Inst.warriors[npcId].gearLvDown[partIndex - 1] = gearLevel;

		// While Bag's lockUpdateUI is set, only the data changes and the warrior panel is not
		// refreshed.
		if (!Singleton<Bag>.Inst.lockUpdateUI) {
			UIWarrior ui = UIs.GetUI<UIWarrior>();
			if (ui != null && ui.isVisible)
				ui.UpdateBagData();
		}
	}

	public void Protocol_005_100(Packet packet) {
		Singleton<Mall>.Inst.Protocol_RecUIConsumerTime(packet);
	}

	// skill
	public void Protocol_006_001(Packet packet) {
		// Result 1 is success and is followed by skill id and level; any other result carries no
		// further fields that are read here.
		byte result = packet.Get<byte>((byte)0);
		UISkill uis = UIs.GetUI<UISkill>();
		UIGuild uig = UIs.GetUI<UIGuild>();
		switch (result) {
		case 1:
			ushort skillId = packet.Get<ushort>((ushort)0);
			ushort skillLv = packet.Get<ushort>((ushort)0);
			Singleton<Skill>.Inst.UpdateShowSkill(skillId, skillLv);
			Singleton<Skill>.Inst.UpdateRoleSkillSave(skillId, skillLv);

			// The skill panel takes precedence; the guild attribute update and guild success only
			// run when the skill panel is hidden and the guild panel is shown.
			if (uis.isVisible) {
				uis.RefreshUI();
				uis.PlayerSkillLvUpSucess();
			} else if (uig.isVisible) {
				Singleton<Guild>.Inst.UpdateAddAttribute(false);
				uig.GuildSkillLvUpSucess();
			}

			// The center message needs a visible panel and a skillData entry for the id; an
			// unknown skill still updates levels and fight points.
			if (uis.isVisible || uig.isVisible) {
				SkillData data;
				if (Singleton<Data>.Inst.skillData.TryGetValue(skillId, out data))
					UIs.AddCenterMessage(string.Format(Text.Get(583), Text.Get(data.name)));
			}

			// Player fight points are recomputed on every success, even when neither panel is
			// visible.
			FightFormula.UpdatePlayerFightPoint();
			break;

		default:
			if (uis)
				uis.SkillLvUpFail();
			break;
		}
	}

	public void Protocol_006_002(Packet packet) {
		// The weapon is read before its hot-key layout; Role stores the layout under that weapon,
		// and the skill panel redraws only if it is visible.
		EWeapon weapon = packet.Get<EWeapon>(default(EWeapon));
		SkillHotKey hotKey = packet.Get<SkillHotKey>(new SkillHotKey());
		Singleton<Role>.Inst.SetHotKey(weapon, hotKey);

		UISkill ui = UIs.GetUI<UISkill>();
		if (ui != null && ui.isVisible)
			ui.SetHotKeyShow();
	}

	public void Protocol_006_021(Packet packet) {
        // Team attributes are recalculated after the enhance result is applied and before all
        // fight points are refreshed.
        Singleton<Item>.Inst.Protocol_RecEnhanceGearLv(packet);
        Singleton<TeamFormat>.Inst.CaulculateAttribute();
        FightFormula.UpdateAllFightPoint();
    }

	public void Protocol_006_022(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecGemColorUp(packet);
	}

	public void Protocol_006_023(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecGemLvUp(packet);
	}

	public void Protocol_006_026(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecEvolutionChangeValue(packet);
    }

	public void Protocol_006_027(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecEvolutionLvUp(packet);
	}

	public void Protocol_006_028(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecMakeEvolution(packet);
	}

	public void Protocol_006_029(Packet packet) {
        Singleton<Item>.Inst.Protocol_IdentifyItem(packet);
    }

	public void Protocol_006_030(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecMakeSuit(packet);
    }

	public void Protocol_006_031(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecUseItem(packet);
    }

	public void Protocol_006_035(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecMosaicLvUp(packet);
    }

	public void Protocol_006_036(Packet packet) {
        Singleton<Item>.Inst.Protocol_RecMosaicEvolution(packet);
    }

	public void Protocol_006_048(Packet packet) {
		uint now = packet.Get<uint>(0);
		UIs.GetUI<UIComposite>().UpdateFightTime(now);
	}

	public void Protocol_006_049(Packet packet) {
		byte times = packet.Get<byte>((byte)0);
		UIs.GetUI<UIComposite>().UpdateFightCount(times);
	}

	public void Protocol_006_050(Packet packet) {
		// The composite-panel handlers from here on fetch UIComposite without a visibility check
		// and let the panel read the rest of the packet.
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.UpdateRecord(packet);
	}

	public void Protocol_006_051(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.FightResult(packet);
	}

	public void Protocol_006_052(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.OpenComposite(packet);
	}

	public void Protocol_006_053(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.OpenFight(packet);
	}

	public void Protocol_006_054(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.FightAgainResult(packet);
	}

	public void Protocol_006_055(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.DoCompositeResult(packet);
	}

	public void Protocol_006_060(Packet packet) {
		UIComposite ui = UIs.GetUI<UIComposite>();
		ui.MergeResult(packet);
	}

	public void Protocol_006_061(Packet packet) {
		UIFurnace uif = UIs.GetUI<UIFurnace>();
		uif.FurnaceResult(packet);
	}

	public void Protocol_006_062(Packet packet) {
		// Codes 2 and 3 share one message and 6 has another; any other code shows nothing.
		byte EFurnaceResult = packet.Get<byte>((byte)0);
		switch (EFurnaceResult) {
		case 2:
		case 3:
			UIs.AddCenterMessage(Text.Get(40377));
			break;

		case 6:
			UIs.AddCenterMessage(Text.Get(40398));
			break;
		}
	}

	public void Protocol_006_063(Packet packet) {
        byte result = packet.Get<byte>((byte)0);
    }

	// No.07 : combat
	// self skill start
	public void Protocol_007_001(Packet packet) {
		// An unknown role or skill id returns at once, leaving the remaining fields unread.
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		ushort skillId = packet.Get<ushort>((ushort)0);
		if (!Singleton<Data>.Inst.skillData.ContainsKey(skillId))
			return;

		ushort time = packet.Get<ushort>((ushort)0);
		// A non-zero time calls SkillSpell with only the skill id; zero reads speed, target and
		// position and starts the skill with them.
		if (time > 0) {
			Singleton<Stage>.Inst.roles[roleId].SkillSpell(skillId);
		} else {
			ushort speed = packet.Get<ushort>((ushort)0);
			uint target = packet.Get<uint>((uint)0u);
			// The position vector is read only when the target id isn't a known role; for a known
			// target, Vector3.zero is passed and no vector is read.
			Vector3 pos = Singleton<Stage>.Inst.roles.ContainsKey(target) ? Vector3.zero : packet.Get<HEVector3>(HEVector3.zero).vector3;
			Singleton<Stage>.Inst.roles[roleId].SkillStart(skillId, speed, target, pos);
		}
	}

	// self skill stop
	public void Protocol_007_002(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		Singleton<Stage>.Inst.roles[roleId].StopAttack();
	}

	// role support
	public void Protocol_007_003(Packet packet) {
		// Role, npc and skill ids must all be known, and the battle panel must be visible, before
		// support is drawn.
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		ushort npcId = packet.Get<ushort>((ushort)0);
		if (!Singleton<Data>.Inst.npcData.ContainsKey(npcId))
			return;

		ushort skillId = packet.Get<ushort>((ushort)0);
		if (!Singleton<Data>.Inst.skillData.ContainsKey(skillId))
			return;

		UIBattle ui = UIs.GetUI<UIBattle>();
		if (ui && ui.isVisible)
			ui.DrawSupport(npcId, Singleton<Stage>.Inst.roles[roleId]);
	}

	// player support
	public void Protocol_007_004(Packet packet) {
		// On result 1 the player's own support is drawn with npc id 0 and the stage player as the
		// source.
		byte result = packet.Get<byte>((byte)0);
		switch (result) {
		case 1:
			UIBattle ui = UIs.GetUI<UIBattle>();
			if (ui && ui.isVisible)
				ui.DrawSupport(0, Singleton<Stage>.Inst.player);
			break;

		default:
			break;
		}
	}

	// player move with friend
	public void Protocol_007_005(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		switch (result) {
		case 1:
			// Only Buddhism, Taoism and Cult careers get a floor effect; other careers and a
			// missing player play nothing.
			if(Singleton<Stage>.Inst.player) {
				switch(Singleton<Stage>.Inst.player.career) {
				case ECareer.Buddhism:
					Effect.Play(15017, false, Singleton<Stage>.Inst.player.modelController.bone_Floor, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, Singleton<Stage>.Inst.player.roleId);
					break;

				case ECareer.Taoism:
					Effect.Play(15018, false, Singleton<Stage>.Inst.player.modelController.bone_Floor, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, Singleton<Stage>.Inst.player.roleId);
					break;

				case ECareer.Cult:
					Effect.Play(15019, false, Singleton<Stage>.Inst.player.modelController.bone_Floor, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, Singleton<Stage>.Inst.player.roleId);
					break;
				}
			}
			break;
		}
	}

	// hit
	public void Protocol_007_101(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		// The attacker may be unknown; targets are still hit, but all attacker feedback below is
		// skipped.
		RoleController killer = Singleton<Stage>.Inst.roles.ContainsKey(roleId) ? Singleton<Stage>.Inst.roles[roleId] : null;

		ushort skillId = packet.Get<ushort>((ushort)0);
		// combo counts hits by the attacker on roles of another force with a negative value.
		byte combo = 0;
		byte length = packet.Get<byte>((byte)0);
		System.Collections.Generic.List<uint> hittedRoles = new System.Collections.Generic.List<uint>();
		// All four fields of an entry are read before the target check, so skipping an unknown
		// target keeps the following entries aligned.
		for (int i = 0; i < length; i++) {
			uint target = packet.Get<uint>((uint)0u);
			HitFlag hitFlag = packet.Get<HitFlag>(default(HitFlag));
			int val = packet.Get<int>((int)0);
			uint keyId = packet.Get<uint>((uint)0u);
			if (!Singleton<Stage>.Inst.roles.ContainsKey(target))
				continue;

			// Example: three targets, two of another force taking -120 and -80, and one ally
			// healed +50, give combo 2.
			if (killer && killer.force != Singleton<Stage>.Inst.roles[target].force && val < 0)
				combo++;

			hittedRoles.Add(target);
			Singleton<Stage>.Inst.roles[target].Hit(roleId, skillId, (ushort)0, hitFlag, val, keyId);
		}

		// attaker
		if (!killer)
			return;

		// Combo display, pause and effects all need both a known attacker and skill data for the
		// id.
		SkillData skillData;
		if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
			return;

		if (killer.isPlayer) {
			UIBattle ui = UIs.GetUI<UIBattle>();
			if (ui != null && ui.isVisible)
				ui.DrawCombo(combo);

			// When the skill's camera effect asks for a pause, the time scale is set to zero
			// through Main.SetTimeScale.
			if (skillData.cameraEffect.pause)
				Main.SetTimeScale(0f, 0.1f);
		}

		// Only Instant skills draw effects here, and only when at least one known target was hit.
		switch (skillData.kind) {
		case ESkill.Instant:
			if (hittedRoles.Count <= 0)
				return;

			for (int i = 0; i < hittedRoles.Count; i++) {
				for (int j = 0; j < skillData.effects.Length; j++) {

					// Only effects whose timing is Object are drawn between bones.
					if (skillData.effects[j].timing != ESkillEffectTiming.Object)
						continue;

					// flyMode 0 chains the effect: with targets A, B, C it goes right hand to A, A
					// to B, then B to C; flyMode 1 draws each one from the right hand.
					switch(skillData.flyMode) {
					case 0:
						if (i > 0)
							Effect.Play(skillData.effects[j].particleId, Singleton<Stage>.Inst.roles[hittedRoles[i - 1]].modelController.bone_Body, Singleton<Stage>.Inst.roles[hittedRoles[i]].modelController.bone_Body, .2f, 0f, killer.roleId);
						else
							Effect.Play(skillData.effects[j].particleId, killer.modelController.bone_RightHand, Singleton<Stage>.Inst.roles[hittedRoles[i]].modelController.bone_Body, .2f, 0f, killer.roleId);
						break;

					case 1:
						Effect.Play(skillData.effects[j].particleId, killer.modelController.bone_RightHand, Singleton<Stage>.Inst.roles[hittedRoles[i]].modelController.bone_Body, .2f, 0f, killer.roleId);
						break;
					}
				}
			}
			break;
		}
	}

	// role start cd
	public void Protocol_007_102(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		// Roles without an AI controller ignore cooldown updates.
		if (Singleton<Stage>.Inst.roles[roleId].AI == null)
			return;

		// Arguments are evaluated left to right, so the ushort skill id is read before the uint
		// time.
		Singleton<Stage>.Inst.roles[roleId].AI.SetSkillCD(packet.Get<ushort>((ushort)0), packet.Get<uint>((uint)0u));
	}

	// warrior start cd
	public void Protocol_007_103(Packet packet) {
		if (Singleton<Stage>.Inst.player == null)
			return;

		if (Singleton<Stage>.Inst.player.AI == null)
			return;

		// The slot byte is offset by two before use: wire value 2 becomes slot 0 and 5 becomes
		// slot 3.
		Singleton<Stage>.Inst.player.AI.SetWarriorCD((byte)(packet.Get<byte>((byte)0) - 2), packet.Get<uint>((uint)0u));
	}

	// friend cd
	public void Protocol_007_104(Packet packet) {
		if (Singleton<Stage>.Inst.player == null)
			return;

		if (Singleton<Stage>.Inst.player.AI == null)
			return;

		Singleton<Stage>.Inst.player.AI.SetFriendCD(packet.Get<uint>((uint)0u));
	}

	// focus pos
	public void Protocol_007_105(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		uint roleId2 = packet.Get<uint>((uint)0u);
		// An unknown second id sets focusRole to null, which clears any earlier focus.
		Singleton<Stage>.Inst.roles[roleId].focusRole = Singleton<Stage>.Inst.roles.ContainsKey(roleId2) ? Singleton<Stage>.Inst.roles[roleId2] : null;
	}

	// change state
	public void Protocol_007_106(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(roleId))
			return;

		Singleton<Stage>.Inst.roles[roleId].SetState(packet.Get<ERoleState>(default(ERoleState)));
	}

	// status
	public void Protocol_007_108(Packet packet) {
		uint roleId = packet.Get<uint>((uint)0u);
		ushort skillId = packet.Get<ushort>((ushort)0);
		// Unlike the hit handler, the attacker id isn't checked against the stage; only the status
		// id and the target must be known.
		if (!Singleton<Data>.Inst.statusData.ContainsKey(skillId))
			return;

		uint target = packet.Get<uint>((uint)0u);
		if (!Singleton<Stage>.Inst.roles.ContainsKey(target))
			return;

		HitFlag hitFlag = packet.Get<HitFlag>(default(HitFlag));
		int hp = packet.Get<int>((int)0);
		uint keyId = packet.Get<uint>((uint)0u);
		// The id goes in the status slot with skill slot 0, the reverse of the hit handler, which
		// passes the skill id and status 0.
		Singleton<Stage>.Inst.roles[target].Hit(roleId, (ushort)0, skillId, hitFlag, hp, keyId);
	}

	// No.08 : role
	public void Protocol_008_001(Packet packet) {
		byte EWarrior = packet.Get<byte>((byte)0);
		D.Log(EWarrior);
		switch (EWarrior) {
		case 1:
                // While the mall's warrior search flag is set, the handler returns before reading
                // the npc id.
                if (Singleton<Mall>.Inst.isSearchWarrior) return;
			ushort npcId = packet.Get<ushort>((ushort)0);
			if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
				UIs.AddCenterMessage(string.Format(Text.Get(303), Singleton<Role>.Inst.appearanceData.name, Function.GetNpcName(npcId, false)));

			// The reward is built even when npcData has no entry and the center message was
			// skipped.
			RewardData reward = new RewardData(EReward.Warrior, npcId, 0);
			// If UINewWarrior is already showing and UISearchWarrior is not, the reward is handed
			// to SaveNewWarrior instead of reopening the panel.
			if (UIs.GetUI<UINewWarrior>().isVisible && !UIs.GetUI<UISearchWarrior>().isVisible)
				Singleton<Warrior>.Inst.SaveNewWarrior(reward);
			else
				UIs.OpenUI<UINewWarrior>(reward);
			break;

		default:
			break;
		}
	}

	public void Protocol_008_002(Packet packet) {
		ushort npcId = packet.Get<ushort>((ushort)0);
		Singleton<Warrior>.Inst.RemoveWarrior(npcId);
	}

	public void Protocol_008_003(Packet packet) {
		ushort npcId = packet.Get<ushort>((ushort)0);
		ushort star = packet.Get<ushort>((ushort)0);
		Singleton<Warrior>.Inst.SetWarriorCoin(npcId, star);
	}

	public void Protocol_008_004(Packet packet) {
		byte EWarrior = packet.Get<byte>((byte)0);
		D.Log(EWarrior);
		switch (EWarrior) {
		case 1:
			UIs.AddCenterMessage(Text.Get(306));
			break;
		}
	}

	public void Protocol_008_005(Packet packet) {
		// Result 1 reports warrior skill success to the skill panel; any other result reports
		// failure, and nothing happens without the panel.
		byte EWarrior = packet.Get<byte>((byte)0);
		UISkill ui = UIs.GetUI<UISkill>();
		switch (EWarrior) {
		case 1:
			if (ui)
				ui.WarriorSkillLvUpSucess();
			break;
		default:
			if (ui)
				ui.SkillLvUpFail();
			break;
		}
	}

	public void Protocol_008_006(Packet packet) {
		ushort npcId = packet.Get<ushort>((ushort)0);
		// The type byte selects which fields follow the npc id.
		byte type = packet.Get<byte>((byte)0);

		switch (type) {
		case 0: // new
			// Save data, soul data and think-exp data are read in that order;
			// Bag.Protocol_GetSoulData reads its part from the same packet between the other two.
			Singleton<Warrior>.Inst.AddWarrior(npcId, packet.Get<WarriorSaveData>(default(WarriorSaveData)));
            Singleton<Bag>.Inst.Protocol_GetSoulData(packet, npcId);
			Singleton<Warrior>.Inst.SetWarriorThinkExpData(npcId, packet.Get<ThinkExp>(new ThinkExp()));
			Singleton<Warrior>.Inst.UpdateWarriorUI();
            UIPassPowerMed.OnShowResult(false);
			break;

		case 1: // lv exp
			// Level is read before experience because C# evaluates arguments left to right.
			Singleton<Warrior>.Inst.SetWarriorAttribute(Warrior.EWarriorAttribute.LvExp, npcId, packet.Get<ushort>((ushort)0), packet.Get<uint>((uint)0u));
			break;

		case 2: // skill lv
			Singleton<Warrior>.Inst.SetWarriorAttribute(Warrior.EWarriorAttribute.SkillLv, npcId, packet.Get<byte>((byte)0), packet.Get<ushort>((ushort)0));
			UISkill uiSkill = UIs.GetUI<UISkill>();
            if (uiSkill != null && uiSkill.isVisible)
            {
                uiSkill.RestWarriorSkill();
                uiSkill.RefreshUI();
            }
            // This early return, like those in cases 3 and 4, also skips the red-dot update after
            // the switch.
            if (!Singleton<Warrior>.Inst.warriors.ContainsKey(npcId)) return;
            FightFormula.UpdateWarriorFightPoint(npcId);
			Singleton<Warrior>.Inst.UpdateWarriorUI();
			break;
		
		case 3: // star
			if (!Singleton<Warrior>.Inst.warriors.ContainsKey(npcId)) return;
			// The entry is handed to the star-up panel before the star is changed, then fetched
			// again after the update and used to open the panel.
			WarriorSaveData warrior_p = Singleton<Warrior>.Inst.warriors[npcId];
			UIWarriorStarUp ui = UIs.GetUI<UIWarriorStarUp>();
			if (ui)
				ui.SetChangeStarData(warrior_p);

			Singleton<Warrior>.Inst.SetWarriorAttribute(Warrior.EWarriorAttribute.Star, npcId, packet.Get<byte>((byte)0));
			WarriorSaveData warrior = Singleton<Warrior>.Inst.warriors[npcId];
			Singleton<Warrior>.Inst.UpdateWarriorUI();
			Singleton<Skill>.Inst.WarriorLevelUp(npcId);
			UIs.OpenUI<UIWarriorStarUp>(warrior);
            // Team attributes are recalculated before the warrior's and everyone's fight points.
            Singleton<TeamFormat>.Inst.CaulculateAttribute();
            FightFormula.UpdateWarriorFightPoint(npcId);
            FightFormula.UpdateAllFightPoint();
			break;

		case 4: // extra attribute
			if (!Singleton<Warrior>.Inst.warriors.ContainsKey(npcId))
				return;

			// The extra attribute fields are read in order: attribute, value, then action byte.
			WarriorSaveData warrior44 = Singleton<Warrior>.Inst.warriors[npcId];
			EAttribute attribute = packet.Get<EAttribute>(default(EAttribute));
			int val = packet.Get<int>((int)0);
			byte act = packet.Get<byte>((byte)0);
			Singleton<Warrior>.Inst.AddExtraAttribute(warrior44.npcId, attribute, val, act);
			FightFormula.UpdateWarriorFightPoint(npcId);
			Singleton<Warrior>.Inst.UpdateWarriorUI();
            UIPassPowerMed.OnShowResult(true);
			break;

		case 5: // hot key
			// The hot-key layout is read by SetWarriorHotKey from the packet.
			Singleton<Warrior>.Inst.SetWarriorHotKey(npcId, packet);
			FightFormula.UpdateWarriorFightPoint(npcId);
			break;

        case 6: // fly lv
			Singleton<Warrior>.Inst.SetWarriorAttribute(Warrior.EWarriorAttribute.FlyLv, npcId, packet.Get<byte>((byte)0));
			Singleton<TeamFormat>.Inst.CaulculateAttribute();
            FightFormula.UpdateWarriorFightPoint(npcId);
            break;
        case 7:
            // The void state is read by SetWarriorVoidState, and the warrior panel redraws only if
            // it is visible.
            Singleton<Warrior>.Inst.SetWarriorVoidState(npcId, packet);
            FightFormula.UpdateWarriorFightPoint(npcId);
            UIWarrior ui2 = UIs.GetUI<UIWarrior>();
            if (ui2 != null && ui2.isVisible)
            {
                ui2.UpdateUI(true);
            }
            break;

		}
        // Reached by every type that doesn't return early, including types with no case.
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Warrior);
	}

	public void Protocol_008_010(Packet packet) {
		byte EWarrior = packet.Get<byte>((byte)0);
		D.Log(EWarrior);
		switch (EWarrior) {
		case 1:
			break;
		}
	}

	public void Protocol_008_011(Packet packet) {
		byte teamIndex = packet.Get<byte>((byte)0);
		DeploySaveData deploy = packet.Get<DeploySaveData>(default(DeploySaveData));
		Singleton<Warrior>.Inst.SetDeploy(teamIndex, deploy);
	}

	public void Protocol_008_012(Packet packet) {
		string userName = packet.Get<string>(string.Empty);
		ushort npcId = packet.Get<ushort>((ushort)0);
		if (!Singleton<Data>.Inst.npcData.ContainsKey(npcId))
			return;

		// The marquee is shown only for npc ids found in npcData.
		UIs.AddMarqueeMessage(string.Format(Text.Get(321), userName, Function.GetNpcName(npcId, true)));
	}

	public void Protocol_008_013(Packet packet) {
		Singleton<Skill>.Inst.ReceiveSkillBag(packet);
	}

	public void Protocol_008_014(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		D.Log(result);

		switch (result) {
		case 1:
			UISkill ui = UIs.GetUI<UISkill>();
			// On result 1 the skill panel's hint is closed.
			if (ui)
				ui.CloseHint_OnClick();
			break;
		}
	}

	public void Protocol_008_015(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		D.Log(result);

		switch (result) {
		case 1:
			// The npc id and new level follow only on result 1.
			ushort npcId = packet.Get<ushort>((ushort)0);
			byte newLv = packet.Get<byte>((byte)0);

			UISkill ui = UIs.GetUI<UISkill>();
			if (ui)
				ui.WarriorExterSkillLvUpSucess(npcId, newLv);
			break;
		}
	}

	public void Protocol_008_016(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		D.Log(result);

		switch (result) {
		case 1:
			// The npc id is read only on result 1, inside the format call.
			UIs.AddCenterMessage(string.Format(Text.Get(52526), Function.GetNpcName(packet.Get<ushort>((ushort)0), true)));
			break;
		}
	}

	public void Protocol_008_017(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		D.Log(result);

		switch (result) {
		case 1:
			// The skill id is read before the level byte, following left-to-right argument
			// evaluation.
			UIs.AddCenterMessage(string.Format(Text.Get(52888), Function.GetSkillName(packet.Get<ushort>((ushort)0)), packet.Get<byte>((byte)0)));
			break;
		}
	}

	public void Protocol_008_021(Packet packet) {
		// A count byte precedes pairs of one-based index and save data; example: index 3 stores
		// into team format 2.
		byte length = packet.Get<byte>((byte)0);
		for (int i = 0; i < length; i++)
			Singleton<TeamFormat>.Inst.AddTeamFormat((byte)(packet.Get<byte>((byte)0) - 1), packet.Get<TeamFormatSaveData>(new TeamFormatSaveData()), true);
	}

	public void Protocol_008_022(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		switch (result) {
		case 0:
            break;
		case 1:
			// The deploy type is one-based on the wire and one is subtracted before lookup.
			byte EDeployType = (byte)(packet.Get<byte>((byte)0) - 1);
			ushort npcId = packet.Get<ushort>((ushort)0);
			// The message is shown even if no team format exists for that type.
			if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
				UIs.AddCenterMessage(string.Format(Text.Get(52796), Function.GetNpcName(npcId, false)));
			TeamFormatSaveData teamDataTemp = Singleton<TeamFormat>.Inst.GetTeamFormat(EDeployType);
			if (teamDataTemp == null)
				return;
			// The existing entry is changed in place and then passed back to AddTeamFormat.
			teamDataTemp.npcId = npcId;
			Singleton<TeamFormat>.Inst.AddTeamFormat(EDeployType, teamDataTemp, true);
			break;
		}
	}

	public void Protocol_008_023(Packet packet) {
		byte result = packet.Get<byte>((byte)0);
		switch (result) {
		case 0:
			break;
		case 1:
			byte EDeployType = (byte)(packet.Get<byte>((byte)0) - 1);
			byte lv = packet.Get<byte>((byte)0);
			TeamFormatSaveData teamDataTemp = Singleton<TeamFormat>.Inst.GetTeamFormat(EDeployType);
			if (teamDataTemp == null)
				return;

			// Only the level field changes before the entry is re-added.
			teamDataTemp.level = lv;
			Singleton<TeamFormat>.Inst.AddTeamFormat(EDeployType, teamDataTemp, true);
            break;
        default:
            break;
		}
	}

	// chat
	public void Protocol_009_001(Packet packet) {
		ChatData chatData = new ChatData();
		chatData.channel = packet.Get<EChannel>(default(EChannel));
		// System messages carry only text; player channels carry a role id; any other channel
		// returns without adding a message.
		switch (chatData.channel) {
		case EChannel.System:
			chatData.message = packet.Get<string>(string.Empty);
			break;

		case EChannel.World:
		case EChannel.Whisper:
		case EChannel.Team:
		case EChannel.Guild:
		case EChannel.Dungeon:
			chatData.roleId = packet.Get<uint>((uint)0u);
			// Role id zero marks a notice, not a player message; World and Whisper are handled,
			// and other channels add the entry with only channel and id set.
			if (chatData.roleId == 0u) {
				switch(chatData.channel) {
				case EChannel.World:
					UIs.AddCenterMessage("money money money");
                    break;

				case EChannel.Whisper:
					// An empty target name makes the handler read a second string and format it
					// with Text.Get(610); otherwise the target name is formatted with
					// Text.Get(609).
					string targetName = packet.Get<string>(string.Empty);
					if (string.IsNullOrEmpty(targetName)) {
						chatData.roleVIP = 0;
						chatData.roleName = string.Format(Text.Get(610), packet.Get<string>(string.Empty));
						chatData.message = string.Empty;
					} else {
						chatData.roleVIP = 0;
						chatData.roleName = string.Format(Text.Get(609), targetName);
						chatData.message = string.Empty;
					}
					break;
				}
			} else {
				// For a non-zero id the fields are read in order: VIP byte, name, message, then a
				// flag.
				chatData.roleVIP = (chatData.roleId != 0u ? packet.Get<byte>((byte)0) : (byte)0);
				chatData.roleName = (chatData.roleId != 0u ? packet.Get<string>(string.Empty) : string.Empty);
				chatData.message = (chatData.roleId != 0u ? packet.Get<string>(string.Empty) : string.Empty);
				// The flag tells whether an item save record follows the message.
				if (packet.Get<bool>(false))
					chatData.itemSaveData = packet.Get<ItemSaveData>(default(ItemSaveData));
			}
			break;

		default:
			return;
		}

		// Added for every channel that doesn't return early, including zero-id notices with empty
		// fields.
		Singleton<Role>.Inst.AddMessage(chatData);
	}

	public void Protocol_009_002(Packet packet) {
		string roleName = packet.Get<string>(string.Empty);
		// All four fields are read up front, so an unknown type or id returns after the packet is
		// already consumed.
		byte messageType = packet.Get<byte>((byte)0);
		ushort baseId = packet.Get<ushort>((ushort)0);
		RewardData items = packet.Get<RewardData>(default(RewardData));

		// Types 1 and 2 look up the name in the lucky-bag or stage table and return if it is
		// missing; type 3 uses its own format; other types show nothing.
		switch (messageType) {
		case 1:
			if (!Singleton<Data>.Inst.luckyBagData.ContainsKey(baseId))
				return;
			
			UIs.AddMarqueeMessage(string.Format(Text.Get(201), roleName, Text.Get(Singleton<Data>.Inst.luckyBagData[baseId].name), items.GetName(true), items.stackCount));
            break;

		case 2:
			if (!Singleton<Data>.Inst.stageData.ContainsKey(baseId))
				return;
			
			UIs.AddMarqueeMessage(string.Format(Text.Get(201), roleName, Text.Get(Singleton<Data>.Inst.stageData[baseId].name), items.GetName(true), items.stackCount));
            break;

		case 3:
			UIs.AddMarqueeMessage(string.Format(Text.Get(38316), roleName, items.stackCount.ToString(), items.GetName(true)));
			break;
		}
	}
}
