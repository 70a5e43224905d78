/*
 * Turns a warrior source into three things: label text, an icon tint with an optional collider
 * switch, and a jump to the screen where that source can be found. A source is a kind plus a
 * number whose meaning depends on the kind. Stage and dungeon sources are reachable only when the
 * value is in stageData and passes the stage or dungeon check. Activity sources are reachable only
 * when the activity is inside its day window and the role's level is high enough. An ActivityKind
 * source is resolved to the first activity in activityData with a matching kind, and each method
 * repeats that lookup.
 */
using UnityEngine;

class Source : Singleton<Source>
{
    /// <summary>
    /// 文本
    /// </summary>
    public void UpdateSourceLabel(UILabel label, SourceData.WarriorSource source)
    {
        // Kinds and values without a case leave label.text as it was, so a reused label keeps its
        // previous text.
        switch (source.kind)
        {
            case EWarriorSource.Stage:
            case EWarriorSource.Dungeon:
                // For both Stage and Dungeon, the value is a stage id.
                label.text = Function.GetStageName((ushort)source.value);
                break;
            case EWarriorSource.ActivityKind:
                ushort kindActivityId = 0;
                // Takes the first activity, in dictionary order, whose kind equals the value;
                // kindActivityId stays 0 when none matches, and the lookup below then uses 0.
                foreach (var item in Data.Inst.activityData.Values)
                {
                    if ((byte)item.activityKind == (byte)source.value)
                    {
                        kindActivityId = item.Id;
                        break;
                    }
                }
                ActivityData adata;
                // With no matching activity, the label is emptied.
                if (Data.Inst.activityData.TryGetValue(kindActivityId, out adata))
                {
                    label.text = Text.Get(adata.name);
                }
                else
                {
                    label.text = string.Empty;
                }
                break;
            case EWarriorSource.Store:
                // Store values 0 to 5 each pick a fixed text, numbered the same way as the store
                // tabs in GoSourceUI.
                switch (source.value)
                {
                    case 0:
                        label.text = Text.Get(929);
                        break;
                    case 1:
                        label.text = Text.Get(930);
                        break;
                    case 2:
                        label.text = Text.Get(379);
                        break;
                    case 3:
                        label.text = Text.Get(52482);
                        break;
                    case 4:
                        label.text = Text.Get(380);
                        break;
                    case 5:
                        label.text = Text.Get(38873);
                        break;
                }
                break;
            case EWarriorSource.Inn:
                // The value is inserted into the formatted text.
                label.text = string.Format(Text.Get(50426), source.value);
                break;

            case EWarriorSource.Achivement:
                AchievementData a;
                // Here the value is an achievement id, and the achievement's name is formatted
                // into the text.
                if (Data.Inst.achievementData.TryGetValue((ushort)source.value, out a))
                {
                    label.text = string.Format(Text.Get(50425), Text.Get(a.name));
                }
                else
                {
                    label.text = string.Empty;
                }
                break;
            case EWarriorSource.SavePoint:
                // SavePoint values 0 to 2 follow the same numbering as the VIP tabs opened in
                // GoSourceUI.
                switch (source.value)
                {
                    case 0:
                        label.text = Text.Get(50619);
                        break;
                    case 1:
                        label.text = Text.Get(50520);
                        break;
                    case 2:
                        label.text = Text.Get(50588);
                        break;
                }
                break;
            case EWarriorSource.LoginAward:
                switch (source.value)
                {
                    case 0:
                        label.text = Text.Get(50301);
                        break;
                    case 1:
                        label.text = Text.Get(50302);
                        break;
                }
                break;
            case EWarriorSource.ActivityId:
                ActivityData actiData;
                if (Data.Inst.activityData.TryGetValue((ushort)source.value, out actiData))
                {
                    label.text = Text.Get(actiData.name);
                }
                else
                {
                    label.text = string.Empty;
                }
                break;
            case EWarriorSource.CrossPromotion:
                // The value is used directly as the text id.
                label.text = Text.Get(source.value);
                break;
        }
    }

