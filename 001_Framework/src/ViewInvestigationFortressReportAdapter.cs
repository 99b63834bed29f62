/// <summary>
/// The spy report of a fortress or camp (ViewInvestigationReportLogic, spyType 1 and 10):
/// the city report's cells without resources, which a fortress does not hold.
/// </summary>
public class ViewInvestigationFortressReportAdapter : ViewInvestigationCityReportAdapter
{
    protected override bool IsShown(string key)
    {
        return !key.StartsWith("SPY_CITY_RESOURCE");
    }
}
