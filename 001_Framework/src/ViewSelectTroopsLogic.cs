/*
 * Runs the dialog for choosing a troop to station on the world map; it hides the HUD and map UI
 * while open and restores them on close. StartBegin registers the dialog under
 * "getWarSelectTroopsView" in a shared dictionary of HUD-hiding dialogs, so the HUD comes back
 * only after every such dialog is gone. It also closes several other world dialogs. Bind attaches
 * a ViewSelectTroopsAdapter to the troop list. The position methods turn a screen point below the
 * top bar, and the screen centre, into world positions at the current camera distance; their
 * vertical gap is the building anchor distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;

/// <summary>
/// X 选择驻扎军队
/// </summary>
public class ViewSelectTroopsLogic : UIViewDataBind
{
    static ViewSelectTroopsLogic instance;
    ViewSelectTroopsLogic()
    {

    }

    public static ViewSelectTroopsLogic Instance
    {
        get
        {
            return instance;
        }
    }

    public ListView listViewInstance;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        ViewHUDLogic HUDLogic = ViewHUDLogic.Instance;

        //处理HUD
        if (ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("getWarSelectTroopsView") == false)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Add("getWarSelectTroopsView", 1);

            ViewHUDLogic.Instance.MoveOut();
            AWorldMapLogic.instance.SetAllUIVisible(false);            
        }

        // Both close handlers remove the key. Dictionary.Remove returns false on a missing key
        // instead of throwing, so the second removal does no harm. The HUD slides back as closing
        // begins; the map UI, the distance label and the highlight are restored only once the
        // dialog has closed.
        GetComponent<Framework.Dialog>().AddBeginClose(delegate (Dialog d) {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("getWarSelectTroopsView");

            if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                ViewHUDLogic.Instance.MoveIn();
            }
        });

        GetComponent<Framework.Dialog>().AddClosed(delegate (Dialog d)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("getWarSelectTroopsView");

            if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                // If the camera was flagged for restoring, it tweens back to restorePoint over 0.3
                // seconds and the UI reappears when the tween ends; the flag is cleared at once so
                // the move runs only once.
                if (CameraGestureEvent.Instance.needRestore == true)
                {
                    TweenCallback endCallback = delegate ()
                    {
                        AWorldMapLogic.instance.SetAllUIVisible(true);
                        HUDLogic.SetDistanceLabelVisibility(true);
                    };

                    Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f).SetEase(Ease.InOutSine).OnComplete(endCallback);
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

        // Hidden for as long as the dialog is open; the closed handler shows it again.
        HUDLogic.SetDistanceLabelVisibility(false);

        AUIManager.CloseDialog("modulesDialogWorld");
        AUIManager.CloseDialog("fortification_require");
        AUIManager.CloseDialog("fortresstroops");
        AUIManager.CloseDialog("garrisonView");
        AUIManager.CloseDialog("enemyInfo");
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "troops_list":
                listViewInstance = dataBind.GetComponentInChildren<ListView>();
                listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewSelectTroopsAdapter>();
                break;
        }
        yield break;
    }

    public override Vector3 GetBuildingAnchorWorldPos()
    {
        Vector3 anchorUIPos = Vector3.zero;

        float distance = AWorldMapLogic.instance.GetCameraDistance();

        RectTransform mainRect = (RectTransform)transform;
        float configHeight = mainRect.sizeDelta.y;

        float screenHeight = Screen.height;
        float screenWidth = Screen.width;

        RectTransform topRect = (RectTransform)transform.FindChild("Button_back");
        float topHeight = topRect.sizeDelta.y;

        RectTransform anchorRect = (RectTransform)transform.FindChild("BuildingAnchor");
        float anchor = anchorRect.sizeDelta.y;

        anchorUIPos.x = screenWidth / 2;

        // Measured from the top: the top bar height plus half the anchor height, scaled from the
        // layout height to screen pixels. Then it is flipped because screen y grows upward.
        // Example: configHeight 1334, topHeight 100, anchor 200 and screen height 2668 give (100 +
        // 100) × 2 = 400, so y = 2268.
        anchorUIPos.y = (topHeight + anchor / 2) * screenHeight / configHeight;

        anchorUIPos.y = screenHeight - anchorUIPos.y;
        // z carries the camera distance into UIToWorld2, the same as in GetDialogCenterWorldPos,
        // so both points come from the same depth.
        anchorUIPos.z = distance;

        return ZaldeVexTools.UIToWorld2(anchorUIPos);
    }

    public override Vector3 GetDialogCenterWorldPos()
    {
        Vector3 anchorUIPos = Vector3.zero;
        float distance = AWorldMapLogic.instance.GetCameraDistance();
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;

        anchorUIPos.x = screenWidth / 2;
        anchorUIPos.y = screenHeight / 2;
        anchorUIPos.z = distance;

        return ZaldeVexTools.UIToWorld2(anchorUIPos);
    }

    public override float GetBuildingAnchorDistance()
    {
        // The absolute vertical gap, in world units, between the screen-centre point and the
        // anchor point below the top bar.
        return Mathf.Abs(GetDialogCenterWorldPos().y - GetBuildingAnchorWorldPos().y);
    }

    public override void OnSpawn()
    {
        // Same instance handling as Awake, so a pooled dialog that spawns again becomes the
        // current instance.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

} // class ViewSelectTroopsLogic
