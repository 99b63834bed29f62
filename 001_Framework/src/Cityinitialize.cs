/// <summary>
/// Config row that carries only the id inherited from DataBase.
/// </summary>
[System.Serializable]
public class Cityinitialize : DataBase
{
}
