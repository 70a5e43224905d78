/*
 * Gathers the project's fixed settings in one place: build and project identifiers, Unity scene
 * paths, tag and layer numbers, resource path pieces, per-feature size limits and level gates, UI
 * and hair colors, and Animator parameter hashes. Const members are copied into each place that
 * reads them at compile time, so a changed value only takes effect in code that is recompiled.
 * Colors, arrays and hashes cannot be compile-time constants in C#, so they are static readonly
 * fields built once when the class's static fields are initialized. Several values line up with
 * each other, such as lookup array lengths with their matching limits.
 */
using UnityEngine;

/// <summary>
/// Every member is reached through the type name; the class keeps no instance state.
/// </summary>
public class Consts {
	//工程註冊
	public const ushort Project_Area	= 2;
	/// <summary>
	/// Project_Version_CheckCode is a uint, unlike the two ushort values above it, so it can exceed
	/// 65535.
	/// </summary>
	public const ushort Project_Version = 200;
	public const uint Project_Version_CheckCode = 20200;

	public const string Project_Ixmetor_URL 	= "http://203.0.113.10/portal/Html/registermobile.php";

    public const string Product_Name = "黃易派來的之群雄爭霸";
    public const string Project_Name = "HE";
    ///////////////////////////////專案連結
    public const string Project_Email = "HEP@gamestudio.example";
    public const string Project_OfficialSite = "http://hep.gameportal.example/";
    public const string Project_FansClub_Address = "https://www.facebook.com/hepfanpage";
    public const string Bundle_ID = "com.gamestudio.HEP";
	public const string Project_FTP_Address = "hetpatch.gamestudio.example";

    //一般遊戲
    public const string ReleaseVersion = "1.10.2";///正式發布版號
    public const string GAME_LOADPATH			= "http://hep.gameportal.example/";
	public const byte GAME_MOBILE_VERSION		=  3;
    public const string FacebookId = "YOUR_FACEBOOK_APP_ID"; 
    public const string FacebookName = "hep";

	public const int Bundle_Version_Code = 54;
	
	//FTP
	public const string Project_FTP_Account 	= "YOUR_FTP_ACCOUNT";
	public const string Project_FTP_Password 	= "YOUR_FTP_PASSWORD";

	//Unity Scene
	public const string Project_MainScene 		= "Assets/01.Scenes/Main.unity";
	public const string Project_EmptyScene 		= "Assets/01.Scenes/Empty.unity";

	//加解密參數
	public const string Project_EnCrypt_Key		= "YOUR_KEY";
	public const string Project_EnCrypt_IV		= "YOUR_IV0";

	//等待Server回覆時間
	public const byte Project_WaitServerResponseTime = 30;

	//Tag
	public const string Unity_Tag_Player		= "Player";
	public const string Unity_Tag_Stage			= "Stage";
	public const string Unity_Tag_StageMap		= "StageMap";
	public const string Unity_Tag_StageObject	= "StageObject";
	public const string Unity_Tag_OcclusionHide	= "OcclusionHide";

	//Unity Layer
	public const int Unity_Layer_Default		= 0;
	public const int Unity_Layer_TransparentFX	= 1;
	public const int Unity_Layer_IgnoreRaycast	= 2;
	public const int Unity_Layer_Water			= 4;
	public const int Unity_Layer_UI				= 5;

	public const int Unity_Layer_Role			= 8;
    public const int Unity_Layer_Refraction     = 9;
	public const int Unity_Layer_EventTrigger	= 10;
	public const int Unity_Layer_PlantObject	= 11;
	public const int Unity_Layer_OnlyShow		= 12;

	public const int Unity_Layer_MiniMap		= 20;

	public const int Unity_Layer_Wall 			= 29;
	public const int Unity_Layer_Floor			= 30;
	public const int Unity_Layer_TextureMerge	= 31;

