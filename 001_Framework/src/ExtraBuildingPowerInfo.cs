/// <summary>
/// A row of the power console list: a building's power info, and whether the row shows its detail (slider) or the resource summary.
/// </summary>
public class ExtraBuildingPowerInfo
{
    public bool isShowDetail;
    public BuildingPowerInfo buildingPowerInfo;

    public ExtraBuildingPowerInfo(bool isShowDetail, BuildingPowerInfo buildingPowerInfo)
    {
        this.isShowDetail = isShowDetail;
        this.buildingPowerInfo = buildingPowerInfo;
    }
}
