/// <summary>
/// Serializable DataBase record holding a stage, a building level and an icon.
/// </summary>
[System.Serializable]
public class Activeextrainfo : DataBase
{
       public int stage;
       public int buildinglevel;
       public string icon;
}
