/*
 * Holds the shop layout read from the network, as an ordered list of row blocks plus a lookup by
 * block id.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 商店数据
/// </summary>
public class ChargesShopData
{
    /// <summary>
    /// True when the first int read is exactly 1; any other value gives false.
    /// </summary>
    public bool isHeadFreeze = true;
    public List<RowBlock> rowBlockList = new List<RowBlock>();
    public Dictionary<string, RowBlock> rowBlockDic = new Dictionary<string, RowBlock>();

    /// <summary>
    /// 网内prefab，构造样式
    /// </summary>
    public const string prefabFat = "ChargesShopsBanner1";

    /// <summary>
    /// Prefab names for the banner styles, used as layout keys.
    /// </summary>
    public const string prefabTwin = "ChargesShopsBanner2";

    public const string prefabThin = "ChargesShopsBanner3";

    public const string prefabActivity = "ChargesShopsBanner4";

    public const string prefabTwin2 = "ChargesShopsBanner5";


    /// <summary>
    /// Banner prefab names that ChargesShopComplexAdapter switches on.
    /// </summary>
    public const string TreasureBanner = "TreasureBanner";

    public const string MCBanner = "MCBanner";

    //热卖特效标签
    public const string hot = "hot";

    //推荐特效标签
    public const string recommend = "recommend";

    //金币特效
    public const string gold = "gold";

    /// <summary>
    /// Wire order is a freeze flag int, a block count, then each block. Both collections are
    /// cleared first. With a duplicate blockId, the list keeps every block and the dictionary keeps
    /// the last one read.
    /// </summary>
    public virtual void ReadFromNet(Framework.NetStream reader)
    {
        rowBlockList.Clear();
        rowBlockDic.Clear();
        this.isHeadFreeze = reader.ReadInt32() == 1;
        int blockLength = reader.ReadInt32();
        for (int i = 0; i < blockLength; i++)
        {
            RowBlock rowBlock = new RowBlock();
            rowBlock.ReadFromNet(reader);
            rowBlockList.Add(rowBlock);
            rowBlockDic[rowBlock.blockId] = rowBlock;
        }
    }
}
