using System.Collections.Generic;

/// <summary>
/// The city's electric system (ANetModulesDataAtlas.electricSysInfo): the power use of each building, by the building's database id.
/// </summary>
public class ElectricSysInfo
{
    public Dictionary<long, BuildingPowerInfo> buildingPowerMapper = new Dictionary<long, BuildingPowerInfo>();
}
