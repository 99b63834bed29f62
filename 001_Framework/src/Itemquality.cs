/// <summary>
/// Serializable DataBase record with a quality name plus bottom and corner strings.
/// </summary>
[System.Serializable]
public class Itemquality : DataBase
{
       public string qualityName;
       public string bottom;
       public string corner;
}
