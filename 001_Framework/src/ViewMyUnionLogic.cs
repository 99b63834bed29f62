/*
 * Fills the player's union panel from UnionInfo.UserUnion each time a key binds: the name with its
 * tag, the leader, the power, the member count and the flag. The flag image is kept so that
 * RefreshFlag can swap its sprite later without rebinding. The static Instance follows spawn and
 * despawn.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 我的联盟主界面：联盟名、盟主、战力、成员数和旗帜（UnionInfo.UserUnion）
/// </summary>
public class ViewMyUnionLogic : UIViewDataBind
{
    private static ViewMyUnionLogic instance;

    public static ViewMyUnionLogic Instance
    {
        get { return instance; }
    }

    private MyImage myFlag;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        UnionInfo union = UnionInfo.UserUnion;
        switch (dataBind.key)
        {
            case "alliance_name":
                // Example: shortName ABC and unionName Wolves show as "[ABC]Wolves".
                dataBind.Text.text = string.Format("[{0}]{1}", union.shortName, union.unionName);
                break;
            case "name_allianceMaster":
                List<UnionMemberInfo> leaders = union.GetLeader(1);
                // The first member returned by GetLeader(1) is shown; if none is returned, the
                // name is empty.
                dataBind.Text.text = leaders.Count > 0 ? leaders[0].name : string.Empty;
                break;
            case "num_fight":
                dataBind.Text.text = union.fight.ToString();
                break;
            case "num_member":
                // Example: 23 members out of a cap of 50 shows as "23/50".
                dataBind.Text.text = string.Format("{0}/{1}", union.memberList.Count, union.maxSize);
                break;
            case "alliance_flag":
                myFlag = dataBind.GetComponent<MyImage>();
                RefreshFlag(union.flagIcon);
                break;
        }
        yield break;
    }

    public void RefreshFlag(string flagID)
    {
        if (myFlag == null)
        {
            return;
        }
        Iconlist iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(flagID);
        // An unknown flag id leaves the current sprite as it is.
        if (iconData != null)
        {
            myFlag.sprite = AResource.LoadSpriteFromPrefab(iconData.foldername, iconData.uID);
        }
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
