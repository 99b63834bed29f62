/// <summary>
/// Serializable DataBase record that adds no fields of its own.
/// </summary>
[System.Serializable]
public class Blackshopcost : DataBase
{
}