	//玩家相關限制
	public const byte Game_Account_Max			= 3;
	public const byte Game_Account_Server_Max	= 2;

	public const byte Game_FunctionHotKey_Max	= 3;

	//資源相關
	public const string FilePath_Plant			= "PLANT/";
	public const string FilePath_Scene			= "SCENE_ANDROID/";
	public const string FilePath_Model			= "MODEL/";
	public const string FileName_Plant			= "PLANT_";
	public const string FileName_Scene			= "SCENE_";
	public const string FileName_Seq			= "SEQ_";
	public const string FileExtension_Stage		= ".bytes";

	/// <summary>
	/// Clip names must match clip names in the imported animation assets.
	/// </summary>
	public const string Animation_ClipName_Idle = "idle";
	public const string Animation_ClipName_Walk = "walk";
	public const string Animation_ClipName_Run  = "run";
	public const string Animation_ClipName_Jump = "jump_pose";

	//Npc數值限制
	public const byte Npc_PassiveSkill_Max		= 6 ;
	public const byte Npc_Relation_Max			= 3 ;
	public const byte Npc_Loot_Max				= 8 ;
	public const byte Npc_RelationWith_Max		= 3 ;
	public const byte Npc_RelationAttr_Max		= 2 ;

	//Skill數值限制
	public const byte Skill_PasiveSkillKind_Max	= 5 ;
	public const byte Skill_Status_Max			= 3 ;
	public const byte Skill_Attribute_Max		= 3 ;
	public const byte Skill_Effect_Max			= 6 ;
	/// <summary>
	/// Equals the length of Skill_HotKey_RequireLv at the end of the class, which holds one level
	/// for each index 0 to 3.
	/// </summary>
	public const byte Skill_HotKey_Max 			= 4 ;
	public const byte Skill_Animation_Max		= 10;

	//Status數值限制
	public const byte Status_Attribute_Max		= 3 ;
	public const byte Status_Effect_Max			= 2	;

	//道具限制
	public const byte Item_Reserve_Size			= 1;
	public const byte Item_Effect_Max			= 3;
	public const byte Item_Model_Max 			= 5;
	public const byte FiveElement_RandEffect_Max = 2;
	public const byte FiveElenent2_RequireLv = 90;
	public const byte Item_SpecialEffect_Max 	= 2;
	public const byte Item_Mosaic_Max 			= 2;
	public const string Item_Mosaic_IsEquip		= "login_icon03";
	public const string Item_Mosaic_NotOpen		= "42013";
	public const byte Item_CostLvDown 			= 10;//使用裝備最低可以使用的裝備等級差距

	//裝備限制
	public const byte Gear_Retention			= 1;

	public const int CashItemDataDataByte		= 80;
	public const ushort ItemDataMinIndex		= 10000;
	public const ushort Gear_CashGearSourceMax	= 1500;
	public const ushort Gear_CashGearSourceMin	= 1000;
	public const byte Item_ParametersMax		= 3;		
	public const int Item_UseMax				= 100;
	public const int Item_SendMax				= 10;
	public const byte Item_Evolution			= 90;
	public const byte Item_FilterSellLv			= 30;		//快速裝備設定 裝備等級
	public const byte Item_DropEquipLevel		= 4;		//快速裝備設定 掉落等級

	public const int Item_SuitTipStart			= 100;


	//寶盒類限制
	public const byte LuckyBag_Item_Max			= 20;
	public const byte LuckyBag_ItemParameter_Max= 2 ;
	public const ushort LuckyBag_PreviewNoBtn	= 1000 ;

