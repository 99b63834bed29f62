/*
 * Shows the level table of a fortress or camp selected on the world map. In StartBegin,
 * ViewWorldObjectDetailLogic loads the "base" Worldbuilding and, for those object types, appends
 * the level rows "base1" to "base30". Bind fills the name, description and level texts, builds a
 * header row from the building's parameter names and attaches ViewWorldObjectDetailAdapter to the
 * list. The adapter reads the rows back through the static Instance, writes one row per level and
 * highlights the row that matches the player's main castle level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

//listview adapter class
public class ViewWorldObjectDetailAdapter : ListViewAdapter
{
    public override void Initialize()
    {
    }

    public override int GetCount()
    {
        // The row count comes from the view's level list, so Instance must be set before the list
        // asks for it.
        return ViewWorldObjectDetailLogic.Instance.mainCastleList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        InfoListCell listCell = item.GetComponent<InfoListCell>();
        // The column count is the number of parameter names plus one, matching the header row
        // built for "details_gaugeHead".
        InitBoxText(listCell, ViewWorldObjectDetailLogic.Instance.mainCastle.paramNameList.Count + 1, cellindex);
        // Rows are zero-based, so a main castle at level 5 highlights row index 4.
        if (cellindex == AWorldMapLogic.instance.myMainCastle.worldObject.GetLevel() - 1)
        {
            listCell.bg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Column 0 holds the one-based level number, and column i holds paramList[i - 1] of the row at
    /// cellindex. For example, row 0 shows "1" followed by that level's values.
    /// </summary>
    public void InitBoxText(InfoListCell listCell,int boxrCount,int cellindex)
    {
        listCell.InitCellBox(boxrCount,false);
        listCell.boxTextList[0].text = (cellindex+1).ToString();
        for (int i = 1; i < listCell.boxTextList.Count; i++)
        {
            listCell.boxTextList[i].text = ViewWorldObjectDetailLogic.Instance.mainCastleList[cellindex].paramList[i-1];
        }
    }
}

public class ViewWorldObjectDetailLogic : UIViewDataBind
{

    private static ViewWorldObjectDetailLogic instance;

    private ViewWorldObjectDetailLogic()
    {
    }


    public static ViewWorldObjectDetailLogic Instance
    {
        get
        {
            return instance;
        }
    }

    public WorldBaseObject worldObject;

    public ListView listviewInstance;

    public List<Worldbuildinglevel> mainCastleList = new List<Worldbuildinglevel>();

    public Worldbuilding mainCastle = new Worldbuilding();

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        mainCastle = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("base");
        worldObject = ANetModulesDataAtlas.currentWorldObject;
        if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS || worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP) 
        {
            // Looks up rows by the IDs "base1" through "base30" and appends them; other object
            // types leave the list as it is.
            for (int i = 1; i <= 30; i++)
            {
                Worldbuildinglevel tmpCastleBase = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>("base"+i.ToString());
                mainCastleList.Add(tmpCastleBase);
            }
        }

       
      
    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "build_level1":
                Text txtlevel = dataBind.GetComponent<Text>();
                // Uses the Text's existing content as the format string, with the object's level
                // as its argument.
                txtlevel.text = string.Format(txtlevel.text, worldObject.GetLevel());
                break;

            case "details_list":
                listviewInstance = dataBind.GetComponentInChildren<ListView>();
                // A new adapter component is added each time this key is bound.
                listviewInstance.Adapter = listviewInstance.gameObject.AddComponent<ViewWorldObjectDetailAdapter>();
                break;

            case "build_name":
            case "details_buildingName":
                {
                    dataBind.Text.text = worldObject.GetName();
                    break;

                }
            case "build_profile":
                {
                    dataBind.Text.text = worldObject.GetDescription();
                    break;

                }

            case "details_gaugeHead":
                {

                    InfoListCell listCell = dataBind.GetComponent<InfoListCell>();
                    // The header has one "lv" column followed by one localized column per
                    // parameter name, the same width as each data row.
                    listCell.InitCellBox(mainCastle.paramNameList.Count + 1, false);
                    listCell.boxTextList[0].text = RedAlertTools.GetStringContentSafe("lv");
                    for (int i = 1; i <= mainCastle.paramNameList.Count; i++)
                    {
                        listCell.boxTextList[i].text = RedAlertTools.GetStringContentSafe(mainCastle.paramNameList[i - 1]);
                    }
                    break;
            }
        }
        
        yield return 0;
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared so that the adapter and other static callers stop reaching a despawned view.
        instance = null;

    }
}
