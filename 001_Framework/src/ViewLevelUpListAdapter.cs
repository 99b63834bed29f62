/*
 * Builds the list of upgrade conditions for the next building level and marks each one as
 * satisfied or not. Initialize records in index one row kind per list cell, in this order:
 * build-queue rows, one prerequisite-building row, a row for each positive resource cost, a row
 * for each positive item requirement, then NULL padding up to six rows. FillItemData switches on
 * the kind and reads that kind's next entry through its own cursor (bulidQIndex, resIndex,
 * itemIndex). It therefore needs every cell filled once, in ascending order, after each
 * Initialize. While filling, it greys or re-enables the fast-upgrade and training buttons on
 * ViewLevelUpLogic.instance and adds shortfalls to the AResourceLackCheck statics.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewLevelUpListAdapter : ListViewAdapter
{
    /// <summary>
    /// Row kinds stored in index. NULL matches no case in FillItemData, so a padded cell is left
    /// untouched.
    /// </summary>
    private const int NULL = 0;

    private const int BUILDQUEUE = 1;

    private const int NEEDBUILD = 2;

    private const int POWER = 3;

    private const int RESOURCE = 4;

    private const int ITEM = 5;

    /// <summary>
    /// Cells showing a running build-queue timer. Initialize clears the list and FillItemData adds
    /// to it, so a cell that is filled again without Initialize is added twice.
    /// </summary>
    public List<ViewLevelUpListCellMapper> times = new List<ViewLevelUpListCellMapper>();

    public static ViewLevelUpListAdapter instance;

    /// <summary>
    /// Database ids of the queue slots, one per BUILDQUEUE row, read in order through bulidQIndex.
    /// </summary>
    private List<long> buildingID = new List<long>();

    /// <summary>
    /// One row kind per list cell; its Count is the number of cells.
    /// </summary>
    private List<int> index = new List<int>();

    /// <summary>
    /// Positions in nextBuildLevel.buildCostlist whose amount is positive, consumed in order
    /// through the resIndex field.
    /// </summary>
    private List<int> resListIndex = new List<int>();

    /// <summary>
    /// Positions in nextBuildLevel.needitem whose count is positive, consumed in order through the
    /// itemIndex field.
    /// </summary>
    private List<int> itemListIndex = new List<int>();

    /// <summary>
    /// Seconds left on the last queue timer shown; static, and reset to 0 by Initialize.
    /// </summary>
    private static float buildingTime = 0;

    /// <summary>
    /// Initialize sets this to true. It becomes false once two queue rows are filled or a
    /// prerequisite building is missing, and stays false until the next Initialize.
    /// </summary>
    private bool canLevelUp = true;

    private bool isWorking;

    private CityInfo cityInfo;

    private Iconlist redIcon;

    private Iconlist greenIcon;

    private int bulidQIndex;

    private int resIndex;

    private int itemIndex;

    /// <summary>
    /// Becomes true when the first queue row is filled and false when the second is, so it stays
    /// true only while exactly one queue row has been filled.
    /// </summary>
    public static bool isOneBuildingUpgrading;//是否有建筑在升级

    public override int GetCount()
    {
        return index.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewLevelUpListCellMapper mapper = item.GetComponent<ViewLevelUpListCellMapper>();
        // Each case advances only its own cursor. The nth BUILDQUEUE, RESOURCE or ITEM cell
        // therefore shows the nth entry Initialize collected for that kind.
        switch (index[cellindex])
        {
            case BUILDQUEUE:
                // A slot with no running BuildQueue timer under its id gets no content, and
                // bulidQIndex does not advance, so the next queue cell reads the same slot again.
                if (GameTimerManager.TimerDicByType.ContainsKey(GameTimerType.BuildQueue)
                    && GameTimerManager.TimerDicByType[GameTimerType.BuildQueue]
                    .ContainsKey(buildingID[bulidQIndex].ToString()))
                {
                    GameTimer timer = GameTimerManager.TimerDicByType[GameTimerType.BuildQueue][buildingID[bulidQIndex].ToString()];
                    mapper.id = buildingID[bulidQIndex];

                    buildingTime = timer.leftSeconds;

                    mapper.work.gameObject.SetActive(true);
                    // The queued building's data record gives its static Building row, which
                    // supplies the icon.
                    Building build_build = ADataAtlasManager.GetDataWithTypeById<Building>(AHostDataBuffer.Instance.BuildingDataDic[buildingID[bulidQIndex]].buildingID);
                    ZaldeVexTools.SetImageSprite(mapper.workBuildingIcon, build_build.buildingIconID);

                    // The timer type picks the label and the state that btn_speedup passes on. Any
                    // other type leaves the label and state as they were.
                    if (timer.innerTimer.type == "LEVEL")
                    {
                        mapper.workBuilding.text = ZaldeVexTools.GetStringContentFormat("txt_levelUp");
                        mapper.state = "LEVEL";
                    }
                    else if (timer.innerTimer.type == "CREATE")
                    {
                        mapper.workBuilding.text = ZaldeVexTools.GetStringContentFormat("txt_construction");
                        mapper.state = "CREATE";
                    }
                    else if (timer.innerTimer.type == "REMOVE")
                    {
                        mapper.workBuilding.text = ZaldeVexTools.GetStringContentFormat("discarding");
                        mapper.state = "REMOVE";
                    }
                    
                    mapper.buildingTime.text = RATime.SecondsAsFormattedString((int)buildingTime);

                    times.Add(mapper);

                    bulidQIndex++;

                    // For example, the first filled queue row leaves bulidQIndex at 1 and the
                    // upgrading flag true. The second makes it 2, clears that flag and blocks the
                    // upgrade through canLevelUp.
                    if (bulidQIndex == 2)
                    {
                        isOneBuildingUpgrading = false;
                        canLevelUp = false;
                    }
                    else
                    {
                        isOneBuildingUpgrading = true;
                    }
                }
                break;

            case NEEDBUILD:
                // Only the first prerequisite level id in the list is shown.
                string buildingLevelId = ViewLevelUpLogic.instance.nextBuildLevel.needBuildingIDList[0];
                Building needBuilding = ADataAtlasManager.GetDataWithTypeById<Building>(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevelId).buildingID);
                var icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(needBuilding.buildingIconID);
                ZaldeVexTools.SetImageSprite(mapper.buildIcon, icon);

                // The level text is the "lv3" format filled with Convert of the level id. The same
                // Convert result is parsed as the level number below.
                string needBuilding_needBuildLevelId = ZaldeVexTools.GetStringContentFormat("lv3", ZaldeVexTools.Convert(buildingLevelId));
                mapper.needBuildName.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(needBuilding.buildingName)
                     .content + " " + needBuilding_needBuildLevelId;

                mapper.build.gameObject.SetActive(true);
                // The prerequisite is looked up by building id and level. If found, the tag is
                // green and the jump button is hidden. If not, the tag is red, the jump button is
                // shown and the upgrade is blocked.
                if (ViewLevelUpLogic.TrySearchForPreBuilding(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevelId).buildingID, int.Parse(ZaldeVexTools.Convert(buildingLevelId))))
                {
                    mapper.GetDataBind("btn_jump").gameObject.SetActive(false);
                    mapper.tagBuild.sprite = AResource.LoadSpriteFromPrefab(greenIcon.foldername, greenIcon.uID);
                    mapper.needBuildName.color = Color.white;
                    mapper.GetDataBind("text_need_buildlv").Text.color = Color.white;
                }
                else
                {
                    mapper.GetDataBind("btn_jump").gameObject.SetActive(true);
                    mapper.tagBuild.sprite = AResource.LoadSpriteFromPrefab(redIcon.foldername, redIcon.uID);
                    // The btn_jump listener reads this when clicked, so the jump goes to the last
                    // missing prerequisite that was filled.
                    ViewLevelUpLogic.preBuildingID = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevelId).buildingID;
                    mapper.needBuildName.color = Color.red;
                    mapper.GetDataBind("text_need_buildlv").Text.color = Color.red;
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_fastUp").GetComponent<Button>());
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_training").GetComponent<Button>());
                    canLevelUp = false;
                }

                // This applies the accumulated flag, so two filled queue rows also grey the
                // buttons here. When nothing has blocked the upgrade, the buttons are set back to
                // normal.
                if (!canLevelUp)
                {
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_fastUp").GetComponent<Button>());
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_training").GetComponent<Button>());
                }
                else
                {
                    ZaldeVexTools.MakeButtonNormal(ViewLevelUpLogic.instance.GetDataBind("btn_fastUp").GetComponent<Button>());
                    ZaldeVexTools.MakeButtonNormal(ViewLevelUpLogic.instance.GetDataBind("btn_training").GetComponent<Button>());
                }
                break;

            case POWER:
                mapper.power.gameObject.SetActive(true);
                int needPower = ViewLevelUpLogic.instance.nextBuildLevel.power - ViewLevelUpLogic.instance.currentBuildLevel.power;

                string powerColor = "<color=#12f900ff>+0</color>";

                if (cityInfo.allPower >= needPower + cityInfo.freePower)
                {
                    mapper.tagPower.sprite = AResource.LoadSpriteFromPrefab(greenIcon.foldername, greenIcon.uID);
                    powerColor = "12f900ff";
                    mapper.GetDataBind("btn_jump2").gameObject.SetActive(false);
                    ViewLevelUpLogic.isPowerEnough = true;
                }
                else
                {
                    mapper.tagPower.sprite = AResource.LoadSpriteFromPrefab(redIcon.foldername, redIcon.uID);
                    powerColor = "FF0000";
                    mapper.GetDataBind("btn_jump2").gameObject.SetActive(true);
                    ViewLevelUpLogic.isPowerEnough = false;
                }
                mapper.powerNum.text = "(" + cityInfo.freePower.ToString() + "+<color=#" + powerColor + ">" + needPower.ToString() + "</color>)/"
                    + cityInfo.allPower.ToString();


                if (!canLevelUp)
                {
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_fastUp").GetComponent<Button>());
                    ZaldeVexTools.MakeButtonGrey(ViewLevelUpLogic.instance.GetDataBind("btn_training").GetComponent<Button>());
                }
                else
                {
                    ZaldeVexTools.MakeButtonNormal(ViewLevelUpLogic.instance.GetDataBind("btn_fastUp").GetComponent<Button>());
                    ZaldeVexTools.MakeButtonNormal(ViewLevelUpLogic.instance.GetDataBind("btn_training").GetComponent<Button>());
                }
                break;

            case RESOURCE:
                // The local holds the position in buildCostlist, and the field this.resIndex is
                // the cursor into resListIndex. A cost entry has the form "type:amount".
                int resIndex = resListIndex[this.resIndex];
                string cost = ViewLevelUpLogic.instance.nextBuildLevel.buildCostlist[resIndex];
                string[] needRes = cost.Split(':');
                if (int.Parse(needRes[1]) > 0)
                {
                    string iconId = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(needRes[0]).iconId;
                    string resTemp = needRes[0];

                    // If the city holds less than the cost, the shortfall is added to the matching
                    // AResourceLackCheck total and the cell gets a shop tab. For example,
                    // metal:5000 with 3200 held adds 1800 to metalNum and sets tab 1. A type other
                    // than these four gets no total and no tab.
                    if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[resTemp] < long.Parse(needRes[1]))
                    {
                        int resLack = (int)(long.Parse(needRes[1]) - ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[resTemp]);
                        switch (resTemp)
                        {
                            case "food":
                                AResourceLackCheck.foodNum += resLack;
                                // The cell's tab index is read by btn_get_food on click: 0 food, 1
                                // metal, 2 oil, 3 alloy. It is set only when the resource is
                                // short.
                                mapper.resIndex = 0;
                                break;

                            case "oil":
                                AResourceLackCheck.oilNum += resLack;
                                mapper.resIndex = 2;
                                break;

                            case "metal":
                                AResourceLackCheck.metalNum += resLack;
                                mapper.resIndex = 1;
                                break;

                            case "alloy":
                                AResourceLackCheck.alloyNum += resLack;
                                mapper.resIndex = 3;
                                break;
                        }
                    }

                    mapper.res.gameObject.SetActive(true);
                    ZaldeVexTools.SetImageSprite(mapper.resIcon, ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resTemp).iconId);
                    mapper.resNum.text = ZaldeVexTools.ToCommaFormat(needRes[1]);
                    if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[resTemp] < long.Parse(needRes[1]))
                    {
                        mapper.tagRes.sprite = AResource.LoadSpriteFromPrefab(redIcon.foldername, redIcon.uID);
                    }
                    else
                    {
                        mapper.tagRes.sprite = AResource.LoadSpriteFromPrefab(greenIcon.foldername, greenIcon.uID);
                    }
                }

                // The cursor advances even when the amount is not positive, so it stays aligned
                // with resListIndex.
                this.resIndex++;

                // Refreshed after every resource and item row, once that row's shortfall has been
                // added to AResourceLackCheck.
                ViewLevelUpLogic.instance.RefreshDataBind("price_fastUp");
                break;

            case ITEM:
                // A requirement entry has the form "itemId:count". The local holds the position in
                // needitem, and this.itemIndex is the cursor.
                int itemIndex = itemListIndex[this.itemIndex];
                string item_temp = ViewLevelUpLogic.instance.nextBuildLevel.needitem[itemIndex];
                string[] itemArray = item_temp.Split(':');
                int itemCountNum = int.Parse(itemArray[1]);

                if (itemCountNum > 0)
                {
                    Item itemData = ADataAtlasManager.GetDataWithTypeById<Item>(itemArray[0]);
                    if (itemData == null)
                    {
                        ADebug.LogError("无此道具  " + itemArray[0] as string);
                    }

                    // Stays 0 when the user holds none of the item.
                    int hadCount = 0;
                    GameItem gameItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(itemData.id, out gameItem))
                    {
                        hadCount = (int)gameItem.count;
                    }

                    // Each item row overwrites these, so only the last filled item row is tracked.
                    // The count goes negative when more is held than needed: need 3 and hold 5
                    // gives -2.
                    AResourceLackCheck.needItemId = itemData.id;
                    AResourceLackCheck.needItemNum = itemCountNum - hadCount;

                    // A short item gets a red tag and a visible get-item button; otherwise the tag
                    // is green and the button is hidden.
                    if (hadCount < itemCountNum)
                    {
                        mapper.tagItem.sprite = AResource.LoadSpriteFromPrefab(redIcon.foldername, redIcon.uID);
                        mapper.GetDataBind("btn_get_item").gameObject.SetActive(true);
                    }
                    else
                    {
                        mapper.tagItem.sprite = AResource.LoadSpriteFromPrefab(greenIcon.foldername, greenIcon.uID);
                        mapper.GetDataBind("btn_get_item").gameObject.SetActive(false);
                    }

                    mapper.item.gameObject.SetActive(true);
                    ZaldeVexTools.SetImageSprite(mapper.itemIcon, itemData.iconId);
                    mapper.itemNum.text = itemCountNum.ToString();
                }
                this.itemIndex++;

                ViewLevelUpLogic.instance.RefreshDataBind("price_fastUp");
                break;
        }
    }

    public override void Initialize()
    {
        // Publishes this adapter and resets the shortfall totals before any row adds to them.
        instance = this;
        AResourceLackCheck.Init();
        // Flags and the three cursors are reset so that a new fill pass starts from the first
        // entry of each kind.
        canLevelUp = true;
        isOneBuildingUpgrading = false;
        buildingTime = 0;
        bulidQIndex = 0;
        resIndex = 0;
        itemIndex = 0;
        // btn_speedup sets this again from a cell's state.
        ViewLevelUpLogic.OtherBuildingState = "";
        times.Clear();
        index.Clear();
        resListIndex.Clear();
        itemListIndex.Clear();
        buildingID.Clear();
        // The red and green tag icons used by every condition row.
        redIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("Not_satisfied");
        greenIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("satisfy");

        isWorking = true;

        cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        // Queue and prerequisite rows are skipped only when the nuclear reactor is damaged and the
        // building being upgraded is the NuclearReactor.
        if (!ViewLevelUpLogic.IsNuclearReactorDamage() || ANetModulesDataAtlas.currentBuilding.buildingID != "NuclearReactor")
        {
            // A power difference of zero or less counts as enough. A positive difference leaves
            // the flag as it was.
            if (ViewLevelUpLogic.instance.nextBuildLevel.power - ViewLevelUpLogic.instance.currentBuildLevel.power <= 0)
            {
                ViewLevelUpLogic.isPowerEnough = true;
            }
            // Slots are read in order. The first slot with buildingDataBaseID 0 discards every
            // queue row gathered so far and stops the loop, so queue rows appear only when no slot
            // has id 0. For example, ids [12, 0] give no queue rows and [12, 34] give two.
            foreach (var item in cityInfo.buildQueueList)
            {
                if (item.buildingDataBaseID == 0)
                {
                    isWorking = false;
                    buildingID.Clear();
                    index.Clear();
                    break;
                }
                else
                {
                    buildingID.Add(item.buildingDataBaseID);
                    index.Add(BUILDQUEUE);
                }
            }
            index.Add(NEEDBUILD);
        }

        List<string> reslist = ViewLevelUpLogic.instance.nextBuildLevel.buildCostlist;
        string[] res;
        int heightnum;

        // Only positive amounts become RESOURCE rows, and each one's position is kept so
        // FillItemData can read it again. For example, ["food:0", "metal:500"] gives one row
        // pointing at position 1.
        for (int i = 0; i < reslist.Count; i++)
        {
            string cost = reslist[i];
            res = cost.Split(':');
            heightnum = int.Parse(res[1]);
            if (heightnum > 0)
            {
                index.Add(RESOURCE);
                resListIndex.Add(i);
            }
        }

        List<string> itemlist = ViewLevelUpLogic.instance.nextBuildLevel.needitem;
        string[] item_temp;
        int itemNum;
        // Same filtering for item requirements of the form "itemId:count": only positive counts
        // become ITEM rows.
        for (int i = 0; i < itemlist.Count; i++)
        {
            item_temp = itemlist[i].Split(':');
            itemNum = int.Parse(item_temp[1]);
            if (itemNum > 0)
            {
                index.Add(ITEM);
                itemListIndex.Add(i);
            }
        }

        // Pads the list to at least six cells. For example, four rows get two NULL rows, and six
        // or more get none. The count is saved first because index grows inside the loop.
        if (index.Count < 6)
        {
            int num = index.Count;
            for (int i = 0; i < 6 - num; i++)
            {
                index.Add(NULL);
            }
        }
    }
}
