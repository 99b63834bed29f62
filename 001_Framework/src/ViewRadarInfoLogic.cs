/*
 * Drives the detail view for one incoming troop picked from the radar list: the troop is
 * ViewRadarCellAdapter.attackMeExpeditionTroopList at ViewRadarInfoCellAdapter.selectedIndex. Each
 * label is filled only when ViewRadarCellAdapter.radarInfo.marchfunction contains the digit that
 * unlocks it (1 name, 2 coordinates, 3 timer, 4 troop count, 5 level), and otherwise shows
 * question marks. StartBegin caches the leader and the total count that Bind later reads, so
 * binding has to follow StartBegin. The static instance, processBar and processTime let
 * ViewRadarLogic.UpdateEveryFrame push countdown text and progress into this view while it is
 * spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RedAlert;
using System;
using UnityEngine.UI;
using Framework;

public class ViewRadarInfoLogic : UIViewDataBind
{
    /// <summary>
    /// Set while spawned and null after despawn; ViewRadarLogic.UpdateEveryFrame skips this view
    /// when it is null.
    /// </summary>
    public static ViewRadarInfoLogic instance;

    //部队领队
    PlayerTroop leader;
    //部队总数量
    string allTroopCount;
    public Slider processBar;
    public Text processTime;
    /// <summary>
    /// ViewRadarLogic.UpdateEveryFrame dereferences this whenever instance is set and marchfunction
    /// contains "3", comparing its troopDataBaseId with the timer, so it must hold the shown troop
    /// by then.
    /// </summary>
    public static WorldExpeditionTroop worldExpeditionTroop;

    public override void StartBegin()
    {
        instance = this;
        // selectedIndex must be a valid index into attackMeExpeditionTroopList; the same lookup
        // repeats throughout the class.
        leader = ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].getLeader();
        // Summed as a long over every troop entry of every player troop, e.g. one player troop
        // with 100 and 50 plus another with 30 gives "180".
        long num = 0;
        if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("4"))
        {
            for (int i = 0; i < ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].playerTroopList.Count; i++)
            {
                for (int j = 0; j < ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].playerTroopList[i].troopList.Count; j++)
                {
                    num += ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].playerTroopList[i].troopList[j].count;
                }
            }
            allTroopCount = num.ToString();
        }
        else
        {
            // Without digit 4 the count stays hidden; Bind copies this string into troops_nmb.
            allTroopCount = "????";
        }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            // With digit 2 the start coordinate is stored into AChatManager.gotoCoordinate at bind
            // time, before any click; without it the Button component is disabled.
            case "coordinatebtn":
                if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("2"))
                {
                    Vector2 coordinate = MapTool.Position2Coordinate(ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].startPosition);
                    AChatManager.gotoCoordinate = coordinate;
                }
                else
                {
                    button.enabled = false;
                }
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Shows the start position converted to map coordinates, e.g. a coordinate of (12, 34)
            // reads "X:12,Y:34".
            case "Coordinate":
                Text coordinateText = dataBind.GetComponent<Text>();
                if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("2"))
                {
                    Vector2 coordinate = MapTool.Position2Coordinate(ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].startPosition);
                    coordinateText.text = "X:" + coordinate.x + ",Y:" + coordinate.y;
                }
                else
                {
                    coordinateText.text = "X:??,Y:??";
                }
                break;
			case "icon"://领队头像
				// byte.Parse throws unless iconId is a whole number from 0 to 255, which stops
				// this binding step.
				ZaldeVexTools.SetImageSprite(dataBind.MyImage, ZaldeVexTools.GetHeadIconID(byte.Parse(leader.playerInfo.iconId), (byte)leader.playerInfo.iconType, ""));
				break;
			case "panel_disband":
				break;
			case "Panel_goldbtn":
				break;
			case "player_lv": //等级
                if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("5"))
                {
                    dataBind.Text.text = "lv." + leader.playerInfo.playerLevel;
                }
                else
                {
                    dataBind.Text.text = "lv.??";
                }
                break;
            case "player_name":
                if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("1"))
                {
                    // A joyId of 0 marks a leader whose playerName holds a Monster id; the shown
                    // name then comes from that Monster's localized name.
                    if (leader.playerInfo.joyId != 0)
                    {
                        dataBind.Text.text = leader.playerInfo.playerName;
                    }
                    else
                    {
                        Monster monster = ADataAtlasManager.GetDataWithTypeById<Monster>(leader.playerInfo.playerName);
                        dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(monster.name);
                    }
                }
                else
                {
                    dataBind.Text.text = "????";
                }
                break;
            case "radarInfo_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                ViewRadarInfoCellAdapter adapter = listView.gameObject.GetComponent<ViewRadarInfoCellAdapter>();
                if (adapter != null)
                {
                    // An adapter left from an earlier bind is destroyed before a fresh one is
                    // added, so the list is rebuilt each bind; Unity carries out Destroy at the
                    // end of the frame.
                    GameObject.Destroy(adapter);
                }
                listView.Adapter = listView.gameObject.AddComponent<ViewRadarInfoCellAdapter>();
                break;
            case "time_progressBar":

                processBar = dataBind.GetComponent<Slider>();
                // The bar always spans 0 to 1; without digit 3 it is pinned full, and with it the
                // value is left for the timer update to set.
                if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("3"))
                {
                    processBar.minValue = 0;
                    processBar.maxValue = 1;
                }
                else
                {
                    processBar.minValue = 0;
                    processBar.maxValue = 1;
                    processBar.value = 1;
                }
                break;
            case "troops_nmb":
                dataBind.Text.text = allTroopCount;
                break;
            case "detect_info":
                processTime = dataBind.GetComponent<Text>();
                // With digit 3 the text is left alone until a timer update writes the countdown.
                if (!ViewRadarCellAdapter.radarInfo.marchfunction.Contains("3"))
                {
                    processTime.text = "??:??:??";
                }
                break;
            case "attack":
                // Reads the first unit of the first player troop, so both lists must be non-empty;
                // a UAV_00 unit labels the action as investigation instead of battle.
                if (ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("Investigation");
                }
                else
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("atlas_battle");
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Writes the remaining time, totalSeconds minus elapsedSeconds truncated to whole seconds (300
    /// and 120.5 give 179), using the same template choice as UpdateEveryFrame, and sets the bar to
    /// elapsedSeconds; Bind must have run first so processTime and processBar are assigned.
    /// </summary>
    void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        WorldObjectType worldObjectType = ZaldeVexTools.GetWorldObjectType(ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].targetPosition);
        string name = ViewRadarCellAdapter.GetDestinationName(worldObjectType);

        if (ViewRadarCellAdapter.attackMeExpeditionTroopList[ViewRadarInfoCellAdapter.selectedIndex].playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
        {
            processTime.text = ZaldeVexTools.GetStringContentFormat("reconnoiter_info",
                RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)),
                name);
        }
        else
        {
            processTime.text = ZaldeVexTools.GetStringContentFormat("detect_info",
                RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)),
                name);
        }
        this.processBar.value = elapsedSeconds;
        
    }

    /// <summary>
    /// Public wrapper that re-runs RefreshDataBind for this view.
    /// </summary>
    public void RefreashDialog()
    {
        this.RefreshDataBind();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn so the timer callback stops writing into widgets of a
        // despawned view.
        instance = null;
    }
}