	//關卡限制
	public const byte Stage_TownAchieveReward_Max	= 5 ;
	public const byte Stage_Achieve_Max				= 3 ;
	public const byte Stage_ShowReward_Max			= 4 ;
	public const byte Stage_CommonReward_Max		= 2 ;
	public const byte Stage_PassReward_Max			= 5 ;
	public const byte Stage_DungeonReward_Max		= 4 ;
	public const byte Stage_Teammate_Max			= 2 ;
	public const byte Stage_TeamMember_Max			= 3 ;
	public const byte Stage_GeneralHpBar_Max		= 5 ;
	public const byte Stage_PhaseCondition_Max	= 4 ;
	public const byte Stage_PhaseFlag_Max		= 4 ;
	/// <summary>
	/// Dungeon_Pass_ItemId and Activity_Pass_ItemId hold the same id, 31078, yet are separate
	/// constants, so editing one leaves the other as it was.
	/// </summary>
	public const ushort Stage_Pass_ItemId				= 31043 ; //淨世令
	public const ushort Dungeon_Pass_ItemId			= 31078 ; //洞天訣
	public const ushort Activity_Pass_ItemId			= 31078 ;

	//武將限制
	public const ushort Warrior_NpcId_Max		= 500 ;
	public const byte Warrior_Gear_Max			= 10 ;//裝備位置裝備上限
	public const byte Warrior_Gem_Max			= 6 ;//裝備位置寶石鑲嵌上限數
	public const byte Warrior_GemAll			= 18 ;//寶石鑲嵌上限數／全身
	public const byte Warrior_Skill_Max			= 6 ;
	public const byte Warrior_Star_Min			= 1 ;
	public const byte Warrior_Star_Max			= 5 ;
	public const byte Warrior_Relation_Max		= 3 ;
	public const byte Warrior_Hotkey_RequireLv	= 40 ;
	public const byte Warrior_Hotkey_Max		= 3 ;
	public const byte Warrior_ChaseDistance_Max	= 18 ;
	public const ushort Warrior_LevelUp_ItemId	= 31042; //淬體丹
	public const byte Warrior_LevelUp_ItemCount	= 5 ;
	public const byte Warrior_MaxExtraUse		= 10 ;
	public const byte Warrior_MaxSource			= 9 ;
	public const byte Warrior_MinEnhanceLV		= 11 ;
	/// <summary>
	/// GearUpgrade_RequireLv takes its value from Warrior_MinEnhanceLV, so it is 11 now and follows
	/// any change to that constant at the next compile; the value must stay within byte range for
	/// the assignment to compile.
	/// </summary>
	public const byte GearUpgrade_RequireLv	= Warrior_MinEnhanceLV;
	public const byte Warrior_SoulEffect		= 2;//武將元神狀態
	public const byte Warrior_SoulMaxEffect		= 6;//武將元神狀態最大技能數量
	public const byte Warrior_VoidStateEffect	= 4;//武將暗魂狀態
	public const int Warrior_NoNeedUseString	= 1 ;

	//出征應援限制
	public const byte Deploy_Max= 5 ;
	public const byte Deploy_Guard_Max			= 2 ;
	public const byte Deploy_Backup_Max			= 3 ;

	//任務限制
	public const byte Mission_Activity_RequireLv= 1 ;
	public const byte Mission_Daily_RequireMissionId= 109 ;
	public const byte Mission_ContentParameter_Max	= 3 ;
	public const byte Mission_Reward_Max= 4 ;
	public const byte Mission_ActivityReward_Max	= 6 ;
	public const float Mission_Trigger_Radius	= 3 ;
	public const byte Mission_DailyCount_Max	= 10 ;
	public const byte Mission_GuildCount_Max	= 10 ;
	public const byte Mission_EventCount_Max	= 5 ;
	public const byte Mission_ForeverFlag_MaxByte	= 73 ;
	public const byte Mission_DailyFlag_MaxByte		= 26 ;

	//獎勵限制
	public const byte Reward_Parameter_Max	= 2 ;

	//社群功能限制
	public const byte Social_Mail_Reward_Max	= 5 ;
	public const byte Social_Gift_GetReward_Max	= 6 ;
	public const byte Social_Gift_SendReward_Max= 4 ;
	public const byte Social_Gift_SendCount_Max	= 10 ;
	public const byte Social_Mail_Save_Max		= 50 ;
	public const byte Social_Assist_Max			= 5 ;
	public const byte Social_FBInvite_Max		= 50;
	public const byte Social_FBInviteReward_Max	= 11;

