/*
 * Fills one reusable item slot from one of four sources: a bag item given by id or ItemSaveData, a
 * reward entry, a fixed locked placeholder, or a skill item. Each fill method works out a
 * visibility flag, toggles the root GameObject, then walks the optional child sprites and labels,
 * setting visibility, atlas, sprite name, color and text. Item-backed paths look up static
 * ItemData in the Data singleton and also use the Bag, Item and Hint singletons. The tint rules by
 * item kind appear both in the item overload and in the static GetRewardItemColor. Values a call
 * does not touch stay from the previous fill, so a pooled slot can carry over earlier state.
 */
using UnityEngine;

public class UIItemController : MonoBehaviourEx
{
    /// <summary>
    /// Receives the click handlers and a triggerInfo payload. The item overload sets the payload to
    /// a gear kind or the copied save info; the reward overload sets it to the caller's
    /// onClickParam.
    /// </summary>
    public UIEventTrigger eventTrigger;

    public UISprite sprite_BG;
    public UISprite sprite_Icon;
    public UISprite sprite_Compare;
    public UISprite sprite_Lv;
    public UISprite sprite_Selected;

    public UILabel label_Stack;
    public UILabel label_Name;

    public UISprite sprite_Choose;

    /// <summary>
    /// Sized for five stars by default. Every loop reads Length and skips null entries, so an array
    /// of another size assigned in the inspector also works.
    /// </summary>
    public UISprite[] sprite_Star = new UISprite[5];

    public UISpriteAnimation spriteAnimation_Shine;

    public ParticleSystem Particle_Light;

    /// <summary>
    /// Holds the last data passed to the ItemSaveData overload; the reward, locked and skill paths
    /// do not update it.
    /// </summary>
    public ItemSaveData itemSave;
    /// <summary>
    /// Holds a fresh copy of the caller's save info, or null. The skill path clears it, while the
    /// reward and locked paths leave it unchanged.
    /// </summary>
    public ItemSaveInfo itemSaveInfo;

    /// <summary>
    /// Only the ItemSaveData overload writes this field. The id-based overload always passes 0
    /// through it.
    /// </summary>
    public ushort warriorIndex = 0;

    /// <summary>
    /// Convenience form that builds an ItemSaveData from a bare id and count, then forwards to the
    /// main item overload with warriorIndex 0.
    /// </summary>
    public void UpdateWidget( bool emptyHideBG, ushort itemId = (ushort)0, uint stackCount = 1, ECompare compare = ECompare.None, EventDelegate onClickEvent = null, ItemSaveInfo saveInfo = null, EGear gearBG = EGear.None, bool isHave = true, int useCount = 0 )
    {
        // stackCount is narrowed from uint to ushort, so in C#'s default unchecked context a count
        // of 65537 arrives as 1. The third constructor argument is passed as 0.
        UpdateWidget( emptyHideBG, new ItemSaveData( itemId, (ushort)stackCount, 0 ), compare, onClickEvent, saveInfo, gearBG, isHave, 0, useCount );
    }