    /// <summary>
    /// 图标
    /// </summary>
    public void UpdateSourceSprite(UISprite sprite, SourceData.WarriorSource source)
    {
        // White marks a reachable source and gray one that is not. Store, Achivement, SavePoint,
        // LoginAward and CrossPromotion go to the default case and are always white here.
        switch (source.kind)
        {
            case EWarriorSource.Stage:
            case EWarriorSource.Dungeon:
                if (IsStageOpen(source))
                {
                    sprite.color = Consts.Unity_Color_White;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                }
                break;
            case EWarriorSource.ActivityKind:
                ushort ActivityId = 0;
                foreach (var item in Data.Inst.activityData.Values)
                {
                    if ((byte)item.activityKind == (byte)source.value)
                    {
                        ActivityId = item.Id;
                        break;
                    }
                }
                // For example, an activity with requireLv 20 stays gray for a level 19 role even
                // during its days.
                if (IsActivityInDayAndLv(ActivityId))
                {
                    sprite.color = Consts.Unity_Color_White;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                }
                break;
            case EWarriorSource.Inn:
                if (Inn.Inst.IsInnOpen())
                {
                    sprite.color = Consts.Unity_Color_White;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                }
                break;
            case EWarriorSource.ActivityId:
                if (IsActivityInDayAndLv((ushort)source.value))
                {
                    sprite.color = Consts.Unity_Color_White;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                }
                break;
            default:
                sprite.color = Consts.Unity_Color_White;
                break;
        }
    }

