using System;

/// <summary>
/// Marks a serialized field with the type and the label under which the editor shows it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DisplayAttribute : Attribute
{
    public Type type;
    public string label;

    public DisplayAttribute(Type type, string label)
    {
        this.type = type;
        this.label = label;
    }
}
