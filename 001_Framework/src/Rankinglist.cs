/// <summary>
/// Serializable DataBase record with rank names, title and type name plus default and maximum list
/// lengths.
/// </summary>
[System.Serializable]
public class Rankinglist : DataBase
{
       public int type;
       public string rankName;
       public string title;
       public int listLengthDefault;
       public int listLengthMax;
       public string typeName;
}
