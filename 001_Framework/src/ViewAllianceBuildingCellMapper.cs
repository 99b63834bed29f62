/*
 * Binds one row of the alliance building list from uBuildingInfo, which must be assigned before
 * Bind runs. Bind switches on the key to fill several things: the name with level, the icon and
 * its jump-to-map button, coordinates, cost, range and defense figures, and formatted remaining
 * seconds for timed states. It also shows or hides each state panel through SetBuildStateOR.
 * RefreshTimeData lets the list adapter update just the countdown that fits the current state.
 * OnClickBuild starts placement from a union city and sends the create command once a tile is
 * chosen.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
public class ViewAllianceBuildingCellMapper : UIViewDataBind
{
    public UnionBuilding uBuildingInfo;
    public Button jumpButton;
    /// <summary>
    /// Set by the Coordinate_X and Coordinate_Y bindings, and read both by the jump button at click
    /// time and by the adapter to find this cell.
    /// </summary>
    public Vector2 coordinate;
    public Text buildTime;

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "mark_nmb":
                {
                    dataBind.Text.text = uBuildingInfo.costScores.ToString();
                }
                break;
            case "alliancebuild_name":
                {

                    Text lab = dataBind.Text as Text;

                    // If the name has a string entry, the entry with id lv3 is used as a format
                    // pattern whose {0} receives the building level, and the result is appended to
                    // the name. Otherwise a fixed fallback text is shown.
                    Stringcontent support = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(uBuildingInfo.name);
                    if(support != null)
                    {
                    Stringcontent support1 = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("lv3");
                    lab.text = support.content + string.Format(support1.content,uBuildingInfo.level);
                }
                    else
                    {
                    lab.text = "策划未填表";
                }

                        
                }
                break;
            case "alliancebuilding_icon":
                {
                    jumpButton = dataBind.GetComponent<Button>();
                    // Clears handlers from any earlier binding of this cell, so a Lock or CanBuild
                    // building ends with no jump handler at all.
                    jumpButton.onClick.RemoveAllListeners();

                    //建筑未建造时不允许点击跳转
                    if (uBuildingInfo.buildState != UnionBuilding.UBuildingState.Lock
                        && uBuildingInfo.buildState != UnionBuilding.UBuildingState.CanBuild)
                    {
                        // The handler reads the coordinate field when clicked, so it uses whatever
                        // the coordinate bindings last stored rather than a value captured here.
                        jumpButton.onClick.AddListener(() =>
                        {
                            ANetModulesDataAtlas.selectedCoordinate = coordinate;
                            //点击列表建筑item 跳转到指定坐标上
                            ACustomExpression.Coordjump(new object[0]);
                        });
                    }


                    MyImage images = dataBind.MyImage;
                    Iconlist icon;
                    icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(uBuildingInfo.icon);
                    // A missing icon entry clears the sprite instead of leaving the previous one.
                    if (icon != null)
                    {
                        images.sprite = Framework.AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
                    }
                    else
                    {
                        images.sprite = null;
                    }
                }
                break;
            case "panel_coordinate":
                {
                    // The coordinate panel is visible for every state other than Lock and
                    // CanBuild, the same test that enables the jump button.
                    if (uBuildingInfo.buildState != UnionBuilding.UBuildingState.Lock
                        && uBuildingInfo.buildState != UnionBuilding.UBuildingState.CanBuild)
                    {
                         dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;
            case "Coordinate_X":
                {
                    if (uBuildingInfo.buildState != UnionBuilding.UBuildingState.Lock
                        && uBuildingInfo.buildState != UnionBuilding.UBuildingState.CanBuild)
                    {
                        // A position of -1 leaves both the text and the cached coordinate
                        // unchanged.
                        if (uBuildingInfo.position != -1)
                        {
                            coordinate = MapTool.Position2Coordinate(uBuildingInfo.position);
                            dataBind.Text.text = string.Format("X:{0}", (int)coordinate.x);
                        }
                    }

                }
                break;
            case "Coordinate_Y":
                {
                    if (uBuildingInfo.buildState != UnionBuilding.UBuildingState.Lock
                      && uBuildingInfo.buildState != UnionBuilding.UBuildingState.CanBuild)
                    {
                        if (uBuildingInfo.position != -1)
                        {
                            coordinate = MapTool.Position2Coordinate(uBuildingInfo.position);
                            dataBind.Text.text = string.Format("Y:{0}",(int)coordinate.y);
                        }
                    }
                }
                break;
            case "panel_unopen":
                {
                    // Shown for Lock and also for Construction, when panel_construction is visible
                    // as well.
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Lock,
                        UnionBuilding.UBuildingState.Construction);
                }
                break;
            case "panel_save":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Saving);
                }
                break;
            case "panel_fresh":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Resfresh);
                }
                break;
            case "fresh_time":
                {
                    // Only filled in the refresh state when a timer exists. leftSeconds is
                    // truncated, e.g. 59.7 shows as 59; an ended timer, or one without a linked
                    // game timer, shows zero.
                    if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.Resfresh)
                    {
                        if (uBuildingInfo.timer != null)
                        {
                            Text labelData = dataBind.Text;
                            BuildingTimer timer = uBuildingInfo.timer;
                            if (timer.isEnd == false)
                            {
                                GameTimer gameTimer = timer.linkTimer;
                                int seconds = 0;
                                if (gameTimer != null)
                                {
                                    seconds = (int)gameTimer.leftSeconds;
                                }
                                labelData.text = RATime.SecondsAsFormattedString(seconds);
                            }
                            else
                            {
                                labelData.text = RATime.SecondsAsFormattedString(0);
                            }
                        }

                    }
                }
                break;
            case "building_time":
                {
                    // Same countdown logic as fresh_time, applied in the Construction state.
                    if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.Construction)
                    {
                        if (uBuildingInfo.timer != null)
                        {
                            Text labelData = dataBind.Text;
                            BuildingTimer timer = uBuildingInfo.timer;
                            if (timer.isEnd == false)
                            {
                                GameTimer gameTimer = timer.linkTimer;
                                int seconds = 0;
                                if (gameTimer != null)
                                {
                                    seconds = (int)gameTimer.leftSeconds;
                                }
                                labelData.text = RATime.SecondsAsFormattedString(seconds);
                            }
                            else
                            {
                                labelData.text = RATime.SecondsAsFormattedString(0);
                            }
                        }

                    }
                }
                break;
            case "panel_gathering":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Gathering);
                }
                break;
            case "panel_levelUp":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.LevelUp);
                }
                break;
            case "leveUpl_time":
                {
                    // Same countdown logic again, applied in the LevelUp state.
                    if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.LevelUp)
                    {
                        if (uBuildingInfo.timer != null)
                        {
                            Text labelData = dataBind.Text;
                            BuildingTimer timer = uBuildingInfo.timer;
                            if (timer.isEnd == false)
                            {
                                GameTimer gameTimer = timer.linkTimer;
                                int seconds = 0;
                                if (gameTimer != null)
                                {
                                    seconds = (int)gameTimer.leftSeconds;
                                }
                                labelData.text = RATime.SecondsAsFormattedString(seconds);
                            }
                            else
                            {
                                labelData.text = RATime.SecondsAsFormattedString(0);
                            }
                        }

                    }
                }
                break;
            case "panel_defense":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Defense);
                }
                break;
            case "panel_discard":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.DisCard);
                }
                break;
            case "panel_construct":
                {
                    // panel_construct and panel_unbuilding both track the CanBuild state;
                    // enterInMap decides which of the two is updated, and the other is not touched
                    // in this bind.
                    if (ViewAllianceBuildingLogic.enterInMap)
                    {
                        SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.CanBuild);
                    }
                }
                break;
            case "panel_construction":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Construction);
                }
                break;
            case "panel_using":
                {
                    SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.Using);
                }
                break;
            case "panel_unbuilding":
                {
                    if (ViewAllianceBuildingLogic.enterInMap == false)
                    {
                        SetBuildStateOR(dataBind, UnionBuilding.UBuildingState.CanBuild);
                    }
                }
                break;
            case "surplus_num":
                {
                    Text labelData = dataBind.Text;
                    Worldbuildinglevel world = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(uBuildingInfo.fixedID);
                    // Only type 7 entries are shown. The first parameter is split on ':' and its
                    // second part displayed, e.g. "a:120" shows "120"; other types leave the text
                    // as it was.
                    if (world.type == 7)
                    {
                        string[] sts = world.paramList[0].Split(new char[] { ':' });
                        labelData.text = sts[1].ToString();
                    }
                }
                break;
            case "btn_construct":
            case "Btn_build":
                {
                    Button clickBtn = dataBind.GetComponent<Button>();
                    // Removing the same method first keeps a rebound cell from stacking a second
                    // OnClickBuild handler.
                    clickBtn.onClick.RemoveListener(OnClickBuild);
                    clickBtn.onClick.AddListener(OnClickBuild);
                }
                break;
            case "range_num":
                {
                    Text ran = dataBind.Text;
                    // Example: rangeX 3 and rangeY 5 give "[3,5]".
                    ran.text = string.Format("[{0},{1}]",uBuildingInfo.rangeX,uBuildingInfo.rangeY);
                    break;
                }
            case "defensehp_num":
                {
                    string idi = uBuildingInfo.fixedID;
                    Worldbuildinglevel world = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(idi);
                    Text labe = dataBind.Text;
                    // Shows how many entries the level's monster list holds.
                    labe.text = world.monster.Count.ToString();
                    break;
                }
            case "defensefire_num":
                {
                    string idi = uBuildingInfo.fixedID;
                    Worldbuildinglevel world = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(idi);
                    Text labe = dataBind.Text;
                    // Shows the first parameter of the level entry as it is.
                    labe.text = world.paramList[0];
                    break;
                }
            default:
                break;
        }
        yield break;
    }
    //建筑建造
    private void OnClickBuild()
    { 
        WorldBaseObject building = ANetModulesDataAtlas.currentWorldObject;
        // Nothing happens unless the current world object is a union city; in that case the dialog
        // also stays open.
        if (building.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY)
        {
            // These static values are set before DoContruction so the placement flow can read what
            // is being built.
            ViewMoveCitySureTipLogic.uBuildingInfo = uBuildingInfo;
            WorldContructionObject.moveORbuild = WorldContructionObject.ConstructionSort.ConstructionBuild;
            WorldContructionObject.buildName = uBuildingInfo.id;
            WorldUnionCity cityBuilding = building as WorldUnionCity;
            Vector2 tpos = cityBuilding.linkedTile.tilePos;
            // The city's tile is passed as both positions together with its build scope; the
            // callback receives the tile the player picked.
            WorldFoundtionGestureEvent.Instance.DoContruction(
                WorldContructionObject.ConstructionType.ConstructionType_UnionCity, tpos, tpos, cityBuilding.buildScope,
                (tilepos) =>
                {
                    // Both tiles are packed into positions and sent as a create command carrying
                    // the new tile, the city's position and the building id.
                    int coord = MapTool.Coordinate2Position(tpos);
                    int newTile = MapTool.Coordinate2Position(tilepos); ;
                    UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_CREATE, newTile, coord, uBuildingInfo.id);

                }, "build",uBuildingInfo);
            //关闭当前界面
            Framework.AUIManager.CloseDialog("allianceBuilding_view");
        }
    }
    /// <summary>
    /// Activates the object when the building's state equals any listed state; e.g. passing Lock
    /// and Construction for a Construction building shows it. Passing no states hides it.
    /// </summary>
    protected void SetBuildStateOR(DataBind dataBind, params UnionBuilding.UBuildingState[] states)
    {
        bool showing = false;
        for (int i = 0; i < states.Length; i++)
        {
            UnionBuilding.UBuildingState state = states[i];
            showing |= (uBuildingInfo.buildState == state); //state前表示建筑状态，state代表要显示的状态标识。
        }
        if (showing)
        {
            dataBind.gameObject.SetActive(true);
        }
        else
        {
            dataBind.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands RefreshDataBind the one key whose value changes over time in the current state;
    /// Gathering refreshes surplus_num, and other states refresh nothing.
    /// </summary>
    public void RefreshTimeData()
    {
        if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.Resfresh)
        {
            RefreshDataBind("fresh_time");
            return;
        }
        if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.Construction)
        {
            RefreshDataBind("building_time");
            return;
        }
        if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.LevelUp)
        {
            RefreshDataBind("leveUpl_time");
            return;
        }
        if (uBuildingInfo.buildState == UnionBuilding.UBuildingState.Gathering)
        {
            RefreshDataBind("surplus_num");
            return;
        }
    }
}
