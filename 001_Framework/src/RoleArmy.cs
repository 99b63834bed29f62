using Framework;

/// <summary>
/// The player's troops of one kind in one state (defending, marching, injured ...) in a city.
/// </summary>
public class RoleArmy
{
    public string ID;
    public int count;
    public ZaldeVexConst.ArmyState state;
    public BuildingTimer timer = new BuildingTimer();
    public int preferredRow;

    public RoleArmy()
    {
    }

    public RoleArmy(RoleArmy other)
    {
        ID = other.ID;
        count = other.count;
        state = other.state;
        timer = other.timer;
        preferredRow = other.preferredRow;
    }

    public void ReadFromNet(NetStream reader)
    {
        ID = reader.ReadString16();
        count = reader.ReadInt32();
        state = (ZaldeVexConst.ArmyState)reader.ReadByte();
        timer.ReadFromNet(reader);
    }
}
