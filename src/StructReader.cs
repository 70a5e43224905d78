/*
 * Decodes binary table buffers into arrays of records. Each ReadXArray method wraps a byte buffer
 * in a MemoryStream and BinaryReader, reads a signed 32-bit little-endian record count, and calls
 * the matching ReadX method once per array slot, filling the slot in place through a ref. It
 * throws if any bytes are left unread. Each ReadX method reads its fields in a fixed order and
 * width, with no tags or padding, and hands embedded sub-records and fixed-length inner arrays to
 * the small helper readers at the end of the class, so the byte layout is defined entirely by the
 * order of the calls. Text fields are a 16-bit byte count followed by that many UTF-16
 * little-endian bytes.
 */
using UnityEngine;
using System.IO;
using System.Text;

/// <summary>
/// The class has only static methods and no fields. The only state shared between calls is the
/// position of the BinaryReader, which each read advances; that is why sub-record helpers must be
/// called at exactly the point their bytes occur.
/// </summary>
public class StructReader{
	/// <summary>
	/// Reads one record starting at the reader's current position and leaves the position just past
	/// it, which lets the array loop chain calls without seeking. Layout: 1-byte Id, 2-byte
	/// picture, then two length-prefixed strings.
	/// </summary>
	public static void ReadLoadingData(BinaryReader br, ref LoadingData sd) {
		sd.Id = br.ReadByte();
		sd.picture = br.ReadUInt16();
		ushort takeLen;
		// The prefix counts bytes, not characters. A title of "AB" is stored as the prefix 4
		// followed by 4 bytes, and the longest string a prefix can describe is 65535 bytes.
		takeLen = br.ReadUInt16();
		byte[] tdata;
		// When the stream runs out, ReadBytes returns fewer bytes instead of throwing, so a short
		// string is decoded from whatever bytes remain.
		tdata=br.ReadBytes(takeLen);
		// Encoding.Unicode is UTF-16 little-endian. Decoding uses tdata.Length, the number of
		// bytes actually returned, rather than takeLen.
		sd.title =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		// The takeLen and tdata locals are reused for the second string. The
		// title-then-description order is part of the layout.
		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.description =Encoding.Unicode.GetString(tdata, 0, tdata.Length);
	}
	/// <summary>
	/// Parses a whole table buffer. It never returns null: either the array is filled or an
	/// exception propagates to the caller.
	/// </summary>
	public static LoadingData[] ReadLoadingDataArray(byte[] tdata){
		LoadingData[] list =null;
		// A null buffer makes the MemoryStream constructor throw ArgumentNullException. The nested
		// using blocks dispose the reader and stream on every exit path, including the throw
		// below.
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				// An empty or shorter-than-4-byte buffer throws EndOfStreamException here. A
				// negative count makes the array allocation throw OverflowException. A count of 0
				// yields an empty array, but only if the buffer is exactly these 4 bytes.
				int tmpCount=tmpbr.ReadInt32();
				list= new LoadingData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					// ref list[i] lets the reader write directly into the array slot. The reader
					// never creates an instance, so it relies on each freshly allocated slot
					// already being writable.
					ReadLoadingData(tmpbr, ref list[i]);
				}
				// Too few bytes would already have thrown inside the loop, so this check catches
				// the opposite case: a count or field layout that consumes less than the buffer
				// holds. Example: two records of 10 and 12 bytes need 4 + 22 = 26 bytes, and a
				// 27-byte buffer fails here.
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LoadingData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Layout: a 4-byte unsigned idx, then a length-prefixed UTF-16 text. A record holding "Hi"
	/// takes 4 + 2 + 4 = 10 bytes.
	/// </summary>
	public static void ReadUseTextData(BinaryReader br, ref UseTextData sd) {
		sd.idx = br.ReadUInt32();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.text =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

	}
	/// <summary>
	/// Records differ in size with their text, so only the sum of their sizes plus the 4-byte count
	/// must equal the buffer length.
	/// </summary>
	public static UseTextData[] ReadUseTextDataArray(byte[] tdata){
		UseTextData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new UseTextData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadUseTextData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read UseTextData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Fixed 116-byte record with no strings. Its inner arrays have set lengths, so each stage
	/// record takes the same space.
	/// </summary>
	public static void ReadStageData(BinaryReader br, ref StageData sd) { 
		sd.Id = br.ReadUInt16();
		sd.sceneId = br.ReadUInt16();
		sd.plantId = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.cameraAngle = br.ReadByte();
		sd.cameraRotation = br.ReadUInt16();
		sd.cameraDistance = br.ReadByte();
		sd.cameraView = br.ReadByte();
		sd.title = br.ReadUInt32();
		sd.titleR = br.ReadByte();
		sd.titleG = br.ReadByte();
		sd.titleB = br.ReadByte();
		// Casting a byte to an enum does not check that the value is a defined member. Any value
		// from 0 to 255 is stored unchanged, and the same holds for every enum cast in this class.
		sd.kind = (EStage)br.ReadByte();
		sd.townId = br.ReadByte();
		sd.puzzleId = br.ReadByte();
		sd.difficulty = (EStageDifficulty)br.ReadByte();
		sd.enemyLevel = br.ReadUInt16();
		sd.requireLevel = br.ReadUInt16();
		sd.requireEnergy = br.ReadUInt16();
		sd.achieveTime = br.ReadUInt16();
		// The embedded reward is a 9-byte block (a 1-byte kind and two 4-byte parameters), read by
		// ReadRewardData straight into the field through ref.
		ReadRewardData(br, ref sd.achieveReward);
		sd.stageRewardId = br.ReadUInt16();
		// Exactly four 2-byte entries are always read, whether or not they are used. A new array
		// replaces any previous one on each call.
		sd.dungeonRewards = new ushort[4];
		for (int i = 0; i < 4; i++) {
			sd.dungeonRewards[i] = br.ReadUInt16();
		}
		// Two consecutive 9-byte reward blocks, 18 bytes in all.
		sd.commonRewards = new RewardData[2];
		for (int i = 0; i < 2; i++) {
			ReadRewardData(br, ref sd.commonRewards[i]);
		}
		sd.soldierRewardId = br.ReadUInt16();
		sd.captainRewardId = br.ReadUInt16();
		sd.colonelRewardId = br.ReadUInt16();
		sd.generalRewardId = br.ReadUInt16();
		sd.chestRewardId = br.ReadUInt16();
		sd.commonRewardId = br.ReadUInt16();
		sd.flag = br.ReadByte();
		sd.loadingTip = br.ReadUInt32();
		sd.dungeonPicture = br.ReadByte();
		sd.dungeonTip = br.ReadUInt32();
		sd.dungeonFlag = br.ReadByte();
		sd.dungeonScore = br.ReadUInt32();
		sd.pvpKind = (EStagePVP)br.ReadByte();
		sd.warriorKind = (EStageWarrior)br.ReadByte();
		// ReadBoolean consumes one byte and yields true for any nonzero value.
		sd.hideMiniMap = br.ReadBoolean();
		sd.autoBattle = br.ReadBoolean();
		sd.chaseDistance = br.ReadByte();
		sd.BGM = br.ReadUInt16();
		sd.generaBGM = br.ReadUInt16();
		sd.battleInfo = (EStageBattleInfo)br.ReadByte();
		sd.showOutskirt = br.ReadBoolean();
		sd.mapWidth = br.ReadUInt16();
		sd.mapHeight = br.ReadUInt16();
		sd.doneFlagId = br.ReadUInt16();
		sd.passItemCount = br.ReadByte();
	}
	/// <summary>
	/// Three stages need exactly 4 + 3 × 116 = 352 bytes. Any other length either runs out
	/// mid-record or trips the leftover check.
	/// </summary>
	public static StageData[] ReadStageDataArray(byte[] tdata){
		StageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new StageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadStageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read StageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Fixed 12 bytes: four 2-byte values, then the camera triple of 1, 2 and 1 bytes.
	/// </summary>
	public static void ReadStageLogicData(BinaryReader br, ref StageLogicData sd) { 
		sd.Id = br.ReadUInt16();
		sd.phase = br.ReadUInt16();
		sd.sequencerId = br.ReadUInt16();
		sd.achievementId = br.ReadUInt16();
		sd.cameraAngle = br.ReadByte();
		sd.cameraRotation = br.ReadUInt16();
		sd.cameraDistance = br.ReadByte();
	}
	/// <summary>
	/// With 12-byte records, five entries require exactly 4 + 60 = 64 bytes.
	/// </summary>
	public static StageLogicData[] ReadStageLogicDataArray(byte[] tdata){
		StageLogicData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new StageLogicData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadStageLogicData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read StageLogicData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// A 1-byte Id followed by five 5-byte sub-records, 26 bytes per record.
	/// </summary>
	public static void ReadTownPuzzleRewardData(BinaryReader br, ref TownPuzzleRewardData sd) { 
		sd.Id = br.ReadByte();
		// Each call allocates a fresh five-element array, so records never share reward storage.
		sd.reward = new TownPuzzleRewardData.AchieveRewardData[5];
		for (int i = 0; i < 5; i++) {
			ReadAchieveRewardData(br, ref sd.reward[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 26 × count bytes. For example, 10 records give 264.
	/// </summary>
	public static TownPuzzleRewardData[] ReadTownPuzzleRewardDataArray(byte[] tdata){
		TownPuzzleRewardData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new TownPuzzleRewardData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadTownPuzzleRewardData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read TownPuzzleRewardData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// The largest fixed record in the class at 149 bytes. It includes three 2-byte status ids,
	/// three 3-byte attributes, six 7-byte effects and a 1-byte camera block.
	/// </summary>
	public static void ReadSkillData(BinaryReader br, ref SkillData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.kind = br.ReadByte();
		sd.useKind = (ESkillUseKind)br.ReadByte();
		sd.skillColor = (ESkillColor)br.ReadByte();
		sd.attackKind = (ESkillAttackKind)br.ReadByte();
		sd.isActive = br.ReadBoolean();
		sd.targetIsRole = br.ReadBoolean();
		sd.targetKind = (ESkillTarget)br.ReadByte();
		sd.targetLimit = br.ReadByte();
		sd.targetCondition = (ESkillTargetCondition)br.ReadByte();
		sd.learnLv = br.ReadUInt16();
		sd.learnFormula = br.ReadUInt16();
		sd.skillMaxLv = br.ReadUInt16();
		sd.learnItemId = br.ReadUInt16();
		sd.itemFormula = br.ReadUInt16();
		sd.learnPrice = br.ReadUInt16();
		sd.castDelay = br.ReadUInt16();
		sd.castDelayGlobal = br.ReadUInt16();
		sd.spellTime = br.ReadUInt16();
		sd.spellFreeze = br.ReadBoolean();
		sd.calculateRadius = br.ReadBoolean();
		sd.maxDistance = br.ReadUInt16();
		sd.minDistance = br.ReadUInt16();
		sd.effectScope = br.ReadUInt16();
		sd.effectAngle = br.ReadUInt16();
		sd.hurtAdd = br.ReadUInt16();
		sd.hurtKind = (EHurt)br.ReadByte();
		sd.hurtValue = br.ReadUInt16();
		sd.animation = br.ReadByte();
		sd.animationAccelerate = br.ReadUInt16();
		sd.animationIgnoreAccelerate = br.ReadBoolean();
		sd.animationMove = br.ReadBoolean();
		sd.hitRateAdd = br.ReadUInt16();
		sd.criticalRateAdd = br.ReadUInt16();
		sd.criticalHurtAdd = br.ReadUInt16();
		sd.stealHpAdd = br.ReadUInt16();
		sd.startStatusId = br.ReadUInt16();
		sd.statusAdd = new ushort[3];
		for (int i = 0; i < 3; i++) {
			sd.statusAdd[i] = br.ReadUInt16();
		}
		// Because the element type is SkillData.SkillAttribute, C# picks the ReadSkillAttribute
		// overload that takes that nested type. A ref argument must match the parameter type
		// exactly.
		sd.attributeAdd = new SkillData.SkillAttribute[3];
		for (int i = 0; i < 3; i++) {
			ReadSkillAttribute(br, ref sd.attributeAdd[i]);
		}
		// Six effects of 7 bytes each (timing, particle part, particle id, sound id, ignoreHide
		// flag) take 42 bytes in the middle of the record.
		sd.effects = new SkillEffect[6];
		for (int i = 0; i < 6; i++) {
			ReadSkillEffect(br, ref sd.effects[i]);
		}
		sd.roleSoundId = br.ReadUInt16();
		sd.soundDelay = br.ReadByte();
		// The camera effect is a single flag byte, read through its own helper.
		ReadSkillCameraEffect(br, ref sd.cameraEffect);
		sd.weaponVisible = br.ReadBoolean();
		sd.picture = br.ReadUInt16();
		sd.icon = br.ReadUInt16();
		sd.blur = br.ReadBoolean();
		sd.flyMode = br.ReadByte();
		sd.flyThrough = br.ReadBoolean();
		sd.curve_percent = br.ReadUInt16();
		sd.curve_minX = br.ReadUInt16();
		sd.curve_maxX = br.ReadUInt16();
		sd.curve_minY = br.ReadUInt16();
		sd.curve_maxY = br.ReadUInt16();
		sd.castTimes = br.ReadByte();
		sd.nextSkillId = br.ReadUInt16();
		sd.description = br.ReadUInt32();
	}
	/// <summary>
	/// Ten skills occupy 4 + 1490 = 1494 bytes.
	/// </summary>
	public static SkillData[] ReadSkillDataArray(byte[] tdata){
		SkillData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SkillData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSkillData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SkillData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 36-byte record. It uses the same 7-byte SkillEffect layout as skills but reads only two
	/// effects, where skills read six.
	/// </summary>
	public static void ReadStatusData(BinaryReader br, ref StatusData sd) { 
		sd.Id = br.ReadUInt16();
		sd.hurtKind = (EHurt)br.ReadByte();
		sd.hurtValue = br.ReadUInt16();
		// StatusData.SkillAttribute selects the second ReadSkillAttribute overload. It has the
		// same 3-byte layout as the SkillData one.
		sd.attributeAdd = new StatusData.SkillAttribute[3];
		for (int i = 0; i < 3; i++) {
			ReadSkillAttribute(br, ref sd.attributeAdd[i]);
		}
		sd.effects = new SkillEffect[2];
		for (int i = 0; i < 2; i++) {
			ReadSkillEffect(br, ref sd.effects[i]);
		}
		sd.roleAnimation = (EStatusAnimation)br.ReadByte();
		sd.roleScale = br.ReadUInt16();
		sd.roleColor = br.ReadByte();
		sd.roleAlpha = br.ReadByte();
		sd.icon = br.ReadUInt16();
		sd.priority = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 36 × count bytes.
	/// </summary>
	public static StatusData[] ReadStatusDataArray(byte[] tdata){
		StatusData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new StatusData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadStatusData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read StatusData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 44 bytes: two 2-byte keys, four unsigned 4-byte stats, then twelve 2-byte values in a fixed
	/// order.
	/// </summary>
	public static void ReadNpcGrowData(BinaryReader br, ref NpcGrowData sd) { 
		sd.Id = br.ReadUInt16();
		sd.level = br.ReadUInt16();
		sd.health = br.ReadUInt32();
		sd.attack = br.ReadUInt32();
		sd.magic = br.ReadUInt32();
		sd.defense = br.ReadUInt32();
		sd.hitRate = br.ReadUInt16();
		sd.dodgeRate = br.ReadUInt16();
		sd.blockRate = br.ReadUInt16();
		sd.antiBlockRate = br.ReadUInt16();
		sd.blockValue = br.ReadUInt16();
		sd.criticalRate = br.ReadUInt16();
		sd.antiCriticalRate = br.ReadUInt16();
		sd.criticalValue = br.ReadUInt16();
		sd.hpRate = br.ReadUInt16();
		sd.attackRate = br.ReadUInt16();
		sd.magicRate = br.ReadUInt16();
		sd.defenseRate = br.ReadUInt16();
	}
	/// <summary>
	/// n rows take 4 + 44n bytes. For example, 100 rows take 4404.
	/// </summary>
	public static NpcGrowData[] ReadNpcGrowDataArray(byte[] tdata){
		NpcGrowData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new NpcGrowData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadNpcGrowData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read NpcGrowData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 76 bytes: a 2-byte Id, eight 9-byte reward blocks, then a 2-byte nextLoot.
	/// </summary>
	public static void ReadNpcLootData(BinaryReader br, ref NpcLootData sd) { 
		sd.Id = br.ReadUInt16();
		sd.loot = new RewardData[8];
		for (int i = 0; i < 8; i++) {
			ReadRewardData(br, ref sd.loot[i]);
		}
		sd.nextLoot = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 76 × count bytes.
	/// </summary>
	public static NpcLootData[] ReadNpcLootDataArray(byte[] tdata){
		NpcLootData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new NpcLootData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadNpcLootData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read NpcLootData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 33 bytes. The three enum fields are one byte each, and both mission ids are two bytes.
	/// </summary>
	public static void ReadNpcStageData(BinaryReader br, ref NpcStageData sd) { 
		sd.Id = br.ReadUInt16();
		sd.npcId = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.title = br.ReadUInt32();
		sd.rank = (ENpcRank)br.ReadByte();
		sd.levelCorrection = br.ReadUInt16();
		sd.mode = (ENpcMode)br.ReadByte();
		sd.appearMissionId = br.ReadUInt16();
		sd.appearMissionState = (EMissionState)br.ReadByte();
		sd.disappearMissionId = br.ReadUInt16();
		sd.disappearMissionState = (EMissionState)br.ReadByte();
		sd.faction = br.ReadByte();
		sd.distributionRange = br.ReadUInt16();
		sd.distributionCount = br.ReadUInt16();
		sd.hpBarCount = br.ReadByte();
		sd.hpAlert = br.ReadUInt32();
		sd.flag = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 33 × count bytes, so an odd record count gives an odd body length.
	/// </summary>
	public static NpcStageData[] ReadNpcStageDataArray(byte[] tdata){
		NpcStageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new NpcStageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadNpcStageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read NpcStageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 16 bytes. name and content are 4-byte numbers here, not inline text.
	/// </summary>
	public static void ReadDialogData(BinaryReader br, ref DialogData sd) { 
		sd.Id = br.ReadUInt16();
		sd.portrait = (EPortrait)br.ReadByte();
		sd.name = br.ReadUInt32();
		sd.color = br.ReadByte();
		sd.content = br.ReadUInt32();
		sd.nextDialog = br.ReadUInt16();
		sd.audioId = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 16 × count bytes.
	/// </summary>
	public static DialogData[] ReadDialogDataArray(byte[] tdata){
		DialogData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new DialogData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadDialogData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read DialogData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 81 bytes. Three 2-byte content parameters sit in the middle, and four 9-byte rewards (36
	/// bytes) come just before the final canDone byte.
	/// </summary>
	public static void ReadMissionData(BinaryReader br, ref MissionData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.description = br.ReadUInt32();
		sd.kind = (EMission)br.ReadByte();
		sd.isDailyFlag = br.ReadBoolean();
		sd.flagId = br.ReadUInt16();
		sd.beginNpc = br.ReadUInt16();
		sd.beginStage = br.ReadUInt16();
		sd.requireLv = br.ReadByte();
		sd.requireMission = br.ReadUInt16();
		sd.contentKind = (EMissionContent)br.ReadByte();
		sd.contentParameters = new ushort[3];
		for (int i = 0; i < 3; i++) {
			sd.contentParameters[i] = br.ReadUInt16();
		}
		sd.limitTime = br.ReadUInt16();
		sd.doingNpc = br.ReadUInt16();
		sd.doingStage = br.ReadUInt16();
		sd.endNpc = br.ReadUInt16();
		sd.endStage = br.ReadUInt16();
		sd.beginSequencerId = br.ReadUInt16();
		sd.doingSequencerId = br.ReadUInt16();
		sd.doneSequencerId = br.ReadUInt16();
		sd.rewards = new RewardData[4];
		for (int i = 0; i < 4; i++) {
			ReadRewardData(br, ref sd.rewards[i]);
		}
		sd.canDone = br.ReadBoolean();
	}
	/// <summary>
	/// The buffer is 4 + 81 × count bytes.
	/// </summary>
	public static MissionData[] ReadMissionDataArray(byte[] tdata){
		MissionData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new MissionData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadMissionData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read MissionData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Two leading bytes, then five length-prefixed strings in the order last name, boy single,
	/// girl single, boy double, girl double. Each string costs 2 bytes plus its byte length, so
	/// five empty strings make a 12-byte record.
	/// </summary>
	public static void ReadRandomNameData(BinaryReader br, ref RandomNameData sd) { 
		sd.groupIndex = br.ReadByte();
		sd.combineName = br.ReadBoolean();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.lastName =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.firstNameBoySingle =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.firstNameGirlSingle =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.firstNameBoyDouble =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.firstNameGirlDouble =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

	}
	/// <summary>
	/// The size of each record depends on its five strings, so only the overall total is checked.
	/// </summary>
	public static RandomNameData[] ReadRandomNameDataArray(byte[] tdata){
		RandomNameData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new RandomNameData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadRandomNameData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read RandomNameData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// A 2-byte Id, then one length-prefixed string. An empty name still costs 4 bytes in all.
	/// </summary>
	public static void ReadEmojiData(BinaryReader br, ref EmojiData sd) { 
		sd.Id = br.ReadUInt16();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.name =Encoding.Unicode.GetString(tdata, 0, tdata.Length);
	}
	/// <summary>
	/// Records vary with the name length. For example, the names "A" and "BC" give 4 + 6 + 8 = 18
	/// bytes.
	/// </summary>
	public static EmojiData[] ReadEmojiDataArray(byte[] tdata){
		EmojiData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new EmojiData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadEmojiData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read EmojiData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 99 bytes fixed: three 4-byte effects, three 6-byte random effects, five 3-byte model
	/// entries, and a 2-byte mosaicKind array at the end.
	/// </summary>
	public static void ReadItemData(BinaryReader br, ref ItemData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.available = br.ReadBoolean();
		sd.kind = (EItem)br.ReadByte();
		sd.kindName = br.ReadUInt32();
		sd.icon = br.ReadUInt16();
		sd.modelType = br.ReadByte();
		sd.stackLimit = br.ReadUInt16();
		sd.value = br.ReadUInt16();
		sd.price = br.ReadUInt32();
		sd.requireLv = br.ReadUInt16();
		sd.color = (EItemColor)br.ReadByte();
		sd.scale = br.ReadUInt16();
		sd.requireCareer = (ECareer)br.ReadByte();
		sd.clothesId = br.ReadByte();
		// Each inner array is newly allocated with a fixed length before its helper fills it
		// element by element through ref.
		sd.effects = new ItemEffectData[3];
		for (int i = 0; i < 3; i++) {
			ReadItemEffectData(br, ref sd.effects[i]);
		}
		sd.randomEffects = new RandomEffectData[3];
		for (int i = 0; i < 3; i++) {
			ReadRandomEffectData(br, ref sd.randomEffects[i]);
		}
		sd.closet = br.ReadUInt16();
		sd.limitFlag = br.ReadByte();
		sd.shine = br.ReadBoolean();
		sd.modelInfo = new ItemData.ModelInfo[5];
		for (int i = 0; i < 5; i++) {
			ReadModelInfo(br, ref sd.modelInfo[i]);
		}
		sd.evolution_GrowUpIndex = br.ReadUInt16();
		sd.evolution_ValueIndex = br.ReadUInt16();
		sd.tip = br.ReadUInt32();
		sd.description = br.ReadUInt32();
		sd.tranformSpecial = br.ReadByte();
		sd.furnaceType = br.ReadByte();
		sd.furnaceValue = br.ReadUInt16();
		sd.requireTopLv = br.ReadUInt16();
		// mosaicKind is read as two raw bytes, the last two bytes of the record.
		sd.mosaicKind = new byte[2];
		for (int i = 0; i < 2; i++) {
			sd.mosaicKind[i] = br.ReadByte();
		}
	}
	/// <summary>
	/// The buffer is 4 + 99 × count bytes.
	/// </summary>
	public static ItemData[] ReadItemDataArray(byte[] tdata){
		ItemData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ItemData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadItemData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ItemData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 189 bytes: nine header bytes and twenty 9-byte rewards, the longest reward list in the
	/// class.
	/// </summary>
	public static void ReadLuckyBagData(BinaryReader br, ref LuckyBagData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.available = br.ReadBoolean();
		sd.kind = (ELuckyBag)br.ReadByte();
		sd.broadcastIndex = br.ReadByte();
		sd.rewards = new RewardData[20];
		for (int i = 0; i < 20; i++) {
			ReadRewardData(br, ref sd.rewards[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 189 × count bytes.
	/// </summary>
	public static LuckyBagData[] ReadLuckyBagDataArray(byte[] tdata){
		LuckyBagData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new LuckyBagData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadLuckyBagData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LuckyBagData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 24 bytes. The first field is a 2-byte level, and there is no separate Id.
	/// </summary>
	public static void ReadLVData(BinaryReader br, ref LVData sd) { 
		sd.level = br.ReadUInt16();
		sd.requireExp = br.ReadUInt32();
		sd.dungeonLimit = br.ReadByte();
		sd.enhanceMoney = br.ReadUInt32();
		sd.enhanceItem = br.ReadUInt16();
		sd.enhanceCount = br.ReadUInt16();
		sd.enhanceRate = br.ReadByte();
		sd.activityExp = br.ReadUInt32();
		sd.dailyMissionReward = br.ReadUInt16();
		sd.guildMissionDevelope = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 24 × count bytes.
	/// </summary>
	public static LVData[] ReadLVDataArray(byte[] tdata){
		LVData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new LVData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadLVData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LVData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 31 bytes. index and id are separate 2-byte fields, followed by id/value pairs, a 4-byte
	/// needMoney and a single-byte gemPart before the final 2-byte value.
	/// </summary>
	public static void ReadGemData(BinaryReader br, ref GemData sd) { 
		sd.index = br.ReadUInt16();
		sd.id = br.ReadUInt16();
		sd.effectId1 = br.ReadUInt16();
		sd.value1 = br.ReadUInt16();
		sd.effectId2 = br.ReadUInt16();
		sd.value2 = br.ReadUInt16();
		sd.nextId = br.ReadUInt16();
		sd.needMoney = br.ReadUInt32();
		sd.needGemId = br.ReadUInt16();
		sd.needGemValue = br.ReadUInt16();
		sd.needSpecialId = br.ReadUInt16();
		sd.needSpecialValue = br.ReadUInt16();
		sd.lvPicture = br.ReadUInt16();
		sd.gemPart = br.ReadByte();
		sd.thinkExp = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 31 × count bytes.
	/// </summary>
	public static GemData[] ReadGemDataArray(byte[] tdata){
		GemData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new GemData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadGemData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read GemData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 34 bytes. id is one byte, and the six 4-byte effect pairs take 24 of the bytes.
	/// </summary>
	public static void ReadDressSetsData(BinaryReader br, ref DressSetsData sd) { 
		sd.id = br.ReadByte();
		sd.name = br.ReadUInt32();
		sd.group = br.ReadByte();
		sd.effectDatas = new DressEffectData[6];
		for (int i = 0; i < 6; i++) {
			ReadDressEffectData(br, ref sd.effectDatas[i]);
		}
		sd.randomItemId = br.ReadUInt16();
		sd.fixedItemId = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 34 × count bytes.
	/// </summary>
	public static DressSetsData[] ReadDressSetsDataArray(byte[] tdata){
		DressSetsData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new DressSetsData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadDressSetsData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read DressSetsData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 13 bytes.
	/// </summary>
	public static void ReadUISellData(BinaryReader br, ref UISellData sd) { 
		sd.Id = br.ReadUInt16();
		sd.available = br.ReadBoolean();
		sd.currency = (ECurrency)br.ReadByte();
		// price and formulaId are signed 32-bit values, while most 4-byte fields in this class are
		// read unsigned.
		sd.price = br.ReadInt32();
		sd.formulaId = br.ReadInt32();
		sd.buyLimit = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 13 × count bytes.
	/// </summary>
	public static UISellData[] ReadUISellDataArray(byte[] tdata){
		UISellData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new UISellData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadUISellData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read UISellData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 19 bytes: a 2-byte Id, a 1-byte formulaNo, then eight 2-byte values A through H in that
	/// order.
	/// </summary>
	public static void ReadFormulaData(BinaryReader br, ref FormulaData sd) { 
		sd.Id = br.ReadUInt16();
		sd.formulaNo = br.ReadByte();
		sd.A = br.ReadUInt16();
		sd.B = br.ReadUInt16();
		sd.C = br.ReadUInt16();
		sd.D = br.ReadUInt16();
		sd.E = br.ReadUInt16();
		sd.F = br.ReadUInt16();
		sd.G = br.ReadUInt16();
		sd.H = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 19 × count bytes.
	/// </summary>
	public static FormulaData[] ReadFormulaDataArray(byte[] tdata){
		FormulaData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new FormulaData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadFormulaData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read FormulaData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 54 bytes. Every start and end date part, year included, is a single byte, so each holds only
	/// 0 to 255.
	/// </summary>
	public static void ReadMallData(BinaryReader br, ref MallData sd) { 
		sd.id = br.ReadUInt16();
		sd.open = br.ReadByte();
		sd.kind = br.ReadByte();
		sd.itemId = br.ReadUInt32();
		sd.itemNum = br.ReadUInt32();
		sd.largePic = br.ReadUInt16();
		sd.showKind = br.ReadByte();
		sd.item3D = br.ReadUInt16();
		sd.tag = br.ReadByte();
		sd.sort = br.ReadUInt16();
		sd.tagPic = br.ReadByte();
		sd.limitKind = br.ReadByte();
		sd.limitNum = br.ReadUInt16();
		sd.limitFlag = br.ReadUInt16();
		sd.buyLimitKind = br.ReadByte();
		sd.limitLv = br.ReadByte();
		sd.costKind = br.ReadByte();
		sd.buyByItemId = br.ReadUInt32();
		sd.price = br.ReadUInt32();
		sd.salePrice = br.ReadUInt32();
		sd.timeKind = br.ReadByte();
		sd.startYear = br.ReadByte();
		sd.startMonth = br.ReadByte();
		sd.startDay = br.ReadByte();
		sd.startHour = br.ReadByte();
		sd.endYear = br.ReadByte();
		sd.endMonth = br.ReadByte();
		sd.endDay = br.ReadByte();
		sd.endHour = br.ReadByte();
		sd.direction = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 54 × count bytes.
	/// </summary>
	public static MallData[] ReadMallDataArray(byte[] tdata){
		MallData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new MallData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadMallData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read MallData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 5 bytes: three single bytes and a 2-byte caption.
	/// </summary>
	public static void ReadMallPageData(BinaryReader br, ref MallPageData sd) { 
		sd.id = br.ReadByte();
		sd.open = br.ReadByte();
		sd.level = br.ReadByte();
		sd.caption = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 5 × count bytes.
	/// </summary>
	public static MallPageData[] ReadMallPageDataArray(byte[] tdata){
		MallPageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new MallPageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadMallPageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read MallPageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 111 bytes. The start and end dates come first, followed by start and end hour/minute, which
	/// differs from the start-then-end grouping in ReadLeaderboardData.
	/// </summary>
	public static void ReadActivityData(BinaryReader br, ref ActivityData sd) { 
		sd.Id = br.ReadUInt16();
		sd.available = br.ReadBoolean();
		sd.name = br.ReadUInt32();
		sd.activityKind = (EActivity)br.ReadByte();
		sd.saveIndex = br.ReadByte();
		sd.tagKind = (EActivityTag)br.ReadByte();
		sd.tagName = br.ReadUInt32();
		sd.guildLv = br.ReadUInt16();
		sd.requireLv = br.ReadUInt16();
		sd.uiSellId = br.ReadByte();
		sd.timesLimit = br.ReadByte();
		sd.leaderboardId = br.ReadByte();
		sd.tutorialId = br.ReadUInt16();
		sd.requireItemId = br.ReadUInt16();
		sd.requireItemCount = br.ReadByte();
		sd.warriorLimit = br.ReadByte();
		sd.npcId = br.ReadUInt16();
		// Five 2-byte parameters are always present, 10 bytes in all.
		sd.parameter = new ushort[5];
		for (int i = 0; i < 5; i++) {
			sd.parameter[i] = br.ReadUInt16();
		}
		sd.operatorOR = br.ReadBoolean();
		sd.startDays = br.ReadByte();
		sd.durationDays = br.ReadByte();
		sd.timeMode = br.ReadByte();
		// The week flag is a one-byte sub-record read through its own helper.
		ReadWeekFlag(br, ref sd.weekFlag);
		sd.startYear = br.ReadByte();
		sd.startMonth = br.ReadByte();
		sd.startDay = br.ReadByte();
		sd.endYear = br.ReadByte();
		sd.endMonth = br.ReadByte();
		sd.endDay = br.ReadByte();
		sd.startHour = br.ReadByte();
		sd.startMinute = br.ReadByte();
		sd.endHour = br.ReadByte();
		sd.endMinute = br.ReadByte();
		sd.requireText = br.ReadUInt32();
		sd.rewardText = br.ReadUInt32();
		sd.descriptionText = br.ReadUInt32();
		// Five 9-byte rewards close the record, 45 bytes in all.
		sd.rewards = new RewardData[5];
		for (int i = 0; i < 5; i++) {
			ReadRewardData(br, ref sd.rewards[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 111 × count bytes.
	/// </summary>
	public static ActivityData[] ReadActivityDataArray(byte[] tdata){
		ActivityData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ActivityData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadActivityData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ActivityData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 52 bytes. parameter holds four unsigned 32-bit values, and title is 2 bytes.
	/// </summary>
	public static void ReadAchievementData(BinaryReader br, ref AchievementData sd) { 
		sd.Id = br.ReadUInt16();
		sd.tagKind = (EAchievementTag)br.ReadByte();
		sd.rank = br.ReadByte();
		sd.icon = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.description = br.ReadUInt32();
		sd.conditionKind = (EAchievement)br.ReadByte();
		sd.parameter = new uint[4];
		for (int i = 0; i < 4; i++) {
			sd.parameter[i] = br.ReadUInt32();
		}
		sd.title = br.ReadUInt16();
		sd.rewards = new RewardData[2];
		for (int i = 0; i < 2; i++) {
			ReadRewardData(br, ref sd.rewards[i]);
		}
		sd.facebook = br.ReadBoolean();
	}
	/// <summary>
	/// The buffer is 4 + 52 × count bytes.
	/// </summary>
	public static AchievementData[] ReadAchievementDataArray(byte[] tdata){
		AchievementData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new AchievementData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadAchievementData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read AchievementData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 44 bytes: two 2-byte values, then ten 4-byte timing pairs.
	/// </summary>
	public static void ReadAnimatorData(BinaryReader br, ref AnimatorData sd) { 
		sd.Id = br.ReadUInt16();
		sd.approachTime = br.ReadUInt16();
		sd.attackTime = new AnimatorData.AttackTimeData[10];
		for (int i = 0; i < 10; i++) {
			ReadAttackTimeData(br, ref sd.attackTime[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 44 × count bytes.
	/// </summary>
	public static AnimatorData[] ReadAnimatorDataArray(byte[] tdata){
		AnimatorData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new AnimatorData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadAnimatorData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read AnimatorData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 18 bytes: a 2-byte Id, a 4-byte name, three 2-byte relations and two 3-byte attributes.
	/// </summary>
	public static void ReadNpcRelationData(BinaryReader br, ref NpcRelationData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.relationWith = new ushort[3];
		for (int i = 0; i < 3; i++) {
			sd.relationWith[i] = br.ReadUInt16();
		}
		sd.attribute = new NpcRelationData.NpcRelationAttribute[2];
		for (int i = 0; i < 2; i++) {
			ReadNpcRelationAttribute(br, ref sd.attribute[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 18 × count bytes.
	/// </summary>
	public static NpcRelationData[] ReadNpcRelationDataArray(byte[] tdata){
		NpcRelationData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new NpcRelationData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadNpcRelationData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read NpcRelationData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Eight fixed bytes, then one length-prefixed string that ends the record.
	/// </summary>
	public static void ReadTutorialData(BinaryReader br, ref TutorialData sd) { 
		sd.Id = br.ReadUInt16();
		sd.kind = (ETutorial)br.ReadByte();
		sd.name = br.ReadUInt32();
		sd.available = br.ReadBoolean();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.content =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

	}
	/// <summary>
	/// Records vary with the content string, so only the overall total is checked.
	/// </summary>
	public static TutorialData[] ReadTutorialDataArray(byte[] tdata){
		TutorialData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new TutorialData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadTutorialData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read TutorialData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 33 bytes. loginRewardMin takes 2 bytes and loginRewardMax takes 1, so their widths are part
	/// of the layout.
	/// </summary>
	public static void ReadVipData(BinaryReader br, ref VipData sd) { 
		sd.Id = br.ReadByte();
		sd.require = br.ReadUInt32();
		sd.uniqueReward = br.ReadUInt16();
		sd.uniqueGoods = br.ReadUInt16();
		sd.uniqueGoodsprice = br.ReadUInt16();
		sd.uniqueGoodspriceForShow = br.ReadUInt16();
		sd.friendLimit = br.ReadByte();
		sd.energyBuyLimit = br.ReadByte();
		sd.activityAmbushBuyLimit = br.ReadByte();
		sd.activityWarriorBuyLimit = br.ReadByte();
		sd.activityThroughStageBuyLimit = br.ReadByte();
		sd.dailyStagePassLimit = br.ReadByte();
		sd.dailyMissionResetLimit = br.ReadByte();
		sd.blackStoreBonus = br.ReadByte();
		sd.stageRewardDoubleRate = br.ReadByte();
		sd.loginRewardMin = br.ReadUInt16();
		sd.loginRewardMax = br.ReadByte();
		sd.loginRewardDoubleRate = br.ReadByte();
		sd.littleMaryFreeTime = br.ReadByte();
		// flag is two raw bytes read into a new array, just before the 4-byte description.
		sd.flag = new byte[2];
		for (int i = 0; i < 2; i++) {
			sd.flag[i] = br.ReadByte();
		}
		sd.description = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 33 × count bytes.
	/// </summary>
	public static VipData[] ReadVipDataArray(byte[] tdata){
		VipData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new VipData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadVipData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read VipData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 27 bytes: five header fields, then thirteen single bytes of dates, times and day counts.
	/// </summary>
	public static void ReadLeaderboardData(BinaryReader br, ref LeaderboardData sd) { 
		sd.Id = br.ReadByte();
		sd.group = (ELeaderboardGroup)br.ReadByte();
		sd.name = br.ReadUInt32();
		sd.condition = br.ReadUInt32();
		sd.description = br.ReadUInt32();
		sd.startYear = br.ReadByte();
		sd.startMonth = br.ReadByte();
		sd.startDay = br.ReadByte();
		sd.startHour = br.ReadByte();
		sd.startMinute = br.ReadByte();
		sd.endYear = br.ReadByte();
		sd.endMonth = br.ReadByte();
		sd.endDay = br.ReadByte();
		sd.endHour = br.ReadByte();
		sd.endMinute = br.ReadByte();
		sd.startDays = br.ReadByte();
		sd.durationDays = br.ReadByte();
		sd.extraDays = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 27 × count bytes.
	/// </summary>
	public static LeaderboardData[] ReadLeaderboardDataArray(byte[] tdata){
		LeaderboardData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new LeaderboardData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadLeaderboardData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LeaderboardData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 29 bytes. activityYear is 2 bytes, month and day are 1 byte each, and a 9-byte reward closes
	/// the record.
	/// </summary>
	public static void ReadLoginRewareData(BinaryReader br, ref LoginRewareData sd) { 
		sd.Id = br.ReadUInt16();
		sd.kind = (ELoginreward)br.ReadByte();
		sd.activityId = br.ReadUInt32();
		sd.activityTab = br.ReadUInt32();
		sd.activityHint = br.ReadUInt32();
		sd.activityYear = br.ReadUInt16();
		sd.activityMonth = br.ReadByte();
		sd.activityDay = br.ReadByte();
		sd.day = br.ReadByte();
		ReadRewardData(br, ref sd.rewardData);
	}
	/// <summary>
	/// The buffer is 4 + 29 × count bytes.
	/// </summary>
	public static LoginRewareData[] ReadLoginRewareDataArray(byte[] tdata){
		LoginRewareData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new LoginRewareData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadLoginRewareData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LoginRewareData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 7 bytes: a 2-byte Id, a 1-byte kind and a 4-byte StrNo.
	/// </summary>
	public static void ReadBeautyTalkData(BinaryReader br, ref BeautyTalkData sd) { 
		sd.Id = br.ReadUInt16();
		sd.kind = br.ReadByte();
		sd.StrNo = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 7 × count bytes.
	/// </summary>
	public static BeautyTalkData[] ReadBeautyTalkDataArray(byte[] tdata){
		BeautyTalkData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new BeautyTalkData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadBeautyTalkData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read BeautyTalkData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// A 2-byte Id, then one length-prefixed string.
	/// </summary>
	public static void ReadIllegalNameData(BinaryReader br, ref IllegalNameData sd) { 
		sd.Id = br.ReadUInt16();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.Text =Encoding.Unicode.GetString(tdata, 0, tdata.Length);
	}
	/// <summary>
	/// Records vary with the text, so only the overall total is checked.
	/// </summary>
	public static IllegalNameData[] ReadIllegalNameDataArray(byte[] tdata){
		IllegalNameData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new IllegalNameData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadIllegalNameData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read IllegalNameData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 17 bytes. The first field is a 2-byte level, and there is no Id field.
	/// </summary>
	public static void ReadOrganizeData(BinaryReader br, ref OrganizeData sd) { 
		sd.GuildLv = br.ReadUInt16();
		sd.GuildDevelope = br.ReadUInt32();
		sd.GuildMoney = br.ReadUInt32();
		sd.GuildSecBossNum = br.ReadByte();
		sd.GuildMemberNum = br.ReadByte();
		sd.donateNum = br.ReadByte();
		sd.buschNum = br.ReadByte();
		sd.buschMaxNum = br.ReadByte();
		sd.ActivityOpen = new byte[2];
		for (int i = 0; i < 2; i++) {
			sd.ActivityOpen[i] = br.ReadByte();
		}
	}
	/// <summary>
	/// The buffer is 4 + 17 × count bytes.
	/// </summary>
	public static OrganizeData[] ReadOrganizeDataArray(byte[] tdata){
		OrganizeData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new OrganizeData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadOrganizeData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read OrganizeData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Seven fixed bytes, a length-prefixed sprite name in the middle, then six more fixed bytes.
	/// Because the string sits mid-record, a wrong prefix shifts every later field.
	/// </summary>
	public static void ReadFunctionUIData(BinaryReader br, ref FunctionUIData sd) { 
		sd.Id = br.ReadByte();
		sd.kind = (EUIFunction)br.ReadByte();
		sd.group = br.ReadByte();
		sd.name = br.ReadUInt32();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.spriteName =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		sd.conditionKind = (EFunctionUICondition)br.ReadByte();
		sd.conditionValue = br.ReadUInt16();
		sd.isHotkey = br.ReadBoolean();
		sd.redDotKind = br.ReadByte();
		sd.showCircling = br.ReadBoolean();
	}
	/// <summary>
	/// Each record is 13 bytes plus 2 plus its sprite name's byte length.
	/// </summary>
	public static FunctionUIData[] ReadFunctionUIDataArray(byte[] tdata){
		FunctionUIData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new FunctionUIData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadFunctionUIData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read FunctionUIData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 96 bytes fixed.
	/// </summary>
	public static void ReadNpcData(BinaryReader br, ref NpcData sd) { 
		sd.Id = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.kind = (ENpcKind)br.ReadByte();
		sd.warriorDescription = br.ReadUInt32();
		sd.girlDescription = br.ReadUInt32();
		sd.warriorIntroduction = br.ReadUInt32();
		sd.warriorImage = br.ReadUInt16();
		// imageX and imageY are the only signed 16-bit reads in the class, so they can hold values
		// from -32768 to 32767.
		sd.imageX = br.ReadInt16();
		sd.imageY = br.ReadInt16();
		sd.hireDescription = br.ReadUInt32();
		sd.hireAudio = br.ReadUInt16();
		sd.sourceId = br.ReadUInt16();
		sd.available = br.ReadBoolean();
		sd.animator = br.ReadByte();
		sd.bodyMesh = br.ReadUInt16();
		sd.bodyMaterial = br.ReadByte();
		sd.hairMesh = br.ReadUInt16();
		sd.hairMaterial = br.ReadByte();
		sd.faceMesh = br.ReadUInt16();
		sd.faceMaterial = br.ReadByte();
		sd.weaponId = br.ReadUInt16();
		// The NpcFlag sub-record is one byte, read between weaponId and star.
		ReadNpcFlag(br, ref sd.flag);
		sd.star = br.ReadByte();
		sd.icon = br.ReadUInt16();
		sd.scale = br.ReadUInt16();
		sd.radius = br.ReadUInt16();
		sd.height = br.ReadUInt16();
		sd.approach = (EApproach)br.ReadByte();
		sd.approachParticle = br.ReadUInt16();
		sd.chaseDistance = br.ReadByte();
		sd.AI = br.ReadUInt16();
		sd.attackSkill = br.ReadUInt16();
		sd.backupSkill = br.ReadUInt16();
		sd.normalSkill = br.ReadUInt16();
		// Six 2-byte passive skill ids are always read, 12 bytes in all.
		sd.passiveSkill = new ushort[6];
		for (int i = 0; i < 6; i++) {
			sd.passiveSkill[i] = br.ReadUInt16();
		}
		sd.moveSpeed = br.ReadUInt16();
		sd.grow = br.ReadUInt16();
		sd.weapon = (EWeapon)br.ReadByte();
		sd.relation = new ushort[3];
		for (int i = 0; i < 3; i++) {
			sd.relation[i] = br.ReadUInt16();
		}
		sd.seqId = br.ReadUInt16();
		sd.color = (ENpcColor)br.ReadByte();
		sd.furnaceValue = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 96 × count bytes.
	/// </summary>
	public static NpcData[] ReadNpcDataArray(byte[] tdata){
		NpcData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new NpcData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadNpcData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read NpcData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 34 bytes: 16 header bytes, then three 6-byte entries.
	/// </summary>
	public static void ReadSpaOperateData(BinaryReader br, ref SpaOperateData sd) { 
		sd.Level = br.ReadByte();
		sd.NextDevelope = br.ReadUInt32();
		sd.AddRate = br.ReadByte();
		sd.GetNum = br.ReadByte();
		sd.GetCustomNum = br.ReadByte();
		sd.OpenHotSpringNum = br.ReadByte();
		sd.BeautyGetNum = br.ReadByte();
		sd.NpcId = br.ReadUInt16();
		sd.NpcDevelope = br.ReadUInt32();
		sd.famousData = new SpaOperateData.FamousData[3];
		for (int i = 0; i < 3; i++) {
			ReadFamousData(br, ref sd.famousData[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 34 × count bytes.
	/// </summary>
	public static SpaOperateData[] ReadSpaOperateDataArray(byte[] tdata){
		SpaOperateData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SpaOperateData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSpaOperateData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SpaOperateData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 62 bytes: 2 + 4 bytes of header, then 6, 4 and 4 unsigned 32-bit values.
	/// </summary>
	public static void ReadLVUpData(BinaryReader br, ref LVUpData sd) { 
		sd.level = br.ReadUInt16();
		sd.levelStarStr = br.ReadUInt32();
		sd.countUp = new uint[6];
		for (int i = 0; i < 6; i++) {
			sd.countUp[i] = br.ReadUInt32();
		}
		sd.nextLvOpen = new uint[4];
		for (int i = 0; i < 4; i++) {
			sd.nextLvOpen[i] = br.ReadUInt32();
		}
		sd.curLvOpen = new uint[4];
		for (int i = 0; i < 4; i++) {
			sd.curLvOpen[i] = br.ReadUInt32();
		}
	}
	/// <summary>
	/// The buffer is 4 + 62 × count bytes.
	/// </summary>
	public static LVUpData[] ReadLVUpDataArray(byte[] tdata){
		LVUpData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new LVUpData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadLVUpData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read LVUpData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// A 2-byte Id, a length-prefixed question, then two single bytes after the string.
	/// </summary>
	public static void ReadQuestionData(BinaryReader br, ref QuestionData sd) { 
		sd.Id = br.ReadUInt16();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.question =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		sd.ans = br.ReadByte();
		sd.open = br.ReadByte();
	}
	/// <summary>
	/// Each record is 6 bytes plus its question's byte length.
	/// </summary>
	public static QuestionData[] ReadQuestionDataArray(byte[] tdata){
		QuestionData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new QuestionData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadQuestionData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read QuestionData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Twelve fixed bytes, the url string, then twelve date and day bytes.
	/// </summary>
	public static void ReadAnnouncementData(BinaryReader br, ref AnnouncementData sd) { 
		sd.Id = br.ReadUInt16();
		sd.kind = br.ReadByte();
		sd.isNew = br.ReadBoolean();
		sd.title = br.ReadUInt32();
		sd.content = br.ReadUInt32();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.url =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		sd.startYear = br.ReadByte();
		sd.startMonth = br.ReadByte();
		sd.startDay = br.ReadByte();
		sd.startHour = br.ReadByte();
		sd.startMinute = br.ReadByte();
		sd.endYear = br.ReadByte();
		sd.endMonth = br.ReadByte();
		sd.endDay = br.ReadByte();
		sd.endHour = br.ReadByte();
		sd.endMinute = br.ReadByte();
		sd.startDays = br.ReadByte();
		sd.durationDays = br.ReadByte();
	}
	/// <summary>
	/// Each record is 26 bytes plus its url's byte length.
	/// </summary>
	public static AnnouncementData[] ReadAnnouncementDataArray(byte[] tdata){
		AnnouncementData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new AnnouncementData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadAnnouncementData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read AnnouncementData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 14 bytes: a 2-byte Id, two raw flag bytes, two enum bytes and two unsigned 4-byte
	/// parameters.
	/// </summary>
	public static void ReadStageTriggerData(BinaryReader br, ref StageTriggerData sd) { 
		sd.Id = br.ReadUInt16();
		sd.functionFlag = new byte[2];
		for (int i = 0; i < 2; i++) {
			sd.functionFlag[i] = br.ReadByte();
		}
		sd.enterSwitch = (ETriggerEnterSwitch)br.ReadByte();
		sd.kind = (ETriggerEvent)br.ReadByte();
		sd.parameters = new uint[2];
		for (int i = 0; i < 2; i++) {
			sd.parameters[i] = br.ReadUInt32();
		}
	}
	/// <summary>
	/// The buffer is 4 + 14 × count bytes.
	/// </summary>
	public static StageTriggerData[] ReadStageTriggerDataArray(byte[] tdata){
		StageTriggerData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new StageTriggerData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadStageTriggerData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read StageTriggerData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 24 bytes: two 2-byte values, a 4-byte name and four unsigned 4-byte conditions.
	/// </summary>
	public static void ReadDungeonAchievementData(BinaryReader br, ref DungeonAchievementData sd) { 
		sd.Id = br.ReadUInt16();
		sd.phase = br.ReadUInt16();
		sd.name = br.ReadUInt32();
		sd.conditions = new uint[4];
		for (int i = 0; i < 4; i++) {
			sd.conditions[i] = br.ReadUInt32();
		}
	}
	/// <summary>
	/// The buffer is 4 + 24 × count bytes.
	/// </summary>
	public static DungeonAchievementData[] ReadDungeonAchievementDataArray(byte[] tdata){
		DungeonAchievementData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new DungeonAchievementData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadDungeonAchievementData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read DungeonAchievementData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 44 bytes. Seven 2-byte gold values follow the two currency/price pairs, and bonusPrice is 2
	/// bytes here.
	/// </summary>
	public static void ReadIAGoldData(BinaryReader br, ref IAGoldData sd) { 
		sd.Id = br.ReadByte();
		sd.buyFlag = br.ReadByte();
		sd.prePaidKind = br.ReadByte();
		sd.currency = br.ReadByte();
		sd.price = br.ReadUInt32();
		sd.currency2 = br.ReadByte();
		sd.price2 = br.ReadUInt32();
		sd.gold_Lv40 = br.ReadUInt16();
		sd.gold_Lv50 = br.ReadUInt16();
		sd.gold_Lv60 = br.ReadUInt16();
		sd.gold_Lv70 = br.ReadUInt16();
		sd.gold_Lv80 = br.ReadUInt16();
		sd.gold_Lv90 = br.ReadUInt16();
		sd.gold_Lv100 = br.ReadUInt16();
		sd.showPrice = br.ReadUInt16();
		sd.bonusPrice = br.ReadUInt16();
		sd.bonusTag = br.ReadUInt32();
		sd.iconName = br.ReadUInt32();
		sd.iconForIA = br.ReadUInt32();
		sd.prePaidId = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 44 × count bytes.
	/// </summary>
	public static IAGoldData[] ReadIAGoldDataArray(byte[] tdata){
		IAGoldData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new IAGoldData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadIAGoldData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read IAGoldData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 34 bytes. Unlike ReadIAGoldData, there is a single currency/price pair and bonusPrice is 4
	/// bytes.
	/// </summary>
	public static void ReadMCGoldData(BinaryReader br, ref MCGoldData sd) { 
		sd.Id = br.ReadByte();
		sd.buyFlag = br.ReadByte();
		sd.prePaidKind = br.ReadByte();
		sd.currency = br.ReadByte();
		sd.price = br.ReadUInt32();
		sd.getGold = br.ReadUInt32();
		sd.showGetGold = br.ReadUInt32();
		sd.bonusPrice = br.ReadUInt32();
		sd.bonusTag = br.ReadUInt32();
		sd.iconName = br.ReadUInt32();
		sd.iconForMC = br.ReadUInt32();
		sd.kind = br.ReadByte();
		sd.prePaidId = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 34 × count bytes.
	/// </summary>
	public static MCGoldData[] ReadMCGoldDataArray(byte[] tdata){
		MCGoldData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new MCGoldData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadMCGoldData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read MCGoldData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 5 bytes, the same widths as ReadMallPageData.
	/// </summary>
	public static void ReadValuePageData(BinaryReader br, ref ValuePageData sd) { 
		sd.Id = br.ReadByte();
		sd.isOpen = br.ReadByte();
		sd.layer = br.ReadByte();
		sd.pageName = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 5 × count bytes.
	/// </summary>
	public static ValuePageData[] ReadValuePageDataArray(byte[] tdata){
		ValuePageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ValuePageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadValuePageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ValuePageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 27 bytes. Each of the three gear fields is a one-byte enum cast, and each link is followed
	/// by two 6-byte random effects.
	/// </summary>
	public static void ReadFiveElementData(BinaryReader br, ref FiveElementData sd) { 
		sd.Id = (EGear)br.ReadByte();
		sd.linkId = (EGear)br.ReadByte();
		sd.effects = new RandomEffectData[2];
		for (int i = 0; i < 2; i++) {
			ReadRandomEffectData(br, ref sd.effects[i]);
		}
		sd.linkId2 = (EGear)br.ReadByte();
		sd.effects2 = new RandomEffectData[2];
		for (int i = 0; i < 2; i++) {
			ReadRandomEffectData(br, ref sd.effects2[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 27 × count bytes.
	/// </summary>
	public static FiveElementData[] ReadFiveElementDataArray(byte[] tdata){
		FiveElementData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new FiveElementData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadFiveElementData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read FiveElementData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 17 bytes. The open and close years are 2 bytes each, and every other date part is 1 byte.
	/// </summary>
	public static void ReadVNewsPageData(BinaryReader br, ref VNewsPageData sd) { 
		sd.Id = br.ReadByte();
		sd.open = br.ReadByte();
		sd.parallelismAvtivity = br.ReadByte();
		sd.openYear = br.ReadUInt16();
		sd.openMonth = br.ReadByte();
		sd.openDay = br.ReadByte();
		sd.openHour = br.ReadByte();
		sd.closeYear = br.ReadUInt16();
		sd.closeMonth = br.ReadByte();
		sd.closeDay = br.ReadByte();
		sd.closeHour = br.ReadByte();
		sd.tabName = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 17 × count bytes.
	/// </summary>
	public static VNewsPageData[] ReadVNewsPageDataArray(byte[] tdata){
		VNewsPageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new VNewsPageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadVNewsPageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read VNewsPageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 74 bytes: 24 header bytes and ten 5-byte save point entries.
	/// </summary>
	public static void ReadVNewsData(BinaryReader br, ref VNewsData sd) { 
		sd.Id = br.ReadUInt16();
		sd.kind = (ESavePointActivityKind)br.ReadByte();
		sd.title = br.ReadUInt32();
		sd.explain = br.ReadUInt32();
		sd.progressText = br.ReadUInt32();
		sd.btnText = br.ReadUInt32();
		sd.titleId = br.ReadUInt16();
		sd.textureId = br.ReadUInt16();
		sd.openUiId = br.ReadByte();
		sd.savePointData = new VNewsData.SavePointData[10];
		for (int i = 0; i < 10; i++) {
			ReadSavePointData(br, ref sd.savePointData[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 74 × count bytes.
	/// </summary>
	public static VNewsData[] ReadVNewsDataArray(byte[] tdata){
		VNewsData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new VNewsData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadVNewsData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read VNewsData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// Two bytes, a length-prefixed sprite name, then two 4-byte values.
	/// </summary>
	public static void ReadImproveData(BinaryReader br, ref ImproveData sd) { 
		sd.Id = br.ReadByte();
		sd.kind = (EImprove)br.ReadByte();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.spriteName =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		sd.name = br.ReadUInt32();
		sd.description = br.ReadUInt32();
	}
	/// <summary>
	/// Each record is 12 bytes plus its sprite name's byte length.
	/// </summary>
	public static ImproveData[] ReadImproveDataArray(byte[] tdata){
		ImproveData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ImproveData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadImproveData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ImproveData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 9 bytes: a 1-byte Id, then four 2-byte particle ids.
	/// </summary>
	public static void ReadEnhanceEffectData(BinaryReader br, ref EnhanceEffectData sd) { 
		sd.Id = br.ReadByte();
		sd.knifeParticleId = br.ReadUInt16();
		sd.swordParticleId = br.ReadUInt16();
		sd.fistParticleId = br.ReadUInt16();
		sd.stickParticleId = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 9 × count bytes.
	/// </summary>
	public static EnhanceEffectData[] ReadEnhanceEffectDataArray(byte[] tdata){
		EnhanceEffectData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new EnhanceEffectData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadEnhanceEffectData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read EnhanceEffectData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// A 2-byte Id, then eight length-prefixed strings read in the fixed order shown. With every
	/// string empty, a record is 18 bytes.
	/// </summary>
	public static void ReadModelBoneData(BinaryReader br, ref ModelBoneData sd) { 
		sd.Id = br.ReadUInt16();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.Bip01Spine =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01Hand =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01BW =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01Footsteps =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01LHand =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01RHand =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01LFoot =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.Bip01RFoot =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

	}
	/// <summary>
	/// Each record is 18 bytes plus the byte lengths of its eight strings.
	/// </summary>
	public static ModelBoneData[] ReadModelBoneDataArray(byte[] tdata){
		ModelBoneData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ModelBoneData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadModelBoneData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ModelBoneData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 21 bytes fixed.
	/// </summary>
	public static void ReadTeachInfo(BinaryReader br, ref TeachInfo sd) { 
		sd.id = br.ReadUInt16();
		sd.isOpen = br.ReadByte();
		sd.teachKind = br.ReadByte();
		sd.checkFlag = br.ReadUInt16();
		sd.showMissMa = br.ReadByte();
		sd.titleNo = br.ReadUInt32();
		sd.messageNo = br.ReadUInt32();
		sd.fingerNo = br.ReadUInt16();
		sd.soundNo = br.ReadUInt16();
		sd.MissionNo = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 21 × count bytes.
	/// </summary>
	public static TeachInfo[] ReadTeachInfoArray(byte[] tdata){
		TeachInfo[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new TeachInfo[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadTeachInfo(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read TeachInfo error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 66 fixed bytes, including fourteen signed 32-bit coordinates and sizes, then ten
	/// length-prefixed strings V1 to V10. Ten empty strings add 20 bytes, for an 86-byte record.
	/// </summary>
	public static void ReadTeachFingerInfo(BinaryReader br, ref TeachFingerInfo sd) { 
		sd.id = br.ReadUInt16();
		sd.fingerDir = br.ReadByte();
		sd.messageNo = br.ReadUInt32();
		sd.messageX = br.ReadInt32();
		sd.messageY = br.ReadInt32();
		sd.messageW = br.ReadInt32();
		sd.messageH = br.ReadInt32();
		sd.startFingerX = br.ReadInt32();
		sd.startFingerY = br.ReadInt32();
		sd.endFingerX = br.ReadInt32();
		sd.endFingerY = br.ReadInt32();
		sd.maskX = br.ReadInt32();
		sd.maskY = br.ReadInt32();
		sd.maskW = br.ReadInt32();
		sd.maskH = br.ReadInt32();
		sd.frameW = br.ReadInt32();
		sd.frameH = br.ReadInt32();
		sd.nextID = br.ReadUInt16();
		sd.conditionKind = br.ReadByte();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.V1 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V2 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V3 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V4 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V5 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V6 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V7 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V8 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V9 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		takeLen = br.ReadUInt16();
	 	tdata=br.ReadBytes(takeLen);
		sd.V10 =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

	}
	/// <summary>
	/// Each record is 86 bytes plus the byte lengths of its ten strings.
	/// </summary>
	public static TeachFingerInfo[] ReadTeachFingerInfoArray(byte[] tdata){
		TeachFingerInfo[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new TeachFingerInfo[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadTeachFingerInfo(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read TeachFingerInfo error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 12 bytes. groupIndex (2 bytes) comes before index (1 byte).
	/// </summary>
	public static void ReadPartnersListData(BinaryReader br, ref PartnersListData sd) { 
		sd.groupIndex = br.ReadUInt16();
		sd.index = br.ReadByte();
		sd.Kind = br.ReadByte();
		sd.npcId = br.ReadUInt32();
		sd.stackCount = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 12 × count bytes.
	/// </summary>
	public static PartnersListData[] ReadPartnersListDataArray(byte[] tdata){
		PartnersListData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new PartnersListData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadPartnersListData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read PartnersListData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 47 bytes: a 2-byte id, then nine 5-byte source entries.
	/// </summary>
	public static void ReadSourceData(BinaryReader br, ref SourceData sd) { 
		sd.id = br.ReadUInt16();
		sd.warriorSource = new SourceData.WarriorSource[9];
		for (int i = 0; i < 9; i++) {
			ReadWarriorSource(br, ref sd.warriorSource[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 47 × count bytes.
	/// </summary>
	public static SourceData[] ReadSourceDataArray(byte[] tdata){
		SourceData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SourceData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSourceData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SourceData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Two bytes, a length-prefixed Context string, then IsOpen as the final byte.
	/// </summary>
	public static void ReadDrawLotsData(BinaryReader br, ref DrawLotsData sd) { 
		sd.Id = br.ReadByte();
		sd.Title = br.ReadByte();
		ushort takeLen;
		takeLen = br.ReadUInt16();
		byte[] tdata;
		tdata=br.ReadBytes(takeLen);
		sd.Context =Encoding.Unicode.GetString(tdata, 0, tdata.Length);

		sd.IsOpen = br.ReadByte();
	}
	/// <summary>
	/// Each record is 5 bytes plus its Context's byte length.
	/// </summary>
	public static DrawLotsData[] ReadDrawLotsDataArray(byte[] tdata){
		DrawLotsData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new DrawLotsData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadDrawLotsData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read DrawLotsData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 7 bytes: a 1-byte id, then three 2-byte values.
	/// </summary>
	public static void ReadMoneyRollData(BinaryReader br, ref MoneyRollData sd) { 
		sd.id = br.ReadByte();
		sd.cost = br.ReadUInt16();
		sd.startMoney = br.ReadUInt16();
		sd.endMoney = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 7 × count bytes.
	/// </summary>
	public static MoneyRollData[] ReadMoneyRollDataArray(byte[] tdata){
		MoneyRollData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new MoneyRollData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadMoneyRollData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read MoneyRollData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 35 bytes fixed.
	/// </summary>
	public static void ReadSingleTransportData(BinaryReader br, ref SingleTransportData sd) { 
		sd.goodsId = br.ReadUInt16();
		sd.goodsString = br.ReadUInt32();
		sd.goodsIcon = br.ReadUInt32();
		sd.certainlyGetCount = br.ReadByte();
		sd.lvNum = br.ReadUInt16();
		sd.targetLenght = br.ReadUInt16();
		sd.targetString = br.ReadUInt32();
		sd.bossSayString = br.ReadUInt32();
		sd.rewardId = br.ReadUInt32();
		sd.rankId = br.ReadUInt16();
		sd.rankString = br.ReadUInt32();
		sd.transportCount = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 35 × count bytes.
	/// </summary>
	public static SingleTransportData[] ReadSingleTransportDataArray(byte[] tdata){
		SingleTransportData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SingleTransportData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSingleTransportData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SingleTransportData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 35 bytes, with five 2-byte params and four 4-byte string fields at the end.
	/// </summary>
	public static void ReadRandomEventData(BinaryReader br, ref RandomEventData sd) { 
		sd.id = br.ReadByte();
		sd.group = br.ReadByte();
		sd.kind = (ERandomEventKind)br.ReadByte();
		sd.param1 = br.ReadUInt16();
		sd.param2 = br.ReadUInt16();
		sd.param3 = br.ReadUInt16();
		sd.param4 = br.ReadUInt16();
		sd.param5 = br.ReadUInt16();
		sd.strName = br.ReadUInt32();
		sd.icon = br.ReadUInt16();
		sd.info = br.ReadUInt32();
		sd.eventString = br.ReadUInt32();
		sd.eventString2 = br.ReadUInt32();
		sd.eventString3 = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 35 × count bytes, the same size per record as SingleTransportData despite
	/// a different layout.
	/// </summary>
	public static RandomEventData[] ReadRandomEventDataArray(byte[] tdata){
		RandomEventData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new RandomEventData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadRandomEventData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read RandomEventData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 14 bytes. kind is 2 bytes here.
	/// </summary>
	public static void ReadCountTonicData(BinaryReader br, ref CountTonicData sd) { 
		sd.id = br.ReadUInt16();
		sd.oder = br.ReadUInt32();
		sd.kind = br.ReadUInt16();
		sd.itemIndex = br.ReadUInt16();
		sd.textIndex = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 14 × count bytes.
	/// </summary>
	public static CountTonicData[] ReadCountTonicDataArray(byte[] tdata){
		CountTonicData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new CountTonicData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadCountTonicData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read CountTonicData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 22 bytes. The open and close dates each take four single bytes.
	/// </summary>
	public static void ReadExchangePageData(BinaryReader br, ref ExchangePageData sd) { 
		sd.Id = br.ReadByte();
		sd.mallNo = br.ReadByte();
		sd.tabName = br.ReadUInt32();
		sd.context = br.ReadUInt32();
		sd.picName = br.ReadUInt32();
		sd.openYear = br.ReadByte();
		sd.openMonth = br.ReadByte();
		sd.openDay = br.ReadByte();
		sd.openHour = br.ReadByte();
		sd.closeYear = br.ReadByte();
		sd.closeMonth = br.ReadByte();
		sd.closeDay = br.ReadByte();
		sd.closeHour = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 22 × count bytes.
	/// </summary>
	public static ExchangePageData[] ReadExchangePageDataArray(byte[] tdata){
		ExchangePageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ExchangePageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadExchangePageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ExchangePageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 30 bytes: six header bytes, six 3-byte materials, then 2 and 4 bytes.
	/// </summary>
	public static void ReadCompositeData(BinaryReader br, ref CompositeData sd) { 
		sd.id = br.ReadUInt16();
		sd.kind = br.ReadByte();
		sd.secKind = br.ReadByte();
		sd.pid = br.ReadUInt16();
		sd.materialData = new MaterialData[6];
		for (int i = 0; i < 6; i++) {
			ReadMaterialData(br, ref sd.materialData[i]);
		}
		sd.skillHint = br.ReadUInt16();
		sd.demand = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 30 × count bytes.
	/// </summary>
	public static CompositeData[] ReadCompositeDataArray(byte[] tdata){
		CompositeData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new CompositeData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadCompositeData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read CompositeData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 8 bytes: four single bytes and a 4-byte textNo.
	/// </summary>
	public static void ReadCompositePageData(BinaryReader br, ref CompositePageData sd) { 
		sd.id = br.ReadByte();
		sd.open = br.ReadByte();
		sd.kind = br.ReadByte();
		sd.secKind = br.ReadByte();
		sd.textNo = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 8 × count bytes.
	/// </summary>
	public static CompositePageData[] ReadCompositePageDataArray(byte[] tdata){
		CompositePageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new CompositePageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadCompositePageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read CompositePageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 33 bytes, with two 9-byte rewards at different points in the record.
	/// </summary>
	public static void ReadArathiBasinData(BinaryReader br, ref ArathiBasinData sd) { 
		sd.Id = br.ReadByte();
		sd.name = br.ReadUInt32();
		sd.townId = br.ReadByte();
		sd.townPicture = br.ReadByte();
		sd.description = br.ReadUInt32();
		sd.limitPlayer = br.ReadByte();
		ReadRewardData(br, ref sd.collectReward);
		sd.stageId = br.ReadUInt16();
		sd.stageCount = br.ReadByte();
		ReadRewardData(br, ref sd.activityReward);
	}
	/// <summary>
	/// The buffer is 4 + 33 × count bytes.
	/// </summary>
	public static ArathiBasinData[] ReadArathiBasinDataArray(byte[] tdata){
		ArathiBasinData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ArathiBasinData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadArathiBasinData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ArathiBasinData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 35 bytes: three unsigned 4-byte parameters and three 4-byte effects.
	/// </summary>
	public static void ReadCollectData(BinaryReader br, ref CollectData sd) { 
		sd.Id = br.ReadUInt16();
		sd.targetTitle = br.ReadUInt32();
		sd.targetDectail = br.ReadUInt32();
		sd.kind = (ECollectKind)br.ReadByte();
		sd.parameters = new uint[3];
		for (int i = 0; i < 3; i++) {
			sd.parameters[i] = br.ReadUInt32();
		}
		sd.effects = new CollectEffect[3];
		for (int i = 0; i < 3; i++) {
			ReadCollectEffect(br, ref sd.effects[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 35 × count bytes.
	/// </summary>
	public static CollectData[] ReadCollectDataArray(byte[] tdata){
		CollectData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new CollectData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadCollectData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read CollectData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 16 bytes. The first field is a 1-byte lv, and there is no Id.
	/// </summary>
	public static void ReadDismantleGemData(BinaryReader br, ref DismantleGemData sd) { 
		sd.lv = br.ReadByte();
		sd.getGemNum = br.ReadUInt16();
		sd.UpgradePropsId = br.ReadUInt16();
		sd.getUpgradePropsNum = br.ReadUInt16();
		sd.getMoney = br.ReadUInt32();
		sd.buyKind = br.ReadByte();
		sd.needCash = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 16 × count bytes.
	/// </summary>
	public static DismantleGemData[] ReadDismantleGemDataArray(byte[] tdata){
		DismantleGemData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new DismantleGemData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadDismantleGemData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read DismantleGemData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 38 bytes: four single bytes, two 4-byte conditions, two 9-byte rewards and two 4-byte
	/// values.
	/// </summary>
	public static void ReadGuildActivityRewardData(BinaryReader br, ref GuildActivityRewardData sd) { 
		sd.id = br.ReadByte();
		sd.activityRewardKind = (EGuildActivityRewardKind)br.ReadByte();
		sd.openTime = br.ReadByte();
		sd.conditionKind = (EGuildActivityRewardConditionKind)br.ReadByte();
		sd.condition = new uint[2];
		for (int i = 0; i < 2; i++) {
			sd.condition[i] = br.ReadUInt32();
		}
		sd.rewardData = new RewardData[2];
		for (int i = 0; i < 2; i++) {
			ReadRewardData(br, ref sd.rewardData[i]);
		}
		sd.icon = br.ReadUInt32();
		sd.rewardString = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 38 × count bytes.
	/// </summary>
	public static GuildActivityRewardData[] ReadGuildActivityRewardDataArray(byte[] tdata){
		GuildActivityRewardData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new GuildActivityRewardData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadGuildActivityRewardData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read GuildActivityRewardData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 41 bytes: two 4-byte ids, three groups of a 1-byte reward and two 4-byte params, then six
	/// trailing bytes.
	/// </summary>
	public static void ReadActivityItemGuideData(BinaryReader br, ref ActivityItemGuideData sd) { 
		sd.nameStrId = br.ReadUInt32();
		sd.contentStrId = br.ReadUInt32();
		sd.reward1 = br.ReadByte();
		sd.reward1param1 = br.ReadUInt32();
		sd.reward1param2 = br.ReadUInt32();
		sd.reward2 = br.ReadByte();
		sd.reward2param1 = br.ReadUInt32();
		sd.reward2param2 = br.ReadUInt32();
		sd.reward3 = br.ReadByte();
		sd.reward3param1 = br.ReadUInt32();
		sd.reward3param2 = br.ReadUInt32();
		sd.openUIId = br.ReadByte();
		sd.subParams = br.ReadUInt16();
		sd.conditionKind = (EFunctionUICondition)br.ReadByte();
		sd.conditionValue = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 41 × count bytes.
	/// </summary>
	public static ActivityItemGuideData[] ReadActivityItemGuideDataArray(byte[] tdata){
		ActivityItemGuideData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ActivityItemGuideData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadActivityItemGuideData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ActivityItemGuideData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 3 bytes, the smallest fixed record in the class.
	/// </summary>
	public static void ReadEatCookieData(BinaryReader br, ref EatCookieData sd) { 
		sd.id = br.ReadByte();
		sd.startTime = br.ReadByte();
		sd.endTime = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 3 × count bytes.
	/// </summary>
	public static EatCookieData[] ReadEatCookieDataArray(byte[] tdata){
		EatCookieData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new EatCookieData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadEatCookieData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read EatCookieData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 8 bytes: two enum bytes around a 2-byte openLv, then a 4-byte stringNo.
	/// </summary>
	public static void ReadGuildActivityData(BinaryReader br, ref GuildActivityData sd) { 
		sd.activity = (EGuildActivity)br.ReadByte();
		sd.openLv = br.ReadUInt16();
		sd.tabKind = (EGuildActivityTabKind)br.ReadByte();
		sd.stringNo = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 8 × count bytes.
	/// </summary>
	public static GuildActivityData[] ReadGuildActivityDataArray(byte[] tdata){
		GuildActivityData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new GuildActivityData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadGuildActivityData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read GuildActivityData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 38 bytes: a 2-byte index plus three 12-byte evolution entries, each made of three 4-byte
	/// infos, so the nesting is two levels deep.
	/// </summary>
	public static void ReadStrEffectData(BinaryReader br, ref StrEffectData sd) { 
		sd.index = br.ReadUInt16();
		sd.evolution = new StrEffect[3];
		for (int i = 0; i < 3; i++) {
			ReadStrEffect(br, ref sd.evolution[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 38 × count bytes.
	/// </summary>
	public static StrEffectData[] ReadStrEffectDataArray(byte[] tdata){
		StrEffectData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new StrEffectData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadStrEffectData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read StrEffectData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 18 bytes: 2 + 2 + 4 + 2 bytes, then two 4-byte spend entries.
	/// </summary>
	public static void ReadChangeNeedData(BinaryReader br, ref ChangeNeedData sd) { 
		sd.index = br.ReadUInt16();
		sd.rate = br.ReadUInt16();
		sd.spend_Money = br.ReadUInt32();
		sd.spend_Cash = br.ReadUInt16();
		sd.spendItem = new SpendInfo[2];
		for (int i = 0; i < 2; i++) {
			ReadSpendInfo(br, ref sd.spendItem[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 18 × count bytes.
	/// </summary>
	public static ChangeNeedData[] ReadChangeNeedDataArray(byte[] tdata){
		ChangeNeedData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ChangeNeedData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadChangeNeedData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ChangeNeedData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 146 bytes: a 2-byte index plus twelve 12-byte entries.
	/// </summary>
	public static void ReadItemEvolutionData(BinaryReader br, ref ItemEvolutionData sd) { 
		sd.index = br.ReadUInt16();
		sd.itemEvolutionInfo = new ItemEvolutionInfo[12];
		for (int i = 0; i < 12; i++) {
			ReadItemEvolutionInfo(br, ref sd.itemEvolutionInfo[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 146 × count bytes.
	/// </summary>
	public static ItemEvolutionData[] ReadItemEvolutionDataArray(byte[] tdata){
		ItemEvolutionData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new ItemEvolutionData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadItemEvolutionData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read ItemEvolutionData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 101 bytes. Four books of four 4-byte chapters (64 bytes), four 4-byte effects and four
	/// 4-byte strings sit between the header and a trailing isNew byte.
	/// </summary>
	public static void ReadWarriorStoryData(BinaryReader br, ref WarriorStoryData sd) { 
		sd.npcId = br.ReadUInt16();
		sd.isOpen = br.ReadBoolean();
		sd.kind = (EStoryKind)br.ReadByte();
		sd.books = new WarriorStoryData.Book[4];
		for (int i = 0; i < 4; i++) {
			ReadBook(br, ref sd.books[i]);
		}
		sd.effect = new CollectEffect[4];
		for (int i = 0; i < 4; i++) {
			ReadCollectEffect(br, ref sd.effect[i]);
		}
		sd.storyString = new uint[4];
		for (int i = 0; i < 4; i++) {
			sd.storyString[i] = br.ReadUInt32();
		}
		sd.isNew = br.ReadBoolean();
	}
	/// <summary>
	/// The buffer is 4 + 101 × count bytes.
	/// </summary>
	public static WarriorStoryData[] ReadWarriorStoryDataArray(byte[] tdata){
		WarriorStoryData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new WarriorStoryData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadWarriorStoryData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read WarriorStoryData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 16 bytes fixed.
	/// </summary>
	public static void ReadFormationData(BinaryReader br, ref FormationData sd) { 
		sd.index = br.ReadUInt16();
		sd.openLv = br.ReadUInt16();
		sd.effect = br.ReadByte();
		sd.value = br.ReadUInt16();
		sd.itemCost = br.ReadUInt16();
		sd.moneyCost = br.ReadUInt16();
		sd.maxEnchanse = br.ReadByte();
		sd.nameStr = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 16 × count bytes.
	/// </summary>
	public static FormationData[] ReadFormationDataArray(byte[] tdata){
		FormationData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new FormationData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadFormationData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read FormationData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 15 bytes: five header bytes, two 4-byte soul effects and a 2-byte iconIndex.
	/// </summary>
	public static void ReadSoulpowerData(BinaryReader br, ref SoulpowerData sd) { 
		sd.index = br.ReadUInt16();
		sd.itemid = br.ReadUInt16();
		sd.kind = br.ReadByte();
		sd.soul = new SoulEffect[2];
		for (int i = 0; i < 2; i++) {
			ReadSoulEffect(br, ref sd.soul[i]);
		}
		sd.iconIndex = br.ReadUInt16();
	}
	/// <summary>
	/// The buffer is 4 + 15 × count bytes.
	/// </summary>
	public static SoulpowerData[] ReadSoulpowerDataArray(byte[] tdata){
		SoulpowerData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SoulpowerData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSoulpowerData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SoulpowerData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 10 bytes fixed.
	/// </summary>
	public static void ReadSPlistData(BinaryReader br, ref SPlistData sd) { 
		sd.index = br.ReadByte();
		sd.warriorKind = br.ReadByte();
		sd.kind = br.ReadByte();
		sd.soulNameId = br.ReadUInt16();
		sd.effectIndex = br.ReadUInt16();
		sd.limit = br.ReadUInt16();
		sd.rate = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 10 × count bytes.
	/// </summary>
	public static SPlistData[] ReadSPlistDataArray(byte[] tdata){
		SPlistData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new SPlistData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadSPlistData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read SPlistData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 7 bytes: a 1-byte id, a 4-byte pageName and two single bytes.
	/// </summary>
	public static void ReadAuctionPageData(BinaryReader br, ref AuctionPageData sd) { 
		sd.id = br.ReadByte();
		sd.pageName = br.ReadUInt32();
		sd.groups = br.ReadByte();
		sd.isOpenSellGem = br.ReadByte();
	}
	/// <summary>
	/// The buffer is 4 + 7 × count bytes.
	/// </summary>
	public static AuctionPageData[] ReadAuctionPageDataArray(byte[] tdata){
		AuctionPageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new AuctionPageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadAuctionPageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read AuctionPageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 14 bytes fixed.
	/// </summary>
	public static void ReadFurnacePageData(BinaryReader br, ref FurnacePageData sd) { 
		sd.index = br.ReadByte();
		sd.pageNameId = br.ReadUInt32();
		sd.pageValue = br.ReadByte();
		sd.CoinNameId = br.ReadUInt32();
		sd.CoinPicId = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 14 × count bytes.
	/// </summary>
	public static FurnacePageData[] ReadFurnacePageDataArray(byte[] tdata){
		FurnacePageData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new FurnacePageData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadFurnacePageData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read FurnacePageData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 68 bytes: eight header bytes and four 15-byte effects.
	/// </summary>
	public static void ReadVoidStateData(BinaryReader br, ref VoidStateData sd) { 
		sd.lv = br.ReadUInt16();
		sd.needExp = br.ReadUInt32();
		sd.power = br.ReadUInt16();
		sd.voidState = new VoidStateEffect[4];
		for (int i = 0; i < 4; i++) {
			ReadVoidStateEffect(br, ref sd.voidState[i]);
		}
	}
	/// <summary>
	/// The buffer is 4 + 68 × count bytes.
	/// </summary>
	public static VoidStateData[] ReadVoidStateDataArray(byte[] tdata){
		VoidStateData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new VoidStateData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadVoidStateData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read VoidStateData error");
				}
			}
		}
		return list;
	}


	/// <summary>
	/// 46 bytes: six 6-byte effect pairs between a 6-byte header and a trailing 4-byte value.
	/// </summary>
	public static void ReadGemManasData(BinaryReader br, ref GemManasData sd) { 
		sd.ManasLv = br.ReadUInt16();
		sd.ManasName = br.ReadUInt32();
		sd.effects = new GemManasEffectData[6];
		for (int i = 0; i < 6; i++) {
			ReadGemManasEffectData(br, ref sd.effects[i]);
		}
		sd.ThinkExp_Require = br.ReadUInt32();
	}
	/// <summary>
	/// The buffer is 4 + 46 × count bytes.
	/// </summary>
	public static GemManasData[] ReadGemManasDataArray(byte[] tdata){
		GemManasData[] list =null;
		using (MemoryStream tmpms = new MemoryStream(tdata)){
			using (BinaryReader tmpbr = new BinaryReader(tmpms)){
				int tmpCount=tmpbr.ReadInt32();
				list= new GemManasData[tmpCount];
				for(int i=0;i<tmpCount;++i){
					ReadGemManasData(tmpbr, ref list[i]);
				}
				if(tmpbr.BaseStream.Position != tmpbr.BaseStream.Length){
					throw new System.Exception("read GemManasData error");
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 9 bytes. Each call allocates a new two-element parameters array, so every reward slot gets
	/// its own array. Stage, loot, mission, lucky bag, activity, achievement, login, basin and
	/// guild reward records all embed this block.
	/// </summary>
	public static void ReadRewardData(BinaryReader br, ref RewardData sd) {
		sd.kind = (EReward)br.ReadByte();
		sd.parameters = new uint[2];
		for (int i = 0; i < 2; i++) {
			sd.parameters[i] = br.ReadUInt32();
		}
	}
	/// <summary>
	/// 5 bytes: two 2-byte values and a 1-byte difficulty.
	/// </summary>
	public static void ReadAchieveRewardData(BinaryReader br, ref TownPuzzleRewardData.AchieveRewardData sd) {
		sd.condition = br.ReadUInt16();
		sd.reward = br.ReadUInt16();
		sd.difficulty = (EStageDifficulty)br.ReadByte();
	}
	/// <summary>
	/// 3 bytes: a 1-byte attribute kind and a 2-byte value. This overload is chosen when the target
	/// is SkillData.SkillAttribute.
	/// </summary>
	public static void ReadSkillAttribute(BinaryReader br, ref SkillData.SkillAttribute sd) {
		sd.kind = (EAttribute)br.ReadByte();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 7 bytes. The particle part is read through its own helper between timing and particleId, so
	/// that position is part of the layout. Used by both skill and status records.
	/// </summary>
	public static void ReadSkillEffect(BinaryReader br, ref SkillEffect sd) {
		sd.timing = (ESkillEffectTiming)br.ReadByte();
		ReadParticlePart(br, ref sd.particlePart);
		sd.particleId = br.ReadUInt16();
		sd.soundId = br.ReadUInt16();
		sd.ignoreHide = br.ReadBoolean();
	}
	/// <summary>
	/// One flag byte.
	/// </summary>
	public static void ReadSkillCameraEffect(BinaryReader br, ref SkillCameraEffect sd) {
		sd.flag = br.ReadByte();
	}
	/// <summary>
	/// The same 3-byte layout as the SkillData overload. A separate overload is needed because ref
	/// arguments must match the nested type exactly.
	/// </summary>
	public static void ReadSkillAttribute(BinaryReader br, ref StatusData.SkillAttribute sd) {
		sd.kind = (EAttribute)br.ReadByte();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 4 bytes: two unsigned 2-byte values.
	/// </summary>
	public static void ReadItemEffectData(BinaryReader br, ref ItemEffectData sd) {
		sd.kind = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 6 bytes: effect, min and maxAdd. Item and five-element records both use it.
	/// </summary>
	public static void ReadRandomEffectData(BinaryReader br, ref RandomEffectData sd) {
		sd.effect = br.ReadUInt16();
		sd.min = br.ReadUInt16();
		sd.maxAdd = br.ReadUInt16();
	}
	/// <summary>
	/// 3 bytes: a 2-byte meshId and a 1-byte materialId.
	/// </summary>
	public static void ReadModelInfo(BinaryReader br, ref ItemData.ModelInfo sd) {
		sd.meshId = br.ReadUInt16();
		sd.materialId = br.ReadByte();
	}
	/// <summary>
	/// 4 bytes.
	/// </summary>
	public static void ReadDressEffectData(BinaryReader br, ref DressEffectData sd) {
		sd.kind = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// One byte.
	/// </summary>
	public static void ReadWeekFlag(BinaryReader br, ref WeekFlag sd) {
		sd.flag = br.ReadByte();
	}
	/// <summary>
	/// 4 bytes: hitTime, then totalTime.
	/// </summary>
	public static void ReadAttackTimeData(BinaryReader br, ref AnimatorData.AttackTimeData sd) {
		sd.hitTime = br.ReadUInt16();
		sd.totalTime = br.ReadUInt16();
	}
	/// <summary>
	/// 3 bytes, the same layout as the two attribute overloads.
	/// </summary>
	public static void ReadNpcRelationAttribute(BinaryReader br, ref NpcRelationData.NpcRelationAttribute sd) {
		sd.kind = (EAttribute)br.ReadByte();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// One byte.
	/// </summary>
	public static void ReadNpcFlag(BinaryReader br, ref NpcData.NpcFlag sd) {
		sd.flag = br.ReadByte();
	}
	/// <summary>
	/// 6 bytes: a 2-byte value, then a 4-byte value.
	/// </summary>
	public static void ReadFamousData(BinaryReader br, ref SpaOperateData.FamousData sd) {
		sd.StutasAward = br.ReadUInt16();
		sd.StutasStr = br.ReadUInt32();
	}
	/// <summary>
	/// 5 bytes: two 2-byte values and a 1-byte limit count.
	/// </summary>
	public static void ReadSavePointData(BinaryReader br, ref VNewsData.SavePointData sd) {
		sd.targetMoney = br.ReadUInt16();
		sd.luckyBadId = br.ReadUInt16();
		sd.getRewardLimitCount = br.ReadByte();
	}
	/// <summary>
	/// 5 bytes: a one-byte enum cast, then an unsigned 4-byte value.
	/// </summary>
	public static void ReadWarriorSource(BinaryReader br, ref SourceData.WarriorSource sd) {
		sd.kind = (EWarriorSource)br.ReadByte();
		sd.value = br.ReadUInt32();
	}
	/// <summary>
	/// 3 bytes: a 2-byte id and a 1-byte qty.
	/// </summary>
	public static void ReadMaterialData(BinaryReader br, ref MaterialData sd) {
		sd.id = br.ReadUInt16();
		sd.qty = br.ReadByte();
	}
	/// <summary>
	/// 4 bytes. Collect and warrior story records both use it.
	/// </summary>
	public static void ReadCollectEffect(BinaryReader br, ref CollectEffect sd) {
		sd.kind = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 12 bytes. A new three-element array is filled by ReadEffectInfo, one 4-byte entry per
	/// element.
	/// </summary>
	public static void ReadStrEffect(BinaryReader br, ref StrEffect sd) {
		sd.effect = new EffectInfo[3];
		for (int i = 0; i < 3; i++) {
			ReadEffectInfo(br, ref sd.effect[i]);
		}
	}
	/// <summary>
	/// 4 bytes.
	/// </summary>
	public static void ReadSpendInfo(BinaryReader br, ref SpendInfo sd) {
		sd.itemId = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 12 bytes. money is the only 4-byte field.
	/// </summary>
	public static void ReadItemEvolutionInfo(BinaryReader br, ref ItemEvolutionInfo sd) {
		sd.rate = br.ReadUInt16();
		sd.money = br.ReadUInt32();
		sd.itemId = br.ReadUInt16();
		sd.itemNeedNum = br.ReadUInt16();
		sd.multiple = br.ReadUInt16();
	}
	/// <summary>
	/// 16 bytes: four 4-byte chapters in a new array.
	/// </summary>
	public static void ReadBook(BinaryReader br, ref WarriorStoryData.Book sd) {
		sd.chapters = new WarriorStoryData.Chapter[4];
		for (int i = 0; i < 4; i++) {
			ReadChapter(br, ref sd.chapters[i]);
		}
	}
	/// <summary>
	/// 4 bytes.
	/// </summary>
	public static void ReadSoulEffect(BinaryReader br, ref SoulEffect sd) {
		sd.kind = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 15 bytes: one 1-byte and one 4-byte field among five 2-byte values.
	/// </summary>
	public static void ReadVoidStateEffect(BinaryReader br, ref VoidStateEffect sd) {
		sd.upgradeRequireLv = br.ReadUInt16();
		sd.upgradeRequirePower = br.ReadByte();
		sd.upgradeIndex = br.ReadUInt32();
		sd.upgradeRequireItemId01 = br.ReadUInt16();
		sd.upgradeRequireItemNum01 = br.ReadUInt16();
		sd.upgradeRequireItemId02 = br.ReadUInt16();
		sd.upgradeRequireItemNum02 = br.ReadUInt16();
	}
	/// <summary>
	/// 6 bytes: a 1-byte id followed by a 2-byte value, twice.
	/// </summary>
	public static void ReadGemManasEffectData(BinaryReader br, ref GemManasEffectData sd) {
		sd.effectId1 = br.ReadByte();
		sd.effectValue1 = br.ReadUInt16();
		sd.effectId2 = br.ReadByte();
		sd.effectValue2 = br.ReadUInt16();
	}
	/// <summary>
	/// One byte.
	/// </summary>
	public static void ReadParticlePart(BinaryReader br, ref ParticlePart sd) {
		sd.flag = br.ReadByte();
	}
	/// <summary>
	/// 4 bytes.
	/// </summary>
	public static void ReadEffectInfo(BinaryReader br, ref EffectInfo sd) {
		sd.kind = br.ReadUInt16();
		sd.value = br.ReadUInt16();
	}
	/// <summary>
	/// 4 bytes: stageId, then flag.
	/// </summary>
	public static void ReadChapter(BinaryReader br, ref WarriorStoryData.Chapter sd) {
		sd.stageId = br.ReadUInt16();
		sd.flag = br.ReadUInt16();
	}
}