    public void UpdateWidget( bool emptyHideBG, ItemSaveData itemSaveData, ECompare compare = ECompare.None, EventDelegate onClickEvent = null, ItemSaveInfo saveInfo = null, EGear gearKind = EGear.None, bool isHave = true, ushort warriorIndex = 0, int useCount = 0 )
    {
        // Copies the three fields into a new object, so the stored value and the trigger payload
        // are not the caller's instance.
        itemSaveInfo = ( saveInfo != null ) ? new ItemSaveInfo( saveInfo.bagIndex, saveInfo.itemIndex, saveInfo.stackCount ) : null;
        // An unknown id, or a missing item table, falls back to a new ItemData, which the checks
        // below treat like any other item.
        ItemData item = ( Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.ContainsKey( itemSaveData.itemId ) ) ? Singleton<Data>.Inst.itemData[itemSaveData.itemId] : new ItemData();
        // A nonzero Id always shows the slot. An empty item with Id 0 stays visible only when
        // emptyHideBG is false.
        bool isActive = item.Id != 0 || !emptyHideBG;
        
        gameObject.SetActive( isActive );

        itemSave = itemSaveData;
        this.warriorIndex = warriorIndex;

        if( spriteAnimation_Shine )
        {
            spriteAnimation_Shine.atlas = UIs.GetAtlas( UIs.EAtlas.Common );
            // The shine plays only on a shown item that is flagged shine and that the player has;
            // isHave false suppresses it.
            spriteAnimation_Shine.gameObject.SetActive( isActive && item.shine && isHave );
        }

        if( eventTrigger != null )
        {
            // Handlers and the enabled flag change only when a new delegate is given. With null,
            // the trigger keeps whatever it had from the previous call.
            if( onClickEvent != null )
            {
                eventTrigger.enabled = isActive;
                eventTrigger.onClick.Clear();
                eventTrigger.onClick.Add( onClickEvent );
            }

            // A gear kind other than None wins as the payload. Otherwise the copied save info is
            // sent while the slot is active, and null while it is hidden. This assignment runs
            // even when no new handler is given.
            eventTrigger.triggerInfo = ( gearKind != EGear.None ) ? gearKind : ( isActive ? (object)itemSaveInfo : null );
        }

        if( sprite_BG != null )
        {
            sprite_BG.gameObject.SetActive( isActive );
            if( isActive )
            {
                // A real item maps item.color through GetItemColor. An empty slot kept visible
                // gets darkgold instead.
                if( item.Id != 0 )
                    sprite_BG.color = Function.GetItemColor( item.color );
                else
                    sprite_BG.color = Text.darkgold;
            }
        }

        if( sprite_Icon != null )
        {
            sprite_Icon.gameObject.SetActive( isActive );
            if( isActive )
            {
                sprite_Icon.atlas = UIs.GetAtlas( UIs.EAtlas.Item );
                sprite_Icon.spriteName = Function.GetItemPicture( itemSaveData.itemId );
            }
             
            // Unowned items are grayed and made half transparent. The kind-specific tints below
            // run afterwards and overwrite this color whenever they match.
            if( isHave )
                sprite_Icon.color = Text.white;
            else
            {
                sprite_Icon.color = Text.gray;
                sprite_Icon.alpha = 0.5f;
            }

            // Gem tint is chosen by fixed id range. For example, 33070 lies in 33061..33120 and
            // turns yellow. An id outside every range keeps the white or gray set above.
            if( item.kind == EItem.Gem )
            {
                if( item.Id >= 33001 && item.Id <= 33060 )
                    sprite_Icon.color = Text.red;
                else if( item.Id >= 33061 && item.Id <= 33120 )
                    sprite_Icon.color = Text.yellow;
                else if( item.Id >= 33121 && item.Id <= 33180 )
                    sprite_Icon.color = Text.green;
                else if( item.Id >= 33181 && item.Id <= 33220 )
                    sprite_Icon.color = Text.blue;
            }
            else if( item.kind == EItem.Gem2 )
            {
                // Gem2 ids map through several disjoint ranges: 25 gives green, 45 red, 65 blue
                // and 85 yellow. Ids above 90 keep the earlier color.
                if( (item.Id >= 1 && item.Id <= 10) || (item.Id >= 21 && item.Id <= 30) || (item.Id >= 51 && item.Id <= 60) )
                    sprite_Icon.color = Text.green;
                else if( (item.Id >= 11 && item.Id <= 20) || (item.Id >= 81 && item.Id <= 90) )
                    sprite_Icon.color = Text.yellow;
                else if( (item.Id >= 31 && item.Id <= 40) || (item.Id >= 41 && item.Id <= 50) || (item.Id >= 71 && item.Id <= 80) )
                    sprite_Icon.color = Text.red;
                else if( item.Id >= 61 && item.Id <= 70 )
                    sprite_Icon.color = Text.blue;
            }
            else if( item.kind == EItem.SoulTonic )
            {
                // Only the first two soul entries of this data are read below.
                SoulpowerData sdata = Singleton<Bag>.Inst.GetSoulpowerData( item.Id );

                // Both slots empty or both filled gives white. With exactly one filled, the color
                // follows soul[0].kind; for example, kind 3 gives soul_Red. If only soul[1] is
                // filled, or soul[0] has an unlisted kind, no branch matches and the earlier color
                // stays.
                if( (sdata.soul[0].kind == 0 && sdata.soul[1].kind == 0) || (sdata.soul[0].kind != 0 && sdata.soul[1].kind != 0) )
                    sprite_Icon.color = Text.white;
                else if( sdata.soul[0].kind == 1 )
                    sprite_Icon.color = Text.soul_Green;
                else if( sdata.soul[0].kind == 3 )
                    sprite_Icon.color = Text.soul_Red;
                else if( sdata.soul[0].kind == 5 )
                    sprite_Icon.color = Text.soul_Blue;
                else if( sdata.soul[0].kind == 7 )
                    sprite_Icon.color = Text.soul_Yellow;
                else if( sdata.soul[0].kind == 14 )
                    sprite_Icon.color = Text.soul_Purple;
                else if( sdata.soul[0].kind == 15 )
                    sprite_Icon.color = Text.soul_Orange;
            }
            else if( item.kind == EItem.Mosaic )
            {
                // Mosaic items are tinted by the kind of their second effect entry. Values other
                // than 1 to 4 leave the color unchanged.
                switch( item.effects[1].kind )
                {
                    case 1: sprite_Icon.color = Text.red; break;
                    case 2: sprite_Icon.color = Text.yellow; break;
                    case 3: sprite_Icon.color = Text.green; break;
                    case 4: sprite_Icon.color = Text.blue; break;
                }
            }
        }

        if( sprite_Lv != null )
        {
            // The level sprite is visible for Gem, Gem2 and Mosaic items, for SoulTonic items with
            // a nonzero iconIndex, and for Normal items whose tip equals 201.
            sprite_Lv.gameObject.SetActive( item.kind == EItem.Gem || item.kind == EItem.Gem2 || ( item.kind == EItem.SoulTonic && Singleton<Bag>.Inst.GetSoulpowerData( itemSaveData.itemId ).iconIndex != 0 ) || ( item.kind == EItem.Normal && item.tip - 200 == 1 ) || item.kind == EItem.Mosaic );
            // Level sprite names are zero-padded to five digits, so a lvPicture of 12 becomes
            // "00012". When no case assigns a name, the sprite keeps its previous name even if it
            // is shown.
            switch( item.kind )
            {
                case EItem.Gem:
                case EItem.Gem2:
                    if( Singleton<Data>.Inst.gemData.ContainsKey( itemSaveData.itemId ) )
                        sprite_Lv.spriteName = string.Format( "{0:D5}", Singleton<Data>.Inst.gemData[itemSaveData.itemId].lvPicture );
                    break;

                case EItem.SoulTonic:
                    if( Singleton<Bag>.Inst.GetSoulpowerData( itemSaveData.itemId ).iconIndex != 0 )
                        sprite_Lv.spriteName = string.Format( "{0:D5}", Singleton<Bag>.Inst.GetSoulpowerData( itemSaveData.itemId ).iconIndex );
                    break;

                // The name is set whenever scale is nonzero, even if the tip check above left the
                // sprite hidden.
                case EItem.Normal:
                    if( item.scale != 0 )
                        sprite_Lv.spriteName = string.Format( "{0:D5}", item.scale );
                    break;

                case EItem.Mosaic:
                    if( item.scale != 0 )
                        sprite_Lv.spriteName = string.Format( "{0:D5}", item.scale );
                    break;
            }
        }

        if( sprite_Compare != null )
        {
            // The marker appears only on a shown slot whose comparison is not None.
            sprite_Compare.gameObject.SetActive( isActive && compare != ECompare.None );
            if( isActive && compare != ECompare.None )
            {
                switch( compare )
                {
                    // Upgrade and Degrade share one sprite. Degrade turns it 180 degrees and
                    // colors it red instead of green.
                    case ECompare.Upgrade:
                        sprite_Compare.spriteName = "status_pack1";
                        sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
                        sprite_Compare.color = Text.green;
                        break;
                    case ECompare.Degrade:
                        sprite_Compare.spriteName = "status_pack1";
                        sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 180f );
                        sprite_Compare.color = Text.red;
                        break;
                    case ECompare.ERR_Weapon:
                        sprite_Compare.spriteName = "status_pack3";
                        sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
                        sprite_Compare.color = Text.red;
                        break;
                    case ECompare.ERR_Level:
                        sprite_Compare.spriteName = "status_pack2";
                        sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
                        sprite_Compare.color = Text.yellow;
                        break;
                    case ECompare.CanNotUse:
                        sprite_Compare.spriteName = "status_pack3";
                        sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
                        sprite_Compare.color = Text.red;
                        break;
                    // The three link cases change only the sprite name, so rotation and color
                    // carry over from whatever this sprite last showed.
                    case ECompare.IsLinkElement:
                        sprite_Compare.spriteName = "status_pack4";
                        break;
                    case ECompare.IsLinkElement_Reverse:
                        sprite_Compare.spriteName = "status_pack5";
                        break;
                    case ECompare.IsLinkElement_Both:
                        sprite_Compare.spriteName = "status_pack6";
                        break;
                    // Any other comparison value leaves a shown marker with an empty sprite name.
                    default:
                        sprite_Compare.spriteName = string.Empty;
                        break;
                }
            }
        }