    /// <summary>
    /// Applies the same tinting, and enables the collider only for white icons so gray ones cannot
    /// be tapped. Unlike the other overload, CrossPromotion is always gray and not clickable here.
    /// </summary>
    public void UpdateSourceSprite(UISprite sprite,BoxCollider collider, SourceData.WarriorSource source)
    {
        switch (source.kind)
        {
            case EWarriorSource.Stage:
            case EWarriorSource.Dungeon:
                if (IsStageOpen(source))
                {
                    sprite.color = Consts.Unity_Color_White;
                    collider.enabled = true;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                    collider.enabled = false;
                }
                break;
            case EWarriorSource.ActivityKind:
                ushort ActivityId = 0;
                foreach (var item in Data.Inst.activityData.Values)
                {
                    if ((byte)item.activityKind == (byte)source.value)
                    {
                        ActivityId = item.Id;
                        break;
                    }
                }
                if (IsActivityInDayAndLv(ActivityId))
                {
                    sprite.color = Consts.Unity_Color_White;
                    collider.enabled = true;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                    collider.enabled = false;
                }
                break;
            case EWarriorSource.Inn:
                if (Inn.Inst.IsInnOpen())
                {
                    sprite.color = Consts.Unity_Color_White;
                    collider.enabled = true;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                    collider.enabled = false;
                }
                break;
            case EWarriorSource.ActivityId:
                if (IsActivityInDayAndLv((ushort)source.value))
                {
                    sprite.color = Consts.Unity_Color_White;
                    collider.enabled = true;
                }
                else
                {
                    sprite.color = Consts.Unity_Color_Gray;
                    collider.enabled = false;
                }
                break;
            case EWarriorSource.CrossPromotion:
                sprite.color = Consts.Unity_Color_Gray;
				collider.enabled = false;
                break;
            default:
                sprite.color = Consts.Unity_Color_White;
                collider.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Every kind that the sprite methods can gray out is checked again here, so a tap on an
    /// unreachable source returns without opening anything.
    /// </summary>
    public void GoSourceUI(SourceData.WarriorSource warriorSource)
    {
        switch (warriorSource.kind)
        {
            case EWarriorSource.Stage:
                if (!IsStageOpen(warriorSource))
                    return;
                // Stage data supplies the town, puzzle and difficulty for the stage-start screen.
                if (Data.Inst.stageData.ContainsKey((ushort)warriorSource.value))
                {
                    StageData data = Data.Inst.stageData[(ushort)warriorSource.value];
                    UIs.OpenUI<UIStageStart>(data.townId, data.puzzleId, data.difficulty);
                }
                break;
            case EWarriorSource.Dungeon:
                if (!IsStageOpen(warriorSource))
                    return;

                Activity.Inst.activityId = 0;
                Activity.Inst.leftTimes = 0;
                UIs.OpenUI<UIDungeon>((ushort)warriorSource.value);
                break;
            case EWarriorSource.ActivityKind:
                ushort ActivityId = 0;
                foreach (var item in Data.Inst.activityData.Values)
                {
                    if ((byte)item.activityKind == (byte)warriorSource.value)
                    {
                        ActivityId = item.Id;
                        break;
                    }
                }
                if (!IsActivityInDayAndLv(ActivityId))
                    return;
                UIActivity.OpenWithActivity(ActivityId);
                break;
            case EWarriorSource.Store:
                // Values 0, 1 and 5 open exchange tabs and 2 to 4 open store tabs; other values
                // open nothing.
                switch (warriorSource.value)
                {
                    case 0:
                        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag1);
                        break;
                    case 1:
                        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag2);
                        break;
                    case 2:
                        UIs.OpenUI<UIStore>(UIStore.EUIStoreFunction.Tag4);
                        break;
                    case 3:
                        UIs.OpenUI<UIStore>(UIStore.EUIStoreFunction.Tag2);
                        break;
                    case 4:
                        UIs.OpenUI<UIStore>(UIStore.EUIStoreFunction.Tag5);
                        break;
                    case 5:
                        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag3);
                        break;
                }
                break;
            case EWarriorSource.Inn:
                if (!Inn.Inst.IsInnOpen())
                    return;
                UIs.OpenUI<UIInn>(UIInn.eTab.Inn);
                break;
            case EWarriorSource.Achivement:
                UIs.OpenUI<UIAchievement>((ushort)warriorSource.value);
                break;
            case EWarriorSource.SavePoint:
                // The value selects the VIP screen's starting tab; values outside 0 to 2 open
                // nothing.
                switch (warriorSource.value)
                {
                    case 0:
                        UIs.OpenUI<UIVIP>(VipSwitch.SavePointActivity);
                        break;
                    case 1:
                        UIs.OpenUI<UIVIP>(VipSwitch.Vip);
                        break;
                    case 2:
                        UIs.OpenUI<UIVIP>(VipSwitch.Perpaid_MyCard);
                        break;
                }
                break;
            case EWarriorSource.LoginAward:
                switch (warriorSource.value)
                {
                    case 0:
                        UIs.OpenUI<UILoginAward>(UILoginAward.eTab.Continuous);
                        break;
                    case 1:
                        UIs.OpenUI<UILoginAward>(UILoginAward.eTab.Month);
                        break;
                }
                break;
            case EWarriorSource.ActivityId:
                if (!IsActivityInDayAndLv((ushort)warriorSource.value))
                    return;
                UIActivity.OpenWithActivity((ushort)warriorSource.value);
                break;
            case EWarriorSource.CrossPromotion:
                // CrossPromotion sources open no screen.
                break;
        }
    }

    /// <summary>
    /// False when the value is not in stageData or the kind is neither Stage nor Dungeon; otherwise
    /// the stage or dungeon check decides.
    /// </summary>
    private bool IsStageOpen(SourceData.WarriorSource source)
    {
        bool rlt = false;
        StageData data;
        if (Data.Inst.stageData.TryGetValue((ushort)source.value, out data))
        {
            if (source.kind == EWarriorSource.Stage)
            {
                rlt = Stage.Inst.CheckStage(data.Id);
            }
            else if (source.kind == EWarriorSource.Dungeon)
            {
                rlt = Dungeon.Inst.CheckDungeon(data.Id,false);
            }
        }
        return rlt;
    }

    /// <summary>
    /// Both conditions must hold: CheckInDay with the server start time and current server time,
    /// and a role level of at least requireLv. An id missing from activityData gives false, so an
    /// ActivityKind with no match is gray unless some activity has id 0.
    /// </summary>
    private bool IsActivityInDayAndLv(ushort activityId)
    {
        bool rlt = false;
        if (Data.Inst.activityData.ContainsKey(activityId))
        {
            ActivityData adata = Data.Inst.activityData[activityId];
            if (adata.CheckInDay(Role.Inst.serverStartTime, Role.Inst.serverDateTime) && Role.Inst.roleData.level >= adata.requireLv)
            {
                rlt = true;
            }
        }
        return rlt;
    }        
}