	//活動限制
	public const byte Activity_Reward_Max			= 5 ;
	public const byte Activity_Parameter_Max		= 5 ;
	public const byte Activity_Stage_Max			= 3 ;
	public const byte Activity_Ambush_Point_Max		= 4 ;
	public const byte Activity_UseDonationBox_Max	= 3 ;
	public const byte Activity_BlackBoard_Challenge_Max= 10 ;
	public const byte Activity_TimesSave_Max= 40 ;
	public const byte Activity_PublicEnemy_Enhance_Max= 10 ;
	public const byte Activity_ArathiBasin_Player_Max	= 3 ;
	public const byte Activity_ArathiBasin_Resource_Max	= 20 ;
	public const byte Activity_EndlessTowner_Warrior_Max= 5 ;

	//成就限制
	public const byte Achievement_Parameter_Max	= 4 ;
	public const byte Achievement_Reward_Max	= 2 ;
	/// <summary>
	/// Eleven ranks, the same count as the eleven thresholds in AchievementRank_Require at the end
	/// of the class.
	/// </summary>
	public const byte Achievement_Rank_Max		= 11;
	public const byte Achievement_Flag_MaxByte	= 125 ;

	//排行榜限制
	public const byte Leaderboard_Winner_Max		= 3 ;
	public const byte Leaderboard_Kind_Max			= 9 ;

	//人物限制
	public const byte Role_WorldChatRequireLv		= 10 ;
	public const byte Role_WorldChatRequireMoney	= 100 ;
	public const byte Role_TransformFury_Max		= 50 ;
	public const byte Role_TransformLv_Max			= 4 ;
	public const ushort Role_CreateRole_StageId			= 101 ;
	public const byte Role_Weapon_Max				= 4 ;
	public const byte Role_Career_Max				= 15;
	public const byte Role_Skill_Normal				= 10 ;
	public const byte Role_Skill_Career				= 6 ;
	public const byte Role_Skill_Passive			= 24;
	public const byte Role_PassiveSkill_Max			= 8 ;
	/// <summary>
	/// Multiplying a millisecond count by this factor gives seconds: 1500 ms × 0.001f = 1.5 s. As a
	/// float it carries slight rounding, since 0.001 has no exact binary form.
	/// </summary>
	public const float f_Millisecond2Second		= 0.001f;
	public const float Role_Height					= 3.5f;
	public const float Role_Radius					= 0.8f ;
	public const float Role_WalkSpeed				= 5 ;
	public const byte Role_Animator					= 101 ;
	public const byte Role_HairStyle_Max			= 5 ;
	public const byte Role_HairColor_Max			= 9 ;
	public const byte Role_Warrior_Max				= 100 ;
	public const byte Role_BagItem_Max				= 230 ;
	public const byte Role_Common_Flag_MaxByte		= 60 ;
	public const byte Role_Activity_Flag_MaxByte	= 13 ;
	public const byte Role_Dungeon_Flag_MaxByte		= 35 ;
	public const byte Role_ChatMessage_Max			= 50 ;
	/// <summary>
	/// Role_LvMax is an int rather than a byte because 300 is above 255; it equals
	/// Role_Reincarnation_Two, the highest of the three level steps below, which climb 100, 200,
	/// 300.
	/// </summary>
	public const int Role_LvMax						= 300 ;
	/********************************************************************************
	體力設定：20是基礎體力上限
	********************************************************************************/
	public const ushort Role_CookieEneger			= 20 ;/// 體力
	public const ushort Role_EnegerMax			= 999 ;/// 體力值最大數量

