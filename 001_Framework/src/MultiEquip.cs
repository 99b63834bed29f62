/// <summary>
/// Holds an equip, its game item and database ID together, set in one call.
/// </summary>
public class MultiEquip
{
    public Equip equip;
    public GameItem gameItem;
    public long databaseID;
    public void SetMultiEquip(Equip equip, GameItem gameItem, long databaseID)
    {
        this.equip = equip;
        this.gameItem = gameItem;
        this.databaseID = databaseID;
    }
}
