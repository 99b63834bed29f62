/// <summary>
/// One line of a soldier's property list: its name (string id) and its value.
/// propertyType 1: the value as it is, 2: a string id. extraPropertyType 1: extraProperty is a gain (green), 2: a loss (red), 3: none.
/// </summary>
public class ArmyProperty
{
    public string propertyName = "";
    public string property = "";
    public int propertyType;
    public string extraProperty = "";
    public int extraPropertyType;
}
