/// <summary>
/// Serializable DataBase record: name and type as strings, vlType and symbol as integers.
/// </summary>
[System.Serializable]
public class Heroinfostatistic : DataBase
{
       public string statisticName;
       public string type;
       public int vlType;
       public int symbol;
}
