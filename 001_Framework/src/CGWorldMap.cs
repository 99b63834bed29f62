/// <summary>
/// Serializable DataBase record; its position is kept as one unparsed string.
/// </summary>
[System.Serializable]
public class CGWorldMap : DataBase
{
       public int type;
       public string cityname;
       public int level;
       public string pos;
       public string prefabName;
}
