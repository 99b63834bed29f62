/*
 * Fills list rows from producesInfo, one FragementProduceInfo per row. Each row's Bind writes the
 * entry's name and description and sets its go and unopened buttons from the entry's state. A
 * state of 1 wires the go button to Jump2CoordianteFromFragment. That method turns the entry's
 * position into a tile coordinate and clamps it inside the map's buffer margin. It then closes
 * every dialog and moves the view there, switching out of the city first when needed.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFragmentProduceInfoAdapter:ListViewAdapter
{
    public List<FragementProduceInfo> producesInfo = new List<FragementProduceInfo>();
    /// <summary>
    /// Row index maps straight to the list index, and GetCount reports the same list's size.
    /// </summary>
    public override void FillItemData(GameObject item, int cellindex)
    {
        var cell = item.GetComponent<ViewFragmentProductCellInfoMapper>();
        cell.FillFragment(producesInfo[cellindex]);
    }

    public override int GetCount()
    {
        return producesInfo.Count;
    }
}
public class ViewFragmentProductCellInfoMapper : ListViewCell
{
    /// <summary>
    /// A default instance, so binding before FillFragment reads empty fields instead of null.
    /// </summary>
    public FragementProduceInfo produceInfo = new FragementProduceInfo();
    public MyImage icon;
    public Text name;
    public Text info;
    public Button goBtn;
    public Button unOpenbtn;
    protected override bool IsBindOnAwake
    {
        get { return true; }
    }
    protected override bool IsBindOverrited
    {
        get { return false; }
    }
    public override void StartBegin()
    {
     
    }

    #region bind
    /// <summary>
    /// The icon image is only captured here; no sprite is assigned to it.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        UnityEngine.Events.UnityAction ul = null;
        switch (dataBind.key)
        {
            case "icon":
                {
                    icon = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "name":
                {
                    name = dataBind.GetComponent<Text>();
                    name.text = produceInfo.name;
                    break;
                }
            case "info":
                {
                    info = dataBind.GetComponent<Text>();
                    info.text = produceInfo.description;
                    break;
                }
            // Panel_unopen may bind before or after this key, hence the null checks; both cases
            // set unOpenbtn from the same state test, so either order ends with the same
            // visibility.
            case "Panel_btngo":
                goBtn = dataBind.GetComponent<Button>();
                goBtn.onClick.RemoveAllListeners();
                // Any state other than 1 leaves the go button with no listener at all, since it
                // was cleared just above.
                if (produceInfo.state == 1)
                {
                    if (unOpenbtn != null) unOpenbtn.SetActive(false);
                    goBtn.onClick.AddListener(ul = () =>
                    {
                        // produceInfo is read when the button is clicked, so the latest
                        // FillFragment entry is used.
                        Vector2 coordinate = MapTool.Position2Coordinate(produceInfo.position);
                        Jump2CoordianteFromFragment(coordinate);

                    });
                }
                else
                {
                    if (unOpenbtn != null) unOpenbtn.SetActive(true);
                }
                break;
            case "Panel_unopen":
                unOpenbtn = dataBind.GetComponent<Button>();
                if (produceInfo.state == 1)
                {
                    unOpenbtn.SetActive(false);
                }
                else
                {
                    unOpenbtn.SetActive(true);
                }
                break;
        }
        yield break;
    }
    #endregion

    public void FillFragment(FragementProduceInfo produceInfo)
    {
        this.produceInfo = produceInfo;
        RefreshDataBind();
    }

    /// <summary>
    /// Returns false and shows the "not_in_range" tip when the tile is out of bounds; otherwise it
    /// closes every dialog and returns true.
    /// </summary>
    public static bool Jump2CoordianteFromFragment(Vector2 tiledPos)
    {
        if (MapTool.IsTileOutOfBound(tiledPos))
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("not_in_range");
            return false;
        }
        AUIManager.CloseAllDialogs();

        Vector2 gotoCoor = tiledPos;

        //返回的坐标有时会在越界的层，所以强制修改
        var x = (int)gotoCoor.x;
        var y = (int)gotoCoor.y;

        // Each axis is clamped to [bufferDistance, size + 1 − bufferDistance]; with a buffer of 5
        // and width 100, x = 2 becomes 5 and x = 99 becomes 96.
        if (x < ATiledMap.bufferDistance)
        {
            x = ATiledMap.bufferDistance;
        }
        if (y < ATiledMap.bufferDistance)
        {
            y = ATiledMap.bufferDistance;
        }

        if (x > ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance)
        {
            x = ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance;
        }
        if (y > ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance)
        {
            y = ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance;
        }

        gotoCoor = new Vector2(x, y);

        var world2D = MapTool.Tile2World(gotoCoor);
        // The camera's current z is kept, so only the x/y target changes.
        var world3D = new Vector3(world2D.x, world2D.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);

        // From the city, the HUD buttons are swapped and the move runs in the Switch2World
        // callback; on the world map it runs at once.
        if (ASceneManager.Instance.isInCity)
        {
            AUIManager.HideUINode("HUD", "worldButton");
            AUIManager.ShowUINode("HUD", "cityButton");

            ASceneManager.Instance.Switch2World(() =>
            {
                ViewHUDLogic.Instance.LetsGoHome(world3D, world2D, true, false, null, true);
            }, false);
        }
        else
        {
            ViewHUDLogic.Instance.LetsGoHome(world3D, world2D, true, false, null, true);
        }

        // Reached on both paths without waiting for the Switch2World callback.
        return true;
    }
}
