/*
 * Builds the rich-text strings for item tooltips in the game UI. It reads static tables from
 * Singleton<Data> and player state from the Role, Warrior, Bag and Item singletons. The methods
 * that take a HintInfo pass its source and new colored text through Text.DrawText or DrawSubText,
 * raise its lineCount by the rows they add, and return it, so callers chain them by reassigning
 * the result. Get_DetailText is one such chain: it picks sections by item type and ends with the
 * description. The string-returning helpers for kind, class limit, level and quality are combined
 * by Get_DirectionText. EvolutionCountRate supplies the evolution multiplier shared by the attack,
 * mosaic and forging texts.
 */
using UnityEngine;
using System;

public class Hint : Singleton< Hint >
{
    #region 道具名稱
    /// <summary>
    /// Adds the item's name as one tooltip line, colored by Function.GetItemColor from the item
    /// table's color entry. The color lookup indexes itemData directly, so it expects the id to be
    /// present, unlike the string overload below, which checks first.
    /// </summary>
    public HintInfo Get_ItemName( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        hintInfo.source = Text.DrawText( hintInfo.source, Get_ItemName( itemSaveData ),
            Function.GetItemColor( Singleton< Data >.Inst.itemData[ itemSaveData.itemId ].color ));
        hintInfo.lineCount++;

        return hintInfo;
    }

    /// <summary>
    /// 道具名稱
    /// </summary>
    public string Get_ItemName( ItemSaveData itemSaveData )
    {
        // Ids missing from the item table yield an empty name, so the table reads below only run
        // for known ids.
        if ( !Singleton< Data >.Inst.itemData.ContainsKey( itemSaveData.itemId ))
        {
            return string.Empty;
        }

        // The name is built in up to three parts: the base name, then the five-element caption of
        // the first special effect, then the id and serial number when UIDebug.showID is set. For
        // example, a name with an element and debug on reads 'Name(Caption)(id)(serial)'.
        string name = Function.GetItemName( itemSaveData.itemId, false );

        if ( itemSaveData.specialEffects != null )
        {
            // Only the first special-effect slot decides the element suffix, and a kind of None
            // adds nothing.
            EFiveElement kind = ( EFiveElement )itemSaveData.specialEffects[ 0 ].kind;

            if ( kind != EFiveElement.None )
            {
                name += string.Format( "({0})", ItemUtil.ToCaption( kind ));
            }
        }

        if ( UIDebug.showID )
        {
            name += string.Format( "({0})({1})", itemSaveData.itemId, itemSaveData.serialNumber );
        }

        return name;
    }

    /// <summary>
    /// 紅綠藍紫黃 => 寶石顏色
    /// </summary>
    public Color GetMosaicColor( ushort itemId, byte mosaicKind )
    {
        // mosaicKind selects one slot of the item's mosaicKind array. Unknown items and zero slots
        // both return white.
        if ( !Singleton< Data >.Inst.itemData.ContainsKey( itemId ))
        {
            return Consts.Unity_Color_White;
        }

        // A zero slot means no gem effect. Nonzero values are read as EMosaicEffect: single stats
        // map to red, yellow, green or dark blue, the three combined kinds all map to purple, and
        // any other value falls through to white.
        if ( Singleton< Data >.Inst.itemData[ itemId ].mosaicKind[ mosaicKind ] == 0 )
        {
            return Consts.Unity_Color_White;
        }

        switch ( ( EMosaicEffect )Singleton< Data >.Inst.itemData[ itemId ].mosaicKind[ mosaicKind ] )
        {
            case EMosaicEffect.Attack:
                return Consts.Unity_Color_Red;
            case EMosaicEffect.Defense:
                return Consts.Unity_Color_Yellow;
            case EMosaicEffect.Health:
                return Consts.Unity_Color_Green;
            case EMosaicEffect.Magic:
                return Consts.Unity_Color_DarkBlue;
            case EMosaicEffect.AttackAndMagic:
            case EMosaicEffect.HealthAndDefense:
            case EMosaicEffect.All:
                return Consts.Unity_Color_Purple;
        }

        return Consts.Unity_Color_White;
    }
    #endregion

    #region 描述及屬性
    /// <summary>
    /// 職業 等級
    /// </summary>
    public string Get_DirectionText( ItemSaveData itemSaveData, bool isBody = false,
        ushort warriorIndex = 0, EHintFrom kind = EHintFrom.None )
    {
        // Builds the header text in a fixed order: kind, class limit, required level, and then
        // quality for equipment only. Each helper receives the string so far and returns it
        // extended, so reordering these calls reorders the tooltip. warriorIndex and kind only
        // affect the level-reduction lookup in DrawText_Lv.
        string source = string.Empty;

        source = DrawText_Kind( source, itemSaveData.itemId, isBody );
        source = DrawText_Limit( source, itemSaveData.itemId );
        source = DrawText_Lv( source, itemSaveData.itemId, warriorIndex, kind );

        if ( ItemUtil.IsEquip( itemSaveData ))
        {
            source = DrawText_Quality( source, itemSaveData );
        }

        return source;
    }

    /// <summary>
    /// 這是只有獎勵時要顯示的
    /// </summary>
    public string Get_DirectionText( RewardData rewardData )
    {
        string source = string.Empty;

        // A currency (money, cash, experience ...) is no item: its kind is its name.
        if ( !Singleton<Data>.Inst.itemData.ContainsKey( rewardData.itemId ))
            return Text.DrawSubText( source, string.Format( "{0} {1}", Text.Get( 175 ), rewardData.GetName() ), Text.white, " " );

        // Same chain as the item overload, without the quality step. The level lookup passes
        // warrior 0 and EHintFrom.None, so any reduction shown comes from the role's own
        // gearLvDown.
        source = DrawText_Kind( source, rewardData.itemId, false );
        source = DrawText_Limit( source, rewardData.itemId );
        source = DrawText_Lv( source, rewardData.itemId, 0, EHintFrom.None );

        return source;
    }

    /// <summary>
    /// 說明
    /// </summary>
    public HintInfo DrawText_Explanation( HintInfo hintInfo, RewardData rewardData )
    {
        if ( Singleton< Data >.Inst.itemData.ContainsKey( rewardData.itemId ))  // 排除NPC之類的表中沒有的
        {
            if ( Singleton< Data >.Inst.itemData[ rewardData.itemId ].description == 0 )
            {
                return hintInfo;
            }
        }

        // Warrior and BeautyFeel rewards show the NPC's description. Every other reward kind shows
        // the item text, or the achievement text via GetItemDescription.
        if ( GUtil.In( rewardData.kind, new EReward[] { EReward.Warrior, EReward.BeautyFeel }))
        {
            string npcDescription = GetNpcDescription( rewardData.npcId );
            // Row estimate: the visible character count (markup removed by NGUIText.StripSymbols)
            // times font size, divided by the box width, truncated, plus one. Example: 60
            // characters at size 20 in width 400 give 1200 / 400 = 3, so 4 rows.
            int row = ( int )( NGUIText.StripSymbols( npcDescription ).Length * hintInfo.size / hintInfo.width ) + 1;
            hintInfo.source = Text.DrawText( hintInfo.source, npcDescription, Text.white );
            hintInfo.lineCount += row;
        }
        else
        {
            string itemDescription = GetItemDescription( rewardData.itemId, rewardData );
            // Unlike the NPC branch, this estimate uses the unstripped length, so any markup
            // characters in the description count toward the rows.
            int row = ( int )( itemDescription.Length * hintInfo.size / hintInfo.width ) + 1;
            hintInfo.source = Text.DrawText( hintInfo.source, itemDescription, Text.white );
            hintInfo.lineCount += row;
        }

        return hintInfo;
    }

