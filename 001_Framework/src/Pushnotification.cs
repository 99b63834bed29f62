/// <summary>
/// Serializable DataBase record of three strings: name, info and type.
/// </summary>
[System.Serializable]
public class Pushnotification : DataBase
{
       public string name;
       public string info;
       public string type;
}
