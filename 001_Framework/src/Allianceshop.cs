/// <summary>
/// Serializable DataBase record with an alliance level and two contribution values.
/// </summary>
[System.Serializable]
public class Allianceshop : DataBase
{
       public int allianceLv;
       public int persContr;
       public int allianceContr;
}
