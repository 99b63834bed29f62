/// <summary>
/// The power use of one building in the city's electric system: which building, its level and its power load (25..100 %).
/// </summary>
public class BuildingPowerInfo
{
    public string fixedId;
    public long dataBaseId;
    public string componentId;
    public int level;
    public int powerLoad = 100;

    public BuildingPowerInfo()
    {
    }

    public BuildingPowerInfo(string fixedId)
    {
        this.fixedId = fixedId;
    }
}
