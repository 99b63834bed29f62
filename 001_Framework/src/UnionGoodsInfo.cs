/*
 * Decodes one union shop entry, then fills its display text and prices from the shop and item
 * tables, both looked up by the entry id.
 */
using Framework;

public class UnionGoodsInfo
{
    public string id;
    public byte type;
    public string name;
    public string icon;
    public string des;
    public int personPrice;
    public int alliancePrice;
    public int levelLimit;
    public int count;


    public void ReadFromNet(NetStream reader)
    {
        id = reader.ReadString16();
        type = reader.ReadByte();
        count = reader.ReadInt32();
        Allianceshop allianceshop = ADataAtlasManager.GetDataWithTypeById<Allianceshop>(id);
        Item item = ADataAtlasManager.GetDataWithTypeById<Item>(id);

        // When the item row is missing, the entry is logged and left with only id, type and count
        // set.
        if (item == null)
        {
            ADebug.LogError("Item 表里  {0}  不存在",new object[] {id });
            return;
        }

        levelLimit = allianceshop.allianceLv;

        icon = item.iconId;
        des = item.itemDescription;
        // Type 1 takes both prices from the shop row. Other types reset only the union price to
        // zero and leave the personal price unchanged.
        if (type == 1)
        {
            Item it = ADataAtlasManager.GetDataWithTypeById<Item>(allianceshop.id);
            name = ZaldeVexTools.GetStringContentFormat(it.itemName);
            personPrice = allianceshop.persContr;
            alliancePrice = allianceshop.allianceContr;
        }
        else
        {
            name = ZaldeVexTools.GetStringContentFormat(item.itemName);
            alliancePrice = 0;
        }
    }
}
