using System.Collections.Generic;

/// <summary>
/// The city's resource production (ANetModulesDataAtlas.cityResourceInfo): the production of each resource
/// ("food", "metal", "oil", "alloy") and the food that the troops eat per hour.
/// </summary>
public class CityResourceInfo
{
    public Dictionary<string, InnerResouceInfo> cityResourceInfoMapper = new Dictionary<string, InnerResouceInfo>();
    public long foodConsuming;
}
