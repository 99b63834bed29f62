/// <summary>
/// Serializable DataBase record with two strings, banner and name.
/// </summary>
[System.Serializable]
public class Languagelist : DataBase
{
       public string banner;
       public string name;
}
