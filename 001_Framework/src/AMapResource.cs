/// <summary>
/// Loads the data files the world map needs besides WorldMap.json (now the tiles' physic data) when the map starts.
/// </summary>
public class AMapResource
{
    private static AMapResource instance;

    public static AMapResource Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AMapResource();
            }
            return instance;
        }
    }

    public void InitMapResourceData()
    {
        AMapPhysic.Instance.LoadPhysicData();
    }
}
