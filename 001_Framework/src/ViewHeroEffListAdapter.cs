/*
 * Feeds a two-level list of effect details: each main row is a detail type, and its children are
 * the details of that type. Initialize takes the detail list from the invitation user-info view
 * when selectedJoyID is 0, and from the selected union player otherwise. It sorts that list in
 * place by numeric id. It starts a new group whenever a detail's type differs from the one before
 * it, so a type that reappears after another becomes a second group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroEffListAdapter : ListViewAdapter
{
    List<string> titlesName = new List<string>();
    public List<Detail> allDetails = new List<Detail>();
    public List<List<Detail>> diffDetails = new List<List<Detail>>();//依照title，内含的小list
    int titleIndex;
    public override int GetCount()
    {
        return diffDetails.Count;
    }
    public override int GetChildCount(int i)
    {
        return diffDetails[i].Count;
    }
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewForceDetailSoldierMapper mapper = item.GetComponent<ViewForceDetailSoldierMapper>();
        mapper.soldierName.text = titlesName[cellindex].GetStringContentFormat();
        mapper.soldierIcon.sprite = titlesName[cellindex].GetSpriteWithIconListId();
        mapper.soldierCount.text = "";
    }

    public override void FillMinorItemData(GameObject item, int mainIndex, int cellIndex)
    {
        ViewHeroEffListEffMapper effMapper = item.GetComponent<ViewHeroEffListEffMapper>();
        Detail detail = diffDetails[mainIndex][cellIndex];
        effMapper.project_name.text = detail.name.GetStringContentFormat();
        string text = "";
        // With intOrFloat 0, only the integer part of num is shown, e.g. "12.5" shows "12";
        // otherwise num is parsed as a float and passed to FloatToPercentString with 1.
        if (detail.intOrFloat == 0)
            text = detail.num.Split('.')[0];
        else
            text = float.Parse(detail.num).FloatToPercentString(1);
        effMapper.num.text = text;

    }

    public override void Initialize()
    {
        titlesName.Clear();
        titleIndex = -1;
        diffDetails.Clear();
        if (ANetModulesDataAtlas.selectedJoyID == 0)
        {
            allDetails = ViewInvitationUserInfoLogic.Instance.allDetails;
        }
        else
        {
            allDetails = UnionInfo.selectedUnionPlayerInfo.Details;
        }

        allDetails.Sort((Detail detail1, Detail detail2) =>
        {
            return int.Parse(detail1.id) - int.Parse(detail2.id);
        }
        );

        string tag = "";

        foreach (Detail detail in allDetails)
        {
            if (tag != detail.type)
            {
                titleIndex++;
                diffDetails.Add(new List<Detail>());
                tag = detail.type;
                titlesName.Add(tag);
            }
            diffDetails[titleIndex].Add(detail);
        }
    }
}
