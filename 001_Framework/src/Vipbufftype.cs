/// <summary>
/// Serializable DataBase record of five strings; buffID is a string here, unlike the integer buffID
/// in Skill.
/// </summary>
[System.Serializable]
public class Vipbufftype : DataBase  
{
       public string vipBufftype;
       public string buffTarget;
       public string buffID;
       public string icon;
       public string vipBuffname;
}
