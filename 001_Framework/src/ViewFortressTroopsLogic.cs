/*
 * A dialog that hides the HUD and world-map UI while it is open and brings them back when it
 * closes. It also keeps a static reference to the live instance. StartBegin registers the
 * "fortresstroops" key in a scene-wide collection of open HUD-hiding dialogs. The close callbacks
 * remove that key and restore the HUD only when no other such dialog is still listed. Bind
 * attaches a troop adapter to the list view. The anchor methods turn screen positions into world
 * positions at the current camera distance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;


public class ViewFortressTroopsLogic : UIViewDataBind {

	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn, so it is null while the dialog sits
	/// despawned.
	/// </summary>
	static ViewFortressTroopsLogic instance;

	public ListView listviewInstance;
	private ViewFortressTroopsLogic() { }
	public static ViewFortressTroopsLogic Instance {
		get { return instance; }
	}

	public override void   Awake()
	{
		instance = this;
		base.Awake();
	}
	#region Event handling
	public override void StartBegin()
	{
		var HUDLogic = ViewHUDLogic.Instance;
		// The key check means the HUD moves out and the world-map UI hides only when this key is
		// not already registered.
		if (!ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("fortresstroops"))
		{
			ASceneManager.Instance.openedHideHUDDialogDic.Add("fortresstroops", 1);
			ViewHUDLogic.Instance.MoveOut();
			AWorldMapLogic.instance.SetAllUIVisible(false);
		}


		// The key is removed in both callbacks. The HUD moves back in as closing begins, but the
		// world-map UI and the distance label return only once the close has finished.
		GetComponent<Dialog>().AddBeginClose(delegate(Dialog d)
		{
			ASceneManager.Instance.openedHideHUDDialogDic.Remove("fortresstroops");
			if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
			{
				ViewHUDLogic.Instance.MoveIn();
			}
		});

		GetComponent<Dialog>().AddClosed(delegate(Dialog d)
		{
			ASceneManager.Instance.openedHideHUDDialogDic.Remove("fortresstroops");
			if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
			{
				// With a pending camera restore, the camera tweens back over 0.3 seconds and the
				// UI reappears only when the tween completes. needRestore is cleared at once, so a
				// second close does not start another tween.
				if (CameraGestureEvent.Instance.needRestore)
				{
					Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f).SetEase(Ease.InOutSine).OnComplete(() =>
					{
						AWorldMapLogic.instance.SetAllUIVisible(true);
						HUDLogic.SetDistanceLabelVisibility(true);
					});
					CameraGestureEvent.Instance.needRestore = false;
				}
				else
				{
					AWorldMapLogic.instance.SetAllUIVisible(true);
					HUDLogic.SetDistanceLabelVisibility(true);
				}
				ATiledMap.Instance.CancelHighlight();
			}
		});

		// HUDLogic was read at the start of StartBegin, and the close callbacks use that same
		// captured reference.
		HUDLogic.SetDistanceLabelVisibility(false);
		AUIManager.CloseDialog("modulesDialogWorld");
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "tech_list":
				{
					listviewInstance = dataBind.GetComponentInChildren<ListView>();
					listviewInstance.Adapter = listviewInstance.gameObject.AddComponent<ViewFortressTroopsAdapter>();
					break;
				}
		}
        yield break;
	}
	#endregion
	public override Vector3 GetBuildingAnchorWorldPos()
	{
		Vector3 anchorWorldPos = Vector3.zero;
		float cameraDistance = AWorldMapLogic.instance.GetCameraDistance();
		RectTransform rectTransform = (RectTransform)transform;
		// Despite its name, this is the dialog rect's height, used to scale UI units to screen
		// pixels. Example: rect height 1334, screen height 2668, back 100, anchor 400 gives (100 +
		// 200) * 2668 / 1334 = 600 pixels from the top. The next step turns that into 2068,
		// because screen y counts upward from the bottom.
		float widthRatio = rectTransform.sizeDelta.y;
		float y = Screen.height;
		float x = Screen.width;

		RectTransform rectBackTs = (RectTransform)transform.FindChild("Button_back");
		float backHeight = rectBackTs.sizeDelta.y;

		RectTransform rectBuildTs = (RectTransform)transform.FindChild("BuildingAnchor");
		float buildHeight = rectBuildTs.sizeDelta.y;



		anchorWorldPos.x = x / 2 ;
		anchorWorldPos.y = (backHeight + buildHeight / 2) * y / widthRatio;
		anchorWorldPos.y = y - anchorWorldPos.y;
		anchorWorldPos.z = cameraDistance;
		return ZaldeVexTools.UIToWorld2(anchorWorldPos);
	}

	public override Vector3 GetDialogCenterWorldPos()
	{
		Vector3 anchorWorldPos = Vector3.zero;
		float cameraDistance = AWorldMapLogic.instance.GetCameraDistance();
		float y = Screen.height;
		float x = Screen.width;


		anchorWorldPos.x = x / 2 ;
		anchorWorldPos.y = y / 2 ;
		anchorWorldPos.z = cameraDistance;
		return ZaldeVexTools.UIToWorld2(anchorWorldPos);
	}
	
	public override float GetBuildingAnchorDistance()
	{
		// The vertical world-space gap between the dialog's centre and the building anchor, always
		// non-negative.
		return Mathf.Abs(GetDialogCenterWorldPos().y - GetBuildingAnchorWorldPos().y);
	}



	public override void OnSpawn()
	{
		instance = this;

		base.OnSpawn();
	}
	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
