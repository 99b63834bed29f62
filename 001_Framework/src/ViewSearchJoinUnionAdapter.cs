/*
 * Feeds the union search list. GetCount picks either the recommended list or the search results
 * from UnionInfo according to iType, and FillItemData writes one union's details into a cell's
 * mapper. OnLoadPost requests the list and waits frame by frame until the update event arrives.
 * Initialize subscribes the two handlers and OnDisable unsubscribes them.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System.Collections.Generic;
using RedAlert;
using LitJson;
using UnityEngine.UI;

public class ViewSearchJoinUnionAdapter : ListViewAdapter
{
    /// <summary>
    /// Cleared by OnLoadPost after it sends the request and set by OnUnionListDataUpdate; the
    /// coroutine waits on it.
    /// </summary>
    public bool receive = false;
    public ViewSearchJoinUnionLogic logicInstance;
    public enum UnionSearchType
    {
        Default = 0,
        Search = 1
    }
    public UnionSearchType iType;
    public List<UnionBriefInfo> candidates = new List<UnionBriefInfo>();
    private void Awake()
    {
        logicInstance = ViewSearchJoinUnionLogic.Instance;
    }

    private void OnDisable()
    {
        UnionInfo.OnUnionListDataUpdate -= OnUnionListDataUpdate;
        logicInstance.listViewInstance.OnLoadPostFunc -= OnLoadPost;
    }

    public override void Initialize()
    {        
        logicInstance.listViewInstance.OnLoadPostFunc += OnLoadPost;
        UnionInfo.OnUnionListDataUpdate += OnUnionListDataUpdate;
    }

    /// <summary>
    /// Also stores the chosen list in candidates, which FillItemData indexes, so cells are filled
    /// from whichever list the last count came from. candidates refers to the UnionInfo list
    /// itself.
    /// </summary>
    public override int GetCount()
    {
        if (iType == UnionSearchType.Default)
        {
            candidates = UnionInfo.recommendUnionList;
        }
        else
        {
            candidates = UnionInfo.searchUnionResult;
        }
        return candidates.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSearchJoinUnionMapper mapper = item.GetComponent<ViewSearchJoinUnionMapper>();
        mapper.unionBriefInfo = candidates[cellindex];
        Iconlist ilist = ADataAtlasManager.GetDataWithTypeById<Iconlist> (candidates[cellindex].icon);

        mapper.unionFlag.sprite =
        AResource.LoadSpriteFromPrefab(ilist.foldername, ilist.uID);
        // Straight-line distance in tile coordinates between the union and the current city, shown
        // with one decimal.
        mapper.unionDistance.text = Vector2.Distance(MapTool.Position2Coordinate(candidates[cellindex].unionPosition), MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position)).
            ToString("F1") + "KM";
        mapper.unionName.text = candidates[cellindex].name;
        if (mapper.unionShortName != null)
        {
            mapper.unionShortName.text = "[" + candidates[cellindex].shortName + "]";
        }
        mapper.unionBossName.text = candidates[cellindex].commadName;
        mapper.unionFightNum.text = candidates[cellindex].attack.ToString();
        // The format indices swap the arguments, so size 12 of a maximum of 30 shows 12/30.
        mapper.unionMember.text = string.Format( "{1}/{0}",candidates[cellindex].maxSize, candidates[cellindex].size);
        mapper.unionLanguage.text = candidates[cellindex].language;
        mapper.cellIndex = cellindex;

        // An empty recruit condition shows the join button; any other value shows the apply
        // button.
        if (candidates[cellindex].recruitCondition == string.Empty)
        {
            mapper.joinButton.SetActive(true);
            mapper.applyButton.SetActive(false);
        }
        else
        {
            mapper.joinButton.SetActive(false);
            mapper.applyButton.SetActive(true);
        }
    }

    public IEnumerator OnLoadPost()
    {
        UnionInfo.SendGetUnionListMessage(10);
        receive = false;
        while (!receive)
            yield return null;
    }

    public void OnUnionListDataUpdate()
    {
        receive = true;
    }

    /// <summary>
    /// Sets the type of the search union.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetType(UnionSearchType type)
    {
        iType = type;
    }

}
