using Framework;
using UnityEngine.UI;

/// <summary>
/// One property line (name and value) of the forge's intensify list (ViewForgingIntensifyAdapter).
/// </summary>
public class ViewForgingIntensifyCellMapper : ListViewCell
{
    [UIBind("txt_attributes")]
    public Text propertyName;
    [UIBind("attribute_info")]
    public Text propertyValue;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
