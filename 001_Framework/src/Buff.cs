/// <summary>
/// Serializable DataBase record holding a buff name and a buff data type.
/// </summary>
[System.Serializable]
public class Buff : DataBase
{
       public string buffName;
       public int buffdatatype;
}
