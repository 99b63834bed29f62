/*
 * Builds the HUD list of the player's troops that are outside the city and fills each list cell
 * with text, icon and buttons that depend on the troop's state. Initialize merges garrisoned
 * troops and marching troops into outsideTroopsList and drops repeated database ids. GetCount and
 * FillItemData then read that list by cell index. FillItemData also records each cell mapper in
 * the static hudEventCellMapper, keyed by troop id, and Initialize and OnDestroy clear it. The
 * static helpers reach the list through instance, set in Awake, and the cell lookup in
 * GetAttackMonsterAccBtn relies on child order matching list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHUDExpeditionTroopsAdapter : ListViewAdapter
{
    /// <summary>
    /// Set in Awake; the static helpers read outsideTroopsList through it.
    /// </summary>
    public static ViewHUDExpeditionTroopsAdapter instance;
    /// <summary>
    /// Troop list with unique ids; entry i is the data for cell index i in FillItemData.
    /// </summary>
    public List<WorldTroop> outsideTroopsList = new List<WorldTroop>();
    /// <summary>
    /// Maps a troop's dataBaseId, as a string, to the cell mapper last filled for it, so filling
    /// the same troop again overwrites the earlier entry.
    /// </summary>
    public static Dictionary<string, HUDEventCellMapper> hudEventCellMapper = new Dictionary<string, HUDEventCellMapper>();

    void Awake()
    {
        instance = this;
    }

    public override void Initialize()
    {
        // Records ids already added so a troop reported by both sources appears once. Garrisoned
        // troops go in first, so for a shared id the garrisoned entry is kept and the converted
        // marching one is dropped.
        List<long> troopIdList = new List<long>();
        outsideTroopsList.Clear();
        // Drops mappers from an earlier fill before the list is rebuilt.
        hudEventCellMapper.Clear();

        List<WorldTroop> tempList = WorldTroop.GetMyStaticTroopsByType(WorldTroop.GarrisonInfoType.All, WorldTroop.SortType.None, 0, 0);
        for (int i = 0; i < tempList.Count; i++)
        {
            if (!troopIdList.Contains(tempList[i].dataBaseId))
            {
                troopIdList.Add(tempList[i].dataBaseId);
                outsideTroopsList.Add(tempList[i]);
            }
        }

        List<WorldExpeditionTroop> tempList2 = WorldExpeditionTroop.GetSelfExpeditionInfoList();
        for (int i = 0; i < tempList2.Count; i++)
        {
            // Converted so both sources share the WorldTroop type; the duplicate check uses the
            // converted troop's dataBaseId.
            WorldTroop tempTroop = tempList2[i].CovertToWorldTroop();
            if (!troopIdList.Contains(tempTroop.dataBaseId))
            {
                troopIdList.Add(tempTroop.dataBaseId);
                outsideTroopsList.Add(tempTroop);
            }
        }
    }

    public override int GetCount()
    {
        return outsideTroopsList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        HUDEventCellMapper hudEventMapper = item.GetComponent<HUDEventCellMapper>();
        WorldTroop troop = outsideTroopsList[cellindex];

        // The cell keeps its troop and id so GetAttackMonsterAccBtn can match a child cell to a
        // list entry by dataBaseId.
        hudEventMapper.worldTroop = troop;
        hudEventMapper.timerID = troop.dataBaseId.ToString();
        hudEventCellMapper[hudEventMapper.timerID] = hudEventMapper;
        // Icons are reset on every fill, because only the Create branch changes them and earlier
        // state on the same item would otherwise carry over.
        hudEventMapper.icon1.SetActive(true);
        hudEventMapper.icon2.SetActive(false);

        // No linked expedition queue means the troop is stationary on a world object; otherwise
        // the else branch treats it as marching.
        if (troop.linkedExpeditionQueue == null)
        {
            // 静驻
            hudEventMapper.isInExpedition = false;

            // Tile coordinates of the object the troop occupies; the garrison branches show them
            // truncated to ints, so (12.0, 34.0) becomes "12,34".
            Vector2 pos = troop.linkedWorldObj.linkedTile.tilePos;

            // 加速按钮都是置灰的
            hudEventMapper.accButton.gameObject.SetActive(false);
            hudEventMapper.backButton.gameObject.SetActive(true);

            WorldTroop.GarrisonInfoType state = troop.GetState();
            // Branch order matters: the MAP_MASS check on countdownInfo runs only when the state
            // is none of ZhuZha, Fuben, ZhuFang, Collected or Create, and Train is tested after
            // it. If no branch matches, the cell keeps only the defaults set above.
            if (state == WorldTroop.GarrisonInfoType.ZhuZha)
            {
                hudEventMapper.jiJie.gameObject.SetActive(false);
                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_zhuzha");
                hudEventMapper.troopState = "troops_zhuzha";
                hudEventMapper.progressTime1.text = $"{(int)pos.x},{(int)pos.y}";

                hudEventMapper.progressBar.gameObject.SetActive(false);
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_zhuzha");
            }
            else if (state == WorldTroop.GarrisonInfoType.Fuben)
            {
                hudEventMapper.jiJie.gameObject.SetActive(false);
                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("ruinsing");
                // Fuben uses the same troopState key as ZhuZha, while its title and icon differ.
                hudEventMapper.troopState = "troops_zhuzha";
                hudEventMapper.progressTime1.text = $"{(int)pos.x},{(int)pos.y}";

                hudEventMapper.progressBar.gameObject.SetActive(false);
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_fuben");
            }
            else if (state == WorldTroop.GarrisonInfoType.ZhuFang)
            {
                hudEventMapper.jiJie.gameObject.SetActive(false);
                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_zhufang");
                hudEventMapper.troopState = "troops_zhufang";
                hudEventMapper.progressTime1.text = $"{(int)pos.x},{(int)pos.y}";

                hudEventMapper.progressBar.gameObject.SetActive(false);
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_zhufang");
            }
            else if (state == WorldTroop.GarrisonInfoType.Collected)
            {
                // Collected cells set no coordinate text and leave the progress bar as it was.
                hudEventMapper.jiJie.gameObject.SetActive(false);
                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_collected");
                hudEventMapper.troopState = "troops_collected";
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_caiji");
            }
            else if (state == WorldTroop.GarrisonInfoType.Create)
            {
                // Building troops switch to icon2 and also hide the return button, so the cell has
                // neither button.
                hudEventMapper.jiJie.gameObject.SetActive(false);
                hudEventMapper.icon1.SetActive(false);
                hudEventMapper.icon2.SetActive(true);

                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_jianzaoing");
                hudEventMapper.troopState = "troops_jianzaoing";
                hudEventMapper.backButton.gameObject.SetActive(false);
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_jzz");
            }
            else if (troop.countdownInfo.type == "MAP_MASS")
            {
                // Gathering cells hide the title, the progress elements and the return button, and
                // show only jiJie; troopState is not set here.
                hudEventMapper.title.gameObject.SetActive(false);
                hudEventMapper.jiJie.gameObject.SetActive(true);
                hudEventMapper.progressBar.gameObject.SetActive(false);
                hudEventMapper.progressTime1.gameObject.SetActive(false);
                hudEventMapper.backButton.gameObject.SetActive(false);
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_jijie");
            }
            else if (state == WorldTroop.GarrisonInfoType.Train)
            {
                hudEventMapper.jiJie.gameObject.SetActive(false);

                // Train formats its title through ZaldeVexTools rather than RedAlertTools and
                // reuses the collecting icon.
                hudEventMapper.title.text = ZaldeVexTools.GetStringContentFormat("troops_train");
                hudEventMapper.troopState = "troops_train";
                ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_caiji");
            }
        }
        else
        {
            // 部队远征
            hudEventMapper.isInExpedition = true;
            WorldExpeditionTroop expeditionTroop = troop.linkedExpeditionQueue;

            // Target coordinates used for the expedition title text; the same conversion is
            // repeated below as targetCoord for the key comparison.
            Vector2 expeditionPos = MapTool.Position2Coordinate(expeditionTroop.targetPosition);

            hudEventMapper.jiJie.gameObject.SetActive(false);

            Vector2 targetCoord = MapTool.Position2Coordinate(expeditionTroop.targetPosition);
            long targetKey = MapTool.MakeKey(targetCoord);

            Vector2 currentCoord = MapTool.Position2Coordinate(expeditionTroop.startPosition);
            long cunrrentKey = MapTool.MakeKey(currentCoord);

            // Map position of the current city, looked up by currentCityId; it is used to detect a
            // march heading home.
            int cityPosition = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
            Vector2 cityCoord = MapTool.Position2Coordinate(cityPosition);
            long cityKey = MapTool.MakeKey(cityCoord);

            // A march whose target tile is the city is shown as returning.
            if (cityKey == targetKey)
            {
                hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_back");
            }
            else
            {
                // Also shown as returning when the target is one of the player's own tiles, the
                // start is not, and the start is not the city. For example, a march from an
                // outside tile to an own tile reads "troops_back"; any other march shows the
                // expedition text.
                if (AWorldMapLogic.myTileInfoDic.ContainsKey(targetKey) && !AWorldMapLogic.myTileInfoDic.ContainsKey(cunrrentKey) && cunrrentKey != cityKey)
                {
                    hudEventMapper.title.text = RedAlertTools.GetStringContentSafe("troops_back");
                }
                else
                {
                    string str = RedAlertTools.GetStringContentSafe("troops_expedition");
                    // The format string receives the target x and y truncated to ints.
                    hudEventMapper.title.text = string.Format(str, (int)expeditionPos.x, (int)expeditionPos.y);
                }
            }

            // Marching troops can be sped up from this cell but not recalled.
            hudEventMapper.accButton.gameObject.SetActive(true);
            hudEventMapper.backButton.gameObject.SetActive(false);
            ZaldeVexTools.SetImageSprite(hudEventMapper.troopIcon, "hud_xtb");
        }
    }

    void OnDestroy()
    {
        // The dictionary is static and outlives the component, so it is emptied when this
        // component is destroyed.
        hudEventCellMapper.Clear();
    }

    /// <summary>
    /// Only the "resourcefield" table is handled. fieldId is split on commas, and for each outside
    /// troop sitting on a resource field, the first listed id whose row matches the field's type
    /// and level returns that field's tile. Ids without a row are skipped. Any other table name, or
    /// no match, gives false and a null resultTileInfo.
    /// </summary>
    static public bool IsCollectResourceField(string tableName, string fieldId, out TileInfo resultTileInfo)
    {
        if (tableName == "resourcefield")
        {
            string[] idArray = fieldId.Split(",".ToCharArray());
            // Requires instance to have been set by Awake.
            for (int i = 0; i < instance.outsideTroopsList.Count; i++)
            {
                WorldTroop troop = instance.outsideTroopsList[i];
                WorldResourceField resourceField = troop.linkedWorldObj as WorldResourceField;
                if (resourceField == null)
                {
                    continue;
                }
                for (int j = 0; j < idArray.Length; j++)
                {
                    Resourcefield dataRigid = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(idArray[j]);
                    if (dataRigid != null && resourceField.resourceFieldType == dataRigid.type &&
                        resourceField.level == dataRigid.level)
                    {
                        resultTileInfo = resourceField.linkedTile;
                        return true;
                    }
                }
            }
        }

        resultTileInfo = null;
        return false;
    }

    /// <summary>
    /// 尝试获取是否有行军去打怪物
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    static public DataBind GetAttackMonsterAccBtn(string tableName)
    {
        // Returns the "btn_acc_1" binding of the first marching troop whose target or start tile
        // holds a monster (for "monster") or a resource (for "resourcefield"). It returns null
        // when there is no instance, no match, or no matching cell.
        if (instance == null)
        {
            return null;
        }

        for (int i = 0; i < instance.outsideTroopsList.Count; ++i)
        {
            WorldTroop troop = instance.outsideTroopsList[i];
            WorldExpeditionTroop expeditionTroop = troop.linkedExpeditionQueue;

            if (expeditionTroop == null)
            {
                continue;
            }

            if (tableName == "monster" && (IsAttackMonster(expeditionTroop.targetPosition) || IsAttackMonster(expeditionTroop.startPosition)))
            {
                // Takes the i-th child transform as the cell for list index i. When the ids
                // differ, this troop is skipped and the loop moves on to the next one.
                if (instance.transform.childCount > i)
                {
                    Transform child = instance.transform.GetChild(i);
                    HUDEventCellMapper map = child.GetComponent<HUDEventCellMapper>();
                    if (map && map.worldTroop.dataBaseId == troop.dataBaseId)
                    {
                        return map.GetDataBind("btn_acc_1");
                    }
                }
            }
            else if (tableName == "resourcefield" &&
                (IsCollectResources(expeditionTroop.targetPosition) || IsCollectResources(expeditionTroop.startPosition)))
            {
                if (instance.transform.childCount > i)
                {
                    Transform child = instance.transform.GetChild(i);
                    HUDEventCellMapper map = child.GetComponent<HUDEventCellMapper>();
                    if (map && map.worldTroop.dataBaseId == troop.dataBaseId)
                    {
                        return map.GetDataBind("btn_acc_1");
                    }
                }
            }
        }
        return null;
    }

    static private bool IsAttackMonster(int targetPos)
    {
        // Turns the packed position into tile coordinates and a key, then checks the tile's object
        // type; it returns false when the tile is missing from tileInfoDic or has no object.
        Vector2 selfPosition = MapTool.Position2Coordinate(targetPos);
        long targetKey = MapTool.MakeKey(selfPosition);
        TileInfo tileInfo = null;
        if (AWorldMapLogic.instance.tileInfoDic.TryGetValue(targetKey, out tileInfo))
        {
            WorldBaseObject worldBaseObject = tileInfo.worldObject;
            if (worldBaseObject != null && 
                worldBaseObject.objectType == WorldObjectType.MAP_CELL_TYPE_MONSTER)
            {
                return true;
            }
        }
        return false;
    }

    static private bool IsCollectResources(int targetPos)
    {
        // Same lookup as IsAttackMonster, but it matches resource tiles.
        Vector2 selfPosition = MapTool.Position2Coordinate(targetPos);
        long targetKey = MapTool.MakeKey(selfPosition);
        TileInfo tileInfo = null;
        if (AWorldMapLogic.instance.tileInfoDic.TryGetValue(targetKey, out tileInfo))
        {
            WorldBaseObject worldBaseObject = tileInfo.worldObject;
            if (worldBaseObject != null &&
                worldBaseObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
            {
                return true;
            }
        }
        return false;
    }
}
