/// <summary>
/// Serializable DataBase record with two title and text pairs and one image string.
/// </summary>
[System.Serializable]
public class Worldexplain : DataBase
{
       public string title1;
       public string text1;
       public string title2;
       public string text2;
       public string image;
}
