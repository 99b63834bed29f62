/*
 * Marks a field with a binding name and an optional description, which UIBindAttributeHelper
 * matches against DataBind keys.
 */
using UnityEngine;


public class UIBindAttribute : PropertyAttribute
{
    public string name;
    public string desc = null;
    public UIBindAttribute(string name)
    {
        this.name = name;
    }
    public UIBindAttribute(string name, string desc)
    {
        this.name = name;
        this.desc = desc;
    }
}
