/*
 * Wires the join button to open the alliance list view with its default setting.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using Framework;

public class ViewAllianceJoinLogic : UIViewDataBind {
	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "btn_join":
			dataBind.GetComponent<Button> ().onClick.AddListener (delegate {
				// Opening is skipped while that dialog is already open, so repeated taps do not
				// open it twice.
				if (!AUIManager.openedDialogs.ContainsKey ("allianceListView")) {
					ACustomExpression.ShowView ("allianceListView", "default");
				}
			});
			break;
		}
		yield break;
	}

}
