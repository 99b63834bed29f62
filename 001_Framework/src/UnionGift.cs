/*
 * Reads one union gift in fixed stream order: ID, state byte, the timer's own fields through
 * BuildingTimer.ReadFromNet, then the item ID; the same timer instance is reused on every read.
 */
using Framework;

public class UnionGift
{
    #region instance property

    public string id;     //礼物ID

    public byte state;    //礼物状态

    public BuildingTimer timer = new BuildingTimer();

    public string itemId; //可被开启的特权礼包ID

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        this.id = reader.ReadString16();
        this.state = reader.ReadByte();
        this.timer.ReadFromNet(reader);
        this.itemId = reader.ReadString16();
    }

    #endregion
}