    public HintInfo DrawText_Explanation( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        // Indexes itemData directly, so the id is expected to be in the table. A zero description
        // id means nothing is drawn.
        if ( Singleton< Data >.Inst.itemData[ itemSaveData.itemId ].description == 0 )
        {
            return hintInfo;
        }

        string itemDescription = GetItemDescription( itemSaveData.itemId );
        // Rounds the stripped-length row estimate: the truncated quotient plus one, or plus two
        // when the leftover exceeds half the width. With size 20 and width 400, 50 characters give
        // 1000, remainder 200, not over 200, so 3 rows. 55 characters give 1100, remainder 300, so
        // 2 + 2 = 4 rows.
        int row = NGUIText.StripSymbols( itemDescription ).Length * hintInfo.size % hintInfo.width > hintInfo.width / 2 ? ( int )( NGUIText.StripSymbols( itemDescription ).Length * hintInfo.size / hintInfo.width ) + 2 : ( int )( NGUIText.StripSymbols( itemDescription ).Length * hintInfo.size / hintInfo.width ) + 1;
        hintInfo.source = Text.DrawText( hintInfo.source, itemDescription, Text.white );
        hintInfo.lineCount += row;

        return hintInfo;
    }

    /// <summary>
    /// 武將描述
    /// </summary>
    public string GetNpcDescription( ushort npcId )
    {
        NpcData npcData;

        // Unknown NPC ids return an empty string; known ones resolve girlDescription through
        // Text.Get.
        if ( !Singleton< Data >.Inst.npcData.TryGetValue( npcId, out npcData ))
        {
            return string.Empty;
        }

        return Text.Get( npcData.girlDescription );
    }

    /// <summary>
    /// 道具說明
    /// </summary>
    public string GetItemDescription( ushort itemId, RewardData rewardData = new RewardData() )
    {
        ItemData itemData;
        // Resolution order: an unknown item id gives an empty string. An Achieve reward with a
        // known achievement returns that achievement's text. Otherwise the item's own description
        // is used, and some item kinds then fill it as a format string from the item's effect
        // values.
        if ( !Singleton< Data >.Inst.itemData.TryGetValue( itemId, out itemData ))
        {
            return string.Empty;
        }

        string description;

        if ( rewardData.kind == EReward.Achieve && Singleton< Data >.Inst.achievementData.ContainsKey( rewardData.achievementId ) )
        {
            AchievementData achievement = Singleton<Data>.Inst.achievementData[rewardData.achievementId];
            description = Text.Get( achievement.description );
            return description;
        }

        description = Text.Get( itemData.description );

        // Tonic descriptions are format templates, and the description text id picks which effect
        // values fill {0} and {1}. Ids not listed keep the raw text. The listed cases read effects
        // up to index 2.
        if ( GUtil.In( itemData.kind, new EItem[] { EItem.Tonic, EItem.WarriorTonic } ))
        {
            switch ( itemData.description )
            {
                case 1513: description = string.Format( description, itemData.effects[ 1 ].value ); break;
                case 1514: description = string.Format( description, itemData.effects[ 1 ].value ); break;
                case 1515: description = string.Format( description, itemData.effects[ 1 ].value, itemData.effects[ 0 ].value ); break;
                case 1516: description = string.Format( description, itemData.effects[ 1 ].value, itemData.effects[ 0 ].value ); break;
                case 1517: description = string.Format( description, itemData.effects[ 1 ].value, itemData.effects[ 2 ].value ); break;
                case 1518: description = string.Format( description, itemData.effects[ 1 ].value, itemData.effects[ 2 ].value ); break;
                case 1012: description = string.Format( description, itemData.effects[ 1 ].value, itemData.effects[ 0 ].value ); break;
                case 1712: description = string.Format( description, itemData.effects[ 1 ].value ); break;
                case 1894: description = string.Format( description, itemData.effects[ 1 ].value ); break;
            }
        }

        if ( GUtil.In( itemData.kind, new EItem[] { EItem.Passive } ))
        {
            switch ( itemData.description )
            {
                case 1895: description = string.Format( description, itemData.effects[ 1 ].value ); break;
            }
        }

        if ( GUtil.In( itemData.kind, new EItem[] { EItem.AllCanUseTonic } ))
        {
            // For AllCanUseTonic, the text id is 185 plus the second effect's kind, so kind 3
            // reads text 188. That text fills {0}, and the second and first effect values fill {1}
            // and {2}.
            ushort index = itemData.effects[ 1 ].kind;
            description = string.Format( description, Text.Get( 185u + index ), itemData.effects[ 1 ].value, itemData.effects[ 0 ].value );
        }

        return description;
    }

    /// <summary>
    /// 套裝效果
    /// </summary>
    public HintInfo DrawText_SuitEffect( HintInfo hintInfo, ItemSaveData saveItem, WarriorSaveData warriorSaveData )
    {
        // A suit id of 0 means the item belongs to no set, so no section is drawn.
        if ( saveItem.suit == 0 )
        {
            return hintInfo;
        }

        hintInfo = DrawText_Line( hintInfo );

        // Counts the pieces of this set that the warrior has on. The count appears in the title
        // fraction and decides which tiers are lit.
        int suitCount = WarriorUtil.Get_SuitCount( warriorSaveData, saveItem.suit );

        #region DressSets
        DressSetsData dressSetsData;

        if ( !Singleton< Data >.Inst.dressSetsData.TryGetValue( saveItem.suit, out dressSetsData ))
        {
            return hintInfo;
        }

        // Tiers are 2, 4 and 8 pieces, and each tier owns two effect slots (0-1, 2-3, 4-5). The
        // loop leaves count at the highest tier whose first slot is filled. For example, slots 0
        // and 2 filled and slot 4 empty give 4, so three worn pieces read 'Name(3/4)'. If no first
        // slot is filled, count stays 0.
        int count = 0;

        for ( int i = 0; i < 3; i++ )
        {
            if ( dressSetsData.effectDatas[ i * 2 ].kind == 0 )
            {
                continue;
            }

            if ( i == 0 )
            {
                count = 2;
            }
            else if ( i == 1 )
            {
                count = 4;
            }
            else if ( i == 2 )
            {
                count = 8;
            }
        }

        // The padding width is the name length plus 2.5, not the length of the full string with
        // its count suffix.
        hintInfo.source = Text.DrawText(
            hintInfo.source,
            TitleAdornment( Text.Get( dressSetsData.name ).Length + 2.5f, Text.Get( dressSetsData.name ) + string.Format( "({0}/{1})", suitCount, count )),
            Text.yellow );
        hintInfo.lineCount += 1;

        // Draws one line per tier, even for a tier with no effects. The tier-2 label is always
        // added, and the 4 and 8 labels only when that tier's first slot is filled. Both slots'
        // effects are joined with '、'. A tier turns white once suitCount reaches its piece count,
        // otherwise it stays gray; for example, 5 pieces light tiers 2 and 4.
        for ( int i = 0; i < 3; i++ )
        {
            string str = string.Empty;
            if ( i == 0 )
            {
                str += "(2)";
            }
            else if ( i == 1 && dressSetsData.effectDatas[ 2 ].kind != 0 )
            {
                str += "(4)";
            }
            else if ( i == 2 && dressSetsData.effectDatas[ 4 ].kind != 0 )
            {
                str += "(8)";
            }

            string strEffect = string.Empty;

            for ( int j = 0; j < 2; j++ )
            {
                int index = i * 2 + j;
                if ( dressSetsData.effectDatas[ index ].kind != 0 )
                {
                    string effectStr = Function.Get_EffectText( dressSetsData.effectDatas[ index ].kind, dressSetsData.effectDatas[ index ].value );
                    strEffect = Text.DrawSubText( strEffect, effectStr, Text.white, "、" );
                }
            }

            Color color = Text.gray;
            if ( i == 0 )
            {
                color = suitCount >= 2 ? Text.white : Text.gray;
            }
            else if ( i == 1 )
            {
                color = suitCount >= 4 ? Text.white : Text.gray;
            }
            else if ( i == 2 )
            {
                color = suitCount >= 8 ? Text.white : Text.gray;
            }

            hintInfo.source = Text.DrawText( hintInfo.source, str + strEffect, color );
            hintInfo.lineCount += 1;
        }
        #endregion

        return hintInfo;
    }


