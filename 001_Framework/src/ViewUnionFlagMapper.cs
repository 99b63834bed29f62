/*
 * Represents one flag cell with a toggle. Checking it records the flag as the shared selected
 * name, unchecks the previously selected cell, and updates the preview. It also greys the edit
 * button when the flag matches the union's current one.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using LitJson;

public class ViewUnionFlagMapper : ListViewCell
{
	public Toggle toggle;
	public MyImage flagImage;
	public GameObject selected;
	public string flagName;

	protected override bool IsBindOnAwake { get { return true; } }

	protected override bool IsBindOverrited { get { return false; } }

	public override void BindOnAwake (DataBind dataBind)
	{
		// This local holds the bind key and hides the flagName field inside this method.
		string flagName = dataBind.key;
		switch (flagName) {
		case "flag_icon":
			toggle = dataBind.GetComponent<Toggle> ();
			flagImage = dataBind.GetComponent<MyImage> ();
			selected = dataBind.transform.FindChild ("selected").gameObject;
			toggle.onValueChanged.AddListener (OnValueChanged);
			break;
		default:
			break;
		}
	}

	private void OnValueChanged (bool isOn)
	{
		ViewUnionFlagLogic viewLogic = ViewUnionFlagLogic.Instance;
		if (isOn) {
			ANetModulesDataAtlas.selectedFlagName = flagName;
			if (viewLogic.selectedFlag != null && viewLogic.selectedFlag != gameObject) {
				viewLogic.selectedFlag.GetComponent<ViewUnionFlagMapper> ().toggle.isOn = false;
				viewLogic.selectedFlag = gameObject;
			}

			ViewUnionFlagLogic.Instance.RefreshFlag (flagName);

			if (flagName == UnionInfo.UserUnion.flagIcon) {
				ZaldeVexTools.MakeButtonGrey (viewLogic.editButton);
			} else {
				ZaldeVexTools.MakeButtonNormal (viewLogic.editButton);
			}
		}
		else
        {
			// Unchecking the cell that is still the selected flag re-checks it, so clicking the
			// chosen flag again does not deselect it.
			if (ANetModulesDataAtlas.selectedFlagName == flagName)
            {
				toggle.isOn = true;
			}
		}
	}
}
