/*
 * Holds the game's configuration tables in one shared singleton and fills them from table files at
 * startup. StartLoad takes the DATA lock and fires a one-off JSON fetch of the server list. It
 * then waits for the text table, starts the remaining tables in batches of ten with a frame
 * between batches, and polls until loadedCount reaches totalCount before releasing the lock. Each
 * table goes through Load<T>, which fetches a TextAsset, bumps loadedCount, turns the bytes into
 * rows with a StructReader method and hands them to one EndLoad callback. The callbacks rebuild
 * the public fields, many as dictionaries that keep a key's first row, and some derive extra
 * indexes such as town stages or mission lists. LoadPlantData and LoadLoadingData read single
 * files on demand, outside this counted sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

// 全局数据
public class Data : Singleton<Data>
{
	/// <summary> 已加载的文件数 </summary>
	public float loadedCount;

	/// <summary> 全量服务器列表(用于没有用户服务器记录的情况) </summary>
	public Dictionary<int, ServerData> serverData;
	/// <summary> 语言数据 [ key=索引, value=语言字符串 ] </summary>
    public Dictionary<uint, string> textDictionary;
	/// <summary> 加载界面的图集数据 </summary>
	public List<LoadingData> loadingData;
    /// <summary> 需要加载的文件总数 </summary>
    public const float totalCount = 83;
    /// <summary> 据点数据 </summary>
    public Dictionary<ushort, StageData> stageData;
	/// <summary> 据点逻辑数据 [ key=道场ID, value=[ key=轮, value=据点逻辑数据 ] ] </summary>
    public Dictionary<ushort, Dictionary<ushort, StageLogicData>> stageLogicData;
	/// <summary> 城镇据点id数据 [ key=城镇id, value=[ key=谜题id, value=[ key=据点难度, value=据点id ] ] </summary>
	public Dictionary<byte, Dictionary<byte, Dictionary<EStageDifficulty, ushort>>> townStages;
	/// <summary> 城镇数据 [ key=城镇id, value=据点id ] </summary>
	public Dictionary<byte, ushort> towns;
	/// <summary> 修罗据点id数据 [ key=调伏难易度, value=据点id列表 ] </summary>
	public Dictionary<EStageDifficulty, List<ushort>> dungeonStages;
	/// <summary> 聚宝盆据点id数据 [ key=城镇id, value=[ key=谜题id, value=[ key=据点难度, value=据点id ] ] </summary>
	public Dictionary<byte, Dictionary<byte, Dictionary<EStageDifficulty, ushort>>> treasureYangStages;
	/// <summary> 城镇谜题奖励数据 [ key=谜题ID, value=城镇谜题奖励数据 ] </summary>
	public Dictionary<byte, TownPuzzleRewardData> townPuzzleRewardData;
	/// <summary> 技能数据 [ key=技能ID, value=技能数据 ] </summary>
	public Dictionary<ushort, SkillData> skillData;
	/// <summary> 状态数据 [ key=状态ID, value=状态数据 ] </summary>
    public Dictionary<ushort, StatusData> statusData;
	/// <summary> 武将数据 </summary>
	public Dictionary<ushort, NpcData> npcData;
	/// <summary> 美女武将数据 </summary>
	public List<ushort> beautyPicture;
	/// <summary> 武将加成数据 </summary>
	public Dictionary<ushort, Dictionary<ushort, NpcGrowData>> npcGrowData;
	/// <summary> 武将掉落数据 </summary>
	public Dictionary<ushort, NpcLootData> npcLootData;
	/// <summary> 武将在据点的数据 </summary>
	public Dictionary<ushort, NpcStageData> npcStageData;
	/// <summary> 对白数据 </summary>
    public Dictionary<ushort, DialogData> dialogData;
	/// <summary> 任务数据 </summary>
	public Dictionary<ushort, MissionData> missionData;
	/// <summary> 主线任务列表数据 </summary>
	public List<ushort> mainMissionList;
	/// <summary> 事件任务列表数据 </summary>
	public List<ushort> eventMissionList;
	/// <summary> 随机名 </summary>
	public RandomNameData[] randomNameData;
	/// <summary>
	/// One list per name group, holding indexes into randomNameData rather than the rows
	/// themselves; rebuilt by EndLoadRandomName.
	/// </summary>
	public List<List<int>> randomNameList = new List<List<int>>();
	/// <summary> 表情数据 [ key=表情ID, value=表情数据 ] </summary>
	public Dictionary<int, EmojiData> emojiData;
	/// <summary> 道具数据 [ key=道具ID, value=道具数据 ] </summary>
	public Dictionary<ushort, ItemData> itemData;
	/// <summary> 福袋数据 </summary>
	public Dictionary<ushort, LuckyBagData> luckyBagData;
	/// <summary> 等级表(总据点任务个数) </summary>
	public Dictionary<ushort, LVData> lvData;
	/// <summary> 宝玉表 [ key=宝玉ID, value=宝玉表数据 ] </summary>
	public Dictionary<ushort, GemData> gemData;
	/// <summary> 时装数据 [ key=时装ID, value=时装数据 ] </summary>
	public Dictionary<byte, DressSetsData> dressSetsData;
	/// <summary> 时装组 [ key=组ID, value=时装ID列表 ] </summary>
	public Dictionary<byte, HashSet<byte>> dressGroupData;
	/// <summary> UI界面物品出售循序数据 [ key=类型ID, value=循序数据 ] </summary>
	public Dictionary<EUISell, UISellData> uiSellData;
	/// <summary> 熔炉配方数据 [ key=配方ID, value=配方数据 ] </summary>
	public Dictionary<ushort, FormulaData> formulaData;
	/// <summary> 商城数据 [ key=页码ID, value=[ key=出售ID, value=出售数据 ] ] </summary>
	public Dictionary<ushort, Dictionary<ushort, MallData>> mallData;
	/// <summary> 商城页码数据 [ key=页码ID, value=出售页面内容 ] </summary>
	public Dictionary<ushort, MallPage> mallPageData;
	/// <summary> 活动系统数据 [ key=活动ID, value=活动数据 ] </summary>
	public Dictionary<ushort, ActivityData> activityData;
	/// <summary> 成就数据 [ key=成就ID, value=成就数据 ] </summary>
	public Dictionary<ushort, AchievementData> achievementData;
	/// <summary> 成就称号数据 [ key=成就ID, value=称号ID ] </summary>
	public Dictionary<ushort, ushort> achievementTitleData;
	/// <summary> 动作资源数据 [ key=动作ID, value=动作数据 ] </summary>
	public Dictionary<ushort, AnimatorData> animatorData;
	/// <summary> 和众好号 [ key=武将ID, value=和众数据 ] </summary>
	public Dictionary<ushort, NpcRelationData> npcRelationData;
	/// <summary> 兑换数据 [ key=兑换ID, value=[ key=出售ID, value=出售数据 ] ] </summary>
	public Dictionary<ushort, Dictionary<ushort, MallData>> exchangeData;
	/// <summary> 新手引导数据 </summary>
	public Dictionary<ushort, TutorialData> tutorialData;
	/// <summary> VIP表 </summary>
	public Dictionary<ushort, VipData> vipData;
	/// <summary> 排行榜 </summary>
	public Dictionary<byte, LeaderboardData> leaderboardData;
	/// <summary> 每日登录奖励 </summary>
	public Dictionary<ushort, LoginRewareData> loginRewareData;
	/// <summary> 寝取解谜 </summary>
	public BeautyTalkData[] beautyTalkData;
	/// <summary> 公会信息 </summary>
	public Dictionary<ushort, OrganizeData> organizeData;
	/// <summary> spa data数据 </summary>
	public Dictionary<byte, SpaOperateData> spaOperateData;
	/// <summary> 升级表 </summary>
	public LVUpData[] lvUpData;
	/// <summary>
	/// The easy, medium and hard question banks share one row type and reader but are filled by
	/// three separate loaders, each into its own array.
	/// </summary>
	public QuestionData[] questionEasyData;
	public QuestionData[] questionMidData;
	public QuestionData[] questionHardData;
	/// <summary> 功能UI解锁等级数据 </summary>
	public Dictionary<byte, FunctionUIData> functionUIData;
	/// <summary> 公告数据 </summary>
	public Dictionary<ushort, AnnouncementData> announcementData;
	/// <summary> 据点触发信息数据 </summary>
	public Dictionary<ushort, StageTriggerData> stageTriggerData;
	/// <summary>
	/// Each of these three tables is keyed by its row's Id and rebuilt by its own loader; a
	/// repeated Id keeps its first row.
	/// </summary>
	public Dictionary<byte, IAGoldData> iaGoldData;
	public Dictionary<byte, MCGoldData> mcGoldData;
	public Dictionary<byte, ValuePageData> valuePageData;
	/// <summary> 地图成就数据 </summary>
	public Dictionary<ushort, Dictionary<ushort, DungeonAchievementData>> dungeonAchievementData;
	/// <summary> 神社信息 </summary>
	public Dictionary<EGear, FiveElementData> fiveElements;
	/// <summary> 极速营页码数据 </summary>
	public Dictionary<byte, VNewsPageData> vNewsPageData;
	/// <summary> 极速营数据 </summary>
	public Dictionary<ushort, VNewsData> vNewsData;
	/// <summary> 修行冥想数据 </summary>
	public Dictionary<byte, ImproveData> improveData;
	/// <summary>
	/// Keyed by row Id and filled from EnhanceEffectData_C by EndLoadEnhanceEffec.
	/// </summary>
	public Dictionary<byte, EnhanceEffectData> enhanceEffectData;
	//道具 骨骼与挂点的关系
	public Dictionary<ushort, ModelBoneData> modelBoneData;
	//RandomEvent.csv
	public Dictionary<ushort, RandomEventData> randomEventData;
	//阵型配置
	public List<FormationData> formationData;
	/// <summary>
	/// Indexed directly by tutorial id, not by file position; slot 0 and rows that are not open
	/// hold an empty TeachInfo.
	/// </summary>
	public TeachInfo[] teachInfoData;
	/// <summary>
	/// Indexed directly by step id; slot 0 starts empty, and ids that no row names stay null.
	/// </summary>
	public TeachFingerInfo[] teachFingerInfoData;
	//伙伴列表产出内容
	public List<List<RewardData>> partnersListData;
	/// <summary>
	/// Group numbers already seen while building partnersListData, each stored as groupIndex minus
	/// 1.
	/// </summary>
	public List<ushort> partnersList;
	//产出途径表 sourcedata.csv
	public SourceData[] sourceData;
	//猜谜语表 DrawLotsData.csv
	public DrawLotsData[] drawLotsData;
	//金钱转盘表 MoneyRollData.csv
	public MoneyRollData[] moneyRollData;
	//单次传送表 SingleTransportData.csv
	public SingleTransportData[] singleTransportData;
	//烟花次数表 CountTonicData.csv
	public CountTonicData[] countTonicData;
	//兑换数据 ExchangePageData.csv
	public ExchangePageData[] exchangePageData;
	//合成数据 Composite.csv
	public CompositeData[] compositeData;
	//合成页码数据 CompositePageData.csv
	public CompositePageData[] compositePageData;
	//巷战奖励数据 ArathiBasinData.csv
	public ArathiBasinData[] arathiBasinData;
	//搜集数据 CollectData.csv
	public CollectData[] collectData;
	//宝石分解数据 DismantleGemData.csv
	public DismantleGemData[] dismantleGemData;
	//家族战奖励数据表 GuildActivityRewardData.csv
	public GuildActivityRewardData[] guildActivityRewardData;
	//活动表 ActivityItemGuideData.csv
	public ActivityItemGuideData[] activityItemData;
	//福包数据表 EatCookieData.csv;
	public EatCookieData[] eatCookieData;
	//家族战数据表 GuildActivityData.csv
	public GuildActivityData[] guildActivityData;
	//表情库数据 StrEffectData.csv
	public StrEffectData[] strEffectData;
	//武将转换需求数据表 ChangeNeedData.csv
	public ChangeNeedData[] changeNeedData;
	//道具进化数据表 ItemEvolutionData.csv
	public ItemEvolutionData[] itemEvolutionData;
	//武者传数据表  WarriorStoryData.csv
	public WarriorStoryData[] warriorStoryData;
	//气功数据表  SoulpowerData.csv
	public SoulpowerData[] soulPowerData;
	//剧本数据表 SPlistData.csv
	public SPlistData[] spListData;
	//熔炉 页码数据表 FurnacePageData.csv
	public FurnacePageData[] furnacePageData;
	//拍卖 页码数据表 AuctionPageData.csv
	public AuctionPageData[] auctionPageData;
	/// <summary> 虚空状态数据表  VoidStateData.csv</summary>
	public VoidStateData[] voidStateData;
	/// <summary> 宝玉句 </summary> 
	public GemManasData[] gemManasData;
		
	 #region 提供一些公用接口
	/// <summary> 当前加载进度 </summary>
	public float loadProgress { get { return loadedCount / totalCount; } }
	/// <summary> 开始加载 </summary>
	public IEnumerator StartLoad()
	{
        // Progress counts completed table loads against totalCount (83). Each Load call adds one
        // when its file request finishes, whether or not parsing succeeds, so adding or removing a
        // Load call without changing totalCount either stalls the wait loop below forever or ends
        // it early.
        loadedCount = 0;
        // The DATA lock is added here and removed only after the wait loop, so it is held for the
        // whole load.
        RMS.AddRMSLock("DATA");

		//服务器列表(存储在服务器上)
        CoroutineMgr.StartCoroutineEx(LoadServerList<ServerData>("ServerList", EndLoadServer));
		//语言包
		yield return CoroutineMgr.StartCoroutineEx(Load<UseTextData>("TextData_C", StructReader.ReadUseTextDataArray, EndLoadTextData)).coroutine;
		// These start only after the text table's load and its callback have finished, so
		// textDictionary is already filled when any later table is parsed. The server list fetch
		// started above is not awaited and is not counted in loadedCount.
		CoroutineMgr.StartCoroutineEx(Load<StageData>("StageData_C", StructReader.ReadStageDataArray, EndLoadStage));
        CoroutineMgr.StartCoroutineEx(Load<StageLogicData>("StageLogicData_C", StructReader.ReadStageLogicDataArray, EndLoadStageLogic));
		CoroutineMgr.StartCoroutineEx(Load<TownPuzzleRewardData>("TownPuzzleRewardData_C", StructReader.ReadTownPuzzleRewardDataArray, EndLoadTownPuzzleReward));
		CoroutineMgr.StartCoroutineEx(Load<SkillData>("SkillData_C", StructReader.ReadSkillDataArray, EndLoadSkill));
		CoroutineMgr.StartCoroutineEx(Load<StatusData>("StatusData_C", StructReader.ReadStatusDataArray, EndLoadStatus));
		CoroutineMgr.StartCoroutineEx(Load<NpcGrowData>("NpcGrowData_C", StructReader.ReadNpcGrowDataArray, EndLoadNpcGrow));
		CoroutineMgr.StartCoroutineEx(Load<NpcLootData>("NpcLootData_C", StructReader.ReadNpcLootDataArray, EndLoadNpcLoot));
		CoroutineMgr.StartCoroutineEx(Load<NpcStageData>("NpcStageData_C", StructReader.ReadNpcStageDataArray, EndLoadNpcStage));
		CoroutineMgr.StartCoroutineEx(Load<DialogData>("DialogData_C", StructReader.ReadDialogDataArray, EndLoadDialog));
		CoroutineMgr.StartCoroutineEx(Load<MissionData>("MissionData_C", StructReader.ReadMissionDataArray, EndLoadMission));
		// One frame passes between batches of ten loads; the loads already started keep running
		// across those frames.
		yield return null;

        CoroutineMgr.StartCoroutineEx(Load<RandomNameData>("RandomNameData_C", StructReader.ReadRandomNameDataArray, EndLoadRandomName));
		CoroutineMgr.StartCoroutineEx(Load<EmojiData>("EmojiData_C", StructReader.ReadEmojiDataArray, EndLoadEmoji));
		CoroutineMgr.StartCoroutineEx(Load<ItemData>("ItemData_C", StructReader.ReadItemDataArray, EndLoadItem));
		CoroutineMgr.StartCoroutineEx(Load<LuckyBagData>("LuckyBagData_C", StructReader.ReadLuckyBagDataArray, EndLoadLuckyBag));
		CoroutineMgr.StartCoroutineEx(Load<LVData>("LVData_C", StructReader.ReadLVDataArray, EndLoadLVData));
		CoroutineMgr.StartCoroutineEx(Load<GemData>("GemData_C", StructReader.ReadGemDataArray, EndLoadGemData));
		CoroutineMgr.StartCoroutineEx(Load<DressSetsData>("DressSetsData_C", StructReader.ReadDressSetsDataArray, EndLoadDressSetsData));
		CoroutineMgr.StartCoroutineEx(Load<UISellData>("UISellData_C", StructReader.ReadUISellDataArray, EndLoadUISellData));
		CoroutineMgr.StartCoroutineEx(Load<FormulaData>("FormulaData_C", StructReader.ReadFormulaDataArray, EndLoadFormulaDataData));
		CoroutineMgr.StartCoroutineEx(Load<MallData>("MallData_C", StructReader.ReadMallDataArray, EndLoadMallData));
		yield return null;

        CoroutineMgr.StartCoroutineEx(Load<MallPageData>("MallPageData_C", StructReader.ReadMallPageDataArray, EndLoadMallPageData));
		CoroutineMgr.StartCoroutineEx(Load<ActivityData>("ActivityData_C", StructReader.ReadActivityDataArray, EndLoadActivity));
		CoroutineMgr.StartCoroutineEx(Load<AchievementData>("AchievementData_C", StructReader.ReadAchievementDataArray, EndLoadAchievement));
		CoroutineMgr.StartCoroutineEx(Load<AnimatorData>("AnimatorData_C", StructReader.ReadAnimatorDataArray, EndLoadAnimator));
		CoroutineMgr.StartCoroutineEx(Load<NpcRelationData>("NpcRelationData_C", StructReader.ReadNpcRelationDataArray, EndLoadNpcRelation));
		CoroutineMgr.StartCoroutineEx(Load<TutorialData>("TutorialData_C", StructReader.ReadTutorialDataArray, EndLoadTutorial));
		CoroutineMgr.StartCoroutineEx(Load<VipData>("VipData_C", StructReader.ReadVipDataArray, EndLoadVip));
		CoroutineMgr.StartCoroutineEx(Load<LeaderboardData>("LeaderboardData_C", StructReader.ReadLeaderboardDataArray, EndLoadLeaderboard));
		CoroutineMgr.StartCoroutineEx(Load<LoginRewareData>("DailyLoginReward_C", StructReader.ReadLoginRewareDataArray, EndLoadLoginReware));
		CoroutineMgr.StartCoroutineEx(Load<BeautyTalkData>("BeautytalkData_C", StructReader.ReadBeautyTalkDataArray, EndLoadBeautytalkData));
        yield return null;

        // IllegalNameData_C and DirtywordData_C use the same row type and reader but fill two
        // different lists on Text.
        CoroutineMgr.StartCoroutineEx(Load<IllegalNameData>("IllegalNameData_C", StructReader.ReadIllegalNameDataArray, EndLoadIllegalNameData));
		CoroutineMgr.StartCoroutineEx(Load<OrganizeData>("OrganizeData_C", StructReader.ReadOrganizeDataArray, EndLoadOrganizeData));
        CoroutineMgr.StartCoroutineEx(Load<FunctionUIData>("FunctionUIData_C", StructReader.ReadFunctionUIDataArray, EndLoadFunctionUI));
        CoroutineMgr.StartCoroutineEx(Load<IllegalNameData>("DirtywordData_C", StructReader.ReadIllegalNameDataArray, EndLoadDirtyWordData));
        CoroutineMgr.StartCoroutineEx(Load<NpcData>("NpcData_C", StructReader.ReadNpcDataArray, EndLoadNpc));
		CoroutineMgr.StartCoroutineEx(Load<SpaOperateData>("SpaoperateData_C", StructReader.ReadSpaOperateDataArray, EndLoadSpaoperate));
		CoroutineMgr.StartCoroutineEx(Load<LVUpData>("LVupData_C", StructReader.ReadLVUpDataArray, EndLoadLVUp));
		// The three question bank files go through the same reader and differ only in file name
		// and target array.
		CoroutineMgr.StartCoroutineEx(Load<QuestionData>("QuestionBankEasyData_C", StructReader.ReadQuestionDataArray, EndLoadQuestionEasy));
		CoroutineMgr.StartCoroutineEx(Load<QuestionData>("QuestionBankMediumData_C", StructReader.ReadQuestionDataArray, EndLoadQuestionMid));
		CoroutineMgr.StartCoroutineEx(Load<QuestionData>("QuestionBankHardData_C", StructReader.ReadQuestionDataArray, EndLoadQuestionHard));
		yield return null;

		CoroutineMgr.StartCoroutineEx(Load<AnnouncementData>("AnnouncementData_C", StructReader.ReadAnnouncementDataArray, EndLoadAnnouncement));		
		CoroutineMgr.StartCoroutineEx(Load<StageTriggerData>("StageTriggerData_C", StructReader.ReadStageTriggerDataArray, EndLoadStageTrigger));		
		CoroutineMgr.StartCoroutineEx(Load<DungeonAchievementData>("DungeonAchievementData_C", StructReader.ReadDungeonAchievementDataArray, EndLoadDungeonAchievement));
		CoroutineMgr.StartCoroutineEx(Load<IAGoldData>("IAGold_C", StructReader.ReadIAGoldDataArray, EndLoadIAGold));
		CoroutineMgr.StartCoroutineEx(Load<MCGoldData>("MCGold_C", StructReader.ReadMCGoldDataArray, EndLoadMCGold));
		CoroutineMgr.StartCoroutineEx(Load<ValuePageData>("ValuePageData_C", StructReader.ReadValuePageDataArray, EndLoadValuePageData));
        CoroutineMgr.StartCoroutineEx(Load<FiveElementData>("FiveElements_C", StructReader.ReadFiveElementDataArray, EndLoadFiveElementData));
		CoroutineMgr.StartCoroutineEx(Load<VNewsPageData>("VNewsPageData_C", StructReader.ReadVNewsPageDataArray, EndLoadVNewsPageData));
		CoroutineMgr.StartCoroutineEx(Load<VNewsData>("VNewsData_C", StructReader.ReadVNewsDataArray, EndLoadVNewsData));
		CoroutineMgr.StartCoroutineEx(Load<ImproveData>("ImproveData_C", StructReader.ReadImproveDataArray, EndLoadImprove));
		yield return null;
		
		CoroutineMgr.StartCoroutineEx(Load<EnhanceEffectData>("EnhanceEffectData_C", StructReader.ReadEnhanceEffectDataArray, EndLoadEnhanceEffec));
		CoroutineMgr.StartCoroutineEx(Load<ModelBoneData>("ModelBoneData_C", StructReader.ReadModelBoneDataArray, EndLoadModelBone));
		CoroutineMgr.StartCoroutineEx(Load<TeachInfo>("NoviceTeachData_C", StructReader.ReadTeachInfoArray, EndLoadTeachInfo));
		CoroutineMgr.StartCoroutineEx(Load<TeachFingerInfo>("TeachStepData_C", StructReader.ReadTeachFingerInfoArray, EndLoadTeachFingerInfo));
		CoroutineMgr.StartCoroutineEx(Load<SPlistData>("SPlistData_C", StructReader.ReadSPlistDataArray, EndLoadSPlistData));
		CoroutineMgr.StartCoroutineEx(Load<PartnersListData>("PartnersListData_C", StructReader.ReadPartnersListDataArray, EndLoadPartnersListData));
		CoroutineMgr.StartCoroutineEx(Load<SourceData>("SourceData_C", StructReader.ReadSourceDataArray, EndLoadSourceData));
		CoroutineMgr.StartCoroutineEx(Load<DrawLotsData>("DrawLotsData_C", StructReader.ReadDrawLotsDataArray, EndLoadDarwLotsData));
		CoroutineMgr.StartCoroutineEx(Load<MoneyRollData>("MoneyRollData_C", StructReader.ReadMoneyRollDataArray, EndLoadMoneyRollData));
		CoroutineMgr.StartCoroutineEx(Load<SingleTransportData>("SingleTransportData_C", StructReader.ReadSingleTransportDataArray, EndLoadSingleTransportData));
		yield return null;

		CoroutineMgr.StartCoroutineEx(Load<RandomEventData>("RandomEventData_C", StructReader.ReadRandomEventDataArray, EndLoadRandomEventData));
		CoroutineMgr.StartCoroutineEx(Load<CountTonicData>("CountTonicData_C", StructReader.ReadCountTonicDataArray, EndLoadCountTonicData));	
		CoroutineMgr.StartCoroutineEx(Load<ExchangePageData>("ExchangePageData_C", StructReader.ReadExchangePageDataArray, EndLoadExchangePageData));
		CoroutineMgr.StartCoroutineEx(Load<CompositeData>("CompositeData_C", StructReader.ReadCompositeDataArray, EndLoadCompositeData));
		CoroutineMgr.StartCoroutineEx(Load<CompositePageData>("CompositePageData_C", StructReader.ReadCompositePageDataArray, EndLoadCompositePageData));
		CoroutineMgr.StartCoroutineEx(Load<ArathiBasinData>("ArathiBasinData_C", StructReader.ReadArathiBasinDataArray, EndLoadArathiBasinData));
		CoroutineMgr.StartCoroutineEx(Load<CollectData>("CollectData_C", StructReader.ReadCollectDataArray, EndLoadCollectData));
		CoroutineMgr.StartCoroutineEx(Load<DismantleGemData>("DismantleGemData_C", StructReader.ReadDismantleGemDataArray, EndLoadDismantleGemData));
		CoroutineMgr.StartCoroutineEx(Load<GuildActivityRewardData>("GuildActivityRewardData_C", StructReader.ReadGuildActivityRewardDataArray, EndLoadGuildActivityRewardData));
		CoroutineMgr.StartCoroutineEx(Load<ActivityItemGuideData>("ActivityItemGuideData_C", StructReader.ReadActivityItemGuideDataArray, EndLoadActivityItemData));
		yield return null;

		CoroutineMgr.StartCoroutineEx(Load<EatCookieData>("EatCookieData_C", StructReader.ReadEatCookieDataArray, EndLoadEatCookieData));
		CoroutineMgr.StartCoroutineEx(Load<GuildActivityData>("GuildActivityData_C", StructReader.ReadGuildActivityDataArray, EndLoadGuildActivityData));
		CoroutineMgr.StartCoroutineEx(Load<StrEffectData>("StrEffectData_C", StructReader.ReadStrEffectDataArray, EndLoadStrEffectData));
		CoroutineMgr.StartCoroutineEx(Load<ChangeNeedData>("ChangeNeedData_C", StructReader.ReadChangeNeedDataArray, EndLoadChangeNeedData));
		CoroutineMgr.StartCoroutineEx(Load<ItemEvolutionData>("ItemEvolutionData_C", StructReader.ReadItemEvolutionDataArray, EndLoadItemEvolutionData));
		CoroutineMgr.StartCoroutineEx(Load<WarriorStoryData>("WarriorStoryData_C", StructReader.ReadWarriorStoryDataArray, EndLoadWarriorStoryData));
		CoroutineMgr.StartCoroutineEx(Load<FormationData>("FormationData_C", StructReader.ReadFormationDataArray, EndLoadTeamFormatData));
		CoroutineMgr.StartCoroutineEx(Load<SoulpowerData>("SoulpowerData_C", StructReader.ReadSoulpowerDataArray, EndLoadSoulpowerData));
		CoroutineMgr.StartCoroutineEx(Load<FurnacePageData>("FurnacePageData_C", StructReader.ReadFurnacePageDataArray, EndLoadFurnacePageData));
		CoroutineMgr.StartCoroutineEx(Load<AuctionPageData>("AuctionPageData_C", StructReader.ReadAuctionPageDataArray, EndLoadAuctionPageData));
		yield return null;
		// 虚空状态数据表  VoidStateData.csv
		CoroutineMgr.StartCoroutineEx(Load<VoidStateData>("VoidStateData_C", StructReader.ReadVoidStateDataArray, EndLoadVoidStateData));
		// This is the last counted load. With TextData_C this makes 83 Load calls in all, which
		// matches totalCount.
		CoroutineMgr.StartCoroutineEx(Load<GemManasData>("GemManasData_C", StructReader.ReadGemManasDataArray, EndLoadGemManasData));

		//加载等待
		while (loadedCount < totalCount) {
			// Polls once per frame. For example, with 41 of the 83 loads finished, loadProgress
			// reports 41 / 83, about 0.49. A request that never returns keeps this coroutine, and
			// the DATA lock, waiting.
			yield return null;
		}

        // Released once all counted tables are in; the uncounted server list fetch may still be
        // running at this point.
        RMS.DelRMSLock("DATA");
	}

	/// <summary>
	/// Runs one counted table load: it requests the asset by name, counts it, parses the bytes with
	/// readAyback and passes the rows to the first callback.
	/// </summary>
	IEnumerator Load<T>(string fileName, EndByteLoadCallback<T> readAyback, params EndLoadCallback<T>[] callback) {
		RMSUnityObject tempObject = new RMSUnityObject();
		// Waits for the asset request; the RMSUnityObject receives the loaded asset in its data
		// field.
		yield return RMS.LoadEx<TextAsset>(fileName, tempObject);
		// Coroutines advance one at a time on Unity's main thread, so the many loads started
		// together add to this counter without racing.
		loadedCount ++;
		if (readAyback != null) {
			try {
				// Only callback[0] is used. A missing asset leaves data null, so the cast or
				// .bytes throws here. That exception, and any thrown by the reader or callback, is
				// logged with the file name. The field keeps its earlier contents, or whatever the
				// callback had filled before the throw.
				callback[0](readAyback(((TextAsset)tempObject.data).bytes));
			} catch (Exception e) {
				Debug.LogError("Load File [" + fileName + "] Exception !!");
				Debug.LogException(e);
			}
		}
	}
		
	/// <summary> 加载加载界面数据 </summary>
	public void LoadLoadingData() {
		// Reads synchronously through Resources rather than RMS, and does not touch loadedCount,
		// so it plays no part in StartLoad's progress.
		EndLoadLoading(StructReader.ReadLoadingDataArray(Resources.Load<TextAsset>("Loading/LoadingData_C").bytes));
	}
	void EndLoadLoading(LoadingData[] data)
	{
		// An existing list is cleared and reused rather than replaced, so any reference to it held
		// elsewhere sees the new rows.
		if (loadingData == null) loadingData = new List<LoadingData>(data.Length);
		else loadingData.Clear();

		loadingData.AddRange(data);
	}
	#endregion
	//===========================================================
    #region 加载具体Json数据
	IEnumerator LoadServerList<T>(string fileName, params EndLoadCallback<T>[] callback) {

        // The folder prefix is fixed as ResourcesAndroid whatever platform is running, and .txt is
        // appended before the server URL is built.
        fileName = "ResourcesAndroid/" + fileName;

        var www = new WWW(RMSGlobal.GetBaseServerUrl(fileName + ".txt"));
        yield return www;
        T[] data = null;
        // On a download error, data stays null and the callback is skipped, so serverData keeps
        // its previous contents, which are null on the first run.
        if (string.IsNullOrEmpty(www.error))
        {
            using (MemoryStream ms = new MemoryStream(www.bytes))
            {
                using (StreamReader sr = new System.IO.StreamReader(ms, Encoding.UTF8))
                {
                    string jsonStr = sr.ReadToEnd();
                    // The file holds one JSON array of T, which Newtonsoft deserializes straight
                    // into T[].
                    data = JsonConvert.DeserializeObject<T[]>(jsonStr);
                }
            }
        }
        www.Dispose();
        www = null;
        // This fetch never changes loadedCount, so neither loadProgress nor the wait in StartLoad
        // depends on it finishing.
        if (callback.Length > 0 && data != null)
        {
            callback[0](data);
        }
	}
	void EndLoadTextData(UseTextData[] data)
	{
		// The dictionary is cleared and reused, not replaced, so code holding a reference to it
		// sees the new text.
		if (textDictionary == null) textDictionary = new Dictionary<uint, string>(data.Length);
		else textDictionary.Clear();

        for (int i = 0; i < data.Length; i++)
        { 
            // A repeated idx keeps its first row; later rows with the same idx are dropped.
            if (!textDictionary.ContainsKey(data[i].idx))
            {
                // Each two-character backslash-n sequence in the stored text becomes a real line
                // break, so text stored as Line1, backslash, n, Line2 displays on two lines.
                textDictionary.Add(data[i].idx, data[i].text.Replace("\\n","\n"));
            }
        }
	}
	void EndLoadServer(ServerData[] data)
	{
		if (serverData == null) serverData = new Dictionary<int, ServerData>(data.Length);
		else serverData.Clear();

		for (int i = 0; i < data.Length; i++)
		{
            // Ids are cast to int for the key, and a repeated Id keeps the first server entry.
            if (!serverData.ContainsKey((int)data[i].Id))
            {
                serverData.Add((int)data[i].Id, data[i]);
            }
		}
	}
    /// <summary>
    /// Builds stageData plus derived lookups from the same rows: towns, townStages, dungeonStages
    /// and treasureYangStages. All five are cleared together so they never mix rows from two loads.
    /// </summary>
    void EndLoadStage(StageData[] data)
    {
        if (stageData == null) stageData = new Dictionary<ushort, StageData>(data.Length);
        else stageData.Clear();

		if (townStages == null) townStages = new Dictionary<byte, Dictionary<byte, Dictionary<EStageDifficulty, ushort>>>();
        else townStages.Clear();

        if (towns == null) towns = new Dictionary<byte, ushort>();
        else towns.Clear();

		if (dungeonStages == null) dungeonStages = new Dictionary<EStageDifficulty, List<ushort>>(EStageDifficultyComparer.comparer);
        else dungeonStages.Clear();

		if (treasureYangStages == null) treasureYangStages = new Dictionary<byte, Dictionary<byte, Dictionary<EStageDifficulty, ushort>>>();
        else treasureYangStages.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// A repeated stage id is skipped entirely, so it is neither stored nor indexed;
				// this also keeps each dungeonStages list free of repeated ids.
				if (stageData.ContainsKey(data[i].Id)) continue;

                stageData.Add(data[i].Id, data[i]);
                switch (data[i].kind)
                {
                    case EStage.Town :
					case EStage.Quest :
					case EStage.Outskirt :
						// Town, quest and outskirt rows with townId 0 are still stored in
						// stageData, but they are left out of towns and townStages.
						if (data[i].townId == 0) break;
						// towns maps each town to the first Town-kind stage that names it; later
						// Town stages for the same town are ignored here.
						if (data[i].kind == EStage.Town && !towns.ContainsKey(data[i].townId))
						{
							towns.Add(data[i].townId, data[i].Id);
						}

                        // Quest rows are indexed only when both puzzleId and difficulty are
                        // nonzero. Town and Outskirt rows reach townStages even when these are 0.
                        if (data[i].kind == EStage.Quest && (data[i].puzzleId == 0 || data[i].difficulty == 0))
                        {
                            break;
                        }

						// townStages[town][puzzle][difficulty] keeps the first stage id. For
						// example, two quest rows for town 3, puzzle 2 and the same difficulty
						// leave only the earlier stage's id.
						if (!townStages.ContainsKey(data[i].townId))
						{
							townStages.Add(data[i].townId, new Dictionary<byte, Dictionary<EStageDifficulty, ushort>>());
						}
						if (!townStages[data[i].townId].ContainsKey(data[i].puzzleId))
						{
							townStages[data[i].townId].Add(data[i].puzzleId, new Dictionary<EStageDifficulty, ushort>(EStageDifficultyComparer.comparer));
						}
						if (!townStages[data[i].townId][data[i].puzzleId].ContainsKey(data[i].difficulty))
						{
							townStages[data[i].townId][data[i].puzzleId].Add(data[i].difficulty, data[i].Id);
						}
                        break;
                    // Dungeon stages are grouped only by difficulty, appended in file order, with
                    // no town or puzzle filter.
                    case EStage.Dungeon :
						if (!dungeonStages.ContainsKey(data[i].difficulty))
						{
							dungeonStages.Add(data[i].difficulty, new List<ushort>());
						}
						dungeonStages[data[i].difficulty].Add(data[i].Id);
                        break;
					// Treasure stages use the same three-level nesting as townStages, but without
					// the townId 0 check or the quest puzzle and difficulty check.
					case EStage.TreasureYang :
						if (!treasureYangStages.ContainsKey(data[i].townId))
						{
							treasureYangStages.Add(data[i].townId, new Dictionary<byte, Dictionary<EStageDifficulty, ushort>>());
						}
						if (!treasureYangStages[data[i].townId].ContainsKey(data[i].puzzleId))
						{
							treasureYangStages[data[i].townId].Add(data[i].puzzleId, new Dictionary<EStageDifficulty, ushort>(EStageDifficultyComparer.comparer));
						}
						if (!treasureYangStages[data[i].townId][data[i].puzzleId].ContainsKey(data[i].difficulty))
						{
							treasureYangStages[data[i].townId][data[i].puzzleId].Add(data[i].difficulty, data[i].Id);
						}
                        break;
                }
			}
		}
    }

    /// <summary>
    /// Loads one plant layout file, named by PlantController for plantId, and returns a PlantData
    /// through loadedData.data, or null if nothing was loaded.
    /// </summary>
    public IEnumerator LoadPlantData(ushort plantId, RMSSystemObject loadedData)
    {
        // Cleared first so that a caller never sees an earlier result when this load fails.
        loadedData.data = null;
        string stageName = PlantController.Plant_Id_To_Name(plantId);
        RMSUnityObject tempObject = new RMSUnityObject();

        // Outside play mode no request is made, so tempObject.data stays null and the method ends
        // with a null result.
        if (Application.isPlaying)
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<TextAsset>(stageName, tempObject)).coroutine;
        }
        if(tempObject.data == null)
        {
            yield break;
        }

        TextAsset textData = (TextAsset)tempObject.data;
        Packet packetData = new Packet();
        packetData.Add(textData.bytes, 0, textData.bytes.Length);
        // The file is read in order: stage id, then object count, then objectsCount
        // PlantObjectData records.
        ushort stageId = packetData.Get<ushort>(0);
        ushort objectsCount = packetData.Get<ushort>(0);
        PlantData tempPlantData = new PlantData(stageId, objectsCount);

        for (int i = 0; i < objectsCount; i++)
        {
            // Objects are appended in file order, so list index i is the i-th record in the file.
            tempPlantData.objects.Add(packetData.Get<PlantObjectData>(new PlantObjectData()));
        }
        loadedData.data = tempPlantData;

        yield break;
    }
	
    /// <summary>
    /// Two-level table keyed by stage Id and then by phase; a repeated Id and phase pair keeps its
    /// first row.
    /// </summary>
    void EndLoadStageLogic(StageLogicData[] data)
    {
        if (stageLogicData == null) stageLogicData = new Dictionary<ushort, Dictionary<ushort, StageLogicData>>();
        else stageLogicData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!stageLogicData.ContainsKey(data[i].Id))
                {
                    stageLogicData.Add(data[i].Id, new Dictionary<ushort, StageLogicData>());
                }
                if (!stageLogicData[data[i].Id].ContainsKey(data[i].phase))
                {  
                    stageLogicData[data[i].Id].Add(data[i].phase, data[i]);
                }
            }
        }
    }
	void EndLoadTownPuzzleReward(TownPuzzleRewardData[] data)
	{
		if (townPuzzleRewardData == null) townPuzzleRewardData = new Dictionary<byte, TownPuzzleRewardData>(data.Length);
		else townPuzzleRewardData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
                if (!townPuzzleRewardData.ContainsKey(data[i].Id))
				{   
					townPuzzleRewardData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	/// <summary>
	/// Follows the common table pattern: the dictionary is reused and cleared, then rows are added
	/// by Id, with a repeated Id keeping its first row.
	/// </summary>
	void EndLoadSkill(SkillData[] data)
    {
        if (skillData == null) skillData = new Dictionary<ushort, SkillData>(data.Length);
        else skillData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!skillData.ContainsKey(data[i].Id))
                {
                    skillData.Add(data[i].Id, data[i]);
                }
            }
        }
    }
    void EndLoadStatus(StatusData[] data)
    {
        if (statusData == null) statusData = new Dictionary<ushort, StatusData>(data.Length);
        else statusData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!statusData.ContainsKey(data[i].Id))
                {
                    statusData.Add(data[i].Id, data[i]);
                }
            }
        }
    }
	/// <summary>
	/// Keyed by npc Id and then by level. For example, rows (Id 7, level 1) and (Id 7, level 2) end
	/// up as npcGrowData[7][1] and npcGrowData[7][2].
	/// </summary>
	void EndLoadNpcGrow(NpcGrowData[] data)
    {
        if (npcGrowData == null) npcGrowData = new Dictionary<ushort, Dictionary<ushort, NpcGrowData>>();
        else npcGrowData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!npcGrowData.ContainsKey(data[i].Id))
                {
                    npcGrowData.Add(data[i].Id, new Dictionary<ushort, NpcGrowData>());
                }
                if (!npcGrowData[data[i].Id].ContainsKey(data[i].level))
                {
                    npcGrowData[data[i].Id].Add(data[i].level, data[i]);
                }
            }
        }
    }
	void EndLoadNpcLoot(NpcLootData[] data)
    {
        if (npcLootData == null) npcLootData = new Dictionary<ushort, NpcLootData>(data.Length);
        else npcLootData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!npcLootData.ContainsKey(data[i].Id))
                {
                    npcLootData.Add(data[i].Id, data[i]);
                }
            }
        }
    }
	void EndLoadNpcStage(NpcStageData[] data)
	{
		if (npcStageData == null) npcStageData = new Dictionary<ushort, NpcStageData>(data.Length);
        else npcStageData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!npcStageData.ContainsKey(data[i].Id))
                {
                    npcStageData.Add(data[i].Id, data[i]);
                }
            }
        }
	}
	void EndLoadDialog(DialogData[] data)
	{
		if (dialogData == null) dialogData = new Dictionary<ushort, DialogData>(data.Length);
	 	else dialogData.Clear();

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (!dialogData.ContainsKey(data[i].Id))
                {
                    dialogData.Add(data[i].Id, data[i]);
                }
            }
        }
	}
	void EndLoadMission(MissionData[] data)
	{
		if (missionData == null) missionData = new Dictionary<ushort, MissionData>(data.Length);
		else missionData.Clear();

		if (mainMissionList == null) mainMissionList = new List<ushort>();
		else mainMissionList.Clear();

		if (eventMissionList == null) eventMissionList = new List<ushort>();
		else eventMissionList.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!missionData.ContainsKey(data[i].Id))
				{	
					missionData.Add(data[i].Id, data[i]);
				}
				// This switch sits outside the duplicate check, so a repeated Id is appended to
				// its list again, even though missionData keeps only the first row. Kinds other
				// than Main and Event go into neither list.
				switch(data[i].kind) {
					case EMission.Main: 
						mainMissionList.Add(data[i].Id);
						break;
					case EMission.Event: 
						eventMissionList.Add(data[i].Id);
						break;
				}
			}
		}
	}
	void EndLoadRandomName(RandomNameData[] data)
	{
		// The raw rows are kept because the group lists built below store indexes into this array.
		randomNameData = data;
		if (randomNameList == null) randomNameList = new List<List<int>>();
		else randomNameList.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
                // At most one list is added per row, so group indexes must rise from 0 in steps of
                // one. Groups 0, 0, 1, 2 give [0, 1], [2], [3]. A jump from 0 to 2 indexes past
                // the end and throws, which Load logs.
                if (data[i].groupIndex >= randomNameList.Count) randomNameList.Add(new List<int>());
	            randomNameList[(int)data[i].groupIndex].Add(i);
			}
		}
	}
	void EndLoadEmoji(EmojiData[] data)
	{
		if (emojiData == null) emojiData = new Dictionary<int, EmojiData>(data.Length);
		else emojiData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
                // The Id is cast to int to match the dictionary's key type.
                if (!emojiData.ContainsKey((int)data[i].Id))
				{
					emojiData.Add((int)data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadItem(ItemData[] data)
	{
		if (itemData == null) itemData = new Dictionary<ushort, ItemData>(data.Length);
		else itemData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!itemData.ContainsKey(data[i].Id))
				{
					itemData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadLuckyBag(LuckyBagData[] data)
	{
		if (luckyBagData == null) luckyBagData = new Dictionary<ushort, LuckyBagData>(data.Length);
		else luckyBagData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!luckyBagData.ContainsKey(data[i].Id))
				{
					luckyBagData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadLVData(LVData[] data)
	{
		if (lvData == null) lvData = new Dictionary<ushort, LVData>(data.Length);
		else lvData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Keyed by the row's level rather than an Id.
				if (!lvData.ContainsKey(data[i].level))
				{
					lvData.Add(data[i].level, data[i]);
				}
			}
		}
	}
	void EndLoadGemData(GemData[] data)
	{
		if (gemData == null) gemData = new Dictionary<ushort, GemData>(data.Length);
		else gemData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Keyed by the row's lowercase id field.
				if (!gemData.ContainsKey(data[i].id))
				{
					gemData.Add(data[i].id, data[i]);
				}
			}
		}
	}
	void EndLoadDressSetsData(DressSetsData[] data)
	{
		if (dressSetsData == null) dressSetsData = new Dictionary<byte, DressSetsData>();
		else dressSetsData.Clear();

		if (dressGroupData == null) dressGroupData = new Dictionary<byte, HashSet<byte>>();
		else dressGroupData.Clear();

		if (data == null) return;

		for (int i = 0; i < data.Length; i++)
		{
			if (!dressSetsData.ContainsKey(data[i].id))
			{
				dressSetsData.Add(data[i].id, data[i]);
			}
			// dressGroupData collects dress ids per group. A repeated id with a different group is
			// added to both groups, although dressSetsData keeps only the first row.
			if (!dressGroupData.ContainsKey(data[i].group))
			{
				dressGroupData.Add(data[i].group, new HashSet<byte>());
			}
			if (!dressGroupData[data[i].group].Contains(data[i].id))
			{
				dressGroupData[data[i].group].Add(data[i].id);
			}
		}
	}
	void EndLoadUISellData(UISellData[] data)
	{
		// Keys are the row Id cast to EUISell, compared through EUISellComparer.comparer.
		if (uiSellData == null) uiSellData = new Dictionary<EUISell, UISellData>(data.Length, EUISellComparer.comparer);
		else uiSellData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!uiSellData.ContainsKey((EUISell)data[i].Id))
				{
					uiSellData.Add((EUISell)data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadFormulaDataData(FormulaData[] data)
	{
		if (formulaData == null) formulaData = new Dictionary<ushort, FormulaData>(data.Length);
		else formulaData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!formulaData.ContainsKey(data[i].Id))
				{
					formulaData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadMallData(MallData[] data)
	{
		if (mallData == null) mallData = new Dictionary<ushort, Dictionary<ushort, MallData>>();
		else mallData.Clear();

		if (exchangeData == null) exchangeData = new Dictionary<ushort, Dictionary<ushort, MallData>>();
		else exchangeData.Clear();

		if (data == null) return;

		for (int i = 0; i < data.Length; i++)
		{
			// Rows for which GUtil.In is true with cost kinds 1 and 2 go into mallData under their
			// tag. Rows for which it is true with 3 through 20 go into exchangeData, keyed by the
			// cost kind itself. Any other row is not stored.
			if (GUtil.In<byte>(data[i].costKind, 1, 2))
			{
				if (!mallData.ContainsKey(data[i].tag))
				{
					mallData.Add(data[i].tag, new Dictionary<ushort, MallData>());
				}
				// Unlike the guarded tables, Add throws here if the id already exists under the
				// same tag; Load logs the exception, and rows after it are not stored.
				mallData[data[i].tag].Add(data[i].id, data[i]);
			}
			else if (GUtil.In<byte>(data[i].costKind, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20))
			{
				if (!exchangeData.ContainsKey(data[i].costKind))
				{
					exchangeData.Add(data[i].costKind, new Dictionary<ushort, MallData>());
				}
				// The same throwing Add applies to a repeated id within one cost kind.
				exchangeData[data[i].costKind].Add(data[i].id, data[i]);
			}
		}
	}
	void EndLoadMallPageData(MallPageData[] data)
	{
		if (mallPageData == null) mallPageData = new Dictionary<ushort, MallPage>();
		else mallPageData.Clear();

		if (data == null) return;

		// key holds the id of the most recent level-1 page; 0 means no page has started yet.
		ushort key = 0;

		for (int i = 0; i < data.Length; i++)
		{
			if (data[i].open == 1)
			{
				// Open rows in order (id 5, level 1), (id 6, level 2), (id 7, level 2), (id 9,
				// level 1) give page 5 with main row 5 and list [6, 7], then page 9. Rows whose
				// open is not 1 are skipped and do not end the current page.
				if (data[i].level == 1)
				{
					if (!mallPageData.ContainsKey(data[i].id))
					{
						mallPageData.Add(data[i].id, new MallPage());
					}
					mallPageData[data[i].id].main = data[i];
					key = data[i].id;
				}
				else if (key != 0)
				{
					// Child rows that come before any level-1 row are dropped. A level-1 row whose
					// id repeats replaces main, and the children after it append to that same
					// page's list.
					mallPageData[key].list.Add(data[i]);
				}
			}
		}
	}
	void EndLoadActivity(ActivityData[] data)
	{
		if (activityData == null) activityData = new Dictionary<ushort, ActivityData>(data.Length);
		else activityData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!activityData.ContainsKey(data[i].Id))
				{
					activityData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadAchievement(AchievementData[] data)
	{
		if (achievementData == null) achievementData = new Dictionary<ushort, AchievementData>(data.Length);
		else achievementData.Clear();

		if (achievementTitleData == null) achievementTitleData = new Dictionary<ushort, ushort>();
		else achievementTitleData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Rows with Id 0 are ignored.
				if (data[i].Id == 0) continue;
				// The duplicate check comes before the title is recorded, so a repeated Id never
				// reaches achievementTitleData.Add, where a second Add would throw.
				if (achievementData.ContainsKey(data[i].Id)) continue;

				// Only nonzero titles are recorded, so achievementTitleData holds fewer entries
				// than achievementData whenever some titles are 0.
				if (data[i].title != 0)
				{
					achievementTitleData.Add(data[i].Id, data[i].title);
				}

				achievementData.Add(data[i].Id, data[i]);
			}
		}
	}
	void EndLoadAnimator(AnimatorData[] data)
	{
		if (animatorData == null) animatorData = new Dictionary<ushort, AnimatorData>(data.Length);
		else animatorData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!animatorData.ContainsKey(data[i].Id))
				{
					animatorData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadNpcRelation(NpcRelationData[] data)
	{
		if (npcRelationData == null) npcRelationData = new Dictionary<ushort, NpcRelationData>(data.Length);
		else npcRelationData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!npcRelationData.ContainsKey(data[i].Id))
				{
					npcRelationData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadTutorial(TutorialData[] data)
	{
		if (tutorialData == null) tutorialData = new Dictionary<ushort, TutorialData>(data.Length);
		else tutorialData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!tutorialData.ContainsKey(data[i].Id))
				{
					tutorialData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadVip(VipData[] data)
	{
		if (vipData == null) vipData = new Dictionary<ushort, VipData>(data.Length);
		else vipData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// The Id is cast to ushort to match the key type.
				if (!vipData.ContainsKey((ushort)data[i].Id))
				{
					vipData.Add((ushort)data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadLeaderboard(LeaderboardData[] data)
	{
		if (leaderboardData == null) leaderboardData = new Dictionary<byte, LeaderboardData>(data.Length);
		else leaderboardData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!leaderboardData.ContainsKey(data[i].Id))
				{
					leaderboardData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadLoginReware(LoginRewareData[] data)
	{
		if (loginRewareData == null) loginRewareData = new Dictionary<ushort, LoginRewareData>(data.Length);
		else loginRewareData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!loginRewareData.ContainsKey(data[i].Id))
				{
					loginRewareData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadBeautytalkData(BeautyTalkData[] data)
	{
		beautyTalkData = new BeautyTalkData[data.Length];
		// The field ends up referring to the reader's own array.
		beautyTalkData = data;
	}
	void EndLoadIllegalNameData(IllegalNameData[] data)
	{
		// Fills the shared Text.illegalNames list, reusing it if it exists; every row is added,
		// repeats included, in file order.
		if (Text.illegalNames == null) Text.illegalNames = new List<string>();
		else Text.illegalNames.Clear();

		if (data == null) return;

		for (int i = 0; i < data.Length; i++)
		{
			Text.illegalNames.Add(data[i].Text);
		}
	}
	void EndLoadDirtyWordData(IllegalNameData[] data)
	{
		// The same as the illegal name list, but it fills Text.dirtyWords from the dirty word
		// file.
		if (Text.dirtyWords == null) Text.dirtyWords = new List<string>();
		else Text.dirtyWords.Clear();

		if (data == null) return;

		for (int i = 0; i < data.Length; i++)
		{
			Text.dirtyWords.Add(data[i].Text);
		}
	}
	void EndLoadOrganizeData(OrganizeData[] data)
	{
		if (organizeData == null) organizeData = new Dictionary<ushort, OrganizeData>(data.Length);
		else organizeData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Keyed by the row's GuildLv rather than an Id.
				if (!organizeData.ContainsKey(data[i].GuildLv))
				{
					organizeData.Add(data[i].GuildLv, data[i]);
				}
			}
		}
	}
	void EndLoadFunctionUI(FunctionUIData[] data)
	{
		if (functionUIData == null) functionUIData = new Dictionary<byte, FunctionUIData>(data.Length);
		else functionUIData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!functionUIData.ContainsKey(data[i].Id))
				{
					functionUIData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadNpc(NpcData[] data)
	{
		if (npcData == null) npcData = new Dictionary<ushort, NpcData>(data.Length);
		else npcData.Clear();

		if (beautyPicture == null) beautyPicture = new List<ushort>();
		else beautyPicture.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (npcData.ContainsKey(data[i].Id)) continue;

				npcData.Add(data[i].Id, data[i]);
				// Only Beauty-kind NPCs with flag.loading set add their warriorImage id to
				// beautyPicture, in file order.
				if (data[i].kind == ENpcKind.Beauty && data[i].flag.loading)
				{
					beautyPicture.Add(data[i].warriorImage);
				}
			}
		}

		// Called only after npcData and beautyPicture have both been rebuilt.
		Singleton<Warrior>.Inst.ResetWarriorCoin();
	}
	void EndLoadSpaoperate(SpaOperateData[] data)
	{
		if (spaOperateData == null) spaOperateData = new Dictionary<byte, SpaOperateData>(data.Length);
		else spaOperateData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Keyed by the row's Level.
				if (!spaOperateData.ContainsKey(data[i].Level))
				{
					spaOperateData.Add(data[i].Level, data[i]);
				}
			}
		}
	}
	void EndLoadLVUp(LVUpData[] data)
	{
        // Copies the rows into a fresh array of the same length, so lvUpData keeps file order but
        // is a separate array from the reader's.
        lvUpData = new LVUpData[data.Length];
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				lvUpData[i] = data[i];
			}
		}
	}
	void EndLoadQuestionEasy(QuestionData[] data)
	{
		// The same copy pattern is used for the easy, medium and hard banks.
		questionEasyData = new QuestionData[data.Length];
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				questionEasyData[i] = data[i];
			}
		}
	}
	void EndLoadQuestionMid(QuestionData[] data)
	{
		questionMidData = new QuestionData[data.Length];
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				questionMidData[i] = data[i];
			}
		}
	}
	void EndLoadQuestionHard(QuestionData[] data)
	{
		questionHardData = new QuestionData[data.Length];	
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				questionHardData[i] = data[i];
			}
		}
	}
	void EndLoadAnnouncement(AnnouncementData[] data)
	{
		if (announcementData == null) announcementData = new Dictionary<ushort, AnnouncementData>(data.Length);
		else announcementData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!announcementData.ContainsKey(data[i].Id))
				{
					announcementData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadStageTrigger(StageTriggerData[] data)
	{
		if (stageTriggerData == null) stageTriggerData = new Dictionary<ushort, StageTriggerData>(data.Length);
		else stageTriggerData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!stageTriggerData.ContainsKey(data[i].Id))
				{
					stageTriggerData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadDungeonAchievement(DungeonAchievementData[] data)
	{
		if (dungeonAchievementData == null) dungeonAchievementData = new Dictionary<ushort, Dictionary<ushort, DungeonAchievementData>>();
		else dungeonAchievementData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!dungeonAchievementData.ContainsKey(data[i].Id))
				{
					dungeonAchievementData.Add(data[i].Id, new Dictionary<ushort, DungeonAchievementData>());
				}
				if (!dungeonAchievementData[data[i].Id].ContainsKey(data[i].phase))
				{
					dungeonAchievementData[data[i].Id].Add(data[i].phase, data[i]);
				}
			}
		}
	}
	void EndLoadIAGold(IAGoldData[] data)
	{
		if (iaGoldData == null) iaGoldData = new Dictionary<byte, IAGoldData>(data.Length);
		else iaGoldData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!iaGoldData.ContainsKey(data[i].Id))
				{
					iaGoldData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadMCGold(MCGoldData[] data)
	{
		if (mcGoldData == null) mcGoldData = new Dictionary<byte, MCGoldData>(data.Length);
		else mcGoldData.Clear();

		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!mcGoldData.ContainsKey(data[i].Id))
				{
					mcGoldData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadValuePageData(ValuePageData[] data)
	{
		if (valuePageData == null) valuePageData = new Dictionary<byte, ValuePageData>(data.Length);
		else valuePageData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!valuePageData.ContainsKey(data[i].Id))
				{
					valuePageData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
    void EndLoadFiveElementData(FiveElementData[] data)
	{
        // Keys are EGear values compared through EGearComparer.comparer; each row's Id field is
        // already an EGear.
        if (fiveElements == null) fiveElements = new Dictionary<EGear, FiveElementData>(data.Length, EGearComparer.comparer);
		else fiveElements.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
                if (!fiveElements.ContainsKey(data[i].Id))
				{
                    fiveElements.Add(data[i].Id, data[i]);
				}
			}
		}
	}

	void EndLoadVNewsPageData(VNewsPageData[] data)
	{
		if (vNewsPageData == null) vNewsPageData = new Dictionary<byte, VNewsPageData>();
		else vNewsPageData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!vNewsPageData.ContainsKey(data[i].Id))
				{
					vNewsPageData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadExchangePageData(ExchangePageData[] data)
	{
		if (data != null)
		{
			// Assigned only when data is not null, so a null result keeps the previous array.
			exchangePageData = data;
		}
	}
	void EndLoadVNewsData(VNewsData[] data)
	{
		if (vNewsData == null) vNewsData = new Dictionary<ushort, VNewsData>(data.Length);
		else vNewsData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!vNewsData.ContainsKey(data[i].Id))
				{
					vNewsData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadImprove(ImproveData[] data)
	{
		if (improveData == null) improveData = new Dictionary<byte, ImproveData>(data.Length);
		else improveData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!improveData.ContainsKey(data[i].Id))
				{
					improveData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadEnhanceEffec(EnhanceEffectData[] data)
	{
		if (enhanceEffectData == null) enhanceEffectData = new Dictionary<byte, EnhanceEffectData>(data.Length);
		else enhanceEffectData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!enhanceEffectData.ContainsKey(data[i].Id))
				{
                    enhanceEffectData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadModelBone(ModelBoneData[] data)
	{
		if (modelBoneData == null) modelBoneData = new Dictionary<ushort, ModelBoneData>(data.Length);
		else modelBoneData.Clear();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (!modelBoneData.ContainsKey(data[i].Id))
				{
					modelBoneData.Add(data[i].Id, data[i]);
				}
			}
		}
	}
	void EndLoadTeachInfo(TeachInfo[] data)
	{
		// Sized by the last row's id plus one, so rows must be in ascending id order with the
		// largest last. A larger id earlier in the file, or an empty file, throws, and Load logs
		// it.
		teachInfoData = new TeachInfo[data[data.Length - 1].id + 1];
		teachInfoData[0] = new TeachInfo();
		for(int i = 0;i < data.Length;i++)
		{
			// Rows whose isOpen is not 1 still fill their slot, but with an empty TeachInfo
			// instead of the row.
			if(data[i].isOpen == 1)
			{
				teachInfoData[data[i].id] = data[i];
			}
			else
			{
				teachInfoData[data[i].id] = new TeachInfo();
			}
		}
	}
	void EndLoadTeachFingerInfo(TeachFingerInfo[] data)
	{
		// Sized from the last row's id plus one, the same way as teachInfoData, but every row is
		// stored whatever its flags.
		teachFingerInfoData = new TeachFingerInfo[data[data.Length - 1].id + 1];
		teachFingerInfoData[0] = new TeachFingerInfo();
		for(int i = 0;i < data.Length;i++)
		{
			teachFingerInfoData[data[i].id] = data[i];		
		}
	}
	void EndLoadPartnersListData(PartnersListData[] data)
	{
		if(partnersList == null)
		{
			partnersList = new List<ushort>();
		}
		else
		{
			partnersList.Clear();
		}
		if(partnersListData == null)
		{
			partnersListData = new List<List<RewardData>>();
		}
		else
		{
			partnersListData.Clear();
		}

		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				// partnersList stores groupIndex minus 1 and is checked against the same value, so
				// only a group's first row adds its list; every row of the group goes into it.
				if(!partnersList.Contains((ushort)(data[i].groupIndex - 1)))
				{
					partnersList.Add((ushort)(data[i].groupIndex - 1));	
					// Groups must first appear as 1, 2, 3 in order. Group 1's first row sees Count
					// 0 and adds list 0; group 2's first row sees Count 1 and adds list 1.
					if(data[i].groupIndex >= partnersListData.Count)
					{
						partnersListData.Add(new List<RewardData>());
					}
				}
				
				// Every row of a group, including its first, becomes a RewardData built from Kind
				// cast to EReward, npcId and stackCount, placed in list groupIndex minus 1.
				partnersListData[data[i].groupIndex - 1].Add(new RewardData((EReward)data[i].Kind,
                    data[i].npcId, data[i].stackCount));
			}
		}
	}

	void EndLoadSourceData(SourceData[] data)
	{
		// Copies the rows into a new array in file order, as for lvUpData.
		sourceData = new SourceData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				sourceData[i] = data[i];
			}
		}
	}
	void EndLoadDarwLotsData(DrawLotsData[] data)
	{
		drawLotsData = new DrawLotsData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				drawLotsData[i] = data[i];
			}
		}
	}
	void EndLoadCompositeData(CompositeData[] data)
	{
		compositeData = new CompositeData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				compositeData[i] = data[i];
			}
		}
	}
	void EndLoadCompositePageData(CompositePageData[] data)
	{
		compositePageData = new CompositePageData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				compositePageData[i] = data[i];
			}
		}
	}
	void EndLoadMoneyRollData(MoneyRollData[] data)
	{
		moneyRollData = new MoneyRollData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				moneyRollData[i] = data[i];
			}
		}
	}
	void EndLoadSingleTransportData(SingleTransportData[] data) 
	{
		singleTransportData = new SingleTransportData[data.Length];
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				singleTransportData[i] = data[i];
			}
		}
	}
	void EndLoadRandomEventData(RandomEventData[] data)
	{
		// A new dictionary is built each time rather than cleared, so code holding the old one
		// keeps the old rows.
		randomEventData = new Dictionary<ushort, RandomEventData>();
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// There is no duplicate check, so a repeated id throws; Load logs it, and the rows
				// after it are not stored.
				randomEventData.Add((ushort)data[i].id, data[i]);
			}
		}
	} 
	void EndLoadCountTonicData(CountTonicData[] data)
	{
		countTonicData = new CountTonicData[data.Length];
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				countTonicData[i] = data[i];
			}
		}
	} 
	void EndLoadArathiBasinData(ArathiBasinData[] data)
	{
		arathiBasinData = new ArathiBasinData[data.Length];
		if(data != null)
		{
			for (int i = 0; i < data.Length; i++ )
			{
				arathiBasinData[i] = data[i];
			}
		}
	}
	void EndLoadCollectData(CollectData[] data)
	{
		collectData = new CollectData[data.Length];
		if(data != null)
		{
			for (int i = 0;i < data.Length;i++ )
			{
				collectData[i] = data[i];
			}
		}
	}
	void EndLoadDismantleGemData(DismantleGemData[] data)
	{
		dismantleGemData = new DismantleGemData[data.Length];
		if(data != null)
		{
			for (int i = 0;i < data.Length ;i++ )
			{
				dismantleGemData[i] = data[i];
			}
		}
	}
	void EndLoadGuildActivityRewardData(GuildActivityRewardData[] data)
	{
		guildActivityRewardData = new GuildActivityRewardData[data.Length];
		if(data != null)
		{
			// When data is present the field becomes the reader's array directly, instead of a
			// copy as in the loaders above.
			guildActivityRewardData = data;
		}
	}
	void EndLoadActivityItemData(ActivityItemGuideData[] data)
	{
		activityItemData = new ActivityItemGuideData[data.Length];
		if(data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				activityItemData[i] = data[i];
			}
		}
	}
	void EndLoadEatCookieData(EatCookieData[] data)
	{
		eatCookieData = new EatCookieData[data.Length];
		if(data != null)
		{
			// Same direct assignment: eatCookieData becomes the reader's array.
			eatCookieData = data;
		}
	}
	void EndLoadGuildActivityData(GuildActivityData[] data)
	{
		guildActivityData = new GuildActivityData[data.Length];
		if( data != null)
		{
			guildActivityData = data;
		}
	}
	void EndLoadStrEffectData(StrEffectData[] data)
	{
		strEffectData = new StrEffectData[data.Length];
		if(data != null)
		{
			strEffectData = data;
		}
	}
	void EndLoadChangeNeedData(ChangeNeedData[] data)
	{
		changeNeedData = new ChangeNeedData[data.Length];
		if(data != null)
		{
			changeNeedData = data;
		}
	}
	void EndLoadItemEvolutionData(ItemEvolutionData[] data)
	{
		itemEvolutionData = new ItemEvolutionData[data.Length];
		if(data != null)
		{
			itemEvolutionData = data;
		}
	}
	void EndLoadWarriorStoryData(WarriorStoryData[] data)
	{
		warriorStoryData = new WarriorStoryData[data.Length];
		if(data != null)
		{
			warriorStoryData = data;
		}
	}
	void EndLoadTeamFormatData(FormationData[] data)
	{
		// A new list is created on every load, so code holding the previous list keeps the
		// previous rows.
		formationData = new List<FormationData>();
		if(data != null)
		{
			for(int i = 0; i < data.Length; i++)
			{
				formationData.Add(data[i]);
			}
		}
	}
	void EndLoadSoulpowerData(SoulpowerData[] data)
	{
		soulPowerData = new SoulpowerData[data.Length];
		if(data != null)
		{
			soulPowerData = data;
		}
	}
	void EndLoadSPlistData(SPlistData[] data)
	{
		spListData = new SPlistData[data.Length];
		if(data != null)
		{
			spListData = data;
		}
	}
	void EndLoadFurnacePageData(FurnacePageData[] data)
	{
		furnacePageData = new FurnacePageData[data.Length];
		if(data != null)
		{
			furnacePageData = data;
		}
	}
	void EndLoadAuctionPageData(AuctionPageData[] data)
	{
		auctionPageData = new AuctionPageData[data.Length];
		if(data != null)
		{
			auctionPageData = data;
		}
	}
	void EndLoadVoidStateData(VoidStateData[] data)
	{
		voidStateData = new VoidStateData[data.Length];
		if(data != null)
		{
			// The field becomes the reader's array directly.
			voidStateData = data;
		}
	}
	void EndLoadGemManasData(GemManasData[] data)
	{
		gemManasData = new GemManasData[data.Length];
		if(data != null)
		{
			// The field becomes the reader's array directly; this is the last table StartLoad
			// counts.
			gemManasData = data;
		}
	}
    #endregion

	/// <summary>
	/// Turns a table file's raw bytes into its rows; the StructReader Read...Array methods are
	/// passed in this role.
	/// </summary>
	delegate T[] EndByteLoadCallback<T>(byte[] data);
	/// <summary>
	/// Receives the parsed rows; Load invokes only the first one it is given.
	/// </summary>
	delegate void EndLoadCallback<T>(T[] data);
}