        if( label_Stack != null )
        {
            // A count of 0 or 1 shows no number.
            label_Stack.gameObject.SetActive( isActive && itemSaveData.stackCount > 1 );
            if( isActive && itemSaveData.stackCount > 1 )
            {
                // In the Think gem bag, a gem with a positive useCount shows usage against the
                // stack, so useCount 2 and stackCount 5 read "2/5". Otherwise the label shows just
                // the count.
                if ((Singleton<Item>.Inst.currentGemBag == EGemBag.Think) &&
                   ((item.kind == EItem.Gem || item.kind == EItem.Gem2) && useCount > 0))
                    label_Stack.text = useCount.ToString() + "/" + itemSaveData.stackCount.ToString();
                else
                    label_Stack.text = itemSaveData.stackCount.ToString();
            }
        }

        if (sprite_Selected != null)
        {
            // Uses the same Think-bag gem condition as the stack label, but does not require a
            // stack above 1.
            sprite_Selected.gameObject.SetActive(isActive 
                && useCount > 0 
                && Singleton<Item>.Inst.currentGemBag == EGemBag.Think 
                && (item.kind == EItem.Gem || item.kind == EItem.Gem2)); 
        }

        if ( label_Name != null )
        {
            label_Name.gameObject.SetActive( isActive );
            if( isActive )
            {
                // The name comes from the Hint singleton using the full save data. Its color uses
                // the same item.color mapping as the background.
                label_Name.text = Singleton<Hint>.Inst.Get_ItemName( itemSaveData );
                label_Name.color = Function.GetItemColor( item.color );
            }       
        }

