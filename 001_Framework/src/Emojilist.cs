/// <summary>
/// Config row of an emoji: uID, folder name and type.
/// </summary>
[System.Serializable]
public class Emojilist : DataBase
{
       public string uID;
       public string foldername;
       public int type;
}
