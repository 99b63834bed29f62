using UnityEngine;

/// <summary>
/// The logic on a world map object's piece (its prefab): shows the linked object's name and level
/// on the piece's TextMesh binds (keys holding "name" / "level").
/// </summary>
public class WorldObjectCommonEventLogic : WorldObjectDataBind
{
    public WorldBaseObject linkBaseObj;

    public override void Bind(DataBind dataBind)
    {
        if (linkBaseObj == null)
        {
            return;
        }
        TextMesh textMesh = dataBind.GetComponent<TextMesh>();
        if (textMesh == null)
        {
            return;
        }
        string key = dataBind.key.ToLower();
        if (key.Contains("level"))
        {
            textMesh.text = linkBaseObj.GetLevel().ToString();
        }
        else if (key.Contains("name"))
        {
            textMesh.text = linkBaseObj.GetName();
        }
    }
}
