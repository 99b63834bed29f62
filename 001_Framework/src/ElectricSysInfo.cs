using System.Collections.Generic;
using Framework;

/// <summary>
/// The city's electric system (ANetModulesDataAtlas.electricSysInfo): the power use of each building, by the building's database id.
/// </summary>
public class ElectricSysInfo
{
    public Dictionary<long, BuildingPowerInfo> buildingPowerMapper = new Dictionary<long, BuildingPowerInfo>();

    /// <summary>
    /// Read with the city's power (CityInfo.ReadFromNet): Int32 count, then each building that draws power
    /// (String16 fixedId, Int64 dataBaseId, String16 componentId, Int32 level, Int32 powerLoad).
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        buildingPowerMapper.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            BuildingPowerInfo info = new BuildingPowerInfo(reader.ReadString16());
            info.dataBaseId = reader.ReadInt64();
            info.componentId = reader.ReadString16();
            info.level = reader.ReadInt32();
            info.powerLoad = reader.ReadInt32();
            buildingPowerMapper[info.dataBaseId] = info;
        }
    }
}
