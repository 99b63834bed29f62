/// <summary>
/// Serializable DataBase record for a skill; buffvalue and triggerProb are doubles, the only
/// non-integer numbers here, and it keeps both name and skillname, and both skilldesc and skilldes,
/// as separate fields.
/// </summary>
[System.Serializable]
public class Skill : DataBase
{
       public string name;
       public int buffID;
       public double buffvalue;
       public int skilltype;
       public double triggerProb;
       public int target;
       public int lastround;
       public int buffcover;
       public string skilldesc;
       public string skillicon;
       public int number;
       public string battleReports;
       public string skilldes;
       public string skillname;
}
