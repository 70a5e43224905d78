/*
 * Maps an item's static data to the three-level key used by Market's listing cache: main category,
 * sub category within it, and level band. MainNo groups weapons as 1, armor as 2, accessories as 3
 * and everything else as 4, and SubNo numbers kinds within their group.
 */
using System.Collections.Generic;
using UnityEngine;
//市場道具分類
public static class MarketUtil
{
    public static byte MainNo(this ItemData data)
    {
        switch (data.kind)
        {
            case EItem.Knife:
            case EItem.Sword:
            case EItem.Fist:
            case EItem.Stick:
                return 1;
            case EItem.Helm:
            case EItem.Clothes:
            case EItem.Pants:
            case EItem.Belt:
            case EItem.Wrist:
            case EItem.Boots:
                return 2;
            case EItem.Ring:
            case EItem.Necklace:
            case EItem.Amulet:
                return 3;
            case EItem.Gem:
                return 4;
            default:
                return 4;
        }
    }

    /// <summary>
    /// Kinds not listed give 2, so together with MainNo they land in main 4, sub 2, the category
    /// that Market filters further by current_Other.
    /// </summary>
    public static byte SubNo(this ItemData data)
    {
        switch (data.kind)
        {
            case EItem.Knife://刀
                return 1;
            case EItem.Sword://劍
                return 2;
            case EItem.Fist://拳
                return 3;
            case EItem.Stick://杖
                return 4;
            case EItem.Helm://盔
                return 1;
            case EItem.Clothes://衣
                return 2;
            case EItem.Pants://甲
                return 3;
            case EItem.Belt://帶
                return 4;
            case EItem.Wrist://佩
                return 5;
            case EItem.Boots://靴
                return 6;
            case EItem.Ring://戒
                return 1;
            case EItem.Necklace://鍊
                return 2;
            case EItem.Amulet://符
                return 3;
            case EItem.Gem://寶
                return 1;
            case EItem.Gem2://石
                return 1;
            case EItem.SoulTonic://藥
                return 1;
            default:
                return 2;
        }
    }

    /// <summary>
    /// Gems take their band from their gem data's lvPicture: five listed values map to 1-5 and
    /// anything else to 1. Other items use Market.Distribution on the required level, which gives
    /// bands 1-4.
    /// </summary>
    public static byte Distribution(this ItemData data)
    {
        if (data.kind == EItem.Gem || data.kind == EItem.Gem2)
        {
            switch (Data.Inst.gemData[data.Id].lvPicture)
            {
                case 3006:
                    return 1;
                case 3007:
                    return 2;
                case 3008:
                    return 3;
                case 3009:
                    return 4;
                case 3010:
                    return 5;
                default:
                    return 1;
            }
        }
        else
        {
            return Market.Inst.Distribution(data.requireLv);
        }
    }
}
//自己再架設道具價格列表
public class MyGoods
{

    public byte index;//市場第幾頁序號
    public uint serialNo;//序號,出售背包序號,漲價降價用
    public uint price;//價格，降走補差價
    public byte hour;//可漲，一天只能漲一次
    public ItemSaveData item = new ItemSaveData();//架設道具
}
//市場道具價格列表
public class MarketGoods
{
    public ushort index;//市場第幾頁
    public uint serialNo;//序號
    public string salename;//出售者
    public uint price;//價格
    public ItemSaveData item = new ItemSaveData();//架設道具
}

public class MarketItemData
{
    bool _flag;//Row開關 以show:true;hide:false

    /// <summary>
    /// Sets flag through the property; items is already an empty list at that point, so nothing
    /// cascades.
    /// </summary>
    public MarketItemData(string _name, byte _itemkind = 0)
    {
        flag = false;
        name = _name;
        itemkind = _itemkind;
    }

    /// <summary>
    /// Setting false also sets false on every child, which in turn clears their children, so hiding
    /// cascades down the tree. Setting true touches only this row.
    /// </summary>
    public bool flag
    {
        set
        {
            _flag = value;
            if (!_flag)//false時
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].flag = false;
                }
            }
        }
        get
        {
            return _flag;
        }
    }

    public string name;//顯示種類名字
    public byte itemkind;//商品種類(Gem,Item)
    public List<MarketItemData> items = new List<MarketItemData>();//種類名子下的所有道具
}