	/********************************************************************************
	轉生設定：
	********************************************************************************/
	public const int Role_Reincarnation_Base			= 100 ;///轉前 Lv.100	
	public const int Role_Reincarnation_One				= 200 ;///轉後 Lv.200
	public const int Role_Reincarnation_Two				= 300 ;///轉後Lv.300
	/********************************************************************************
	藏寶閣設定：
	********************************************************************************/
	public const byte Gembag_Max			= 220 ;/// 藏寶閣最大儲值上限

	/********************************************************************************
	伽藍貢獻值設定：
	********************************************************************************/
	public const byte BlackGoods_Max			= 8;/// 大牌伽藍最大支出上限
	/********************************************************************************
	商店購買紀錄設定：
	********************************************************************************/
	/// 商店購買紀錄最大上限		
	public const byte BuyRecord_Max			= 255; 

	//資料庫現有取得XXX上限
	public const byte GetItemBox_Max			= 20;

	//客棧限制
	public const byte Inn_OpenLv				= 32 ;
	public const byte Inn_TitleMaxLv			= 3 ;
	public const byte Inn_WineMax				= 3 ;
	public const byte Inn_EatMax				= 3 ;
	public const byte Inn_TalkOptions_Max		= 4 ;
	public const byte Inn_GiftOptions_Max		= 3 ;
	public const byte Inn_InnCustomMax			= 50 ;
	public const byte Inn_MaxFeelLv				= 20;
	public const byte Inn_MaxCharmLv			= 7;

	//幫會限制
	public const byte Guild_ApplyMax			= 5 ;
	//創幫元寶花費  x/元寶
	public const ushort Guild_CreatMoney		= 10000 ;
	//幫會可命名字數
	public const byte Guild_GuildNameMax		= 7 ;
	//可編寫的幫會前言字數 20
	public const byte Guild_ShortInfoMax		= 20 ;
	//可編寫的幫會字數 40
	public const byte Guild_AnnceMax			= 40 ;
	//幫會每日任務最低人數需求
	public const byte Guild_DailyMissionLv		= 23 ;

	//獲得成員銀兩個人貢獻值為 X*100
	//獲得成員銀兩個人經驗值為 X*100
	//獲得成員銀兩幫會資金為 X*750
	public const ushort Guild_MoneyGetDevelope	= 100  ;
	public const ushort Guild_MoneyGetContributioin	= 100  ;
	public const ushort Guild_MoneyGetGuildMoney	= 750 ;

	//獲得成員元寶個人貢獻值為 X*1000
	//獲得成員元寶個人經驗值為 X*100
	//獲得成員元寶幫會資金為  X*1500
	public const ushort Guild_GoldGetDevelope	= 100 ;
	public const ushort Guild_GoldGetContributioin	= 1000 ;
	public const ushort Guild_GoldGetGuildMoney	= 1500 ;
	//個人每周可以捐獻的總次數
	public const byte Guild_ActivityByteMax		= 2 ;
	//會戰副本扣除的幫會資金
	public const int Guild_DoubleLocationMoney	= 500 ;

	//GPS交友相關
	public const ushort Guild_SelfMaxDistance	= 1000 ;
	public const double Guild_GuildMaxDistance	= 30000;

	public const int LocaiontScale_X	= 1000;
	public const int LocaiontScale_Y	= 1000;
	public const int LocaiontScale_Length	= 100;

	//登入獎勵總功能上限
	public const int LoginAward_MaxMoney		= 900000000 ;

	public const byte SavePointActivity_LuckyBagMax		= 10 ;

	public const byte Activity_DropCup_Count		= 99 ;
	public const ushort TransportItemLocation			= 1000;
	public const byte Activity_SingletransportRank_Max	= 3 ;

	//教學系統
	public const ushort Teach_StageID			= 103;
	public const ushort Teach_StageFlag			= 10;
	public const ushort Teach_UnLockFlag		= 28;
	public const ushort Teach_JumpNewTeachFlag	= 9;
	public const double Teach_AddScratchTime	= 5;
	public const ushort Teach_ErrorClickNo		= 10 ;
	//3D模型限制
	//顯示ShowUi##_Max的最高數量
	public const byte ShowUI_3DModel_Max		= 4 ;

