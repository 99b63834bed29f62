/// <summary>
/// Serializable DataBase record with uID, description text and integer rank.
/// </summary>
[System.Serializable]
public class Flageffects : DataBase
{
       public string uID;
       public string description;
       public int rank;
}
