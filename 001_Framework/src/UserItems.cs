using System.Collections.Generic;
using Framework;

/// <summary>
/// The player's items (ANetModulesDataAtlas.userInfo.itemDic, by databaseId): the server pushes the stacks that
/// changed (all of them after the login; an equipment with its buffs and upgrade materials); a stack of count 0 is gone. Then the backpack and storage box show them again.
/// </summary>
public static class UserItems
{
    public const int SC_ITEMS = 10010;

    [Net(1, 0, SC_ITEMS)]
    public static void ReadItems(NetStream reader)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            GameItem item = new GameItem();
            item.ReadFromNet(reader);
            item.equipState = (ZaldeVexConst.EquipState)reader.ReadByte();
            if (item.itemType == ZaldeVexConst.ItemType.equipment)
            {
                ReadEquipment(reader, item);
            }
            if (item.count <= 0)
            {
                ANetModulesDataAtlas.userInfo.itemDic.Remove(item.databaseId);
            }
            else
            {
                GameItem held;
                if (ANetModulesDataAtlas.userInfo.itemDic.TryGetValue(item.databaseId, out held))
                {
                    held.count = item.count;
                    held.equipState = item.equipState;
                    held.currentBuffList = item.currentBuffList;
                    held.nextBuffList = item.nextBuffList;
                    held.upgradeMaterialList = item.upgradeMaterialList;
                }
                else
                {
                    ANetModulesDataAtlas.userInfo.itemDic[item.databaseId] = item;
                }
            }
        }
        ANetModulesDataAtlas.userInfo.itemSize = ANetModulesDataAtlas.userInfo.itemDic.Count;
    }

    /// <summary>
    /// An equipment's buffs at its level and at the next one, then the materials its upgrade takes.
    /// </summary>
    static void ReadEquipment(NetStream reader, GameItem item)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            EquipmentBuff buff = new EquipmentBuff();
            buff.ReadFromNet(reader);
            item.currentBuffList.Add(buff);
        }
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            EquipmentBuff buff = new EquipmentBuff();
            buff.ReadFromNet(reader);
            item.nextBuffList.Add(buff);
        }
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            item.upgradeMaterialList.Add(reader.ReadString16());
        }
    }

    [Net(1, 1, SC_ITEMS)]
    public static void OnItems()
    {
        ANotifications.OnItemChange();
        if (ViewStorageBoxLogic.instance != null)
        {
            ViewStorageBoxLogic.instance.StorageRefresh();
        }
    }
}
