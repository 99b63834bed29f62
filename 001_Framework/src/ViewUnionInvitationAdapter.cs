/*
 * Supplies the rows of the union invitation list from one of two shared UnionInfo lists. GetCount
 * picks the source by iType and stores it in candidates, and FillItemData indexes whatever
 * GetCount chose last. Initialize registers OnLoadPost as the list view's post-load hook; it sends
 * a new candidate request and yields each frame until OnUserBriefDataUpdate sets receive. Awake
 * reads ViewUnionInvitationLogic.Instance, so the logic view must already exist.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
public class ViewUnionInvitationAdapter : ListViewAdapter
{

    /// <summary>
    /// After GetCount runs, this points to a UnionInfo list itself, not a separate list.
    /// </summary>
    public List<BriefUserInfo> candidates = new List<BriefUserInfo>();

    public ViewUnionInvitationLogic logicInstance;

    public InvitationType iType;

    public enum InvitationType
    {
        Default,
        Search
    }

    void Awake()
    {
        logicInstance = ViewUnionInvitationLogic.Instance;
    }

    void OnDisable()
    {
        UnionInfo.OnUserBriefDataUpdate -= OnUserBriefDataUpdate;
        logicInstance.listViewInstance.OnLoadPostFunc -= OnLoadPost;
    }

    public override void Initialize()
    {
        logicInstance.listViewInstance.OnLoadPostFunc += OnLoadPost;
        UnionInfo.OnUserBriefDataUpdate += OnUserBriefDataUpdate;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        var cell = item.GetComponent<ViewUnionInvitationCell>();

        //根据类型显示头像
        if (candidates[cellindex].iconType == 0)
        {
            //系统头像
            Heroicon data = ADataAtlasManager.GetDataWithTypeById<Heroicon>(candidates[cellindex].iconId);
            Iconlist data2 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(data.heroIcon);

            cell.avatar.sprite = AResource.LoadSpriteFromPrefab(data2.foldername, data2.uID);
        }
        else
        {
            //自定义头像，使用玩家自定义头像库
        }

        cell.username.text = candidates[cellindex].name;
        cell.fight.text = candidates[cellindex].fight.ToString();
        // The index and user are stored on the cell so that a click can copy them into the shared
        // selection.
        cell.cellIndex = cellindex;
        cell.selecetedUser = candidates[cellindex];
    }

    public override int GetCount()
    {
        if (iType == InvitationType.Default)
        {
            candidates = UnionInfo.userBriefList;
        }
        else
        {
            candidates = UnionInfo.searchBriefList;
        };

        return candidates.Count;
    }

    public bool receive = false;
    public IEnumerator OnLoadPost()
    {
        UnionInfo.SendGetInviteUserListMessage(10);
        // Reset after the request is sent; the loop below waits until OnUserBriefDataUpdate sets
        // it to true.
        receive = false;
        while (!receive)
        {
            yield return null;
        }

    }

    public void OnUserBriefDataUpdate()
    {
        receive = true;
    }

    /// <summary>
    /// 设置列表类型
    /// </summary>
    /// <param name="type"></param>
    public void SetType(InvitationType type)
    {
        iType = type;
    }
}
