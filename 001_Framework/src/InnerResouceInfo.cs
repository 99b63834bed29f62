using Framework;

/// <summary>
/// The production of one resource in the city (ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper[resource]):
/// the base output, the extra output of each kind of buff, their sum (buffProduction) and what is received per hour.
/// </summary>
public class InnerResouceInfo
{
    public long baseProduction;
    public long skillProduction;
    public long itemProduction;
    public long techProduction;
    public long vipProduction;
    public long unionProduction;
    public long buffProduction;
    public long receiptProduction;

    public void ReadFromNet(NetStream reader)
    {
        baseProduction = reader.ReadInt64();
        skillProduction = reader.ReadInt64();
        itemProduction = reader.ReadInt64();
        techProduction = reader.ReadInt64();
        vipProduction = reader.ReadInt64();
        unionProduction = reader.ReadInt64();
        buffProduction = skillProduction + itemProduction + techProduction + vipProduction + unionProduction;
        receiptProduction = baseProduction + buffProduction;
    }
}
