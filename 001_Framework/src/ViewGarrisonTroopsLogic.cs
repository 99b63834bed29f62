/*
 * Runs the garrison troops dialog on the world map. While it is open it hides the HUD and world
 * UI; it fills its list through ViewGarrisonTroopsAdapter and titles itself by expedition type. On
 * close it restores the HUD, UI and camera. HUD visibility is shared with other dialogs through
 * ASceneManager.Instance.openedHideHUDDialogDic, where each open HUD-hiding dialog holds one key
 * and the HUD returns only when the dictionary is empty.
 */
using DG.Tweening;
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewGarrisonTroopsLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while no dialog is
    /// spawned.
    /// </summary>
    private static ViewGarrisonTroopsLogic instance;

    public static ViewGarrisonTroopsLogic Instance
    {
        get
        {
            return ViewGarrisonTroopsLogic.instance;
        }
    }

    private ViewGarrisonTroopsLogic()
    {
    }

    public override void Awake()
    {
        ViewGarrisonTroopsLogic.instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        ViewHUDLogic HUDLogic = ViewHUDLogic.Instance;
        // Checking first avoids Dictionary.Add throwing on a duplicate key, and only the first
        // registration hides the HUD.
        if (!ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("garrisonView"))
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Add("garrisonView", 1);
            HUDLogic.MoveOut();
            AWorldMapLogic.instance.SetAllUIVisible(false);
        }
        // Both close stages remove the key, and Remove on a missing key returns false rather than
        // throwing. The HUD moves in at the start of closing, while the world UI and camera
        // restore wait for the closed stage.
        base.GetComponent<Dialog>().AddBeginClose(delegate (Dialog d)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("garrisonView");
            if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                HUDLogic.MoveIn();
            }
        });
        base.GetComponent<Dialog>().AddClosed(delegate(Dialog d)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("garrisonView");
            if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                // When a gesture left the camera displaced, it glides back to restorePoint over
                // 0.3 s and the world UI appears only when the tween completes. The flag clears at
                // once, so a later close does not tween again.
                if (CameraGestureEvent.Instance.needRestore)
                {
                    UnityEngine.Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f, false).SetEase(Ease.InOutSine).OnComplete(delegate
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
        HUDLogic.SetDistanceLabelVisibility(false);
        AUIManager.CloseDialog("modulesDialogWorld");
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        string key = dataBind.key;
        if (key != null && key == "tech_list")
        {
            ListView componentInChildren = dataBind.GetComponentInChildren<ListView>();
            componentInChildren.Adapter = componentInChildren.gameObject.AddComponent<ViewGarrisonTroopsAdapter>();
        }
        yield break;
    }

    public override void StartEnd()
    {
        Text component = base.GetDataBind("title").GetComponent<Text>();
        // Expedition types other than these three leave the title text unchanged.
        if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect)
        {
            component.text = ZaldeVexTools.GetStringContentFormat("Mita_troops");
            return;
        }
        if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train)
        {
            component.text = ZaldeVexTools.GetStringContentFormat("training_troops");
            return;
        }
        if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison)
        {
            component.text = ZaldeVexTools.GetStringContentFormat("garrison");
        }
    }

    public override Vector3 GetBuildingAnchorWorldPos()
    {
        Vector3 result = Vector3.zero;
        float cameraDistance = AWorldMapLogic.instance.GetCameraDistance();
        RectTransform rectTransform = (RectTransform) base.transform;
        float viewHeight = rectTransform.sizeDelta.y;
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;
        // Both children must exist under these names, or the cast yields null and reading
        // sizeDelta throws.
        RectTransform backButton = (RectTransform) base.transform.FindChild("Button_back");
        float backButtonHeight = backButton.sizeDelta.y;
        RectTransform buildingAnchor = (RectTransform) base.transform.FindChild("BuildingAnchor");
        float anchorHeight = buildingAnchor.sizeDelta.y;
        // Builds a screen point that is centred horizontally and sits half the anchor's height
        // below the back button. The height is converted from view units to pixels by screenHeight
        // / viewHeight and flipped because screen y grows upward. With a view of 1334, a screen of
        // 2668, a back button of 100 and an anchor of 400: (100 + 200) × 2 = 600, so y = 2668 −
        // 600 = 2068.
        result.x = screenWidth / 2f;
        result.y = (backButtonHeight + anchorHeight / 2f) * screenHeight / viewHeight;
        result.y = screenHeight - result.y;
        result.z = cameraDistance;
        return ZaldeVexTools.UIToWorld2(result);
    }

    public override Vector3 GetDialogCenterWorldPos()
    {
        Vector3 result = Vector3.zero;
        float cameraDistance = AWorldMapLogic.instance.GetCameraDistance();
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;
        result.x = screenWidth / 2f;
        result.y = screenHeight / 2f;
        result.z = cameraDistance;
        return ZaldeVexTools.UIToWorld2(result);
    }

    public override float GetBuildingAnchorDistance()
    {
        // Both points use the same camera distance as z, so the gap reflects only their screen
        // heights.
        return Mathf.Abs(this.GetDialogCenterWorldPos().y - this.GetBuildingAnchorWorldPos().y);
    }

    public override void OnSpawn()
    {
        ViewGarrisonTroopsLogic.instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        ViewGarrisonTroopsLogic.instance = null;
    }
}