    /// <summary>
    /// 隨機效果
    /// </summary>
    public HintInfo DrawText_RandomEffect( HintInfo hintInfo, ItemSaveData saveItem )
    {
        // Save data without random values draws nothing. The first loop adds the separator at most
        // once, and only if one of the three table slots has an effect.
        if ( saveItem.randomValues == null )
        {
            return hintInfo;
        }

        for ( int i = 0; i < 3; i++ )
        {
            if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ].effect > 0 )
            {
                hintInfo = DrawText_Line( hintInfo );
                break;
            }
        }

        // Table slot i pairs with randomValues[i]. A rolled value shows as effect text, tagged
        // (MAX) when it equals min + maxAdd; for example, min 10, maxAdd 5 and a roll of 15. A
        // zero value shows the possible range from Get_RandEffectText instead.
        for ( int i = 0; i < 3; i++ )
        {
            if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ].effect > 0 )
            {
                RandomEffectData randomEffectData = Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ];
                if ( saveItem.randomValues[ i ] != 0 )
                {
                    string text = Function.Get_EffectText( randomEffectData.effect, saveItem.randomValues[ i ] );
                    text = ( saveItem.randomValues[ i ] == randomEffectData.min + randomEffectData.maxAdd ? text + Text.ColorText( " (MAX)", Text.orange ) : text );
                    hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
                    hintInfo.lineCount++;
                }
                else
                {
                    string text2 = Function.Get_RandEffectText( randomEffectData );
                    hintInfo.source = Text.DrawText( hintInfo.source, text2, Text.blue );
                    hintInfo.lineCount++;
                }
            }
        }

        return hintInfo;
    }

    /// <summary>
    /// 隨機效果
    /// </summary>
    public HintInfo DrawText_MosaicEffect( HintInfo hintInfo, ItemSaveData saveItem )
    {
        // Shares the random-value guard and separator rule with DrawText_RandomEffect, but ignores
        // the rolled values. Each effect shows its table minimum scaled by EvolutionCountRate and
        // truncated to int; for example, min 40 at rate 1.25 shows 50.
        if ( saveItem.randomValues == null )
        {
            return hintInfo;
        }

        for ( int i = 0; i < 3; i++ )
        {
            if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ].effect > 0 )
            {
                hintInfo = DrawText_Line( hintInfo );
                break;
            }
        }

        for ( int i = 0; i < 3; i++ )
        {
            if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ].effect > 0 )
            {
                RandomEffectData randomEffectData = Singleton< Data >.Inst.itemData[ saveItem.itemId ].randomEffects[ i ];
                string text = Function.Get_EffectText( randomEffectData.effect,
                                                       ( int )( randomEffectData.min * EvolutionCountRate( saveItem )));
                hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
                hintInfo.lineCount++;
            }
        }

        return hintInfo;
    }

    /// <summary>
    /// 一般效果
    /// </summary>
    public HintInfo DrawText_Effect( HintInfo hintInfo, ItemSaveData saveItem )
    {
        // Shows the item table's fixed effects, up to three, skipping slots whose kind is 0. No
        // separator is added.
        for ( int i = 0; i < 3; i++ )
        {
            if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].effects[ i ].kind > 0 )
            {
                string text = Function.Get_EffectText( Singleton< Data >.Inst.itemData[ saveItem.itemId ].effects[ i ].kind, Singleton< Data >.Inst.itemData[ saveItem.itemId ].effects[ i ].value );
                hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
                hintInfo.lineCount++;
            }
        }

        return hintInfo;
    }

    /// <summary>
    /// 衣服,鞋子,武器,首飾 進第 1 階以上開放進化
    /// </summary>
    public HintInfo DrawText_Evolution( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        if ( !Singleton<Data>.Inst.itemData.ContainsKey( itemSaveData.itemId ))
        {
            return hintInfo;
        }

        // Draws a yellow adorned header, then one line per evolution tier, labeled +8, +10 and
        // +12.
        hintInfo = DrawText_SubString( hintInfo, TitleAdornment( Text.Get( 59265 ).Length, Text.Get( 59265 )), Text.yellow );

        for ( int i = 0; i < 3; i++ )
        {
            string text = string.Empty;

            // Effect definitions come from strEffectData, indexed by the item's second effect kind
            // minus one, so that kind is 1-based. Each tier lists up to three effects after its
            // '+N' label, and empty slots are skipped. The third effect starts a new line inside
            // the same entry, so it adds one to lineCount on its own.
            for ( int j = 0; j < 3; j++ )
            {
                if ( j == 0 )
                {
                    text += string.Format( "+{0}", 8 + i * 2 );
                }

                if ( Singleton< Data >.Inst.strEffectData[ Singleton< Data >.Inst.itemData[ itemSaveData.itemId].effects[ 1 ].kind - 1].evolution[ i ].effect[ j ].kind == 0 )
                {
                    continue;
                }

                text += " ";

                if ( j == 2 )
                {
                    text += "\n";
                    hintInfo.lineCount++;
                }

                text += Function.Get_EffectText(
                    Singleton<Data>.Inst.strEffectData[Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].effects[ 1 ].kind - 1].evolution[ i ].effect[ j ].kind,
                    Singleton<Data>.Inst.strEffectData[Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].effects[ 1 ].kind - 1].evolution[ i ].effect[ j ].value );
            }

            // A tier is white once evolutionLv reaches its threshold and gray otherwise; for
            // example, level 10 lights +8 and +10.
            hintInfo = DrawText_SubString(
                hintInfo, text, itemSaveData.evolutionLv >= 8 + i * 2 ? Text.white : Text.gray );
        }

        return hintInfo;
    }
    #endregion

    #region 特技
    public HintInfo DrawText_SpecialEffect( HintInfo hintInfo, ItemSaveData saveItem, WarriorSaveData warriorSaveData, EGear gearKind )
    {
        // Four gates come before anything is drawn: special effects exist, the item color is
        // purple or gold, requireLv is at least 71, and the gear kind appears in fiveElements.
        if ( saveItem.specialEffects == null )
        {
            return hintInfo;
        }

        if ( !GUtil.In( Singleton< Data >.Inst.itemData[ saveItem.itemId ].color, new EItemColor[] { EItemColor.purple, EItemColor.gold } ))
        {
            return hintInfo;
        }

        if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].requireLv < 71 )
        {
            return hintInfo;
        }

        if ( Singleton< Data >.Inst.fiveElements.ContainsKey( gearKind ))
        {
            hintInfo.source = Text.DrawText(
                hintInfo.source, TitleAdornment( Text.Get( 172 ).Length, Text.Get( 172 )), Text.green );
            hintInfo.lineCount++;

            // There are two slots, and the second is shown only when requireLv is 90 or more. Each
            // filled slot links to another gear position from the fiveElements table (linkId for
            // slot 0, linkId2 for slot 1) and names the element that position needs.
            for ( int i = 0; i < 2; i++ )
            {
                if ( Singleton< Data >.Inst.itemData[ saveItem.itemId ].requireLv < 90 && i == 1 )
                {
                    continue;
                }

                hintInfo = DrawText_Line( hintInfo );

                if ( saveItem.specialEffects[ i ].kind > 0 ) // 五行英雄
                {
                    // Slot 0 stores an element that ToNeedElement converts into the required
                    // element. Slot 1 stores the required element directly.
                    EFiveElement needFiveElement = i == 0 ? ItemUtil.ToNeedElement(( EFiveElement )saveItem.specialEffects[ i ].kind ) : ( EFiveElement )saveItem.specialEffects[ i ].kind;
                    EGear attachGear = i == 0 ? Singleton< Data >.Inst.fiveElements[ gearKind ].linkId : Singleton< Data >.Inst.fiveElements[ gearKind ].linkId2;

                    // Reads the element from the first special effect of the gear the warrior
                    // wears in the linked position. Gear without special effects counts as element
                    // 0.
                    ItemSaveData attachGearItem = Gear.GetWarriorGear( warriorSaveData, attachGear );
                    byte kind = attachGearItem.specialEffects == null ? ( byte )0 : ( byte )attachGearItem.specialEffects[ 0 ].kind;
                    EFiveElement attachFiveElement = ( EFiveElement )kind;

                    hintInfo.source = Text.DrawText( hintInfo.source, ( i == 0 ? Text.Get( 52973 ) : Text.Get( 52974 )) + string.Format( Text.Get( 50913 ) + " {0} ({1})", Gear.ToCaption( attachGear ), ItemUtil.ToCaption( needFiveElement )), Text.blue );
                    hintInfo.lineCount++;
                    string text = Function.Get_EffectText( saveItem.specialEffects[ i ].effect, saveItem.specialEffects[ i ].value );

                    if ( HintUtil.isMax( saveItem.specialEffects[ i ], gearKind, i ))
                    {
                        text = Text.DrawSubText( text, "(MAX)", Text.orange, " " );
                    }

                    // The effect text is blue when the linked gear's element equals the required
                    // one and gray otherwise.
                    hintInfo.source = Text.DrawText( hintInfo.source, text, needFiveElement == attachFiveElement ? Text.blue : Text.gray );
                    hintInfo.lineCount++;
                }
                else
                {
                    // An empty slot draws one placeholder text but counts two lines, the same
                    // count a filled slot adds with its two lines.
                    hintInfo.source = Text.DrawText( hintInfo.source, i == 0 ? Text.Get( 50920 ) : Text.Get( 53002 ), Text.white );
                    hintInfo.lineCount += 2;
                }
            }
        }

        return hintInfo;
    }
    #endregion

    #region 裝備
    /// <summary>
    /// 加武攻
    /// </summary>
    public HintInfo DrawText_AddAtk( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        // Nothing is drawn when evolutionValue is zero or less. The stat label depends on the item
        // kind group; kinds in none of the four groups get an empty label, giving ' +N'.
        if ( itemSaveData.evolutionValue <= 0 )
        {
            return hintInfo;
        }

        string text = string.Empty;

        if ( GUtil.In( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].kind,
            new EItem[] { EItem.Knife, EItem.Sword, EItem.Fist, EItem.Stick, EItem.Necklace }))
        {
            text = Text.Get( 113 );
        }
        else if ( GUtil.In( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].kind,
            new EItem[] { EItem.Ring, EItem.Wrist }))
        {
            text = Text.Get( 114 );
        }
        else if ( GUtil.In( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].kind,
            new EItem[] { EItem.Clothes, EItem.Boots, EItem.Amulet }))
        {
            text = Text.Get( 115 );
        }
        else if ( GUtil.In( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].kind,
            new EItem[] { EItem.Helm, EItem.Pants, EItem.Belt }))
        {
            text = Text.Get( 112 );
        }

        string str = string.Format( "{0} +{1}", text, itemSaveData.evolutionValue );
        hintInfo.source = Text.DrawText( hintInfo.source, str, Text.yellow );
        hintInfo.lineCount++;

        return hintInfo;
    }
    #endregion

    #region 寶石
    /// <summary>
    /// 寶石效果
    /// </summary>
    public HintInfo DrawText_GemEffect( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        // Only ids present in gemData draw anything. Each of the gem's two effect ids adds a blue
        // line when nonzero.
        if ( !Singleton<Data>.Inst.gemData.ContainsKey( itemSaveData.itemId ))
        {
            return hintInfo;
        }

        if ( Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].effectId1 != 0 )
        {
            string text = Function.Get_EffectText( Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].effectId1,
                Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].value1 );
            hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
            hintInfo.lineCount++;
        }

        if ( Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].effectId2 != 0 )
        {
            string text = Function.Get_EffectText( Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].effectId2,
                Singleton<Data>.Inst.gemData[ itemSaveData.itemId ].value2 );
            hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
            hintInfo.lineCount++;
        }

        return hintInfo;
    }

    #region new je
    /// <summary>
    /// 魂玉效果
    /// </summary>
    public HintInfo DrawText_SoulEffect( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        if ( Singleton<Data>.Inst.spListData == null )
        {
            return hintInfo;
        }

        ItemEffectData[] effects = new ItemEffectData[ 2 ];

        // Scans every soulPowerData row for this item id, and for each match every spListData
        // entry. A soul slot is drawn when its kind equals an entry's effectIndex and its text is
        // not empty. The kinds and values drawn are kept in effects for the summary below.
        foreach ( SoulpowerData sp in Singleton<Data>.Inst.soulPowerData )
        {
            if ( sp.itemid == itemSaveData.itemId )
            {
                foreach ( SPlistData indexData in Singleton<Data>.Inst.spListData )
                {
                    if ( indexData.effectIndex == sp.soul[ 0 ].kind )
                    {
                        string text = Function.Get_SoulEffectText( sp.soul[ 0 ].kind, sp.soul[ 0 ].value );
                        if ( text != string.Empty )
                        {
                            effects[ 0 ].kind = sp.soul[ 0 ].kind;
                            effects[ 0 ].value = sp.soul[ 0 ].value;
                            hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
                            hintInfo.lineCount++;
                        }
                    }

                    if ( indexData.effectIndex == sp.soul[ 1 ].kind )
                    {
                        string text = Function.Get_SoulEffectText( sp.soul[ 1 ].kind, sp.soul[ 1 ].value );
                        if ( text != string.Empty )
                        {
                            effects[ 1 ].kind = sp.soul[ 1 ].kind;
                            effects[ 1 ].value = sp.soul[ 1 ].value;
                            hintInfo.source = Text.DrawText( hintInfo.source, text, Text.blue );
                            hintInfo.lineCount++;
                        }
                    }
                }
            }
        }

        // Switches on the running lineCount of hintInfo, which the callers start at 0, so it counts
        // the soul effects drawn above. The summary is drawn only when that count is 1 or 2.
        switch ( hintInfo.lineCount )
        {
            case 1:
                if ( Singleton<Data>.Inst.spListData == null )
                {
                    break;
                }

                hintInfo = DrawText_SubString( hintInfo, string.Empty, Text.white );
                // One effect: the Text.Get(2690) template takes the soul effect name, the Bag's
                // fight-point rate for that attribute and the effect name. Together with the blank
                // line before it, this adds three lines.
                string source = string.Format( Text.Get( 2690 ),
                    Function.Get_SoulEffectName( effects[ 0 ].kind ),
                    Singleton<Bag>.Inst.GetSoulFightPointRate( ( EAttribute )effects[ 0 ].kind ),
                    Function.Get_EffectName( effects[ 0 ].kind )
                    );
                hintInfo.source = Text.DrawText( hintInfo.source, source, Text.white );
                hintInfo.lineCount += 2;
                break;
            case 2:
                if ( Singleton<Data>.Inst.spListData == null )
                {
                    break;
                }

                hintInfo = DrawText_SubString( hintInfo, string.Empty, Text.white );
                // Two effects: the same three values for each slot fill the six placeholders of
                // Text.Get(2761). Together with the blank line, this adds four lines.
                string source2 = string.Format( Text.Get( 2761 ),
                    Function.Get_SoulEffectName( effects[ 0 ].kind ),
                    Singleton<Bag>.Inst.GetSoulFightPointRate( ( EAttribute )effects[ 0 ].kind ),
                    Function.Get_EffectName( effects[ 0 ].kind ),
                    Function.Get_SoulEffectName( effects[ 1 ].kind ),
                    Singleton<Bag>.Inst.GetSoulFightPointRate( ( EAttribute )effects[ 1 ].kind ),
                    Function.Get_EffectName( effects[ 1 ].kind )
                    );
                hintInfo.source = Text.DrawText( hintInfo.source, source2, Text.white );
                hintInfo.lineCount += 3;
                break;
        }

        return hintInfo;
    }

    #endregion
    #endregion

    #region 禮包
    /// <summary>
    /// 禮包
    /// </summary>
    public HintInfo DrawText_LuckBag( HintInfo hintInfo, ItemSaveData itemSaveData )
    {
        // The first effect's kind is the key into luckyBagData, and items whose key is absent draw
        // nothing. Its value, when nonzero and a known item id, names a hint item shown together
        // with the bag's own name.
        ushort index = Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].effects[ 0 ].kind;

        if ( Singleton< Data >.Inst.luckyBagData.ContainsKey( index ))
        {
            if ( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].effects[ 0 ].value != 0 ) // 有線索
            {
                ushort itemId = Singleton<Data>.Inst.itemData[ itemSaveData.itemId ].effects[ 0 ].value;
                if ( itemId != 0 && Singleton<Data>.Inst.itemData.ContainsKey( itemId ))
                {
                    string lure = Function.GetItemName( itemId, false );
                    string bagName = Function.GetItemName( itemSaveData.itemId, false );
                    string text = string.Format( Text.Get( 955 ), lure, bagName );

                    hintInfo.source = Text.DrawText( hintInfo.source, text, Text.white );
                    hintInfo.lineCount++;
                }
            }

            // Random and GetAll bags add one line of mode text; other modes add none.
            switch ( Singleton<Data>.Inst.luckyBagData[ index ].kind )
            {
                case ELuckyBag.Random:
                    hintInfo.source = Text.DrawText( hintInfo.source, Text.Get( 199 ), Text.white );
                    hintInfo.lineCount++;
                    break;
                case ELuckyBag.GetAll:
                    hintInfo.source = Text.DrawText( hintInfo.source, Text.Get( 200 ), Text.white );
                    hintInfo.lineCount++;
                    break;
            }

            string strRewards = string.Empty;

            // Rewards of kind None are skipped. Stacks above one print as 'name*count', such as
            // 'name*5', and entries are joined with '、' in each reward's own color. The list is
            // wrapped in parentheses, and its rows are estimated from the stripped length as in
            // DrawText_Explanation.
            for ( int i = 0; i < Singleton<Data>.Inst.luckyBagData[ index ].rewards.Length; i++ )
            {
                if ( Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].kind == EReward.None )
                {
                    continue;
                }

                string str = string.Empty;

                if ( Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].stackCount > 1 )
                {
                    str = string.Format( "{0}*{1}", Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].GetName( false ), Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].stackCount );
                }
                else
                {
                    str = Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].GetName( false );
                }

                strRewards = Text.DrawSubText( strRewards, str, Singleton<Data>.Inst.luckyBagData[ index ].rewards[ i ].GetColor(), "、" );
            }

            string strInfo = string.Format( "({0})", strRewards );
            int row = ( int )( NGUIText.StripSymbols( strInfo ).Length * hintInfo.size / hintInfo.width ) + 1;
            hintInfo.source = Text.DrawText( hintInfo.source, strInfo, Text.white );
            hintInfo.lineCount += row;
        }

        return hintInfo;
    }
    #endregion

    #region 進化數字
    /// <summary>
    /// 進化武攻
    /// </summary>
    /// <param name="itemSaveData"></param>
    /// <returns></returns>
    public string Get_BaseAtk(ItemSaveData itemSaveData)
    {
        // Picks the stat label by item kind group, the same grouping as DrawText_AddAtk. The table
        // value is then scaled by EvolutionCountRate and truncated; for example, value 200 at rate
        // 1.25 gives 'label 250'.
        string type = string.Empty;

        if (GUtil.In(Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind,
             new EItem[] { EItem.Knife, EItem.Sword, EItem.Fist, EItem.Stick, EItem.Necklace }))
        {
            type = Text.Get(113);
        }
        else if (GUtil.In(Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind,
            new EItem[] { EItem.Ring, EItem.Wrist }))
        {
            type = Text.Get(114);
        }
        else if (GUtil.In(Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind,
            new EItem[] { EItem.Clothes, EItem.Boots, EItem.Amulet }))
        {
            type = Text.Get(115);
        }
        else if (GUtil.In(Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind,
            new EItem[] { EItem.Helm, EItem.Pants, EItem.Belt }))
        {
            type = Text.Get(112);
        }

        return string.Format("{0} {1}", type, (int)(Singleton<Data>.Inst.itemData[itemSaveData.itemId].value * EvolutionCountRate(itemSaveData)));
    }



    /// <summary>
    /// 取得倍率
    /// </summary>
    /// <returns>The evolution count rate.</returns>
    /// <param name="itemSaveData">Item save data.</param>
    public static float EvolutionCountRate(ItemSaveData itemSaveData)
    {
        // The rate stays 1 at evolution level 0, for items that neither evolve nor take mosaics,
        // and when the item's row index exceeds the table.
        float countRate = 1.0f;

        if (itemSaveData.evolutionLv != 0)
        {
            if (ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[itemSaveData.itemId])
                || ItemUtil.IsMosaic(Singleton<Data>.Inst.itemData[itemSaveData.itemId]))
            {
                if (Singleton<Data>.Inst.itemEvolutionData.Length < Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value)
                {
                    return countRate;
                }

                // The row is the item's second effect value minus one, and the column is
                // evolutionLv minus one. multiple is in thousandths: 250 gives 250 / 1000 + 1 =
                // 1.25.
                float baseMultiple = Singleton<Data>.Inst.itemEvolutionData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1].itemEvolutionInfo[itemSaveData.evolutionLv - 1].multiple;
                countRate = ((baseMultiple / 1000f) * countRate) + countRate;
            }
        }

        return countRate;
    }

    /// <summary>
    /// 獲得進化資料
    /// </summary>
    /// <returns>The item evolution info.</returns>
    /// <param name="itemSaveData">Item save data.</param>
    public ItemEvolutionInfo GetItemEvolutionInfo(ItemSaveData itemSaveData, bool isMosaic = false)
    {
        // Indexes itemEvolutionInfo by evolutionLv itself, while EvolutionCountRate reads
        // evolutionLv - 1. So at level 3 this returns the entry the rate would use at level 4.
        if (ItemUtil.IsCanEvolutionLvUp(itemSaveData) || isMosaic)
        {
            if (Singleton<Data>.Inst.itemEvolutionData.Length < Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1)
            {
                return new ItemEvolutionInfo();
            }
        }

        return Singleton<Data>.Inst.itemEvolutionData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1].itemEvolutionInfo[itemSaveData.evolutionLv];
    }

    /// <summary>
    /// 取出進化資料
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ItemEvolutionData GetItemEvolutionData(ushort index)
    {
        // index is 1-based, like the item's second effect value used elsewhere: index 1 reads the
        // first row.
        if (Singleton<Data>.Inst.itemEvolutionData.Length < index - 1)
        {
            return new ItemEvolutionData();
        }

        return Singleton<Data>.Inst.itemEvolutionData[index - 1];
    }

    /// <summary>
    /// 12星需要花費幾錢
    /// </summary>
    /// <returns>The item evolution all money add.</returns>
    /// <param name="itemSaveData">Item save data.</param>
    public uint Get12StarMoney(ItemSaveData itemSaveData)
    {
        // Sums the money of each step from the current level to the end of the item's row. At
        // evolutionLv 9 with 12 entries, steps 9, 10 and 11 are added; at level 0 the whole row is
        // summed.
        if (ItemUtil.IsCanEvolutionLvUp(itemSaveData))
        {
            if (Singleton<Data>.Inst.itemEvolutionData.Length < Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1)
            {
                return 0;
            }
        }

        uint countMoney = 0;
        for (int i = 0; i < Singleton<Data>.Inst.itemEvolutionData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1].itemEvolutionInfo.Length; i++)
        {
            if (i >= itemSaveData.evolutionLv)
            {
                countMoney += Singleton<Data>.Inst.itemEvolutionData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[1].value - 1].itemEvolutionInfo[i].money;
            }
        }

        return countMoney;
    }

    /// <summary>
    /// 成長武攻
    /// </summary>
    /// <param name="itemSaveData"></param>
    /// <returns></returns>
    public string Get_GrowAtk(ItemSaveData itemSaveData, int gearLv)
    {
        // The growth bonus is gear level times growValue divided by 100 in integer math, so
        // remainders are dropped. For example, gearLv 50 and growValue 120 give 6000 / 100 = 60,
        // shown as '+60'.
        int growAtk = (gearLv * itemSaveData.growValue) / 100;
        return string.Format("+{0}", growAtk);
    }
    #endregion

    #region 繪圖
    /// <summary>
    /// 裝備武攻
    /// </summary>
    public HintInfo DrawText_BaseAtk(HintInfo hintInfo, ItemSaveData itemSaveData, ushort gearLv)
    {
        // Draws the base attack and, when gearLv is above 0, the growth bonus in yellow after it.
        // lineCount rises by exactly one either way.
        string baseAtk = Get_BaseAtk(itemSaveData);

        hintInfo.source = Text.DrawSubText(hintInfo.source, baseAtk, Text.white, " ");

        if (gearLv > 0)
        {
            string growAtk = Get_GrowAtk(itemSaveData, gearLv);
            hintInfo.source = Text.DrawSubText(hintInfo.source, growAtk, Text.yellow, " ");
        }

        hintInfo.lineCount++;

        return hintInfo;
    }

    /// <summary>
    /// 工匠鍛造寫入文字訊息
    /// </summary>
    /// <param name="label"></param>
    /// <param name="itemSaveData"></param>
    /// <returns></returns>
    public string DrawText_ForEvolution(UILabel label, ItemSaveData itemSaveData, bool addEvolutionLv = false,
        ushort isTransformAdd = 0, bool haveName = false, int onlyOneAttributes = -1, bool isSpecial = false,
        bool is12Star = false, bool isMosaic = false)
    {
        // Without random values, the label is returned as it is. Otherwise the label is rebuilt
        // from empty. addEvolutionLv raises evolutionLv by one and is12Star sets it to 12 before
        // any text is computed, so the quality, attack and scaled values below all read the
        // adjusted level.
        if (itemSaveData.randomValues == null)
        {
            return label.text;
        }

        label.text = string.Empty;

        if (addEvolutionLv)
        {
            itemSaveData.evolutionLv++;
        }

        if (is12Star)
        {
            itemSaveData.evolutionLv = 12;
        }

        if (haveName)
        {
            label.text = Function.GetItemName(itemSaveData.itemId, true) + "\n";
        }

        // onlyOneAttributes -1 selects the full view: a quality line, then the base attack. With
        // addEvolutionLv the method stops there. Any other value skips this header.
        if (onlyOneAttributes == -1)
        {
            label.text = DrawText_Quality(label.text, itemSaveData) + "\n";

            string baseAtk = Get_BaseAtk(itemSaveData);

            label.text = Text.DrawSubText(label.text, baseAtk, Text.white, " ");

            if (addEvolutionLv)
            {
                return label.text;
            }
        }

        // For each random slot, the first true flag picks the layout: isMosaic, then isSpecial,
        // then isTransformAdd zero, and otherwise the transform layout.
        for (int i = 0; i < 3; i++)
        {
            #region 寶石 寫入文字訊息
            if (isMosaic)
            {
                // The mosaic layout shows each table minimum scaled by the evolution rate, as in
                // DrawText_MosaicEffect.
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i].effect > 0)
                {
                    RandomEffectData randomEffect = Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i];
                    if (randomEffect.effect != 0)
                    {
                        string text = Function.Get_EffectText(randomEffect.effect,
                            (int)(randomEffect.min * EvolutionCountRate(itemSaveData)));

                        label.text = Text.DrawText(label.text, text, Text.blue);
                    }
                }
            }
            #endregion
            #region HintSpecialGearN 逆鱗寫入文字訊息
            else if (isSpecial)
            {
                // The special layout uses the rolled value only to check that it is nonzero. It
                // always prints the maximum, min + maxAdd, tagged (MAX).
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i].effect > 0)
                {
                    RandomEffectData randomEffect = Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i];
                    if (itemSaveData.randomValues[i] != 0)
                    {
                        string text = Function.Get_EffectText(randomEffect.effect, randomEffect.min + randomEffect.maxAdd);
                        text += Text.ColorText(" (MAX)", Text.orange);

                        label.text = Text.DrawText(label.text, text, Text.blue);
                    }
                }
            }
            #endregion
            #region 非升級寫入文字訊息
            else if (isTransformAdd == 0)
            {
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i].effect > 0)
                {
                    RandomEffectData randomEffect = Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i];
                    if (itemSaveData.randomValues[i] != 0)
                    {
                        // With onlyOneAttributes set to a slot index, only that slot is drawn, and
                        // its text replaces the label instead of being appended; for example, 1
                        // shows just the second slot.
                        if (onlyOneAttributes != -1)
                        {
                            if (onlyOneAttributes == i)
                            {
                                string text = Function.Get_EffectText(randomEffect.effect, itemSaveData.randomValues[i]);

                                label.text = itemSaveData.randomValues[i] == (randomEffect.min + randomEffect.maxAdd) ? Text.ColorText(text, Text.blue) + Text.ColorText(" (MAX)", Text.orange) : Text.ColorText(text, Text.blue);
                            }
                        }
                        else
                        {
                            // The full layout appends every rolled slot in blue, tagged (MAX) when
                            // the roll equals min + maxAdd.
                            string text = Function.Get_EffectText(randomEffect.effect, itemSaveData.randomValues[i]);

                            text = itemSaveData.randomValues[i] == (randomEffect.min + randomEffect.maxAdd) ? Text.ColorText(text, Text.blue) + Text.ColorText(" (MAX)", Text.orange) : Text.ColorText(text, Text.blue);
                            label.text = Text.DrawText(label.text, text, Text.blue);
                        }
                    }
                }
            }
            #endregion
            #region 升級眼中位置的寫入文字訊息
            else
            {
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i].effect > 0)
                {
                    RandomEffectData randomEffect = Singleton<Data>.Inst.itemData[itemSaveData.itemId].randomEffects[i];
                    if (itemSaveData.randomValues[i] != 0)
                    {
                        // In the transform layout, the third slot also shows a range up to its
                        // value plus isTransformAdd; for example, a roll of 30 with 5 ends in
                        // '~35'. The first two slots show their value only.
                        string text = Function.Get_EffectText(randomEffect.effect, itemSaveData.randomValues[i]);

                        if (i == 2)
                        {
                            text += string.Format("~{0}", itemSaveData.randomValues[i] + isTransformAdd);
                        }

                        label.text = Text.DrawText(label.text, text, Text.blue);
                    }
                }
            }
            #endregion
        }

        return label.text;
    }

    /// <summary>
    ///  qbit 寫入文字訊息
    /// </summary>
    /// <returns>The text quality.</returns>
    /// <param name="itemSaveData">Item save data.</param>
    public string DrawText_Quality(string source, ItemSaveData itemSaveData)
    {
        // Common items get no quality text. Ranks 0 to 4 pick a label and a color running from
        // white to yellow, and any other rank falls back to rank 0's.
        if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].color == EItemColor.common)
        {
            return source;
        }

        string sourceRank = string.Empty;

        switch (itemSaveData.rank)
        {
            case 0:
            default:
                sourceRank = Text.DrawSubText(sourceRank, Text.Get(176), Text.white, " ");
                break;
            case 1:
                sourceRank = Text.DrawSubText(sourceRank, Text.Get(177), Text.green, " ");
                break;
            case 2:
                sourceRank = Text.DrawSubText(sourceRank, Text.Get(178), Text.blue, " ");
                break;
            case 3:
                sourceRank = Text.DrawSubText(sourceRank, Text.Get(179), Text.purple, " ");
                break;
            case 4:
                sourceRank = Text.DrawSubText(sourceRank, Text.Get(180), Text.yellow, " ");
                break;
        }

        // Growth is stored in hundredths and printed with two decimals, so 150 shows as '1.50'. It
        // counts as max when it equals the item's third effect value times 10, as with 15 and 150;
        // then the Text.Get(182) label is left out and an orange (MAX) follows. With zero growth,
        // the rank text is dropped and source returns unchanged.
        if (itemSaveData.growValue != 0)
        {
            string strGrow = string.Empty;

            if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].effects[2].value * 10 == itemSaveData.growValue)
            {
                strGrow = string.Format("{0:F2}", ((float)itemSaveData.growValue / 100.0f));
                sourceRank = Text.DrawSubText(sourceRank, strGrow, Text.white, " ") + Text.ColorText(" (MAX)", Text.orange);
            }
            else
            {
                strGrow = string.Format("{0} {1:F2}", Text.Get(182), ((float)itemSaveData.growValue / 100.0f));
                sourceRank = Text.DrawSubText(sourceRank, strGrow, Text.white, " ");
            }

            return Text.DrawText(source, sourceRank, Text.white);
        }
        else
        {
            return source;
        }
    }
    #endregion

    #region 等級
    /// <summary>
    /// 等級
    /// </summary>
    public string DrawText_Lv(string source, ushort itemId,
        ushort warriorIndex = 0, EHintFrom kind = EHintFrom.None)
    {
        // requireLv 0 means a level range, shown from 1 up to requireTopLv. Otherwise the single
        // required level is shown.
        string strLv = Singleton<Data>.Inst.itemData[itemId].requireLv == 0 ?
            string.Format("{0}1~{1}", Text.Get(181), Singleton<Data>.Inst.itemData[itemId].requireTopLv) : string.Format("{0}{1}", Text.Get(181), Singleton<Data>.Inst.itemData[itemId].requireLv);
        byte downLv = 0;

        // Level reductions are skipped for other players' hints. Warrior index 0 reads the role's
        // gearLvDown and other indices read that warrior's, both indexed by gear kind minus one.
        if (kind != EHintFrom.OtherPlayer)
        {
            if (warriorIndex == 0 && GearUtil.IsEquip(ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId])))
            {
                downLv = Singleton<Role>.Inst.roleData.gearLvDown[(byte)((byte)ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId]) - 1)] == 0 ? (byte)0 : Singleton<Role>.Inst.roleData.gearLvDown[(byte)((byte)ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId]) - 1)];
            }
            else if (GearUtil.IsEquip(ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId])))
            {
                downLv = Singleton<Warrior>.Inst.warriors[warriorIndex].gearLvDown[(byte)((byte)ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId]) - 1)] == 0 ? (byte)0 : Singleton<Warrior>.Inst.warriors[warriorIndex].gearLvDown[(byte)((byte)ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId]) - 1)];
            }
        }

        // Range items are white while the role's level is at most requireTopLv and red above it;
        // the reduction plays no part in that test. Other items are white when level plus
        // reduction reaches requireLv; for example, level 68 with reduction 3 meets 70. A nonzero
        // reduction is appended in yellow, as in '(-3)'.
        if (Singleton<Data>.Inst.itemData[itemId].requireLv == 0)
        {
            if (Singleton<Role>.Inst.roleData.level <= Singleton<Data>.Inst.itemData[itemId].requireTopLv)
            {
                return downLv == 0 ? Text.DrawText(source, strLv, Text.white) : Text.DrawText(source, strLv, Text.white) + Text.DrawText(string.Empty, string.Format("(-{0})", downLv), Text.yellow);
            }
            else
            {
                return downLv == 0 ? Text.DrawText(source, strLv, Text.red) : Text.DrawText(source, strLv, Text.red) + Text.DrawText(string.Empty, string.Format("(-{0})", downLv), Text.yellow);
            }
        }
        else
        {
            if (Singleton<Role>.Inst.roleData.level + downLv >= Singleton<Data>.Inst.itemData[itemId].requireLv)
            {
                return downLv == 0 ? Text.DrawText(source, strLv, Text.white) : Text.DrawText(source, strLv, Text.white) + Text.DrawText(string.Empty, string.Format("(-{0})", downLv), Text.yellow);
            }
            else
            {
                return downLv == 0 ? Text.DrawText(source, strLv, Text.red) : Text.DrawText(source, strLv, Text.red) + Text.DrawText(string.Empty, string.Format("(-{0})", downLv), Text.yellow);
            }
        }
    }
    #endregion

    #region 職業
    /// <summary>
    /// 職業
    /// </summary>
    public string DrawText_Limit(string source, ushort itemId)
    {
        // Bits 1 to 4 of limitFlag map, in order, to these four names. The first set bit is
        // prefixed with Text.Get(250) and later ones are joined with '/'. The result is drawn in
        // red; with no bits set, an empty string is passed.
        string[] names = { Text.Get(156), Text.Get(248), Text.Get(159), Text.Get(155) };
        string limitedNames = string.Empty;

        for (int i = 0; i < names.Length; i++)
        {
            if (Function.GetFlag(Singleton<Data>.Inst.itemData[itemId].limitFlag, i + 1))
            {
                if (string.IsNullOrEmpty(limitedNames))
                {
                    limitedNames += Text.Get(250);
                }
                else
                {
                    limitedNames += "/";
                }

                limitedNames += names[i];
            }
        }

        return Text.DrawText(source, limitedNames, Text.red);
    }
    #endregion

    #region 共用
    public HintInfo DrawText_Line( HintInfo hintInfo )
    {
        return hintInfo;
    }

    /// <summary>
    /// Adds one colored text line and counts it. An empty subString still adds a counted line, as
    /// DrawText_SoulEffect uses before its summary.
    /// </summary>
    public HintInfo DrawText_SubString( HintInfo hintInfo, string subString, Color color )
    {
        hintInfo.source = Text.DrawText( hintInfo.source, subString, color );
        hintInfo.lineCount += 1;
        return hintInfo;
    }

    /// <summary>
    /// 類型
    /// </summary>
    public string DrawText_Kind( string source, ushort itemId, bool isBody )
    {
        // The caption is Text.Get(175), a space and the kind name, and isBody appends
        // Text.Get(185). It is joined to source with a space separator.
        string strKind = string.Empty;

        if ( isBody )
        {
            strKind = string.Format( "{0} {1}", Text.Get( 175 ), Text.Get( Singleton<Data>.Inst.itemData[ itemId ].kindName )) + Text.Get( 185 );
        }
        else
        {
            strKind = string.Format( "{0} {1}", Text.Get( 175 ), Text.Get( Singleton<Data>.Inst.itemData[ itemId ].kindName ));
        }

        source = Text.DrawSubText( source, strKind, Text.white, " " );

        return source;
    }
    #endregion

    #region 五行主述
    public HintInfo DrawText_RandFiveElement( HintInfo hintInfo, ItemSaveData saveItem )
    {
        if ( !Singleton<Data>.Inst.itemData.ContainsKey( saveItem.itemId ))
        {
            return hintInfo;
        }

        // Only gear kinds present in fiveElements draw anything. Both effect texts default to
        // empty, so a missing effect leaves only the joining text on its side. The line is counted
        // once.
        EGear gearKind = ItemUtil.GearKind( Singleton<Data>.Inst.itemData[ saveItem.itemId ] );

        if ( !Singleton<Data>.Inst.fiveElements.ContainsKey( gearKind )) // 不是武器
        {
            return hintInfo;
        }

        string[] text = { string.Empty, string.Empty }; // 2個作用

        for ( int j = 0; j < 2; j++ )
        {
            if ( Singleton<Data>.Inst.fiveElements[ gearKind ].effects[ j ].effect != 0 )
            {
                text[ j ] = Function.Get_RandEffectText( Singleton<Data>.Inst.fiveElements[ gearKind ].effects[ j ] );
            }
        }

        hintInfo.source = Text.DrawText( hintInfo.source, text[ 0 ] + Text.Get( 50906 ) + text[ 1 ], Text.blue ); // 50906 -- 和
        hintInfo.lineCount++;

        return hintInfo;
    }
    #endregion

    #region 詳細
    public HintInfo Get_DetailText( HintInfo hintInfo, ItemSaveData itemSaveData, ushort wariorIndex, ushort gearLv = 0,
        EHintFrom from = EHintFrom.None )
    {
        // Equipment sections follow a fixed order: base and growth attack, added attack, random
        // effects, suit, special effects, then evolution tiers for evolvable items. The warrior
        // used for suit and special-effect lookups comes from the own roster, or from the checked
        // other player's, by wariorIndex.
        if ( ItemUtil.IsEquip( itemSaveData ))
        {
            EGear gearKind = ItemUtil.GearKind( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ] );

            WarriorSaveData warriorSaveData;

            if ( from != EHintFrom.OtherPlayer )
            {
                warriorSaveData = Singleton<Warrior>.Inst.GetWarrior( wariorIndex );
            }
            else
            {
                warriorSaveData = Singleton<Warrior>.Inst.GetCheckOtherWarrior( wariorIndex );
            }

            hintInfo = DrawText_BaseAtk( hintInfo, itemSaveData, gearLv );
            hintInfo = DrawText_AddAtk( hintInfo, itemSaveData );
            hintInfo = DrawText_RandomEffect( hintInfo, itemSaveData );
            hintInfo = DrawText_SuitEffect( hintInfo, itemSaveData, warriorSaveData );
            hintInfo = DrawText_SpecialEffect( hintInfo, itemSaveData, warriorSaveData, gearKind );

            if ( ItemUtil.IsCanEvolutionLvUp( Singleton<Data>.Inst.itemData[ itemSaveData.itemId ] ))
            {
                hintInfo = DrawText_Evolution( hintInfo, itemSaveData );
            }
        }
        else if ( ItemUtil.IsLuckyBag( itemSaveData ))
        {
            // Other item types take the first matching branch in the order lucky bag, gem, cash
            // suit, soul, mosaic. Any other type gets only the description.
            hintInfo = DrawText_LuckBag( hintInfo, itemSaveData );
        }
        else if ( ItemUtil.IsGem( itemSaveData ))
        {
            hintInfo = DrawText_GemEffect( hintInfo, itemSaveData );
        }
        else if ( ItemUtil.IsCashSuit( itemSaveData ))
        {
            hintInfo = DrawText_Effect( hintInfo, itemSaveData );
        }
        else if ( ItemUtil.IsSoul( itemSaveData ))
        {
            hintInfo = DrawText_SoulEffect( hintInfo, itemSaveData );
        }
        else if ( ItemUtil.IsMosaic( itemSaveData ))
        {
            hintInfo = DrawText_MosaicEffect(hintInfo, itemSaveData);
        }

        // The description is drawn last for every item type, and its lookup indexes itemData
        // directly.
        hintInfo = DrawText_Explanation( hintInfo, itemSaveData );
        return hintInfo;
    }
    #endregion

    #region 寶石拆解
    /// <summary>
    /// 可否拆解
    /// </summary>
    /// <returns></returns>
    public DismantleGemData GetDismantleGemData( ushort itemId )
    {
        // Returns the first dismantle row whose level matches the gem level, or a new
        // DismantleGemData when none matches. For the Mouth bag, table levels are offset by 100,
        // so row lv 107 matches gem level 7.
        EGemBag emType = Singleton<Item>.Inst.currentGemBag;
        switch ( emType )
        {
            case EGemBag.Mouth:
                for ( int i = 0; i < Singleton<Data>.Inst.dismantleGemData.Length; i++ )
                {
                    if ( Singleton<Data>.Inst.dismantleGemData[ i ].lv - 100 == GetGemLv( itemId ))
                    {
                        return Singleton<Data>.Inst.dismantleGemData[ i ];
                    }
                }
                break;
            default:
                for ( int i = 0; i < Singleton<Data>.Inst.dismantleGemData.Length; i++ )
                {
                    if ( Singleton<Data>.Inst.dismantleGemData[ i ].lv == GetGemLv( itemId ))
                    {
                        return Singleton<Data>.Inst.dismantleGemData[ i ];
                    }
                }
                break;
        }
        return new DismantleGemData( );
    }

    public int GetGemLv( ushort itemId )
    {
        // The gem level is the last digit of the id, with 0 meaning 10; the non-Mouth branch
        // subtracts 33000 first. For example, 33017 gives 7 and 33020 gives 10. Kinds other than
        // Gem and Gem2 return 1.
        ItemData itemData = Singleton<Data>.Inst.itemData[ itemId ];

        if ( itemData.kind == EItem.Gem
            || itemData.kind == EItem.Gem2 )
        {
            EGemBag emType = Singleton<Item>.Inst.currentGemBag;
            switch ( emType )
            {
                case EGemBag.Mouth:
                    return itemId % 10 == 0 ? 10 : itemId % 10;
                default:
                    return ( itemId - 33000 ) % 10 == 0 ? 10 : ( itemId - 33000 ) % 10;
            }
        }

        return 1;
    }
    #endregion

    #region title adornment
    public string TitleAdornment( float len, string title )
    {
        // len 0 returns the title with no dashes or padding. Otherwise the title is wrapped in
        // three dashes on each side and left-padded: len is doubled and 3 added, then one space is
        // prepended for each step from 25 down to just above that value. For example, len 4 gives
        // 11 and therefore 14 spaces, while a len of 11 or more adds none.
        if ( len == 0 )
        {
            return title;
        }

        len *= 2;
        title = string.Format( "---{0}---", title );
        len += 3;
        for ( int i = 25; i > len; i-- )
        {
            title = " " + title;
        }
        return title;
    }
    #endregion

}