	//Market
	public const int Market_AddGoodsMinMoney	= 5000 ;
	/// <summary>
	/// 999999999 is the largest nine-digit number and still fits in an int.
	/// </summary>
	public const int Auction_MaxAddGoodsMoney	= 999999999 ;
	//高於多少等級會顯示封印
	public const int Auction_TipStart			= 200 ;
	//裝備進化消耗數量
	public const byte EvolutionItem				= 1;

	//佔版Ｘ米表
	//佔版170
	public const int Width_Original				= 170;
	//佔版150
	public const int Width_Second				= 150;
	//佔版130
	public const int Width_Third				= 130 ;

	//達人槽數
	public const byte Material_Num				= 6;
	//藝人槽數
	public const byte Clip_Num					= 6;
	//素材上限
	public const byte Clip_Max					= 100;

	//戰鬥商城相關
	public const byte Fight_Num					= 4;//價格有格行數
	public const byte ITEM_EFFECT_IDX			= 2;//商品效果資料欄位

	//日常的戰鬥力加成
	public const byte Max_Fight_Count			= 200;//最大加成比例2倍
	public const byte Vip_Fight_Ten_Lv			= 2;//保留日常功能需要之Vip等級每增加10%戰鬥力加成
	public const ushort Max_Fight_ItemId	= 31065;

	//寶石合成
	public const byte COP_CarryMaxWarrior		= 5;	//可攜帶最大武將數
	public const byte COP_SaveGearInfo			= 4;	//服務器存到資料庫的陣列Index
	public const byte COP_RandomValues			= 3;	//隨機條件個數
	public const byte COP_SpecialEffect			= 2;	//裝備效果最多塞近資料庫的數量
	public const byte COP_ItemData_Special		= 4;	//patch73 卡片抽獎，限制列表顯示 (Lv.60) 之上，卡片孔數
	public const byte COP_WeaponPosNum			= 5;	//裝備位置最大數量
	public const byte COP_ClothesPosNum			= 1;	//裝備位置最大數量

	//board 間距空格
	public const float Hint_SuitEffectTitleNumberCount = 2.5f;
	public const byte Hint_LeftSideDashCount	= 3;
	public const byte Hint_Fullwidth			= 2;//全形空格
	public const int Hint_TitleCenter			= 25;
	//裝備進化相關
	public const byte Evolution_EffectCount		= 3; //强化等级连续上升两次会再上一个效果
	public const byte Evolution_SpendCount		= 2;
	public const byte Evolution_Rate			= 10; //进化概率成功提高值
	public const byte Evolution_MaxEvoLv		= 12; //装备进化最大值
	public const int Evolution_OnlyOneAttributes = -1;//攻略裝備效果是否只挑隨機一個效果(70.5.26=再次改隨機一個效果)
	public const int Evolution_IsGrowUpValue		=4;//是否每次都為成長參數進化
	public const int Evolution_FirstAddEffectLv	= 8;
	//武將傳記
	public const int WarriorStoryBook_Max		= 4;
	public const int StoryBookChapter_Max		= 4;
	public const byte WarriorStory_MaxByte		= 100;
	//魔王商店
	public const byte Mall_BuyKindForValue		= 5;		//首一數值轉成鍵值
	public const byte Mall_BuyKind_StartValue	= 10;		//buy Kind 10
	//每日元氣之源的顯示數量
	public const byte Activities_Currencies_kinds	= 5;
	//鑄劍爐的貨幣型態
	public const byte Furnace_Currency_Type		= 6;

