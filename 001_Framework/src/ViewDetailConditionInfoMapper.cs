/*
 * Holds inspector-assigned icon, name, value and help-button references for one condition row.
 */
using UnityEngine.UI;
using Framework;
using XLua;
using UnityEngine;

[Hotfix]
public class ViewDetailConditionInfoMapper : MonoBehaviour
{
    public Image icon;
    public Text name;
    public Text value;
    public Button help;

}
