/*
 * Runs the favorite-coordinates screen. It splits the global
 * FavoriteCoordinate.favoriteCoordinateDic into four dictionaries by coordinate type, gives each
 * of four ListViews an adapter, and lets the user tick cells, select all of them or delete them.
 * The edit and OK buttons switch edit mode and refresh every list one frame later. Deletion sends
 * one socket message for each ticked coordinate in the visible tab; the dictionaries and lists are
 * rebuilt only when onFavoriteCoordChanged is raised. A cell's goto button records that cell as
 * ClickedCell, and OnClickFavoriteCoordinate then closes the dialog and moves the map to that
 * tile, clamped to the map border.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewMyFavoriteCoordinatesLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while the view is
    /// despawned; cells reach this view through it.
    /// </summary>
    private static ViewMyFavoriteCoordinatesLogic instance;

    /// <summary>
    /// The cell whose goto button was clicked last; OnClickFavoriteCoordinate reads its coordinate
    /// text.
    /// </summary>
    public ViewMyFavoriteCoordinatesMapper ClickedCell;

    public FavoriteCoordinate selectedFavoriteCoordinate;

    public ListView listViewMy;

    public ListView listViewSign;

    public ListView listViewEnemy;

    public ListView listViewFriend;

    /// <summary>
    /// Keyed by FavoriteCoordinate.position and filled from the ticked cells of one tab just before
    /// a delete.
    /// </summary>
    public Dictionary<int, FavoriteCoordinate> deleteCandidateDic = new Dictionary<int, FavoriteCoordinate>();

    public Dictionary<int, FavoriteCoordinate> selectCandidateDic = new Dictionary<int, FavoriteCoordinate>();

    /// <summary>
    /// Holds both NONE and OWNER coordinates, keyed by position, and is rebuilt by
    /// UpdateDictionary.
    /// </summary>
    public Dictionary<int, FavoriteCoordinate> favoriteMyDic = new Dictionary<int, FavoriteCoordinate>();

    public Dictionary<int, FavoriteCoordinate> favoriteSignDic = new Dictionary<int, FavoriteCoordinate>();

    public Dictionary<int, FavoriteCoordinate> favoriteEnemyDic = new Dictionary<int, FavoriteCoordinate>();

    public Dictionary<int, FavoriteCoordinate> favoriteFriendDic = new Dictionary<int, FavoriteCoordinate>();

    /// <summary>
    /// Edit-mode flag. Every writer in this class keeps selectAll and selectNone opposite to each
    /// other.
    /// </summary>
    public bool isInEditState = false;

    public bool selectAll = false;

    public bool selectNone = true;

    private ViewMyFavoriteCoordinatesLogic()
    {
    }

    public static ViewMyFavoriteCoordinatesLogic Instance
    {
        get { return instance; }
    }

    public override void Awake()
    {
        // The singleton, the subscription and the dictionaries are all set before base.Awake, so
        // code run by base.Awake already sees Instance and the filled data.
        instance = this;
        ANotifications.onFavoriteCoordChanged += OnFavoriteCoordChange;
        UpdateDictionary();
        base.Awake();
    }

    public override void Destroy()
    {
        // Removes the handler added in Awake, so a destroyed view no longer receives coordinate
        // change events.
        ANotifications.onFavoriteCoordChanged -= OnFavoriteCoordChange;
    }

    /// <summary>
    /// Rebuilds the four per-type dictionaries from scratch and skips any type other than NONE,
    /// SIGN, ENEMY, FRIEND and OWNER. Dictionary.Add throws on a duplicate key, so two coordinates
    /// routed to the same dictionary must not share a position, for example a NONE entry and an
    /// OWNER entry at one position.
    /// </summary>
    private void UpdateDictionary()
    {
        favoriteSignDic.Clear();
        favoriteEnemyDic.Clear();
        favoriteFriendDic.Clear();
        favoriteMyDic.Clear();
        foreach (var gem in FavoriteCoordinate.favoriteCoordinateDic.Values)
        {
            if (gem.type == CoordinateType.NONE)
            {
                favoriteMyDic.Add(gem.position, gem);
            }
            else if (gem.type == CoordinateType.SIGN)
            {
                favoriteSignDic.Add(gem.position, gem);
            }
            else if (gem.type == CoordinateType.ENEMY)
            {
                favoriteEnemyDic.Add(gem.position, gem);
            }
            else if (gem.type == CoordinateType.FRIEND)
            {
                favoriteFriendDic.Add(gem.position, gem);
            }
            else if (gem.type == CoordinateType.OWNER)
            {
                favoriteMyDic.Add(gem.position, gem);
            }
        }
    }

    public override void StartBegin()
    {
        // Opening this view closes the modulesDialogWorld dialog first.
        AUIManager.CloseDialog("modulesDialogWorld");
    }

    /// <summary>
    /// Each list key finds the ListView on its Grid child, attaches a new adapter with its own
    /// coordinateType value from 1 to 4, and assigns it. Only the list_my case also activates the
    /// Grid's parent object.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "list_my":
                listViewMy = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                ViewMyFavoriteCoordinatesAdapter listAdapterMy =
                    listViewMy.gameObject.AddComponent<ViewMyFavoriteCoordinatesAdapter>();
                listAdapterMy.coordinateType = 1;
                listViewMy.Adapter = listAdapterMy;
                listViewMy.transform.parent.gameObject.SetActive(true);
                break;
            case "list_sign":
                listViewSign = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                ViewMyFavoriteCoordinatesAdapter listAdapterSign =
                    listViewSign.gameObject.AddComponent<ViewMyFavoriteCoordinatesAdapter>();
                listAdapterSign.coordinateType = 2;
                listViewSign.Adapter = listAdapterSign;
                break;
            case "list_enemy":
                listViewEnemy = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                ViewMyFavoriteCoordinatesAdapter listAdapterEnemy =
                    listViewEnemy.gameObject.AddComponent<ViewMyFavoriteCoordinatesAdapter>();
                listAdapterEnemy.coordinateType = 3;
                listViewEnemy.Adapter = listAdapterEnemy;
                break;
            case "list_friend":
                listViewFriend = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                ViewMyFavoriteCoordinatesAdapter listAdapterFriend =
                    listViewFriend.gameObject.AddComponent<ViewMyFavoriteCoordinatesAdapter>();
                listAdapterFriend.coordinateType = 4;
                listViewFriend.Adapter = listAdapterFriend;
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_edit":
            {
                // Enters edit mode with nothing selected, swaps the edit button for OK, shows the
                // button group, and then refreshes every list on the next frame.
                button.onClick.AddListener(() =>
                {
                    isInEditState = true;
                    selectAll = false;
                    selectNone = true;
                    ZaldeVexTools.FindDeepChild(transform, "Button_ok").gameObject.SetActive(true);
                    ZaldeVexTools.FindDeepChild(transform, "Button_edit").gameObject.SetActive(false);
                    ZaldeVexTools.FindDeepChild(transform, "btnGroup").gameObject.SetActive(true);
                    StartCoroutine(RefreshAllListview());
                });
                break;
            }
            case "btn_ok":
            {
                // Leaves edit mode: clears selectCandidateDic, resets select-all, restores the
                // edit button, hides the button group and refreshes the lists.
                button.onClick.AddListener(() =>
                {
                    selectCandidateDic.Clear();
                    isInEditState = false;
                    selectAll = false;
                    selectNone = true;
                    ZaldeVexTools.FindDeepChild(transform, "Button_ok").gameObject.SetActive(false);
                    ZaldeVexTools.FindDeepChild(transform, "Button_edit").gameObject.SetActive(true);
                    ZaldeVexTools.FindDeepChild(transform, "btnGroup").gameObject.SetActive(false);
                    StartCoroutine(RefreshAllListview());
                });
                break;
            }
            case "Btn_selectAll":
            {
                button.onClick.AddListener(OnClickSelectAll);
                break;
            }
            case "Btn_delect":
            {
                button.onClick.AddListener(() =>
                {
                    // Gathers the ticked cells of the visible tab first, because
                    // DeleteSelectedCoords only reads deleteCandidateDic.
                    FindAllSelectedCoords();
                    DeleteSelectedCoords();
                });
                break;
            }
        }
    }

    /// <summary>
    /// Waits one frame through yield return null, then refreshes all four lists without a
    /// completion callback. All four ListViews must already be bound by Bind.
    /// </summary>
    private IEnumerator RefreshAllListview()
    {
        yield return null;
        listViewMy.RefreshData(null);
        listViewSign.RefreshData(null);
        listViewEnemy.RefreshData(null);
        listViewFriend.RefreshData(null);
    }

    public override void StartEnd()
    {
        // gou has to be found here before OnClickSelectAll runs, because that method shows or
        // hides it.
        gou = ZaldeVexTools.FindDeepChild(transform, "gou").gameObject;
        gou.SetActive(false);
    }

    /// <summary>
    /// Turns off the goto button on every cell of the grid and skips children that have no mapper.
    /// </summary>
    private void SetJumpButtonStateOff(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (mapper != null)
            {
                mapper.gotoButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Counterpart of SetJumpButtonStateOff that re-enables each mapped cell's goto button.
    /// </summary>
    private void SetJumpButtonStateOn(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (mapper != null)
            {
                mapper.gotoButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Shows each mapped cell's toggle panel without changing the toggle value.
    /// </summary>
    private void SetToggleOn(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (mapper != null)
            {
                mapper.togglePanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unticks and hides every cell's toggle. The GetComponent result is used directly, so every
    /// child of the grid must carry a mapper.
    /// </summary>
    private void SetToggleOff(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            mapper.toggle.isOn = false;
            mapper.togglePanel.SetActive(false);
        }
    }


    public GameObject gou;

    /// <summary>
    /// Flips between select-all and select-none. From the start state, where selectAll is false,
    /// one click sets selectAll true and shows gou, and a second click reverts both. Only the first
    /// active tab among sign, enemy and friend is updated; the my list is never touched here.
    /// </summary>
    public void OnClickSelectAll()
    {
        if (selectAll == false)
        {
            selectAll = true;
            selectNone = false;
        }
        else
        {
            selectAll = false;
            selectNone = true;
        }
        gou.SetActive(selectAll);
        if (listViewSign.gameObject.activeInHierarchy)
        {
            ToggleAll(listViewSign.transform);
        }
        else if (listViewEnemy.gameObject.activeInHierarchy)
        {
            ToggleAll(listViewEnemy.transform);
        }
        else if (listViewFriend.gameObject.activeInHierarchy)
        {
            ToggleAll(listViewFriend.transform);
        }
    }

    /// <summary>
    /// Sets every cell's toggle to match selectAll, so every child of the grid must have a mapper.
    /// </summary>
    private void ToggleAll(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (selectAll == true)
            {
                mapper.toggle.isOn = true;
            }
            else
            {
                mapper.toggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Unticks the cells in each of the sign, enemy and friend grids that is not the given one, so
    /// ticks remain only in the given tab. The my list is left as it is.
    /// </summary>
    public void UncheckOtherTabs(Transform gridTransform)
    {
        if (listViewSign.transform != gridTransform)
        {
            UncheckTab(listViewSign.transform);
        }
        if (listViewEnemy.transform != gridTransform)
        {
            UncheckTab(listViewEnemy.transform);
        }
        if (listViewFriend.transform != gridTransform)
        {
            UncheckTab(listViewFriend.transform);
        }
    }

    private void UncheckTab(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (mapper != null)
            {
                mapper.toggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Clears the previous candidates, then scans only the first active tab in the order sign,
    /// enemy, friend. If none of them is active, the dictionary stays empty.
    /// </summary>
    private void FindAllSelectedCoords()
    {
        deleteCandidateDic.Clear();
        if (listViewSign.gameObject.activeInHierarchy)
        {
            FindSelectedCoordsInSingleTab(listViewSign.transform);
        }
        else if (listViewEnemy.gameObject.activeInHierarchy)
        {
            FindSelectedCoordsInSingleTab(listViewEnemy.transform);
        }
        else if (listViewFriend.gameObject.activeInHierarchy)
        {
            FindSelectedCoordsInSingleTab(listViewFriend.transform);
        }
    }

    private void FindSelectedCoordsInSingleTab(Transform gridTransform)
    {
        for (int i = 0; i < gridTransform.childCount; i++)
        {
            Transform child = gridTransform.GetChild(i);
            ViewMyFavoriteCoordinatesMapper mapper = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
            if (mapper.toggle.isOn == true)
            {
                // Keyed by position, so two ticked cells with the same position would make Add
                // throw.
                deleteCandidateDic.Add(mapper.favoriteCoordinate.position, mapper.favoriteCoordinate);
            }
        }
    }

    private void DeleteSelectedCoords()
    {
        // With nothing ticked, shows the choice_delete_coordinate tip and sends nothing.
        if (deleteCandidateDic.Keys.Count == 0)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("choice_delete_coordinate", null, null, "");
        }
        else
        {
            foreach (int gem in deleteCandidateDic.Keys)
            {
                // Declared inside the loop, so each send delegate captures its own coordinate
                // rather than a shared one.
                FavoriteCoordinate favoriteCoordinateToDelete = deleteCandidateDic[gem];
                // Sends one message per coordinate: two fixed leading values, then the position.
                // The response callback is empty, so local state changes only when
                // onFavoriteCoordChanged fires later.
                ANetManager.SocketGameSend(delegate(NetStream writer)
                {
                    writer.WriteInt32(39);
                    writer.WriteByte((byte) 2);
                    writer.WriteInt32(favoriteCoordinateToDelete.position);
                }, delegate
                {
                });
            }
        }
    }

    /// <summary>
    /// Handler for onFavoriteCoordChanged. It rebuilds the dictionaries first, so they are current
    /// before any list refresh starts, and every refresh reports back to OnRefreshDataComplete.
    /// </summary>
    public void OnFavoriteCoordChange()
    {
        UpdateDictionary();
        listViewMy.RefreshData(OnRefreshDataComplete);
        listViewSign.RefreshData(OnRefreshDataComplete);
        listViewEnemy.RefreshData(OnRefreshDataComplete);
        listViewFriend.RefreshData(OnRefreshDataComplete);
    }

    /// <summary>
    /// Can run once for each list refresh. It looks up the transform that FindDeepChild returns for
    /// "Grid"; only if that grid is active in the hierarchy does it show the Panel_toggle of each
    /// of its cells.
    /// </summary>
    private void OnRefreshDataComplete()
    {
        Transform gridTransform = ZaldeVexTools.FindDeepChild(transform, "Grid");
        if (!gridTransform.gameObject.activeInHierarchy)
        {
        }
        else
        {
            for (int i = 0; i < gridTransform.childCount; i++)
            {
                Transform child = gridTransform.GetChild(i);
                ZaldeVexTools.FindDeepChild(child, "Panel_toggle").gameObject.SetActive(true);
            }
        }
    }

    public void OnClickFavoriteCoordinate()
    {
        // Requires ClickedCell, which a cell's goto button sets. The text is split on ',' and the
        // part after ':' in each of the first two pieces is parsed, so "X:12,Y:34" gives 12 and
        // 34. Other shapes make int.Parse or the array indexing throw.
        string text = ClickedCell.coordinate.text;
        string[] coordinates = text.Split(',');
        int tileX = int.Parse(coordinates[0].Split(':')[1]);
        int tileY = int.Parse(coordinates[1].Split(':')[1]);
        // Clamps both axes into the range bufferDistance to size + 1 - bufferDistance. With
        // bufferDistance 5 and width 100, x = 2 becomes 5 and x = 99 becomes 96.
        if (tileX < ATiledMap.bufferDistance)
        {
            tileX = ATiledMap.bufferDistance;
        }
        if (tileY < ATiledMap.bufferDistance)
        {
            tileY = ATiledMap.bufferDistance;
        }
        if (tileX > ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance)
        {
            tileX = ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance;
        }
        if (tileY > ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance)
        {
            tileY = ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance;
        }
        Vector2 clickedTileCoordinate = new Vector2(tileX, tileY);
        Vector2 world = MapTool.Tile2World(clickedTileCoordinate);
        // Keeps the camera's current z, so only x and y change.
        Vector3 world3D = new Vector3(world.x, world.y, Camera.main.transform.position.z);
        // Registers the map move as a close callback before CloseDialog runs, so the move happens
        // once the CoordinateListView dialog has closed.
        AUIManager.openedDialogs["CoordinateListView"].AddClosed(delegate(Dialog d)
        {
            AWorldMapLogic worldMapLogic = AWorldMapLogic.instance;
            TileInfo tileInfo;
            worldMapLogic.tileInfoDic.TryGetValue(MapTool.MakeKey(clickedTileCoordinate), out tileInfo);
            // If no tile info is known, the current object becomes a new empty-land object only
            // when the map reports no physics at that tile; otherwise currentWorldObject keeps its
            // previous value.
            if (tileInfo == null)
            {
                if (AMapPhysic.Instance.IsNonePhysic((int) clickedTileCoordinate.x, (int) clickedTileCoordinate.y))
                {
                    WorldBaseObject emptyLand = new WorldEmptyLand(clickedTileCoordinate);
                    ANetModulesDataAtlas.currentWorldObject = emptyLand;
                }
            }
            else
            {
                ANetModulesDataAtlas.currentWorldObject = tileInfo.worldObject;
            }
            ViewHUDLogic.Instance.LetsGoHome(world3D, clickedTileCoordinate, true, false, delegate
            {

            }, true);
        });
        AUIManager.CloseDialog("CoordinateListView");
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Clears the singleton after the base despawn, so Instance stays null until the next
        // OnSpawn.
        instance = null;
    }
}
