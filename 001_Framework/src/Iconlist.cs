/// <summary>
/// Serializable DataBase record with uID, description and folder name strings.
/// </summary>
[System.Serializable]
public class Iconlist : DataBase
{
       public string uID;
       public string description;
       public string foldername;
}
