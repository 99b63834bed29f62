/// <summary>
/// Serializable DataBase record with name, description text, icon and integer nId.
/// </summary>
[System.Serializable]
public class Flag : DataBase
{
       public string name;
       public string namedesc;
       public string icon;
       public int nId;
}