        // Item slots never show stars, so any star left on by an earlier reward fill is hidden
        // here.
        if( sprite_Star != null )
        {
            for( int i = 0; i < sprite_Star.Length; i ++ )
            {
                if( sprite_Star[i] != null ) sprite_Star[i].gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Reward form. Visibility depends on whether the reward has a sprite name rather than on an
    /// item id. The item table is used only to read kind, shine, level data and stack limit for
    /// rewardData.itemId.
    /// </summary>
    public void UpdateWidget( bool emptyHideBG, RewardData rewardData, EventDelegate onClickEvent = null, object onClickParam = null )
    {
        bool isActive = ( !string.IsNullOrEmpty( rewardData.spriteName ) || !emptyHideBG );
        ItemData item = ( Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.ContainsKey( rewardData.itemId ) ) ? Singleton<Data>.Inst.itemData[rewardData.itemId] : new ItemData(); 

        gameObject.SetActive( isActive );

        if( spriteAnimation_Shine )
        {
            spriteAnimation_Shine.atlas = UIs.GetAtlas( UIs.EAtlas.Common );
            // There is no ownership flag here, so any shown reward whose item is flagged shine
            // plays the animation.
            spriteAnimation_Shine.gameObject.SetActive( isActive && item.shine );
        }

        if( eventTrigger != null )
        {
            if( onClickEvent != null )
            {
                eventTrigger.enabled = isActive;
                eventTrigger.onClick.Clear();
                eventTrigger.onClick.Add( onClickEvent );
            }

            // The payload is replaced on every call, so a null onClickParam clears an earlier
            // payload even when the handlers are kept.
            eventTrigger.triggerInfo = onClickParam;
        }

        if( sprite_BG != null )
        {
            sprite_BG.gameObject.SetActive( isActive );
            if( isActive )
            {
                sprite_BG.color = rewardData.GetColor();
            }
        }

        if( sprite_Icon != null )
        {
            sprite_Icon.gameObject.SetActive( isActive );
            if( isActive )
            {
                // Both the atlas and the sprite name come from the reward itself.
                sprite_Icon.atlas = UIs.GetAtlas( rewardData.atlas );
                sprite_Icon.spriteName = rewardData.spriteName;
            }

            // This runs even while the slot is hidden. The color comes from GetRewardItemColor, so
            // there is no gray state for unowned entries here.
            sprite_Icon.color = GetRewardItemColor( rewardData );
        }

        if( sprite_Lv != null )
        {
            bool isLvActive = ( ( rewardData.kind == EReward.Item && ( item.kind == EItem.Gem || item.kind == EItem.Gem2 || item.kind == EItem.Normal || item.kind == EItem.Mosaic ) && item.kind == EItem.Mosaic ) || ( item.kind == EItem.Normal ? item.tip - 200 == 1 : Singleton<Data>.Inst.gemData.ContainsKey( item.Id ) ) );
            sprite_Lv.gameObject.SetActive( isLvActive );
            // Names follow the same five-digit rules as the item overload, keyed by the Id of the
            // looked-up item.
            if( isLvActive )
            {
                switch( item.kind )
                {
                    case EItem.Gem:
                    case EItem.Gem2:
                        if( Singleton<Data>.Inst.gemData.ContainsKey( item.Id ) )
                            sprite_Lv.spriteName = string.Format( "{0:D5}", Singleton<Data>.Inst.gemData[item.Id].lvPicture );
                        break;

                    case EItem.SoulTonic:
                        if( Singleton<Bag>.Inst.GetSoulpowerData( item.Id ).iconIndex != 0 )
                            sprite_Lv.spriteName = string.Format( "{0:D5}", Singleton<Bag>.Inst.GetSoulpowerData( item.Id ).iconIndex );
                        break;

                    case EItem.Normal:
                        if( item.scale != 0 )
                            sprite_Lv.spriteName = string.Format( "{0:D5}", item.scale );
                        break;

                    case EItem.Mosaic:
                        if( item.scale != 0 )
                            sprite_Lv.spriteName = string.Format( "{0:D5}", item.scale );
                        break;
                }
            }
        }

        if( sprite_Compare != null )
        {
            // Only WarriorCoin rewards use the compare marker, which shows a fixed white sprite
            // with no rotation.
            if( rewardData.kind == EReward.WarriorCoin )
            {
                sprite_Compare.gameObject.SetActive( true );
                sprite_Compare.spriteName = "21000";
                sprite_Compare.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
                sprite_Compare.color = Text.white;
            }
            else
                sprite_Compare.gameObject.SetActive( false );            
        }

        if( label_Stack != null )
        {
            // A stack of 1 or less hides the count.
            bool isLabelActive = ( isActive && rewardData.stackCount > 1 );
            // The positive stackLimit requirement is added only when the In test against Item and
            // ClientItem passes; other reward kinds skip it.
            if( rewardData.kind.In( EReward.Item, EReward.ClientItem ) )
                isLabelActive = isLabelActive && item.stackLimit > 0;

            label_Stack.gameObject.SetActive( isLabelActive );
            // The text is written even while hidden. ExtraSkillWithLv rewards get a prefix, so a
            // stackCount of 3 reads "Lv.3".
            label_Stack.text = ( ( rewardData.kind == EReward.ExtraSkillWithLv ) ? "Lv." : string.Empty ) + rewardData.stackCount.ToString();
        }

        if( sprite_Selected != null )
        {
            sprite_Selected.gameObject.SetActive( false );
        }

        if( label_Name != null )
        {
            label_Name.gameObject.SetActive( isActive );
            if( isActive )
            {
                label_Name.text = rewardData.GetName( false );
                label_Name.color = rewardData.GetColor();
            }
        }

        if (Particle_Light != null)
        {
            // The light effect is on only for Warrior rewards, and this overload is the only
            // method that changes it.
            Particle_Light.gameObject.SetActive(rewardData.kind == EReward.Warrior);  
        }

        if( sprite_Star != null )
        {
            for( int i = 0; i < sprite_Star.Length; i ++ )
            {
                if( sprite_Star[i] != null )
                {
                    // Stars whose index is at or above rewardData.star are hidden, but every star
                    // is still repositioned.
                    sprite_Star[i].gameObject.SetActive( isActive && i < rewardData.star );
                    // Centers the row using x = -(width/2)*(star-1) + width*i. With width 20 and 3
                    // stars, the x values are -20, 0 and 20. The y position is kept.
                    sprite_Star[i].transform.localPosition = new Vector3( ( -sprite_Star[i].width / 2f ) * ( rewardData.star - 1 ) + sprite_Star[i].width * i,
                                                                          sprite_Star[i].transform.localPosition.y,
                                                                          0f );
                }
            }
        }
    }

    /// <summary>
    /// Turns the slot into a fixed-icon placeholder: it shows the root and an icon with a constant
    /// item-atlas sprite, hides the other overlays, and disables and clears clicks. The background,
    /// light effect and stored item fields are left as they were.
    /// </summary>
    public void UpdateWidgetNotOpen()
    {
        gameObject.SetActive( true );

        if ( spriteAnimation_Shine != null ) spriteAnimation_Shine.gameObject.SetActive( false );

        if( sprite_Icon != null )
        {
            sprite_Icon.gameObject.SetActive( true );
            sprite_Icon.atlas = UIs.GetAtlas( UIs.EAtlas.Item );
            sprite_Icon.spriteName = "42013";
            sprite_Icon.color = Text.white;
        }

        if( sprite_Lv != null ) sprite_Lv.gameObject.SetActive( false );
        if( sprite_Compare != null ) sprite_Compare.gameObject.SetActive( false );
        if( label_Stack != null ) label_Stack.gameObject.SetActive( false );
        if( sprite_Selected != null ) sprite_Selected.gameObject.SetActive( false );
        if( label_Name != null ) label_Name.gameObject.SetActive( false );

        if( eventTrigger != null )
        {
            eventTrigger.enabled = false;
            eventTrigger.onClick.Clear();
        }

        if( sprite_Star != null )
        {
            for( int i = 0; i < sprite_Star.Length; i ++ )
            {
                if( sprite_Star[i] != null ) sprite_Star[i].gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Tint rule for reward icons that mirrors the item overload's kind and id tables, but applies
    /// them only to EReward.Item; every other case returns white. Being static, it reads no widget
    /// state.
    /// </summary>
    public static Color GetRewardItemColor( RewardData rewardData )
    {
        Color itemColor = Text.white;
        ItemData item = ( Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.ContainsKey( rewardData.itemId ) ) ? Singleton<Data>.Inst.itemData[rewardData.itemId] : new ItemData(); 

        // Uses the same range table as the item path: 33150 gives green, and an id outside all
        // four ranges returns white.
        if( rewardData.kind == EReward.Item && item.kind == EItem.Gem )
        {
            if( item.Id >= 33001 && item.Id <= 33060 )
                itemColor = Text.red;
            else if( item.Id >= 33061 && item.Id <= 33120 )
                itemColor = Text.yellow;
            else if( item.Id >= 33121 && item.Id <= 33180 )
                itemColor = Text.green;
            else if( item.Id >= 33181 && item.Id <= 33220 )
                itemColor = Text.blue;
        }
        else if( rewardData.kind == EReward.Item && item.kind == EItem.Gem2 )
        {
            if( (item.Id >= 1 && item.Id <= 10) || (item.Id >= 21 && item.Id <= 30) || (item.Id >= 51 && item.Id <= 60) )
                itemColor = Text.green;
            else if( (item.Id >= 11 && item.Id <= 20) || (item.Id >= 81 && item.Id <= 90) )
                itemColor = Text.yellow;
            else if( (item.Id >= 31 && item.Id <= 40) || (item.Id >= 41 && item.Id <= 50) || (item.Id >= 71 && item.Id <= 80) )
                itemColor = Text.red;
            else if( item.Id >= 61 && item.Id <= 70 )
                itemColor = Text.blue;
        }
        else if( rewardData.kind == EReward.Item && item.kind == EItem.SoulTonic )
        {
            // Follows the same soul rule as the item path; for example, soul[0].kind 14 with an
            // empty soul[1] gives soul_Purple.
            SoulpowerData sdata = Singleton<Bag>.Inst.GetSoulpowerData( item.Id );
            if( (sdata.soul[0].kind == 0 && sdata.soul[1].kind == 0) || (sdata.soul[0].kind != 0 && sdata.soul[1].kind != 0) )
                itemColor = Text.white;
            else if( sdata.soul[0].kind == 1 )
                itemColor = Text.soul_Green;
            else if( sdata.soul[0].kind == 3 )
                itemColor = Text.soul_Red;
            else if( sdata.soul[0].kind == 5 )
                itemColor = Text.soul_Blue;
            else if( sdata.soul[0].kind == 7 )
                itemColor = Text.soul_Yellow;
            else if( sdata.soul[0].kind == 14 )
                itemColor = Text.soul_Purple;
            else if( sdata.soul[0].kind == 15 )
                itemColor = Text.soul_Orange;
        }
        else if( rewardData.kind == EReward.Item && item.kind == EItem.Mosaic )
        {
            switch( item.effects[1].kind )
            {
                case 1: itemColor = Text.red; break;
                case 2: itemColor = Text.yellow; break;
                case 3: itemColor = Text.green; break;
                case 4: itemColor = Text.blue; break;
            }
        }

        return itemColor;
    }

    /// <summary>
    /// Skill variant of the item fill. It takes the icon from the Skill atlas, wires no clicks and
    /// applies no kind tints. An item with Id 0 always hides the slot, since there is no
    /// emptyHideBG flag.
    /// </summary>
    public void UpdateWidgetForSkill(ItemSaveData itemSaveData)
    {
        // Clears the copied save info; itemSave and warriorIndex are not updated by this method.
        itemSaveInfo = null;
        ItemData item = Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId) ? Singleton<Data>.Inst.itemData[itemSaveData.itemId] : new ItemData();
        bool isActive = (item.Id != 0);

        gameObject.SetActive(isActive);
        // The level badge is always hidden for skills.
        sprite_Lv.gameObject.SetActive(false);

        if (spriteAnimation_Shine)
        {
            spriteAnimation_Shine.atlas = UIs.GetAtlas(UIs.EAtlas.Common);
            spriteAnimation_Shine.gameObject.SetActive(isActive && item.shine);
        }

        if (sprite_BG != null)
        {
            sprite_BG.gameObject.SetActive(isActive);
            if (isActive)
            {
                if (item.Id != 0)
                    sprite_BG.color = Function.GetItemColor(item.color);
                else
                    sprite_BG.color = Text.darkgold;
            }
        }
        if (sprite_Icon != null)
        {
            sprite_Icon.gameObject.SetActive(isActive);
            if (isActive)
            {
                sprite_Icon.atlas = UIs.GetAtlas(UIs.EAtlas.Skill);

                sprite_Icon.spriteName = Function.GetItemPicture(itemSaveData.itemId);
            }
        }

        if (sprite_Compare != null)
        {
            // The compare marker is shown on every visible skill slot, with an empty sprite name.
            sprite_Compare.gameObject.SetActive(isActive);
            if (isActive)
            {
                sprite_Compare.spriteName = string.Empty;
            }
        }
        if (label_Stack != null)
        {
            // Same stack rule as the item path, without the Think-bag usage format.
            label_Stack.gameObject.SetActive(isActive && itemSaveData.stackCount > 1);
            if (isActive && itemSaveData.stackCount > 1)
            {
                label_Stack.text = itemSaveData.stackCount.ToString();
            }
        }
        if (label_Name != null)
        {
            label_Name.gameObject.SetActive(isActive);
            if (isActive)
            {
                label_Name.text = Singleton<Hint>.Inst.Get_ItemName(itemSaveData);
                label_Name.color = Function.GetItemColor(item.color);
            }
        }
        // The selection frame and every star are always hidden for skills.
        if (sprite_Selected != null) sprite_Selected.gameObject.SetActive(false);

        if (sprite_Star != null)
        {
            for (int i = 0; i < sprite_Star.Length; i++)
            {
                if (sprite_Star[i] != null) sprite_Star[i].gameObject.SetActive(false);
            }
        }
    }
}