    /// <summary>
    /// Each color is written as Color32 bytes and converted implicitly to a float Color by dividing
    /// each channel by 255, so TextWhite (247, 242, 212, 255) becomes about (0.969, 0.949, 0.831,
    /// 1). Every alpha in these color fields is 255, so all of them are fully opaque.
    /// </summary>
    public static readonly Color Unity_Color_White      = new Color32(255, 255, 255, 255);
    public static readonly Color Unity_Color_TextWhite  = new Color32(247, 242, 212, 255);
    public static readonly Color Unity_Color_Black      = new Color32(0, 0, 0, 255);
    public static readonly Color Unity_Color_TextBlack  = new Color32(20, 10, 5, 255);

    public static readonly Color Unity_Color_Green      = new Color32(140, 255, 150, 255);
    public static readonly Color Unity_Color_DarkGreen  = new Color32(47, 133, 25, 255);
    public static readonly Color Unity_Color_Red        = new Color32(255, 60, 88, 255);
    public static readonly Color Unity_Color_SkyBlue    = new Color32(130, 210, 255, 255);
    public static readonly Color Unity_Color_MiniMapBlue= new Color32(29, 119, 255, 255);
    public static readonly Color Unity_Color_DarkBlue   = new Color32(69, 255, 240, 255);
    public static readonly Color Unity_Color_Pink		= new Color32(255, 120, 235, 255);
    public static readonly Color Unity_Color_Yellow     = new Color32(238, 250, 41, 255);
	public static readonly Color Unity_Color_LightYellow = new Color32(220, 185, 45, 255);
    public static readonly Color Unity_Color_Orange     = new Color32(255, 155, 7, 255);
    public static readonly Color Unity_Color_Purple     = new Color32(179, 134, 217, 255);
	public static readonly Color Unity_Color_Gray		= new Color32(150, 150, 150, 255);

    public static readonly Color Unity_Color_Gold       = new Color32(255, 215, 0, 255);
    public static readonly Color Unity_Color_Sliver     = new Color32(192, 192, 192, 255);
    public static readonly Color Unity_Color_Coppery    = new Color32(192, 112, 34, 255);

    public static readonly Color Unity_Color_TextChoose     = new Color32(248, 232, 156, 255);
    public static readonly Color Unity_Color_TextNotChoose  = new Color32(166, 153, 128, 255);
    /// <summary>
    /// Unity_Color_TagChoose repeats the channel values of Unity_Color_White, and Unity_Color_Skin
    /// repeats those of Unity_Color_TextChoose; each is its own field, so changing one leaves its
    /// twin unchanged.
    /// </summary>
    public static readonly Color Unity_Color_TagChoose      = new Color32(255, 255, 255, 255);
    public static readonly Color Unity_Color_TagNotChoose   = new Color32(120, 120, 120, 255);

    public static readonly Color Unity_Color_WarriorFire    = new Color32(230, 211, 72, 255);
    public static readonly Color Unity_Color_FriendlyFire   = new Color32(196, 189, 151, 255);

    public static readonly Color Unity_Color_Skin      			= new Color32(248, 232, 156, 255);
	public static readonly Color Unity_Color_Difficulty1        = new Color32(255, 243, 243, 255);
	public static readonly Color Unity_Color_Difficulty2        = new Color32(255, 105, 105, 255);
	public static readonly Color Unity_Color_Difficulty3        = new Color32(246, 0  , 0  , 255);
	public static readonly Color Unity_Color_DarkOrange			= new Color32(235, 140, 45, 255);
	public static readonly Color Unity_Color_DarkerOrange 		= new Color32(179, 107, 34, 255);

	public static readonly Color Unity_Color_DarkerGeay			= new Color32(60, 60, 60, 255);

