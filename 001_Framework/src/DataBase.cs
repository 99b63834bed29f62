/// <summary>
/// Base of every config row: a row is found by its id (DataAtlas.Initialize keys each table by data.id.ToString()).
/// </summary>
[System.Serializable]
public class DataBase
{
       public string id;
}
