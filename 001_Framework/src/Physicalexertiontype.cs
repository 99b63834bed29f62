/// <summary>
/// Serializable DataBase record pairing an integer number with a typename string.
/// </summary>
[System.Serializable]
public class Physicalexertiontype : DataBase
{
       public int number;
       public string typename;
}
