/// <summary>
/// Serializable DataBase record with a tech id, level, stage, experience, star number and restime.
/// </summary>
[System.Serializable]
public class Alliancetechlevel : DataBase
{
       public string techid;
       public int techLevel;
       public int stage;
       public int techExp;
       public int starnumber;
       public int restime;
}
