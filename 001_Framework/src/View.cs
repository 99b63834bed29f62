/// <summary>
/// Serializable DataBase record with view name, uID, integer initScriptID and path.
/// </summary>
[System.Serializable]
public class View : DataBase 
{
       public string viewName;
       public string uID;
       public int initScriptID;
       public string path;
}
