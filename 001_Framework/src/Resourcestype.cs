/// <summary>
/// Serializable DataBase record with resource type, name, description, icon id and integer weight.
/// </summary>
[System.Serializable]
public class Resourcestype : DataBase
{
       public int resourceType;
       public string name;
       public string description;
       public string iconId;
       public int weight;
}
