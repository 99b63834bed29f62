/// <summary>
/// Serializable DataBase record holding a random type and a float discount.
/// </summary>
[System.Serializable]
public class Blackshop : DataBase
{
       public int randomtype;
       public float discount;
}
