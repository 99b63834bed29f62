/// <summary>
/// Serializable DataBase record with branchID, typeName and Icon, all stored as strings.
/// </summary>
[System.Serializable]
public class Task1 : DataBase
{
       public string branchID;
       public string typeName;
       public string Icon;
}
