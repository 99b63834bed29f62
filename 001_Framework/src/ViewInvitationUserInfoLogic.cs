using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The commander's own info card (head, name, statistics): allDetails are the statistics that the
/// effect list (ViewHeroEffListAdapter) shows for the player himself.
/// </summary>
public class ViewInvitationUserInfoLogic : UIViewDataBind
{
    private static ViewInvitationUserInfoLogic instance;

    public static ViewInvitationUserInfoLogic Instance
    {
        get { return instance; }
    }

    public List<Detail> allDetails = new List<Detail>();

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        UserInfo userInfo = ANetModulesDataAtlas.userInfo;
        switch (dataBind.key)
        {
            case "heroHead":
                ZaldeVexTools.GetHeadIcon(dataBind.MyImage, userInfo.iconId, userInfo.iconType, userInfo.iconName);
                break;
            case "heroName":
                dataBind.Text.text = userInfo.userName;
                break;
            case "eff_list":
                ListViewPro effList = dataBind.GetComponent<ListViewPro>();
                effList.Adapter = effList.gameObject.AddComponentSafe<ViewHeroEffListAdapter>();
                break;
            case "honor_list":
                ListView honorList = dataBind.GetComponent<ListView>();
                honorList.Adapter = honorList.gameObject.AddComponentSafe<ViewHeroInfoHonorAdapter>();
                break;
        }
        yield break;
    }

    /// <summary>
    /// Asks the server for the commander's statistics and medals (321); they fill the effect list and the honour wall.
    /// </summary>
    public override void StartBegin()
    {
        UnionInfo.OnOtherPlayerDetailUpdate = OnDetail;
        UnionInfo.SendGetOtherPlayerDetail(ANetModulesDataAtlas.userInfo.joyId);
    }

    void OnDetail()
    {
        UnionInfo.OnOtherPlayerDetailUpdate = null;
        allDetails = new List<Detail>(UnionInfo.selectedUnionPlayerInfo.Details);
        RefreshDataBind("eff_list");
        RefreshDataBind("honor_list");
    }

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
}
