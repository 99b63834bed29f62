/// <summary>
/// Serializable DataBase record holding a single content string.
/// </summary>
[System.Serializable]
public class Stringcontent : DataBase
{
       public string content;
}