    /// <summary>
    /// Holds nine colors, indexed 0 to 8, the same count as Role_HairColor_Max. Because the array
    /// is declared with size 9, C# rejects an initializer of any other length, so adding a color
    /// means changing the declared size as well.
    /// </summary>
    public static readonly Color32[] Hair_Color = new Color32[9]{	new Color32(208, 90	, 104, 255)
																	,new Color32(138, 106, 84, 255)
																	,new Color32(255, 208, 117, 255)
																	,new Color32(255, 255, 255, 255)
																	,new Color32(96, 140, 195, 255)
																	,new Color32(116, 113, 100, 255)
																	,new Color32(179, 134, 217, 255)
																	,new Color32(249, 165, 212, 255)
																	,new Color32(101, 208, 167, 255)
																};

	/// <summary>
	/// Animator.StringToHash turns each parameter name into the int id taken by the Animator's
	/// SetFloat, SetTrigger, SetBool and matching getters, so callers avoid hashing a string on
	/// every call. The names are case-sensitive and must match the parameters defined in the
	/// Animator Controller; a misspelled name still produces a hash, but no parameter answers to
	/// it. The hashes are computed once, along with the other static readonly fields.
	/// </summary>
	public static readonly int Animator_Float_Battle		= Animator.StringToHash("Battle");
	public static readonly int Animator_Float_Gender		= Animator.StringToHash("Gender");
	public static readonly int Animator_Float_Weapon		= Animator.StringToHash("Weapon");
	public static readonly int Animator_Float_Speed 		= Animator.StringToHash("Speed");
	public static readonly int Animator_Float_AttackId 		= Animator.StringToHash("AttackId");

	public static readonly int Animator_Trigger_Approach	= Animator.StringToHash("Approach");
	public static readonly int Animator_Trigger_Spell		= Animator.StringToHash("Spell");
	public static readonly int Animator_Trigger_Attack		= Animator.StringToHash("Attack");
	public static readonly int Animator_Trigger_Hit			= Animator.StringToHash("Hit");
	public static readonly int Animator_Trigger_Dead		= Animator.StringToHash("Dead");
	public static readonly int Animator_Trigger_KnockDown	= Animator.StringToHash("KnockDown");
	public static readonly int Animator_Trigger_KnockBack	= Animator.StringToHash("KnockBack");
	public static readonly int Animator_Trigger_Break		= Animator.StringToHash("Break");
	public static readonly int Animator_Trigger_Jump		= Animator.StringToHash("Jump");

	public static readonly int Animator_Boolean_Down		= Animator.StringToHash("Down");
	public static readonly int Animator_Boolean_Back		= Animator.StringToHash("Back");
	public static readonly int Animator_Boolean_Dizzy		= Animator.StringToHash("Dizzy");
	public static readonly int Animator_Boolean_LoopAttack 	= Animator.StringToHash("LoopAttack");
	public static readonly int Animator_Boolean_Fall 		= Animator.StringToHash("Fall");
	public static readonly int Animator_Boolean_Grounded	= Animator.StringToHash("Grounded");
	public static readonly int Animator_Boolean_IsActive	= Animator.StringToHash("IsActive");
	public static readonly int Animator_Boolean_FJump		= Animator.StringToHash("FJump");
	public static readonly int Animator_Boolean_Sic			= Animator.StringToHash("Sic");

	/// <summary>
	/// The level tables line up with their limits: Skill_HotKey_RequireLv has 4 entries like
	/// Skill_HotKey_Max, and Deploy_Backup_RequireLv has 3 like Deploy_Backup_Max. Index 0 in each
	/// is 0 and the values rise, so Skill_HotKey_RequireLv[2] reads 13 and [3] reads 101.
	/// </summary>
	public static readonly byte[] Skill_HotKey_RequireLv = new byte[4] {0, 11, 13, 101};
	public static readonly byte[] Deploy_Backup_RequireLv= new byte[3] {0, 19, 21};
	/// <summary>
	/// Declared ushort because its later values, up to 400, pass 255; the eleven entries rise from
	/// 0, so index 5 reads 160.
	/// </summary>
	public static readonly ushort[] AchievementRank_Require = new ushort[11] {0, 15, 45, 80, 120, 160, 200, 250, 300, 350, 400};
}
