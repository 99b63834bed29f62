/*
 * A HUD list cell shows one troop event and, when its icon is tapped, moves the world camera to
 * that troop. StartBegin wires the icon button. BindModule gives the speed-up and retreat buttons
 * handlers that copy the cell's troop into static ANetModulesDataAtlas fields for the views that
 * open next. OnClickEventIcon blocks player input and schedules its return after 1.7 seconds. It
 * then takes one of three paths: MAP_MASS events open the alliance war view, other troops outside
 * an expedition are framed on their world tile, and expedition troops are found among the
 * expedition lines and followed. worldTroop and isInExpedition must be set before any click, since
 * the handlers read them without null checks.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Framework;
using UnityEngine;
using System;
using MovementEffects;

public class HUDEventCellMapper : Framework.ListViewCell
{
    [UIBind("icon_other")] public MyImage troopIcon;
    [UIBind("icon_1")] public GameObject icon1;
    [UIBind("icon_2")] public GameObject icon2;
    [UIBind("event_progressBar_1")] public Slider progressBar;
    [UIBind("event_name_1")] public Text title;
    [UIBind("event_time_1")] public Text progressTime1;
    [UIBind("event_time_2")] public Text progressTime2;

    public Text jiJie;

    public Button eventButton;
    public Button accButton;
    public Button backButton;

    public string timerID;
    public WorldTroop worldTroop;

    public bool isInExpedition;

    public string troopState;

    
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void StartBegin()
    {
        if(jiJie == null)
        {
            // The text is looked up by child name only when nothing was assigned to jiJie, and
            // GetComponent is called on the lookup result without a check.
            jiJie = ZaldeVexTools.FindDeepChild(transform, "text_jijie").GetComponent<Text>();
        }
        GetDataBind("event_icon_1").GetComponent<Button>().AddSingleListener(OnClickEventIcon);
    }

    /// <summary>
    /// Only the btn_acc_1 and btn_back_1 keys are handled. Both lambdas read worldTroop when
    /// clicked rather than when bound, so they act on whatever troop the cell holds at that moment.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_acc_1":
                accButton = button;
                // propType 1 marks a speed-up request and 2 a retreat. The timer id is the
                // expedition queue's troop database id as a string.
                accButton.onClick.AddListener(() =>
                {
                    ViewAccelerateExpeditionAdapter.worldExpeditionTroop = ANetModulesDataAtlas.selectedExpeditionTroop = worldTroop.linkedExpeditionQueue;
                    ANetModulesDataAtlas.selectedTroopID = worldTroop.linkedExpeditionQueue.troopDataBaseId;
                    ANetModulesDataAtlas.propType = 1;
                    ViewAccelerateExpeditionLogic.timerID = worldTroop.linkedExpeditionQueue.troopDataBaseId.ToString();
                });
                break;
            case "btn_back_1":
                backButton = button;
                backButton.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.retreatTroops = worldTroop;
                    ANetModulesDataAtlas.selectedTroopID = worldTroop.dataBaseId;
                    ANetModulesDataAtlas.currentWorldObject = worldTroop.linkedWorldObj;
                    ANetModulesDataAtlas.selectedExpeditionTroop = worldTroop.linkedExpeditionQueue;
                    ANetModulesDataAtlas.propType = 2;
                });
                break;
        }
    }

    private void OnClickEventIcon()
    {
        // Input is switched off first so the 1.7 s restore runs even when a later step returns
        // early, as it does while the camera is moving.
        ZaldeVexTools.SetPlayerInput(false);
        ACoroutineManager.StartCoroutineTask(RestoreForSafety());

        ANetModulesDataAtlas.selectedExpeditionTroop = worldTroop.linkedExpeditionQueue;

        // A click during a camera move still records the selected expedition troop but starts no
        // second move.
        if (AWorldMapLogic.cameraIsMoving)
        {
            return;
        }

        if (!isInExpedition)
        {
            if (worldTroop.countdownInfo.type == "MAP_MASS")
            {
                AUIManager.CloseDialog("modulesDialogWorld");
                ACustomExpression.ShowView(new object[] { "AllianceWarView", "default" });
                // Input comes back at once here because no camera move follows; the scheduled
                // restore sets it true again later.
                ZaldeVexTools.SetPlayerInput(true);
            }
            else
            {
                //主城/行军
                ANetModulesDataAtlas.currentWorldObject = worldTroop.linkedWorldObj;

                // The world dialog stays open only when it already shows this same world object;
                // otherwise it is closed before the camera moves.
                if (ViewWorldObjectLogic.Instance != null && ANetModulesDataAtlas.currentWorldObject == ViewWorldObjectLogic.Instance.currentWorldObject)
                {
                }
                else
                {
                    AUIManager.CloseDialog("modulesDialogWorld");
                }

                // With no scene transform, the pool's in-use cells for the object's prefab path
                // are scanned by database id and a match lends its transform and, if present, its
                // label component. If the prefab path has no entry in usedBufferDic, nothing is
                // linked.
                if (ANetModulesDataAtlas.currentWorldObject.linkedTransform == null)
                {
                    string PrefabName = ANetModulesDataAtlas.currentWorldObject.GetPrefabPath();
                    if (WorldBufferManager.Instance.usedBufferDic.ContainsKey(PrefabName))
                    {
                        List<WorldBufferCell> usedUpdateCellList = WorldBufferManager.Instance.usedBufferDic[PrefabName];
                        int cellIndex = 0;
                        for (; cellIndex < usedUpdateCellList.Count; cellIndex++)
                        {
                            if (usedUpdateCellList[cellIndex].linkedWorldObject.dataBaseId == ANetModulesDataAtlas.currentWorldObject.dataBaseId)
                            {
                                ANetModulesDataAtlas.currentWorldObject.linkedTransform = usedUpdateCellList[cellIndex].objectTranform;
                                if (usedUpdateCellList[cellIndex].UITransform != null)
                                {
                                    ANetModulesDataAtlas.currentWorldObject.worldUICompoent = usedUpdateCellList[cellIndex].UITransform.GetComponent<ViewOccupationLabelLogic>();
                                }
                                break;
                            }
                        }
                        // The loop ran to the end without a match, e.g. three used cells and none
                        // matching leave cellIndex at 3, equal to Count, so a fresh buffer cell is
                        // requested.
                        if (cellIndex == usedUpdateCellList.Count)
                        {
                            WorldBufferCell mcell = WorldBufferManager.Instance.GetBufferCell(PrefabName, ANetModulesDataAtlas.currentWorldObject);
                            ANetModulesDataAtlas.currentWorldObject.linkedTransform = mcell.objectTranform;
                        }
                    }
                }

                TileInfo tileInfo = ANetModulesDataAtlas.currentWorldObject.linkedTile;
                Vector2 position = tileInfo.worldPosition;
                // The camera's current z is kept so only x and y change.
                Vector3 targetPosition = new Vector3(position.x, position.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);
                ViewHUDLogic.Instance.LetsGoHome(targetPosition, tileInfo.tilePos, true, false);
            }
        }
        else
        {
            //远征
            WorldExpeditionLine worldLine = new WorldExpeditionLine();
            // The first line whose lineID equals the troop's dataBaseId is taken and also becomes
            // currentWorldObject.
            for (int i = 0; i < WorldExpeditionLine.worldExpeditionLineList.Count; i++)
            {
                if (WorldExpeditionLine.worldExpeditionLineList[i].lineID == worldTroop.dataBaseId)
                {
                    ANetModulesDataAtlas.currentWorldObject = worldLine = WorldExpeditionLine.worldExpeditionLineList[i];
                    break;
                }
            }

            if (ViewWorldObjectLogic.Instance != null && ANetModulesDataAtlas.currentWorldObject == ViewWorldObjectLogic.Instance.currentWorldObject)
            {
            }
            else
            {
                AUIManager.CloseDialog("modulesDialogWorld");
            }

            Vector2 position = worldLine.currentPosition;
            // LetsGoHome takes tile coordinates, so the line's world position is converted.
            Vector2 tileInfo = MapTool.World2Tile(position);
            Vector3 targetPosition = new Vector3(position.x, position.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);


            // A line in battle is framed but not followed; otherwise the camera starts following
            // the moving line once it arrives.
            if (worldLine.isInBattle)
            {
                ViewHUDLogic.Instance.LetsGoHome(targetPosition, tileInfo, false, false ,()=>{
                });
            }
            else
            {
                ViewHUDLogic.Instance.LetsGoHome(targetPosition, tileInfo, false, false, () =>
                {
                    CameraGestureEvent.Instance.SetFollow(worldLine);
                });

            }
        }
    }

    /// <summary>
    /// Each click starts its own wait, so with quick repeated clicks the first wait to finish
    /// restores input before the last click's 1.7 s have passed.
    /// </summary>
    IEnumerator<float> RestoreForSafety() 
    {
        yield return Timing.WaitForSeconds(1.7f);
        ZaldeVexTools.SetPlayerInput(true);
    }
}
