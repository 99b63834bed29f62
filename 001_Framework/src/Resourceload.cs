/// <summary>
/// Serializable DataBase record with loadTime and resDir; loadTime is a string, not a number.
/// </summary>
[System.Serializable]
public class Resourceload : DataBase
{
       public string loadTime;
       public string resDir;
}
