/*
 * Builds a vertical stack of activity information cells inside a UI content rect. Start loads one
 * prefab per cell kind and caches each prefab's height. Initialize then fetches the cell data list
 * for the current activity, and FillItem instantiates and fills one cell per entry, or one cell
 * per pair of adjacent score-type entries. The cells are stacked downward through a running offset
 * that CreateCell advances. RecalculateSize then grows the content rect to the stacked height and
 * shifts the cells and the rect so the list starts at the top of its parent. RefreshData repeats
 * the fetch, clear and fill while keeping the current vertical position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Framework;
using DG.Tweening;

/// <summary>
/// A LayoutGroup whose layout callbacks only log, so the usual layout pass never arranges its
/// children. Every cell is positioned by hand in CreateCell and RecalculateSize.
/// </summary>
[System.Serializable]

public class ListViewForActivityPersonalRaceInfo : LayoutGroup
{

    public string ActivityType{
        get{ 
            return activityType;
        }
        set{
            activityType = value;
        }
    }


    /// <summary>
    /// Cell data for the current activity, replaced by Initialize before every fill. FillItem
    /// downcasts each entry to its concrete data class according to its cellType tag.
    /// </summary>
    List<ActivityCell> activityCellList=new List<ActivityCell>();
    /// <summary>
    /// Assigned in Start only when playing, so it refers to the most recently started list and
    /// gives static access to RefreshData.
    /// </summary>
    public static ListViewForActivityPersonalRaceInfo instance;

    /// <summary>
    /// Cell prefabs are loaded by path in Start at runtime rather than assigned in the Inspector.
    /// FillItem instantiates one of them for each matching data entry.
    /// </summary>
    [HideInInspector]
    public GameObject acScoreGo;
    [HideInInspector]
    public GameObject acScoreWithoutBarGo;
    [HideInInspector]
    public GameObject acMyRewardRaceGo;
    [HideInInspector]
    public GameObject acMyRewardRushGo;
    [HideInInspector]
    public  GameObject acTitleGo;
    [HideInInspector]
    public  GameObject acScoreTypeGo;
    [HideInInspector]
    public  GameObject acRankRewardGo;
    [HideInInspector]
    public  GameObject acDescGo;
    [HideInInspector]
    public  GameObject acGroupBuyGo;
    [HideInInspector]
    public  GameObject acChargeGo;
    [HideInInspector]
    public  GameObject acOccupyWorldGo;
    /// <summary>
    /// Prefab heights are read from sizeDelta.y in Start, which equals the rect height when a
    /// prefab's vertical anchors coincide. CreateCell advances the running offset by these values,
    /// so they set the spacing; a height stays 0 when its prefab did not load.
    /// </summary>
    float acScoreHeight;
    float acScoreWithoutBarHeight;
    float acMyRewardRaceGoHeight;
    float acMyRewardRushGoHeight;
    float acTitleHeight;
    float acScoreTypeHeight;
    float acRankRewardHeight;
    float acACDescHeight;
    float acGroupBuyHeight;
    float acChargeHeight;
    float acOccupyWorldHeight;
    string activityType;
    /// <summary>
    /// Parent RectTransform acting as the visible area. Its height is the top reference for placing
    /// cells and the minimum height of the content.
    /// </summary>
    RectTransform listViewSize;
    /// <summary>
    /// Vertical position to restore after a refill. Start sets the value 1000000 to mean nothing
    /// has been recorded, so the first oversized fill snaps the list to its top. RefreshData stores
    /// the current y so that a refresh keeps the scroll point.
    /// </summary>
    float prePosY;

    protected override void Start()
    {
        // Loading and filling run only in play mode, so nothing is built if Start is called while
        // editing.
        if (Application.isPlaying)
        {
            instance = this;
            // One prefab per cell kind. acScoreGo serves both the ranked and the unranked score
            // cells, and acScoreWithoutBarGo serves the union score cell.
            acScoreGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellMyScore");
            acScoreWithoutBarGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellScoreWithoutBar");
            acMyRewardRaceGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellMyReward");
            acMyRewardRushGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ActivityInfoCellRushSevenDay");
            acTitleGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellTitle");
            acScoreTypeGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellScoreType");
            acRankRewardGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellRankReward");
            acDescGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellDesc");
            acGroupBuyGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/activityInfoCellGroupBuy");
            acChargeGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ActivityInfoCellCumulate");
            acOccupyWorldGo = AResource.Load<GameObject>("default/Game/Prefabs/UIView/ActivityInfoCellOccupyWorld");
            // Heights are cached once here because every later fill, including RefreshData, reuses
            // them. A prefab that failed to load is skipped and its height stays 0.
            if (acMyRewardRaceGo != null)
            {
                acMyRewardRaceGoHeight = acMyRewardRaceGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if(acMyRewardRushGo != null)
            {
                acMyRewardRushGoHeight = acMyRewardRushGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acScoreGo != null)
            {
                acScoreHeight = acScoreGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acScoreWithoutBarGo != null)
            {
                acScoreWithoutBarHeight = acScoreWithoutBarGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acRankRewardGo != null)
            {
                acRankRewardHeight = acRankRewardGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acScoreTypeGo != null)
            {
                acScoreTypeHeight = acScoreTypeGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acTitleGo != null)
            {
                acTitleHeight = acTitleGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acDescGo != null)
            {
                acACDescHeight = acDescGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acGroupBuyGo != null)
            {
                acGroupBuyHeight = acGroupBuyGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acChargeGo != null)
            {
                acChargeHeight= acChargeGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            if (acOccupyWorldGo != null)
            {
                acOccupyWorldHeight = acOccupyWorldGo.GetComponent<RectTransform>().sizeDelta.y;
            }
            // Order matters here: the prefabs and heights must be ready, and Initialize must set
            // listViewSize before CreateCell reads it during FillItem.
            prePosY = 1000000;
            Initialize();
            FillItem();
        }

    }
    void Initialize()
    {
        
        // The data list is picked by the static activity type held by ViewActivityCenterLogic.
        // That value must already be set, and the mapper must hold an entry for it, before Start
        // or RefreshData runs.
        activityCellList = ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper[ViewActivityCenterLogic.activityType].activityCellList;
        // The parent rect is treated as the viewport: half its height is where the first cell's
        // top edge goes, and its full height is the minimum content height.
        listViewSize = transform.parent.GetComponent<RectTransform>();
    }

    void FillItem()
    {
        // Running total of the heights of the cells created so far. CreateCell adds each new
        // height through ref, and the final total becomes the content height in RecalculateSize.
        // An empty list leaves it at 0, which RecalculateSize raises to the viewport height.
        float offset = 0;
        GameObject cell;

        // The score-type case can advance i an extra step to consume the following entry, so this
        // loop has to stay index based.
        for(int i=0;i< activityCellList.Count;i++)
        {
            switch (activityCellList[i].cellType)
            {
                case ActivityCellType.ACMyScore:
                    {
                        cell = CreateCell(acScoreGo, acScoreHeight, i, ref offset);
                        // Each entry is cast to the data class that matches its cellType tag. A
                        // tag that does not match the entry's real class throws
                        // InvalidCastException at the cast.
                        ActivityInfoCellMyScore myScoreCell = cell.GetComponent<ActivityInfoCellMyScore>();
                        ACMyScore data = (ACMyScore)activityCellList[i];
                        myScoreCell.scoreName.text = data.scoreDesc;
                        myScoreCell.scoreValue.text = data.scoreValue.ToString();
                        myScoreCell.rankName.text = data.rankDesc;
                        // A rank of 0 means the player has no ranking, so the localised noRanking
                        // text is shown instead of the number.
                        if (data.rankValue == 0)
                        {
                            myScoreCell.rankValue.text = ZaldeVexTools.GetStringContentFormat("noRanking");
                        }
                        else
                        {
                            myScoreCell.rankValue.text = data.rankValue.ToString();
                        }
                        //分数区间
                        float barValue = 0;
                        // The bar has three stages. Scores up to score1 fill the first quarter,
                        // score1 to score2 the second quarter, score2 to score3 the remaining
                        // half, and anything above score3 fills it completely. Example with score1
                        // 100, score2 300 and score3 700: a score of 50 gives 50/100 × 0.25 =
                        // 0.125, and a score of 500 gives 0.5 + 200/400 × 0.5 = 0.75.
                        if (data.scoreValue <= data.score1)
                        {
                            // Multiplying by 1.0f makes the divisor a float, so the division keeps
                            // its fraction instead of truncating.
                            barValue = data.scoreValue / (data.score1 * 1.0f) * 0.25f;
                        }
                        else if (data.scoreValue <= data.score2)
                        {
                            barValue = 0.25f + (data.scoreValue - data.score1) / ((data.score2 - data.score1) * 1.0f) * 0.25f;
                        }
                        else if (data.scoreValue <= data.score3)
                        {
                            barValue = 0.5f + (data.scoreValue - data.score2) / ((data.score3 - data.score2) * 1.0f) * 0.5f;
                        }
                        else
                        {
                            barValue = 1;
                        }
                        myScoreCell.scoreBar.fillAmount = barValue;
                        // Threshold labels go into slots 0, 2 and 5 of stageScore, so that array
                        // needs at least six entries. The other slots keep whatever the prefab
                        // holds.
                        myScoreCell.stageScore[0].text = data.score1.ToString();
                        myScoreCell.stageScore[2].text = data.score2.ToString();
                        myScoreCell.stageScore[5].text = data.score3.ToString();
                        break;
                    }
                // Uses the same prefab, the same ACMyScore data and the same three-stage bar as
                // ACMyScore, but hides both the rank label and the rank value.
                case ActivityCellType.ACScoreNoRank:
                    {
                        cell = CreateCell(acScoreGo, acScoreHeight, i, ref offset);
                        ActivityInfoCellMyScore myScoreCell = cell.GetComponent<ActivityInfoCellMyScore>();
                        ACMyScore data = (ACMyScore)activityCellList[i];
                        myScoreCell.scoreName.text = data.scoreDesc;
                        myScoreCell.scoreValue.text = data.scoreValue.ToString();
                        myScoreCell.rankName.text = data.rankDesc;
                        myScoreCell.rankName.gameObject.SetActive(false);
                        myScoreCell.rankValue.gameObject.SetActive(false);
                        //分数区间
                        float barValue = 0;
                        if (data.scoreValue <= data.score1)
                        {
                            barValue = data.scoreValue / (data.score1 * 1.0f) * 0.25f;
                        }
                        else if (data.scoreValue <= data.score2)
                        {
                            barValue = 0.25f + (data.scoreValue - data.score1) / ((data.score2 - data.score1) * 1.0f) * 0.25f;
                        }
                        else if (data.scoreValue <= data.score3)
                        {
                            barValue = 0.5f + (data.scoreValue - data.score2) / ((data.score3 - data.score2) * 1.0f) * 0.5f;
                        }
                        else
                        {
                            barValue = 1;
                        }
                        myScoreCell.scoreBar.fillAmount = barValue;
                        myScoreCell.stageScore[0].text = data.score1.ToString();
                        myScoreCell.stageScore[2].text = data.score2.ToString();
                        myScoreCell.stageScore[5].text = data.score3.ToString();
                        break;
                    }
                case ActivityCellType.ACMyRewardRace:
                    {
                        cell = CreateCell(acMyRewardRaceGo, acMyRewardRaceGoHeight, i, ref offset);
                        ActivityInfoCellMyReward MyRewardRaceCell = cell.GetComponent<ActivityInfoCellMyReward>();
                        ACMyRewardRace data = (ACMyRewardRace)activityCellList[i];
                        string[] rewardInfoArray, iconInfoArray;
                        // Reward strings are comma-separated entries, each split on '#': field 1
                        // is the item id and field 2 the count shown as text, while field 0 is not
                        // read. Every entry therefore needs at least three fields.
                        rewardInfoArray = data.reward.Split(',');
                        int i1;
                        // Entry n fills slot n of the icon, background, count and face-value
                        // arrays. The item's quality level picks the background sprite from the
                        // Itemquality table.
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(MyRewardRaceCell.rewardIcon[i1],  dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(MyRewardRaceCell.rewardIconBg[i1],  ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            MyRewardRaceCell.rewardCount[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, MyRewardRaceCell.faceValue[i1], null);
                        }
                        // i1 continues from the number of entries, so the unused slots among the
                        // four are hidden. With two rewards, for example, slots 2 and 3 are
                        // hidden.
                        for (; i1 < 4; i1++)
                        {
                            MyRewardRaceCell.rewardIconBg[i1].gameObject.SetActive(false);
                        }
                        MyRewardRaceCell.score.text = data.goal;
                        MyRewardRaceCell.targetDesc.text = data.goalDesc;
                        // The click handler hands the reward string to the activity logic and
                        // requests the reward for this cell's index. Listeners are added without
                        // clearing because the cell was just instantiated.
                        int tempIndex = data.index;
                        MyRewardRaceCell.btnGetReward.onClick.AddListener(() => {
                            ViewActivityCenterLogic.rewardList = data.reward;
                            ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, tempIndex);
                        });
                        // Exactly one of the three state panels is shown: the one whose position
                        // equals rewardState read as an int. A state outside 0 to 2 hides all
                        // three.
                        for (int i2 = 0; i2 < 3; i2++)
                        {
                            if (i2 == (int)data.rewardState)
                            {
                                MyRewardRaceCell.panelGo[i2].SetActive(true);
                            }
                            else
                            {
                                MyRewardRaceCell.panelGo[i2].SetActive(false);
                            }
                        }
                        break;
                    }
                case ActivityCellType.ACTitle:
                    {
                        cell = CreateCell(acTitleGo, acTitleHeight, i, ref offset);
                        ActivityInfoCellTitle myTitleCell = cell.GetComponent<ActivityInfoCellTitle>();
                        ACTitle data = (ACTitle)activityCellList[i];
                        myTitleCell.title.text = data.title;
                        myTitleCell.desc.text = data.desc;
                        break;
                    }
                case ActivityCellType.ACScoreType:
                    {
                        cell = CreateCell(acScoreTypeGo, acScoreTypeHeight, i, ref offset);
                        ActivityInfoCellScoreType scoreTypeCell = cell.GetComponent<ActivityInfoCellScoreType>();
                        ACScoreType data1 = (ACScoreType)activityCellList[i];
                        // Adjacent score-type entries share one two-column cell. If the next entry
                        // is also ACScoreType, it fills the right column and i is advanced so the
                        // loop skips it. For three such entries A, B and C in a row, A and B share
                        // a cell and C gets its own cell with an empty right column.
                        if (i + 1 < activityCellList.Count && activityCellList[i + 1].cellType == ActivityCellType.ACScoreType)
                        {
                            ACScoreType data2 = (ACScoreType)activityCellList[i + 1];
                            i++;
                            scoreTypeCell.desc1.text = data1.desc1;
                            scoreTypeCell.score1.text = data1.score1;
                            scoreTypeCell.desc2.text = data2.desc1;
                            scoreTypeCell.score2.text = data2.score1;
                        }
                        else
                        {
                            scoreTypeCell.desc1.text = data1.desc1;
                            scoreTypeCell.score1.text = data1.score1;
                            scoreTypeCell.desc2.text = "";
                            scoreTypeCell.score2.text = "";
                        }
                        break;
                    }
                case ActivityCellType.ACRankReward:
                    {
                        cell = CreateCell(acRankRewardGo, acRankRewardHeight, i, ref offset);
                        ActivityInfoCellRankReward rankRewardCell = cell.GetComponent<ActivityInfoCellRankReward>();
                        ACRankReward data = (ACRankReward)activityCellList[i];
                        // rankDesc goes through GetStringContentFormat, the same call used for the
                        // noRanking text, rather than being shown directly.
                        rankRewardCell.rankNum.text = ZaldeVexTools.GetStringContentFormat(data.rankDesc);
                        string[] rewardInfoArray;
                        rewardInfoArray = data.reward.Split(',');
                        int i1;
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            // iconInfoArray is declared inside the loop, so each detail-button
                            // handler captures its own entry's id and count.
                            string[] iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(rankRewardCell.rewardIcon[i1], dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(rankRewardCell.rewardIconBg[i1], ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            rankRewardCell.rewardCount[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, rankRewardCell.faceValue[i1], null);

                            // Listeners are cleared before adding, so each detail button opens
                            // only the item in its own slot.
                            rankRewardCell.detailBtns[i1].onClick.RemoveAllListeners();
                            rankRewardCell.detailBtns[i1].onClick.AddListener(() => {
                                // A click builds a GameItem from the entry's id and count, with
                                // databaseId -1, for the item info dialog, and then opens the
                                // itemMoreInfo view looked up in the view table. The count must
                                // parse as a long, or long.Parse throws when the button is
                                // clicked.
                                ViewItemMoreInfoLogic.gameItemInfo = new GameItem()
                                {
                                    id = iconInfoArray[1],
                                    count = long.Parse(iconInfoArray[2]),
                                    databaseId = -1
                                };
                                View view = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
                                var dialog = AUIManager.OpenDialog(view.path + view.uID, null, null);
                                dialog.SetDialogState("default");
                            });
                        }
                        // Rank reward cells have six slots, and those after the last entry are
                        // hidden.
                        for (; i1 < 6; i1++)
                        {
                            rankRewardCell.rewardIconBg[i1].gameObject.SetActive(false);
                        }
                        break;
                    }
                case ActivityCellType.ACMyRewardRush:
                    {
                        cell = CreateCell(acMyRewardRushGo, acMyRewardRushGoHeight, i, ref offset);
                        ActivityInfoCellRushSevenDay MyRewardRushCell = cell.GetComponent<ActivityInfoCellRushSevenDay>();
                        ACMyRewardRush data = (ACMyRewardRush)activityCellList[i];
                        MyRewardRushCell.cellName.text = data.desc;
                        string[] rewardInfoArray, iconInfoArray;
                        rewardInfoArray = data.reward.Split(',');
                        int i1;
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(MyRewardRushCell.rewardIcon[i1], dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(MyRewardRushCell.rewardIconBg[i1], ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            MyRewardRushCell.rewardCount[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, MyRewardRushCell.faceValue[i1], null);
                        }
                        for (; i1 < 4; i1++)
                        {
                            MyRewardRushCell.rewardIconBg[i1].gameObject.SetActive(false);
                        }
                        for (int i2 = 0; i2 < 3; i2++)
                        {
                            if (i2 == (int)data.rewardState)
                            {
                                MyRewardRushCell.panelGo[i2].SetActive(true);
                            }
                            else
                            {
                                MyRewardRushCell.panelGo[i2].SetActive(false);
                            }
                        }
                        // Progress is shown both as current/total text and on a slider ranging
                        // from 0 to processAll. With processCur 3 and processAll 5, the text reads
                        // 3/5 and the slider sits at 3.
                        MyRewardRushCell.process.text = data.processCur + "/" + data.processAll;
                        MyRewardRushCell.processBar.minValue = 0;
                        MyRewardRushCell.processBar.maxValue = data.processAll;
                        MyRewardRushCell.processBar.value = data.processCur;
                        // For rush rewards the requested index is this cell's index plus seven,
                        // unlike the race reward cell, which sends its raw index.
                        int tempIndex = data.index + 7;
                        MyRewardRushCell.btnGetReward.onClick.AddListener(() =>
                        {
                            ViewActivityCenterLogic.rewardList = data.reward;
                            ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, tempIndex);
                        });

                        break;
                    }
                case ActivityCellType.ACDesc:
                    {
                        cell = CreateCell(acDescGo, acACDescHeight, i, ref offset);
                        ActivityInfoCellDesc desc = cell.GetComponent<ActivityInfoCellDesc>();
                        ACDesc data = (ACDesc)activityCellList[i];
                        desc.desc.text = data.desc;
                        break;
                    }
                case ActivityCellType.ACUnionScore:
                    {
                        // Union score uses the bar-less prefab with the same
                        // ActivityInfoCellMyScore component and fills only the score and rank
                        // values. A rank of 0 again shows the noRanking text.
                        cell = CreateCell(acScoreWithoutBarGo, acScoreWithoutBarHeight, i, ref offset);
                        ActivityInfoCellMyScore unionScoreCell = cell.GetComponent<ActivityInfoCellMyScore>();
                        ACUnionScore data = (ACUnionScore)activityCellList[i];
                        unionScoreCell.scoreValue.text = data.myScore.ToString();
                        if (data.myRank == 0)
                        {
                            unionScoreCell.rankValue.text = ZaldeVexTools.GetStringContentFormat("noRanking");
                        }
                        else
                        {
                            unionScoreCell.rankValue.text = data.myRank.ToString();
                        }
                        break;
                    }
                case ActivityCellType.ACGroupBuy:
                    {
                        cell = CreateCell(acGroupBuyGo, acGroupBuyHeight, i, ref offset);
                        ActivityInfoCellGroupBuy GroupBuyCell = cell.GetComponent<ActivityInfoCellGroupBuy>();
                        ACGroupBuy data = (ACGroupBuy)activityCellList[i];
                        Banner banner = ListViewForChargesShop.GetBanner(data.itemId);
                        bool detailFlag = false;
                        if (detailFlag == true)
                        {
                            GroupBuyCell.btnDetail.gameObject.SetActive(true);
                            GroupBuyCell.btnDetail.onClick.RemoveAllListeners();
                            GroupBuyCell.btnDetail.onClick.AddListener(() =>
                           {
                               View view = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
                               var dialog = AUIManager.OpenDialog(view.path + view.uID, null, (d) =>
                               {
                               });
                               var component = dialog.GetComponent<ViewTreasureBoxDetailLogic>();
                               component.btnGet.onClick.AddListener(() =>
                               {
                               });
                           });
                        }
                        else
                        {
                            GroupBuyCell.btnDetail.gameObject.SetActive(false);
                        }
                        GroupBuyCell.title.text = data.title;
                        GroupBuyCell.desc1.text = data.desc1;
                        GroupBuyCell.desc2.text = data.desc2;
                        GroupBuyCell.buyPeopleCount.text = data.discountInfo;
                        // The icon sprite is loaded by name from the Activity sprite folder rather
                        // than through the item icon helper.
                        GroupBuyCell.icon.sprite = AResource.WeakLoad<Sprite>("default/Game/Activity/" + data.icon);

                        string[] rewardInfoArray, iconInfoArray;
                        rewardInfoArray = data.rewards.Split(',');
                        int i1;
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(GroupBuyCell.rewardIcon[i1], dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(GroupBuyCell.rewardIconBg[i1], ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            GroupBuyCell.rewardCount[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, GroupBuyCell.faceValue[i1], null);

                        }
                        // Group-buy cells have three reward slots, and those after the last entry
                        // are hidden.
                        for (; i1 < 3; i1++)
                        {
                            GroupBuyCell.rewardIconBg[i1].gameObject.SetActive(false);
                        }

                        int tempIndex = data.index;
                        // flag decides which control is shown: 0 shows the buy button, 1 shows the
                        // claim button that requests this cell's reward, and 2 shows the received
                        // panel. Any other value leaves the three controls as the prefab has them.
                        if (data.flag == 0)
                        {
                            GroupBuyCell.btnBuy.gameObject.SetActive(true);
                            GroupBuyCell.btnGet.gameObject.SetActive(false);
                            GroupBuyCell.panelReceived.SetActive(false);
                            GroupBuyCell.btnBuy.onClick.RemoveAllListeners();
                            GroupBuyCell.btnBuy.onClick.AddListener(() => {
                            });
                        }
                        else if (data.flag == 1)
                        {
                            GroupBuyCell.btnBuy.gameObject.SetActive(false);
                            GroupBuyCell.btnGet.gameObject.SetActive(true);
                            GroupBuyCell.panelReceived.SetActive(false);
                            GroupBuyCell.btnGet.onClick.RemoveAllListeners();
                            GroupBuyCell.btnGet.onClick.AddListener(() => {
                                ViewActivityCenterLogic.rewardList = data.rewards;
                                ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, tempIndex);
                            });
                        }
                        else if (data.flag == 2)
                        {
                            GroupBuyCell.btnBuy.gameObject.SetActive(false);
                            GroupBuyCell.btnGet.gameObject.SetActive(false);
                            GroupBuyCell.panelReceived.SetActive(true);
                        }
                        break;
                    }
                case ActivityCellType.ACCharge:
                    {
                        cell = CreateCell(acChargeGo, acChargeHeight, i, ref offset);
                        ActivityInfoCellCumulate chargeCell = cell.GetComponent<ActivityInfoCellCumulate>();
                        ACCumulate data = (ACCumulate)activityCellList[i];
                        // The avatar comes from the current user's icon data, not from the cell
                        // data.
                        ZaldeVexTools.GetHeadIcon(chargeCell.avatar, ANetModulesDataAtlas.userInfo.iconId, ANetModulesDataAtlas.userInfo.iconType, ANetModulesDataAtlas.userInfo.iconName);
                        chargeCell.desc1.text = data.desc1;
                        chargeCell.score.text =data.score;
                        chargeCell.desc2.text = data.desc2;
                        chargeCell.desc3.text = data.desc3;
                        break;
                    }
                case ActivityCellType.ACOccupyWorld:
                    {
                        cell = CreateCell(acOccupyWorldGo, acOccupyWorldHeight, i, ref offset);
                        ActivityInfoCellOccupyWorld occupyWorldCell = cell.GetComponent<ActivityInfoCellOccupyWorld>();
                        ACOccupyWorldCell data = (ACOccupyWorldCell)activityCellList[i];
                        occupyWorldCell.title.text = data.title;
                        occupyWorldCell.desc1.text = data.desc1;
                        occupyWorldCell.desc2.text = data.desc2;
                        occupyWorldCell.desc3.text = data.desc3;

                        // All six panels are hidden first, so each state branch below only
                        // switches on the ones it needs. A state matching none of the four
                        // branches leaves them all hidden.
                        occupyWorldCell.panelOpenning.SetActive(false);
                        occupyWorldCell.panelReceived.SetActive(false);
                        occupyWorldCell.panelUnopened.SetActive(false);

                        occupyWorldCell.panelGet.SetActive(false);
                        occupyWorldCell.panelGot.SetActive(false);
                        occupyWorldCell.panelUnachieve.SetActive(false);

                        // notAchieve shows the unachieved panel. canReceive shows the received
                        // panel together with the get panel. received shows the received panel
                        // together with the got panel. special shows the unopened panel together
                        // with the unachieved panel.
                        if (data.rewardState == RewardState.notAchieve)
                        {
                            occupyWorldCell.panelUnachieve.SetActive(true);
                        }
                        else if (data.rewardState == RewardState.canReceive)
                        {
                            occupyWorldCell.panelReceived.SetActive(true);
                            occupyWorldCell.panelGet.SetActive(true);
                        }
                        else if (data.rewardState == RewardState.received)
                        {
                            occupyWorldCell.panelReceived.SetActive(true);
                            occupyWorldCell.panelGot.SetActive(true);
                        }
                        else if(data.rewardState == RewardState.special)
                        {
                            occupyWorldCell.panelUnopened.SetActive(true);
                            occupyWorldCell.panelUnachieve.SetActive(true);
                        }

                        // The claim button sits inside panelGet. GetComponentInChildren skips
                        // inactive objects by default, so the button can only be found when
                        // panelGet was just activated in the canReceive branch, and only then does
                        // it get a listener.
                        Button btn=occupyWorldCell.panelGet.GetComponentInChildren<Button>();
                        int tempIndex = data.index;
                        if(btn!=null)
                        btn.onClick.AddListener(() => {
                            // Claiming sends rewards2, the second reward row, as the reward list.
                            ViewActivityCenterLogic.rewardList = data.rewards2;
                            ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, tempIndex);
                        });
                        string[] rewardInfoArray;
                        // The first reward row comes from rewards1 and has up to four slots, each
                        // with a detail button on its background that opens the item info dialog.
                        rewardInfoArray = data.rewards1.Split(',');
                        int i1;
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            string[] iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(occupyWorldCell.rewardIcon1[i1], dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(occupyWorldCell.rewardIconBg1[i1], ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            occupyWorldCell.rewardCount1[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, occupyWorldCell.faceValue1[i1], null);

                            // The detail button is the Button on the slot's background object. Its
                            // listeners are cleared before the new one is added.
                            Button detailBtn = occupyWorldCell.rewardIconBg1[i1].GetComponent<Button>();
                            detailBtn.onClick.RemoveAllListeners();
                            detailBtn.onClick.AddListener(() => {
                                ViewItemMoreInfoLogic.gameItemInfo = new GameItem()
                                {
                                    id = iconInfoArray[1],
                                    count = long.Parse(iconInfoArray[2]),
                                    databaseId = -1
                                };
                                View view = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
                                var dialog = AUIManager.OpenDialog(view.path + view.uID, null, null);
                                dialog.SetDialogState("default");
                            });
                        }
                        for (; i1 < 4; i1++)
                        {
                            occupyWorldCell.rewardIconBg1[i1].gameObject.SetActive(false);
                        }
                        // The second row repeats the same steps for rewards2 into the second set
                        // of slot arrays; the for header resets i1 to 0.
                        rewardInfoArray = data.rewards2.Split(',');
                        for (i1 = 0; i1 < rewardInfoArray.Length; i1++)
                        {
                            string[] iconInfoArray = rewardInfoArray[i1].Split('#');
                            Item dataItem = ADataAtlasManager.GetDataWithTypeById<Item>(iconInfoArray[1]);
                            ZaldeVexTools.SetImageSprite(occupyWorldCell.rewardIcon2[i1], dataItem.iconId);
                            ZaldeVexTools.SetImageSprite(occupyWorldCell.rewardIconBg2[i1], ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataItem.itemLevel.ToString()).bottom);
                            occupyWorldCell.rewardCount2[i1].text = iconInfoArray[2];
                            ZaldeVexTools.SetFaceValue(dataItem, occupyWorldCell.faceValue2[i1], null);

                            Button detailBtn = occupyWorldCell.rewardIconBg2[i1].GetComponent<Button>();
                            detailBtn.onClick.RemoveAllListeners();
                            detailBtn.onClick.AddListener(() => {
                                ViewItemMoreInfoLogic.gameItemInfo = new GameItem()
                                {
                                    id = iconInfoArray[1],
                                    count = long.Parse(iconInfoArray[2]),
                                    databaseId = -1
                                };
                                View view = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
                                var dialog = AUIManager.OpenDialog(view.path + view.uID, null, null);
                                dialog.SetDialogState("default");
                            });
                        }
                        for (; i1 < 4; i1++)
                        {
                            occupyWorldCell.rewardIconBg2[i1].gameObject.SetActive(false);
                        }
                        break;
                    }
            }

        }
        // offset now holds the summed heights of every cell created in this pass.
        RecalculateSize(offset);
    }

    /// <summary>
    /// Instantiates a prefab under this content rect and places it directly below the previous
    /// cell. offset is advanced first, so y = viewportHeight/2 - offset + height/2 puts the cell's
    /// centre half its height below the previous cell's bottom edge, counted down from the
    /// viewport's top. Example with an 800 viewport: a 100-high cell gets offset 100 and y 350, and
    /// a following 200-high cell gets offset 300 and y 200.
    /// </summary>
    GameObject CreateCell(GameObject prefab, float prefabHeight, int index, ref float offset)
    {
        GameObject cell = Instantiate(prefab);
        // The cell is named after its data index, so a paired score-type cell takes the index of
        // its first entry.
        cell.name = index.ToString();
        // SetParent keeps the world transform by default, so the local position is set afterwards
        // and the scale is reset to one.
        cell.transform.SetParent(gameObject.transform);
        offset += prefabHeight;
        cell.transform.GetComponent<RectTransform>().localPosition = new Vector2(0, listViewSize.sizeDelta.y / 2 - offset + prefabHeight / 2);
        cell.transform.localScale = Vector3.one;
        return cell;
    }

    
   IEnumerator FillItemData(GameObject item, int cellindex, List<RoleArmy> roleArmyList)
    {
        yield return null;
    }

    /// <summary>
    /// 销毁全部cell
    /// </summary>
    void RemoveAllCell()
    {
        // childCount is read once before the loop. Destroy only takes effect at the end of the
        // frame, so the children keep their indices while the loop runs.
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the list from current data. The present y is saved first so RecalculateSize can
    /// restore it, then the data list is fetched again, the old cells are destroyed and new ones
    /// are created.
    /// </summary>
    public void RefreshData()
    {
        prePosY = transform.localPosition.y;
        Initialize();
        RemoveAllCell();
        FillItem();
    }

    /// <summary>
    /// 当内容尺寸小于或等于容器尺寸的时候不改变，当大于容器尺寸时计算超出部分尺寸并调整每一个cell的锚点使顶部空出多出的尺寸
    /// </summary>
    void RecalculateSize(float height)
    {
        // Content is never shorter than the viewport. An empty or short list gets the viewport
        // height and no shifting.
        if (height < listViewSize.sizeDelta.y)
            height = listViewSize.sizeDelta.y;

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        // Only content taller than the viewport has its cells shifted and its position set.
        // Otherwise the rect stays where it is and prePosY is not applied.
        if (height > listViewSize.sizeDelta.y)
        {
            // Cells were placed from the viewport's top, but with a centred pivot the content rect
            // grows equally upward and downward. Every cell therefore moves up by half the extra
            // height so the stack starts at the content's top. With an 800 viewport and 1200 of
            // cells, exceedHeight is 200, and the first cell's y goes from 350 to 550, putting its
            // top at 600, which is half of 1200.
            float exceedHeight = ((height - listViewSize.sizeDelta.y) / 2);

            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Vector3 pos = transform.GetChild(i).localPosition;
                transform.GetChild(i).localPosition = new Vector3(pos.x, pos.y + exceedHeight, pos.z);
            }
            Vector3 startPos = transform.localPosition;
            // On the first fill the content moves down by exceedHeight, so its top lines up with
            // the viewport's top (600 - 200 = 400 in the example). After RefreshData, the saved y
            // is restored instead, which keeps the scroll point.
            if (prePosY != 1000000)
            {
                transform.localPosition = new Vector3(startPos.x, prePosY, startPos.z);
            }
            else
            {
                transform.localPosition = new Vector3(startPos.x, -exceedHeight, startPos.z);
            }
        }
    }

    /// <summary>
    /// These LayoutGroup callbacks must be overridden, and here they only log. As a result, the
    /// automatic layout pass never moves the hand-placed cells or resizes the content.
    /// </summary>
    public override void CalculateLayoutInputVertical()
    {
       ADebug.Log("CalculateLayoutInputVertical");
    }

    public override void SetLayoutHorizontal()
    {
       ADebug.Log("SetLayoutHorizontal");
    }

    public override void SetLayoutVertical()
    {
        ADebug.Log("SetLayoutVertical");
    }
}
