/*
 * Shows a scaled-down world map dialog that marks the player's, comrades' and union buildings and
 * lets a click move the main map camera there. StartBegin loads prefabs, creates the two grouping
 * panels and subscribes to the map-changed notification. Bind captures widgets, and StartEnd
 * configures the toggles, places the camera arrow and sends a request. The reply is parsed by the
 * Read handler into static lists, and the Done handler raises the notification, so the
 * ShowLittleBuilding coroutine instantiates one tag per entry. Positions are converted between
 * world space and panel space by the same proportional mapping in both directions, and a click
 * snaps to the nearest listed building before the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewSmallMapLogic : UIViewDataBind, IPointerClickHandler
{
    #region Delegate
    #endregion
    #region ProPerty
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while the pooled view
    /// is despawned.
    /// </summary>
    private static ViewSmallMapLogic instance;
    public static ViewSmallMapLogic Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// StartBegin overwrites these three prefab fields from resources, so values assigned in the
    /// inspector are replaced.
    /// </summary>
    public GameObject tagPrefab;

    public GameObject clickPrefab;

    public GameObject allianceTagPrefab;

    /// <summary>
    /// Found by the name "panel_map" in StartBegin. Tags are positioned from its local space, and
    /// its parent is shifted horizontally in InitCameraPosition.
    /// </summary>
    public GameObject mapContent;

    public GameObject territoryPanel;

    public GameObject resourcePanel;

    /// <summary>
    /// Created at runtime under mapContent. It holds the type 4 union city tags so the toggles can
    /// show or hide them as a group.
    /// </summary>
    public GameObject npccityPanel;

    /// <summary>
    /// Created at runtime under mapContent. It holds the type 5 tags, which are hidden in normal
    /// mode and shown in territory mode.
    /// </summary>
    public GameObject guankaPanel;

    public Toggle territoryToggle;

    public MyImage territoryCheckMark;

    public Toggle resourceToggle;

    public MyImage resourceCheckMark;

    public Toggle normalToggle;

    public MyImage normalCheckMark;

    /// <summary>
    /// Bound from the "hero_list" widget. Its RectTransform width is treated as the visible
    /// viewport when the map is scrolled.
    /// </summary>
    public GameObject mask;

    /// <summary>
    /// Arrow instance made in InitCameraPosition. It stays hidden until the coroutine has drawn the
    /// player's own cities.
    /// </summary>
    public GameObject click;

    /// <summary>
    /// Half-extent of the map in mapContent local units. A world fraction multiplied by this gives
    /// a tag's local position.
    /// </summary>
    public Vector2 littleMapHalfSize = new Vector2(1380, 690);

    /// <summary>
    /// Replaced in Awake by half the tiled map's pixel size. The defaults only apply if that line
    /// is never reached.
    /// </summary>
    Vector2 worldMapHaflSize = new Vector2(10252.8f, 5126.4f);

    ///the position of my main castle
    public int mainCastlePosition;

    ///the world position of click(red arrow)
    public Vector3 arrowUIWorldPosition;


    /// <summary>
    /// Largest Manhattan distance, in tiles, at which a click snaps to a building. A building
    /// exactly 21 tiles away still qualifies because the comparison is &lt;=.
    /// </summary>
    public int radius = 21;


    /// <summary>
    /// These static lists are cleared and refilled by ReadLittleMapHandler on each reply and read
    /// by the drawing and snapping code. They outlive the dialog, so until a new reply arrives they
    /// hold the last snapshot.
    /// </summary>
    public static List<LittleTile> myCityList = new List<LittleTile>();

    public static List<LittleTile> myFortressList = new List<LittleTile>();

    public static List<LittleTile> myCityMoveList = new List<LittleTile>();

    public static List<LittleTile> comradeCityList = new List<LittleTile>();

    public static List<LittleTile> comradeFortressList = new List<LittleTile>();

    public static List<LittleUnionCity> unionCityList = new List<LittleUnionCity>();

    public static List<LittleUnionCity> guankaList = new List<LittleUnionCity>();


    #endregion

    #region Method

    /// <summary>
    /// Private, so instances only come from Unity instantiating the component.
    /// </summary>
    ViewSmallMapLogic() { }

    public override void Awake()
    {
        instance = this;
        ATiledMap atiledMap = ATiledMap.Instance;

        ADebug.Assert(atiledMap != null, "WHAT HAPPENED?ATILEDMAP IS NOT INITIALIZED!");
        // Example: a map 100 tiles wide with tilewidth 256 gives a half width of 12800.
        worldMapHaflSize = new Vector2(atiledMap.worldMap.width * atiledMap.worldMap.tilewidth / 2f, atiledMap.worldMap.height * atiledMap.worldMap.tileheight / 2f);

        base.Awake();
    }



    //when this dialog be closed,unregiste callback
    public override void OnDisable()
    {
        base.OnDisable();
        // Pairs with the subscription in StartBegin. Without it, a closed dialog would keep
        // starting tag-drawing coroutines on every map update.
        ANotifications.OnLittleMapChangedHandler -= this.OnLittleMapChangedHandler;
    }

    //when this dialog open,init some variable
    public override void StartBegin()
    {
        mapContent = ZaldeVexTools.FindDeepChild(transform, "panel_map").gameObject;
        tagPrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/smallMapTag");
        clickPrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/smallMapClick");
        allianceTagPrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/allianceTagFlag");

        npccityPanel = new GameObject();
        npccityPanel.transform.SetParent(mapContent.transform);
        npccityPanel.transform.SetAsLastSibling();

        guankaPanel = new GameObject();
        guankaPanel.transform.SetParent(mapContent.transform);
        guankaPanel.transform.SetAsLastSibling();

        // Stored as the packed integer position form. MapTool.Position2Coordinate converts this
        // form back to tile coordinates elsewhere in this class.
        mainCastlePosition = MapTool.Coordinate2Position(AWorldMapLogic.instance.myMainCastle.tilePos);

        // Subscribing here means only a reply received while the dialog is enabled triggers
        // drawing.
        ANotifications.OnLittleMapChangedHandler += this.OnLittleMapChangedHandler;
    }

    //auto bind some widget when init this dialog
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Keys that match no case are ignored. Each toggle case also captures that toggle's
        // "Checkmark" image, and StartEnd dereferences all three toggles, both panels and mask, so
        // every one of these keys must be bound.
        switch (dataBind.key)
        {
            case "btn_serverinfo":
                Button serverinfo = dataBind.GetComponent<Button>();
                // Clearing first keeps a reused view from stacking duplicate click handlers.
                serverinfo.onClick.RemoveAllListeners();
                serverinfo.onClick.AddListener(() =>
                {
                    AServerListManager.GetSeverList(null);
                });
                break;
            case "hero_list":
                mask = dataBind.gameObject;
                break;
            case "panel_territory":
                territoryPanel = dataBind.gameObject;
                break;
            case "panel_rescolor":
                resourcePanel = dataBind.gameObject;
                break;
            case "Toggle_normal":
                normalToggle = dataBind.GetComponent<Toggle>();
                normalCheckMark = ZaldeVexTools.FindDeepChild(dataBind.transform, "Checkmark").GetComponent<MyImage>();
                break;
            case "Toggle_territory":
                territoryToggle = dataBind.GetComponent<Toggle>();
                territoryCheckMark = ZaldeVexTools.FindDeepChild(dataBind.transform, "Checkmark").GetComponent<MyImage>();
                break;
            case "Toggle_res":
                resourceToggle = dataBind.GetComponent<Toggle>();
                resourceCheckMark = ZaldeVexTools.FindDeepChild(dataBind.transform, "Checkmark").GetComponent<MyImage>();
                break;
            default:
                break;
        }
        yield break;
    }

    //auto bind module when init this dialog
    public override void BindModule(DataBind dataBind, Button button)
    {
        // Every module id, including the one named, currently takes no action.
        string name = dataBind.moduleID;
        switch (name)
        {
            case "atlas_CoordCollect":
                break;
            default:
                break;
        }
    }

    //after auto bind complete,init some gameObject
    public override void StartEnd()
    {
        // Runs before the toggle setup because it needs mask and mapContent. It also creates the
        // hidden arrow that the coroutine later reveals.
        InitCameraPosition();
        normalToggle.isOn = true;

        // The Checkmark images work inversely: the selected mode's image is hidden and the others
        // are shown. Normal mode starts selected.
        normalCheckMark.gameObject.SetActive(false);
        guankaPanel.SetActive(false);
        npccityPanel.SetActive(true);

        territoryToggle.isOn = false;
        territoryCheckMark.gameObject.SetActive(true);
        territoryPanel.gameObject.SetActive(false);

        resourceToggle.isOn = false;
        resourceCheckMark.gameObject.SetActive(true);
        resourcePanel.SetActive(false);

        // Each listener acts only when its toggle turns on. Setting the other toggles to false
        // fires their listeners with false, which do nothing, so there is no recursion. The three
        // toggles therefore behave as one exclusive group, and switching the active one off by
        // itself changes no panels.
        normalToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    normalCheckMark.gameObject.SetActive(false);
                    territoryPanel.SetActive(false);
                    resourcePanel.SetActive(false);
                    territoryCheckMark.gameObject.SetActive(true);
                    resourceCheckMark.gameObject.SetActive(true);
                    guankaPanel.SetActive(false);
                    npccityPanel.SetActive(true);

                    resourceToggle.isOn = false;
                    territoryToggle.isOn = false;


                }
                else
                {
                    //do nothing.
                }
            });
        // Territory mode brings its panel to the top of mapContent and swaps the type 5 group in
        // for the type 4 group.
        territoryToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    territoryPanel.SetActive(true);
                    territoryPanel.transform.SetAsLastSibling();
                    resourcePanel.SetActive(false);
                    territoryCheckMark.gameObject.SetActive(false);
                    resourceCheckMark.gameObject.SetActive(true);
                    normalCheckMark.gameObject.SetActive(true);
                    guankaPanel.SetActive(true);
                    npccityPanel.SetActive(false);

                    resourceToggle.isOn = false;
                    normalToggle.isOn = false;


                }
                else
                {
                    //do nothing.
                }
            });
        // Unlike the other two modes, resource mode does not touch npccityPanel or guankaPanel, so
        // they stay as the previous mode left them.
        resourceToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    resourcePanel.SetActive(true);
                    resourcePanel.transform.SetAsLastSibling();
                    territoryPanel.SetActive(false);
                    resourceCheckMark.gameObject.SetActive(false);
                    territoryCheckMark.gameObject.SetActive(true);
                    normalCheckMark.gameObject.SetActive(true);

                    territoryToggle.isOn = false;
                    normalToggle.isOn = false;


                }
                else
                {
                    //do nothing.
                }
            });

        // Sent last, so the listeners and the arrow exist before the reply can lead to drawing.
        Request();
    }

    //place the arrow at the camera position and shift the map toward it
    void InitCameraPosition()
    {
        RectTransform maskRectTransform = mask.GetComponent<RectTransform>();
        RectTransform mapRectTransform = mapContent.GetComponent<RectTransform>();
        // How much wider the map panel is than the mask viewport. This is the largest distance the
        // map can scroll.
        float maxMapContentOffsetX = Mathf.Abs(mapRectTransform.sizeDelta.x - maskRectTransform.sizeDelta.x);

        Vector2 cameraWorldPosition = AWorldMapLogic.instance.GetCameraCenterPos();
        // Subtracting (0, -h) adds the half height to y. Example with the default sizes: camera
        // (5126.4, -2563.2) gives temp (5126.4, 2563.2), then fraction (0.5, 0.5), then local
        // (690, 345).
        Vector2 tempPosition = cameraWorldPosition - new Vector2(0, -worldMapHaflSize.y);
        Vector2 cameraPercentage = new Vector2(tempPosition.x / worldMapHaflSize.x, tempPosition.y / worldMapHaflSize.y);
        Vector3 cameraLocalPosition = new Vector3(littleMapHalfSize.x * cameraPercentage.x, littleMapHalfSize.y * cameraPercentage.y, 0);

        // Converted to world space because the arrow is placed through transform.position after
        // reparenting.
        arrowUIWorldPosition = mapContent.transform.TransformPoint(cameraLocalPosition);
        click = GameObject.Instantiate(clickPrefab);
        click.transform.SetParent(mapContent.transform);
        click.transform.SetAsLastSibling();
        click.transform.position = arrowUIWorldPosition;
        RectTransform arrowRectTransform = click.GetComponent<RectTransform>();
        // Moves the arrow down by half its own height from the camera point.
        click.transform.position -= new Vector3(0, arrowRectTransform.sizeDelta.y / 2f, 0);
        click.SetActive(false);



        //FixUnavailableSpace in Bangs

        float maxRemainSpace = -Mathf.Min(maxMapContentOffsetX, cameraLocalPosition.x);
        RectTransform rectTrans = mapContent.transform.parent.GetComponent<RectTransform>();
        rectTrans.localPosition += new Vector3(maxRemainSpace, 0, 0);


    }



    //callback
    void OnLittleMapChangedHandler()
    {
        // Each notification starts a new coroutine, and tags created by earlier runs are not
        // removed here.
        StartCoroutine(ShowLittleBuilding());
    }

    //show Little Building.
    IEnumerator ShowLittleBuilding()
    {
        // The spinner stays visible until every group, including the alliance flag, has been
        // drawn.
        AUIManager.SetDialogActive("SpinnerSun", true);

        for (int i = 0; i < myCityList.Count; i++)
        {
            ShowLittleBuilding(myCityList[i]);

        }

        // Each group is followed by a one-frame yield, which spreads the instantiation over
        // several frames.
        yield return null;

        // Revealed after the own cities so that SetAsLastSibling draws the arrow above those tags.
        InitArrowPostition();

        for (int i = 0; i < myFortressList.Count; i++)
        {
            ShowLittleBuilding(myFortressList[i]);
        }

        yield return null;

        for (int i = 0; i < myCityMoveList.Count; i++)
        {
            ShowLittleBuilding(myCityMoveList[i]);
        }

        yield return null;

        for (int i = 0; i < comradeCityList.Count; i++)
        {
            ShowLittleBuilding(comradeCityList[i]);
        }

        yield return null;

        for (int i = 0; i < comradeFortressList.Count; i++)
        {
            ShowLittleBuilding(comradeFortressList[i]);
        }

        yield return null;

        for (int i = 0; i < unionCityList.Count; i++)
        {
            // The second argument selects the parent panel, so union cities and type 5 entries can
            // be toggled as groups.
            ShowLittleUnionCity(unionCityList[i], 4);
        }

        yield return null;

        for (int i = 0; i < guankaList.Count; i++)
        {
            ShowLittleUnionCity(guankaList[i], 5);
        }

        yield return null;

        // The flag is drawn only when the user belongs to a union and that union's target is not
        // -1.
        if (ANetModulesDataAtlas.userInfo.unionId != 0 && UnionInfo.UserUnion.target != -1)
        {
            ShowAllianceTag();
        }

        AUIManager.SetDialogActive("SpinnerSun", false);
    }

    void ShowAllianceTag()
    {
        // Uses the same world-to-panel mapping as the building tags. It stores the tile coordinate
        // on the component so OnPointerClick can jump to it.
        GameObject allianceFlagTag = GameObject.Instantiate(allianceTagPrefab);
        allianceFlagTag.transform.SetParent(mapContent.transform);
        allianceFlagTag.transform.SetAsLastSibling();

        SmallAllianceTag allianceFlag = allianceFlagTag.GetComponent<SmallAllianceTag>();
        if (allianceFlag == null)
        {
            // Adds the component if the prefab lacks it, so the click lookup always finds one.
            allianceFlag = allianceFlagTag.AddComponent<SmallAllianceTag>();
        }

        Vector2 coordinate = MapTool.Position2Coordinate(UnionInfo.UserUnion.target);
        allianceFlag.coordinate = coordinate;


        Vector2 tempBuildingWorldPosition = MapTool.Tile2World(coordinate);
        Vector2 tempBuildingPosition = tempBuildingWorldPosition - new Vector2(0, -worldMapHaflSize.y);

        Vector2 percent = new Vector2(tempBuildingPosition.x / worldMapHaflSize.x, tempBuildingPosition.y / worldMapHaflSize.y);

        Vector3 localPosition = new Vector3(littleMapHalfSize.x * percent.x, littleMapHalfSize.y * percent.y, 0);
        Vector3 forePosition = mapContent.transform.TransformPoint(localPosition);

        allianceFlagTag.transform.position = forePosition;
    }

    //set click position
    void InitArrowPostition()
    {
        // Moves the arrow to the end again so tags drawn earlier do not cover it.
        click.transform.SetAsLastSibling();
        click.SetActive(true);
    }

    //show Little Building
    void ShowLittleBuilding(LittleTile littleTile)
    {
        // Linking the tile to its tag lets later code such as SetOccupiedCity find the tag. The
        // tag's position is computed from the tile's position value, converted to coordinate, then
        // world, then panel.
        GameObject tag = GameObject.Instantiate(tagPrefab);
        tag.transform.SetParent(mapContent.transform);
        tag.transform.SetAsLastSibling();
        littleTile.littleTileGameObject = tag;
        SmallMapTag mapTag = tag.GetComponent<SmallMapTag>();
        if (mapTag == null)
        {
            mapTag = tag.AddComponent<SmallMapTag>();
        }
        mapTag.littleTile = littleTile;
        Vector2 tempBuildingWorldPosition = MapTool.Position2Coordinate(littleTile.littleTilePosition);
        tempBuildingWorldPosition = MapTool.Tile2World(tempBuildingWorldPosition);
        Vector2 tempBuildingPosition = tempBuildingWorldPosition - new Vector2(0, -worldMapHaflSize.y);

        Vector2 percent = new Vector2(tempBuildingPosition.x / worldMapHaflSize.x, tempBuildingPosition.y / worldMapHaflSize.y);

        Vector3 localPosition = new Vector3(littleMapHalfSize.x * percent.x, littleMapHalfSize.y * percent.y, 0);
        Vector3 forePosition = mapContent.transform.TransformPoint(localPosition);

        tag.transform.position = forePosition;

        // The owner and type values come from the section of the reply the tile was read from. Own
        // cities (type 1) and own fortresses or moving cities use different children, comrade
        // entries share one child, and any other owner shows no marker child.
        if (littleTile.littleTileOwner == 1)
        {
            if (littleTile.littleTileType == 1)//city
            {
                tag.transform.GetChild(17).gameObject.SetActive(true);
            }
            else
            {
                tag.transform.GetChild(16).gameObject.SetActive(true);
            }
        }
        else if (littleTile.littleTileOwner == 2)
        {
            tag.transform.GetChild(18).gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// The type argument only decides which panel the tag is parented to. The visible marker child
    /// is chosen from the owner, type and level fields.
    /// </summary>
    void ShowLittleUnionCity(LittleUnionCity littleUnionCity, int type)
    {
        GameObject tag = GameObject.Instantiate(tagPrefab);
        if (type == 4)
        {
            tag.transform.SetParent(npccityPanel.transform);
        }
        else if (type == 5) {
            tag.transform.SetParent(guankaPanel.transform);
        }
        tag.transform.SetAsLastSibling();
        littleUnionCity.littleTileGameObject = tag;
        SmallMapTag mapTag = tag.GetComponent<SmallMapTag>();
        if (mapTag == null)
        {
            mapTag = tag.AddComponent<SmallMapTag>();
        }
        mapTag.littleTile = littleUnionCity;
        Vector2 tempBuildingWorldPosition = MapTool.Position2Coordinate(littleUnionCity.littleTilePosition);
        tempBuildingWorldPosition = MapTool.Tile2World(tempBuildingWorldPosition);
        Vector2 tempBuildingPosition = tempBuildingWorldPosition - new Vector2(0, -worldMapHaflSize.y);

        Vector2 percent = new Vector2(tempBuildingPosition.x / worldMapHaflSize.x, tempBuildingPosition.y / worldMapHaflSize.y);

        Vector3 localPosition = new Vector3(littleMapHalfSize.x * percent.x, littleMapHalfSize.y * percent.y, 0);
        Vector3 forePosition = mapContent.transform.TransformPoint(localPosition);



        tag.transform.position = forePosition;


        // Owners 2, 3 and 5 also draw each entry of buildingPositionList as a normal tag. Those
        // tags go under mapContent rather than the group panel, so the mode toggles do not hide
        // them.
        if (littleUnionCity.littleTileOwner == 2 || littleUnionCity.littleTileOwner == 3)
        {
            for (int i = 0; i < littleUnionCity.buildingPositionList.Count; i++)
            {
                ShowLittleBuilding(littleUnionCity.buildingPositionList[i]);
            }

            // Levels outside 1 to 6, or types other than 4 and 5, activate no marker child.
            if (littleUnionCity.littleTileType == 4)
            {
                if (littleUnionCity.littleTileLevel == 1)
                {
                    tag.transform.GetChild(15).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 2)
                {
                    tag.transform.GetChild(14).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 3)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 4)
                {
                    tag.transform.GetChild(12).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 5)
                {
                    tag.transform.GetChild(11).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 6)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (littleUnionCity.littleTileType == 5)
            {
                tag.transform.GetChild(22).gameObject.SetActive(true);
            }

        }
        else if (littleUnionCity.littleTileOwner == 4)
        {
            // Owner 4 shows markers but does not draw its buildingPositionList.
            if (littleUnionCity.littleTileType == 4)
            {
                if (littleUnionCity.littleTileLevel == 1)
                {
                    tag.transform.GetChild(5).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 2)
                {
                    tag.transform.GetChild(4).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 3)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 4)
                {
                    tag.transform.GetChild(2).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 5)
                {
                    tag.transform.GetChild(1).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 6)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (littleUnionCity.littleTileType == 5)
            {
                tag.transform.GetChild(21).gameObject.SetActive(true);
            }
        }
        else if (littleUnionCity.littleTileOwner == 5)
        {
            for (int i = 0; i < littleUnionCity.buildingPositionList.Count; i++)
            {
                ShowLittleBuilding(littleUnionCity.buildingPositionList[i]);
            }

            if (littleUnionCity.littleTileType == 4)
            {
                if (littleUnionCity.littleTileLevel == 1)
                {
                    tag.transform.GetChild(10).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 2)
                {
                    tag.transform.GetChild(9).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 3)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 4)
                {
                    tag.transform.GetChild(7).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 5)
                {
                    tag.transform.GetChild(6).gameObject.SetActive(true);
                }
                else if (littleUnionCity.littleTileLevel == 6)
                {
                    tag.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (littleUnionCity.littleTileType == 5)
            {
                tag.transform.GetChild(23).gameObject.SetActive(true);
            }
        }




        // Owners 2, 3 and 4 get the union flag and names. Every other owner, including 5, gets the
        // city name from the Npccity table.
        if (littleUnionCity.littleTileOwner == 2 || littleUnionCity.littleTileOwner == 3 || littleUnionCity.littleTileOwner == 4)
        {
            SetOccupiedCity(littleUnionCity);
        }
        else
        {
            SetUnoccupiedCity(littleUnionCity);
        }
    }
    void SetUnoccupiedCity(LittleUnionCity littleUnionCity)
    {
        // Looks up the record by fixedID. Unlike the deep searches below, "cityname" is looked up
        // directly under the tag root.
        Npccity tempdata = ADataAtlasManager.GetDataWithTypeById<Npccity>(littleUnionCity.fixedID);
        Text cityname = littleUnionCity.littleTileGameObject.transform.FindChild("cityname").GetComponent<Text>();
        cityname.gameObject.SetActive(true);
        SoldierHelper.SetI18NName(cityname, tempdata.cityname);
        ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "buildingNameTag").gameObject.SetActive(false);
    }
    void SetOccupiedCity(LittleUnionCity littleUnionCity)
    {
        // Shows the union name block and hides the plain city name, the reverse of
        // SetUnoccupiedCity.
        ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "buildingNameTag").gameObject.SetActive(true);
        ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "cityname").gameObject.SetActive(false);


        MyImage icon = ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "guildflag").GetComponent<MyImage>();
        Text tempShortName = ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "allianceName").GetComponent<Text>();
        Text tempName = ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "unionname").GetComponent<Text>();
        Text tempPlayerName = ZaldeVexTools.FindDeepChild(littleUnionCity.littleTileGameObject.transform, "playername").GetComponent<Text>();

        SoldierHelper.SetIcon(icon, littleUnionCity.unionFlagIcon);
        SoldierHelper.SetName(tempShortName, littleUnionCity.unionShortName);
        SoldierHelper.SetName(tempName, littleUnionCity.unionName);
        SoldierHelper.SetName(tempPlayerName, littleUnionCity.unionLeaderName);
    }

    //callback
    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 destinyWorldPosition;
        // Resolves the destination in three ways: a building tag gives its stored position, the
        // alliance flag gives its coordinate, and anything else is treated as empty map. The
        // components are read from the parent of the hit object, so that object must be a direct
        // child of the tag root.
        GameObject tagMark = eventData.pointerEnter;
        SmallMapTag mapTag = tagMark.transform.parent.GetComponent<SmallMapTag>();
        if (mapTag != null)
        {
            int position = mapTag.littleTile.littleTilePosition;
            Vector2 littleBuildingCoordinate = MapTool.Position2Coordinate(position);
            destinyWorldPosition = MapTool.Tile2World(littleBuildingCoordinate);
        }
        else
        {
            SmallAllianceTag allianceFlag = tagMark.transform.parent.GetComponent<SmallAllianceTag>();
            if (allianceFlag != null)
            {
                Vector2 littleBuildingCoordinate = allianceFlag.coordinate;

                destinyWorldPosition = MapTool.Tile2World(littleBuildingCoordinate);
            }
            else
            {
                // Inverts the placement mapping. With the default sizes, local (690, 345) gives
                // fraction (0.5, 0.5), then (5126.4, 2563.2), then (5126.4, -2563.2) after the y
                // shift, matching the forward example.
                Vector3 mousePosition = AUIManager.instance.uiCamera.ScreenToWorldPoint(eventData.position);
                Vector3 localPosition = mapContent.transform.InverseTransformPoint(mousePosition);
                Vector2 percent = new Vector2(localPosition.x / littleMapHalfSize.x, localPosition.y / littleMapHalfSize.y);
                destinyWorldPosition = new Vector2(worldMapHaflSize.x * percent.x, worldMapHaflSize.y * percent.y);
                destinyWorldPosition += new Vector2(0, -worldMapHaflSize.y);
            }
        }

        Jump2Coordinate(destinyWorldPosition);
    }

    //jump coordinate
    public void Jump2Coordinate(Vector2 destinyWorldPosition)
    {
        // A point outside the tile bounds returns early, leaving the dialog open with no jump.
        Vector2 tileCoordinate = MapTool.World2Tile(destinyWorldPosition);

        if (MapTool.IsTileOutOfBound(tileCoordinate))
        {
            return;
        }

        //snap to the nearest own or alliance building within radius.
        tileCoordinate = DetermineNearTile(tileCoordinate);

        // (-1, -1) is the "nothing within radius" result of DetermineNearTile, so the raw clicked
        // tile is used instead.
        if (tileCoordinate == new Vector2(-1, -1))
        {//no tile is valid, jump to destination.
            tileCoordinate = MapTool.World2Tile(destinyWorldPosition);
        }

        Vector2 tempVector = MapTool.Tile2World(tileCoordinate);
        // The main camera's z is kept, so only x and y change.
        Vector3 world3D = new Vector3(tempVector.x, tempVector.y, Camera.main.transform.position.z);

        //jump
        AUIManager.openedDialogs["smallMapView"].AddClosed(d =>
            {
                ViewHUDLogic.Instance.LetsGoHome(world3D, tileCoordinate, true, false, null, true);
            });
        AUIManager.CloseDialog("smallMapView");
    }

    //find the nearest known building within radius of the tile.
    Vector2 DetermineNearTile(Vector2 tileCoordinate)
    {
        Vector2 result = new Vector2(-1, -1);
        int nearDistance = radius;

        for (int i = 0; i < myCityList.Count; i++)
        {
            CheckTile(tileCoordinate, myCityList[i], ref nearDistance, ref result);
        }

        for (int i = 0; i < myFortressList.Count; i++)
        {
            CheckTile(tileCoordinate, myFortressList[i], ref nearDistance, ref result);
        }

        for (int i = 0; i < comradeCityList.Count; i++)
        {
            CheckTile(tileCoordinate, comradeCityList[i], ref nearDistance, ref result);
        }

        for (int i = 0; i < comradeFortressList.Count; i++)
        {
            CheckTile(tileCoordinate, comradeFortressList[i], ref nearDistance, ref result);
        }

        for (int i = 0; i < myCityMoveList.Count; i++)
        {
            CheckTile(tileCoordinate, myCityMoveList[i], ref nearDistance, ref result);
        }

        for (int i = 0; i < unionCityList.Count; i++)
        {
            CheckTile(tileCoordinate, unionCityList[i], ref nearDistance, ref result);
        }

        return result;
    }

    /// <summary>
    /// Updates the running best distance and coordinate through ref, so each accepted tile tightens
    /// the bound for the rest of the scan.
    /// </summary>
    void CheckTile(Vector2 tileCoordinate, LittleTile littleTile, ref int nearDistance, ref Vector2 result)
    {
        Vector2 littleTileCoordinate = MapTool.Position2Coordinate(littleTile.littleTilePosition);
        int distance = Distance(littleTileCoordinate, tileCoordinate);

        if (distance <= nearDistance)
        {
            nearDistance = distance;
            result = littleTileCoordinate;
        }
    }

    public int Distance(Vector2 vec1, Vector2 vec2)
    {
        // Manhattan distance on truncated coordinates. For example, (3.7, 1) and (1, 4) give 2 + 3
        // = 5.
        return Mathf.Abs((int)vec1.x - (int)vec2.x) + Mathf.Abs((int)vec1.y - (int)vec2.y);
    }

    public static void Request()
    {
        // The request carries only the id 91, which matches the Net attributes on the two handlers
        // below. The completion callback is empty, and the reply is handled by those attributed
        // methods.
        ANetManager.SocketGameSend((writer) =>
            {
                writer.WriteInt32(91);
            }, () =>
            {
            });
    }

    [Net(NetServerType.Game, NetHandleStep.Read, 91)]
    public static void ReadLittleMapHandler(NetStream reader)
    {
        // Consumes the leading byte so the stream is positioned at the first count.
        byte idxid = reader.ReadByte();

        Int32 myCityCount = reader.ReadInt32();
        myCityList.Clear();
        for (int i = 0; i < myCityCount; i++)
        {
            LittleTile littleTile = new LittleTile();
            littleTile.ReadFromNet(reader);
            littleTile.littleTileOwner = 1;
            littleTile.littleTileType = 1;
            myCityList.Add(littleTile);
        }

        Int32 myFortCount = reader.ReadInt32();
        myFortressList.Clear();
        for (int i = 0; i < myFortCount; i++)
        {
            LittleTile littleTile = new LittleTile();
            littleTile.ReadFromNet(reader);
            littleTile.littleTileOwner = 1;
            littleTile.littleTileType = 3;
            myFortressList.Add(littleTile);
        }

        Int32 comradeCityCount = reader.ReadInt32();
        comradeCityList.Clear();
        for (int i = 0; i < comradeCityCount; i++)
        {
            LittleTile littleTile = new LittleTile();
            littleTile.ReadFromNet(reader);
            littleTile.littleTileOwner = 2;
            littleTile.littleTileType = 1;
            comradeCityList.Add(littleTile);
        }

        Int32 comradeFortCount = reader.ReadInt32();
        comradeFortressList.Clear();
        for (int i = 0; i < comradeFortCount; i++)
        {
            LittleTile littleTile = new LittleTile();
            littleTile.ReadFromNet(reader);
            littleTile.littleTileOwner = 2;
            littleTile.littleTileType = 3;
            comradeFortressList.Add(littleTile);
        }

        Int32 myCityMoveCount = reader.ReadInt32();
        myCityMoveList.Clear();
        for (int i = 0; i < myCityMoveCount; i++)
        {
            LittleTile littleTile = new LittleTile();
            littleTile.ReadFromNet(reader);
            littleTile.littleTileOwner = 1;
            littleTile.littleTileType = 2;
            myCityMoveList.Add(littleTile);
        }

        Int32 unionCityCount = reader.ReadInt32();
        unionCityList.Clear();
        for (int i = 0; i < unionCityCount; i++)
        {
            LittleUnionCity littleUnionCity = new LittleUnionCity();
            littleUnionCity.ReadFromNet(reader);
            // The owner field for union entries is not assigned here, so it keeps whatever
            // ReadFromNet set.
            littleUnionCity.littleTileType = 4;//npccity
            unionCityList.Add(littleUnionCity);
        }

        Int32 guankaCount = reader.ReadInt32();
        guankaList.Clear();
        for (int i = 0; i < guankaCount; i++)
        {
            LittleUnionCity littleUnionCity = new LittleUnionCity();
            littleUnionCity.ReadFromNet(reader);
            littleUnionCity.littleTileType = 5;//guanka
            guankaList.Add(littleUnionCity);
        }
    }

    [Net(NetServerType.Game, NetHandleStep.Done, 91)]
    public static void ReadLittleMapHandler()
    {
        ANotifications.OnLittleMapChanged();
    }

    #endregion

    #region ObjectPool
    /// <summary>
    /// Pooled views reset the static Instance when spawned and clear it when despawned, so it
    /// always points at the live view or is null.
    /// </summary>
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
    #endregion
}
