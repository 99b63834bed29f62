/// <summary>
/// Serializable DataBase record holding two strings, heroIcon and heroPic.
/// </summary>
[System.Serializable]
public class Heroicon : DataBase
{
       public string heroIcon;
       public string heroPic;
}
