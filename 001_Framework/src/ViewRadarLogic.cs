/*
 * Runs the radar list of incoming troops and keeps its countdowns moving. StartBegin picks the
 * list to show (the guide list in guided mode, WorldExpeditionTroop.attackMeExpeditionTroopList
 * otherwise) and subscribes to troop changes. Bind toggles the empty-state and warning panels and
 * installs a fresh ViewRadarCellAdapter, kept in adapter. The static UpdateEveryFrame takes a
 * GameTimer, finds the list cell whose troop matches it and, when open, the ViewRadarInfoLogic
 * detail view, and writes remaining time and progress into both; Destroy removes the subscription.
 */
using System.Collections;
using UnityEngine;
using Framework;
using System.Collections.Generic;
using RedAlert;
using System;
using UnityEngine.UI;

public class ViewRadarLogic : UIViewDataBind
{

    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn; UpdateEveryFrame skips the list
    /// while it is null.
    /// </summary>
    public static ViewRadarLogic instance;

    /// <summary>
    /// Captured once in StartBegin; Bind reads only its Count to switch panels.
    /// </summary>
    private List<WorldExpeditionTroop> attackMeExpeditionTroopList;

    public ViewRadarCellAdapter adapter;

    public override void StartBegin()
    {
        instance = this;
        ZaldeVexTools.SetCurrentBuilding("Radar");
        // Hides the HUD's panel_warning when the radar view starts.
        ViewHUDLogic.Instance.GetDataBind("panel_warning").gameObject.SetActive(false);
        // Each StartBegin adds one subscription and Destroy removes one, so the two must pair up
        // or RefreashDialog runs more than once per change.
        ANotifications.OnAttackMeTroopChangedHandler += new Action(RefreashDialog);
        if (ACustomExpression.isGuideRaderWarning)
        {
            attackMeExpeditionTroopList = ACustomExpression.guideTttackMeExpeditionTroopList;
        }
        else
        {
            attackMeExpeditionTroopList = WorldExpeditionTroop.attackMeExpeditionTroopList;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "panel_disband":
                break;
            case "panel_text":
                // panel_text and panel_warning are exact opposites: the text shows only for an
                // empty list, the warning only for a non-empty one.
                if (attackMeExpeditionTroopList.Count == 0)
                {
                    if (dataBind != null)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_warning":
                if (attackMeExpeditionTroopList.Count == 0)
                {
                    if (dataBind != null)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;
            case "Panel_goldbtn":
                break;
            case "radarView_list":
                if (dataBind != null)
                {
                    ListView listView = dataBind.GetComponentInChildren<ListView>();
                    if (listView != null)
                    {
                        // The field tracks the newest adapter, which UpdateEveryFrame walks to
                        // find cells; an older one is destroyed first so only one is attached to
                        // the ListView.
                        adapter = listView.gameObject.GetComponent<ViewRadarCellAdapter>();
                        if (adapter != null)
                        {
                            GameObject.Destroy(adapter);
                        }
                        adapter = listView.gameObject.AddComponent<ViewRadarCellAdapter>();
                        listView.Adapter = adapter;
                    }
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Rebinds the panels, then calls OnDestroy on the current adapter; the field keeps pointing at
    /// that adapter afterwards.
    /// </summary>
    private void RefreashDialog()
    {
        this.RefreshDataBind();
        if (adapter != null)
        {
            adapter.OnDestroy();
        }
    }

    public override void Destroy()
    {
        // A new Action over the same instance method compares equal to the subscribed one, so this
        // removes the handler added in StartBegin.
        ANotifications.OnAttackMeTroopChangedHandler -= new Action(RefreashDialog);
        // ClearData is called through the type, so no adapter instance is involved.
        ViewRadarCellAdapter.ClearData();
    }

    /// <summary>
    /// Always returns false. The list cells and the detail view are checked independently, so one
    /// timer can update both.
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (instance != null)
        {
            ViewRadarLogic viewRadarLogic = instance;                       
            if (viewRadarLogic.adapter != null)
            {
                //遍历当前的侦查列表
                for (int i = 0; i < viewRadarLogic.adapter.transform.childCount; i++)
                {
                    // Cells are the direct children of the adapter's object; children without a
                    // ViewRadarCellMapper are skipped.
                    Transform child = viewRadarLogic.adapter.transform.GetChild(i);
                    ViewRadarCellMapper cellMapper = child.GetComponent<ViewRadarCellMapper>();
                    // A cell matches when its troop's database id, as a string, equals
                    // timer.databaseId and either digit 3 is present or guided mode is on; the
                    // loop stops at the first match.
                    if (cellMapper != null && cellMapper.worldExpeditionTroop != null && cellMapper.worldExpeditionTroop.troopDataBaseId.ToString() == timer.databaseId && (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("3") || ACustomExpression.isGuideRaderWarning))
                    {
                        WorldExpeditionTroop worldExpeditionTroop = cellMapper.worldExpeditionTroop;
                        WorldObjectType worldObjectType = ZaldeVexTools.GetWorldObjectType(worldExpeditionTroop.targetPosition);
                        string name = ViewRadarCellAdapter.GetDestinationName(worldObjectType);

                        // A UAV_00 first unit picks the reconnaissance template over the detection
                        // one, filled with the truncated seconds left and the destination name.
                        // The bar is then set to 1 - leftSeconds / last, which is 0 when
                        // leftSeconds equals last and 1 when it reaches 0.
                        if (worldExpeditionTroop.playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
                        {
                            cellMapper.time.text = ZaldeVexTools.GetStringContentFormat("reconnoiter_info",
                            RATime.SecondsAsFormattedString((int)timer.leftSeconds),
                            name);
                        }
                        else
                        {
                            cellMapper.time.text = ZaldeVexTools.GetStringContentFormat("detect_info",
                            RATime.SecondsAsFormattedString((int)timer.leftSeconds),
                            name);
                        }
                        //进度条当前长度计算
                        cellMapper.timeProcessBar.value = 1 - timer.leftSeconds / timer.last;
                        break;
                    }
                }

            }
        }

        // The detail view needs digit 3; guided mode alone does not reach it, unlike the list
        // cells.
        if (ViewRadarInfoLogic.instance != null && ViewRadarCellAdapter.radarInfo.marchfunction.Contains("3") && ViewRadarInfoLogic.worldExpeditionTroop.troopDataBaseId.ToString() == timer.databaseId)
        {
            ViewRadarInfoLogic viewRadarInfoLogic = ViewRadarInfoLogic.instance;
            
            WorldExpeditionTroop worldExpeditionTroop = ViewRadarInfoLogic.worldExpeditionTroop;
            WorldObjectType worldObjectType = ZaldeVexTools.GetWorldObjectType(worldExpeditionTroop.targetPosition);
            string name = ViewRadarCellAdapter.GetDestinationName(worldObjectType);

            if (worldExpeditionTroop.playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
            {
                viewRadarInfoLogic.processTime.text = ZaldeVexTools.GetStringContentFormat("reconnoiter_info",
                    RATime.SecondsAsFormattedString((int)timer.leftSeconds),
                    name);
            }
            else
            {
                viewRadarInfoLogic.processTime.text = ZaldeVexTools.GetStringContentFormat("detect_info",
                    RATime.SecondsAsFormattedString((int)timer.leftSeconds),
                    name);
            }
            //进度条当前长度计算
            viewRadarInfoLogic.processBar.value = 1 - timer.leftSeconds / timer.last;
        }
        return false;

    }


    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, which stops list updates for this view.
        instance = null;
    }
}
