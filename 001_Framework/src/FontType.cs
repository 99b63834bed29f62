/// <summary>
/// Serializable DataBase record of three strings: title, text and button.
/// </summary>
[System.Serializable]
public class FontType : DataBase
{
       public string title;
       public string text;
       public string button;
}
