/*
 * Drives the kingdom detail view as a singleton that `ViewKingdomAdapter` and the timer callback
 * reach through `Instance`. `StartBegin` checks whether the viewed world object is a union city or
 * a player city. From that it picks the member view's operation mode and the union name and icon,
 * then requests kingdom data. When the kingdom-info notification arrives, the handler settles
 * `npccity`, attaches the list adapter and fills the king panel. `Bind` fills the UI fields that
 * this later work uses.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Framework;

public class ViewKingdomLogic : UIViewDataBind
{
    private static ViewKingdomLogic instance;

    /// <summary>
    /// This is static, so the adapter and this class share one `Kingdom` through the class rather
    /// than through the instance.
    /// </summary>
    public static Kingdom kingdom = new Kingdom();

    private ViewKingdomLogic()
    {
    }

    public static ViewKingdomLogic Instance { get { return instance; } }

    public Text kingdomsName;
    public Text protection;
    public Text kingsName;
    public Text kingsAllianceName;
    public Text leftMessage;
    public MyImage kingdomIcon;
    public MyImage kingIcon;
    public Button kingButton;
    public Text kingdomMessage;
    public ListViewPro listViewInstance;

    /// <summary>
    /// These fields are set in `StartBegin` and read by the adapter through `Instance`. For union
    /// cities, `npccity` is only set later, in the kingdom-info handler.
    /// </summary>
    public WorldUnionCity worldUnionCity;
    public WorldPlayerCity worldPlayerCity;
    public string unionName;
    public string unionIcon;
    public Npccity npccity;

    public override void Awake()
    {
        instance = this;
        ANotifications.OnKingdomInfoReceivedHandler += ANotifications_OnKingdomInfoReceivedHandler;
        base.Awake();
    }

    public override void Destroy()
    {
        ANotifications.OnKingdomInfoReceivedHandler -= ANotifications_OnKingdomInfoReceivedHandler;
        // The timer is removed under the same type and owner key that `StartBegin` added it with.
        GameTimerManager.Remove(GameTimerType.KingdomViewNPCTimer, "ViewKingdomLogic");
    }

    public override void StartBegin()
    {
        // 都城
        worldUnionCity = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
        // Only a union city with a positive `unionId` qualifies. A king or mayor of that same
        // union gets `Disappoint` mode; everyone else gets read-only.
        if (worldUnionCity != null && worldUnionCity.unionId > 0)
        {
            if ((ANetModulesDataAtlas.userInfo.IsKing() || ANetModulesDataAtlas.userInfo.IsMayor()) && worldUnionCity.unionId == ANetModulesDataAtlas.userInfo.unionId)
            {
                ViewKingdomMemberLogic.kingdomOperationType = KingdomOperationType.Disappoint;
            }
            else
            {
                ViewKingdomMemberLogic.kingdomOperationType = KingdomOperationType.ReadOnly;
            }
            if (worldUnionCity.timer != null)
            {
                GameTimerManager.Add("ViewKingdomLogic", worldUnionCity.timer, GameTimerType.KingdomViewNPCTimer, null);
            }
            unionName = worldUnionCity.unionName;
            unionIcon = worldUnionCity.unionIcon;
            Kingdom.Request(worldUnionCity.unionId, 0, 0L, "");
        }

        worldPlayerCity = ANetModulesDataAtlas.currentWorldObject as WorldPlayerCity;
        if (worldPlayerCity != null)
        {
            // 联盟NPC城
            string npccityID = UnionUtility.GetMaxLevelNPCCityID(UnionInfo.UserUnion.occupiedCitys);
            // The highest-level city occupied by the user's union supplies the post lists. A king
            // or mayor viewing another player's city may appoint; otherwise the view is read-only.
            npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(npccityID);
            if ((ANetModulesDataAtlas.userInfo.IsKing() || ANetModulesDataAtlas.userInfo.IsMayor()) && worldPlayerCity.ownplayerInfo.joyId != ANetModulesDataAtlas.userInfo.joyId)
            {
                ViewKingdomMemberLogic.kingdomOperationType = KingdomOperationType.Appoint;
            }
            else
            {
                ViewKingdomMemberLogic.kingdomOperationType = KingdomOperationType.ReadOnly;
            }
            unionName = UnionInfo.UserUnion.unionName;
            unionIcon = UnionInfo.UserUnion.flagIcon;
            Kingdom.Request(ANetModulesDataAtlas.userInfo.unionId, 0, 0L, "");
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                kingdomsName = dataBind.GetComponent<Text>();
                break;
            case "protecttime":
                protection = dataBind.GetComponent<Text>();
                break;
            case "name_king":
                kingsName = dataBind.GetComponent<Text>();
                break;
            case "alliance_king":
                kingsAllianceName = dataBind.GetComponent<Text>();
                break;
            case "text_kingMessage":
                leftMessage = dataBind.GetComponent<Text>();
                break;
            case "icon_nf":
                kingdomIcon = dataBind.GetComponent<MyImage>();
                break;
            case "content_kingMessage":
                kingdomMessage = dataBind.GetComponent<Text>();
                break;
            case "pic_king":
                kingIcon = dataBind.GetComponent<MyImage>();
                break;
            case "kingButton":
                kingButton = dataBind.GetComponent<Button>();
                break;
            case "official_list":
                // The `ListViewPro` sits on a child named Grid, not on the bound object itself.
                listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<ListViewPro>();
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        if (worldPlayerCity != null)
        {
            // The protection line's whole parent is hidden when a player city is viewed.
            protection.transform.parent.gameObject.SetActive(false);
        }
    }

    private void ANotifications_OnKingdomInfoReceivedHandler()
    {
        // The null check runs setup once, so a repeated notification adds neither a second adapter
        // component nor a second king-button listener.
        if (this.listViewInstance.Adapter == null)
        {
            if (worldUnionCity != null)
            {
                // The received `fixedNPCCityID` is preferred, with the union city's own `dataKey`
                // as the fallback. `npccity` must be set before `Initialize`, because the adapter
                // reads its post lists while building rows.
                npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(kingdom.fixedNPCCityID);
                if (npccity == null)
                {
                    npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(worldUnionCity.dataKey);
                }
            }
            listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewKingdomAdapter>();
            listViewInstance.OnItemExtendChange = this.OnItemExtendChange;

            listViewInstance.Initialize(null);
            FillKing();
        }
    }

    private bool OnItemExtendChange(List<GameObject> mainitemList, int mainIndex, bool isOpen)
    {
        // Flips the header's open and close indicators based on the open indicator's current
        // state. `isOpen` is not read.
        var titile = mainitemList[mainIndex].GetComponent<ViewKingdomTitleCell>();
        if (titile.open.activeSelf == false)
        {
            titile.open.SetActive(true);
            titile.close.SetActive(false);
        }
        else
        {
            titile.open.SetActive(false);
            titile.close.SetActive(true);
        }
        return true;
    }

    private void FillKing()
    {
        var index = 0;
        // The out index locates the king within `officials`. It is reused for every lookup below,
        // including the deferred click handler.
        KingdomUtility.GetKingdomKing(kingdom.officials, out index);

        if (kingdom.officials[index].fixedID == "King")
        {
            SoldierHelper.SetI18NName(kingdomsName, "State_details");
        }
        else
        {
            SoldierHelper.SetI18NName(kingdomsName, "City_details");
        }

        SoldierHelper.SetName(kingsName, kingdom.officials[index].playerName);
        SoldierHelper.SetName(kingsAllianceName, unionName);
        SoldierHelper.SetIcon(kingdomIcon, unionIcon);
        // `byte.Parse` throws when `iconID` is not an integer from 0 to 255.
        kingIcon.sprite = ZaldeVexTools.GetHeroIcon(byte.Parse(kingdom.officials[index].iconID));

        kingButton.onClick.AddListener(() =>
        {
            // This runs at click time and reads `kingdom.officials` as it is then. The static
            // fields are set before `ShowView`, with `post[0]` passed as the king's post name.
            ViewKingdomMemberLogic.kingdomMember = kingdom.officials[index];
            ViewKingdomMemberLogic.postName = npccity.post[0];
            ViewKingdomMemberLogic.isSlave = false;
            ViewKingdomMemberLogic.isKing = true;

            ACustomExpression.ShowView(new object[] { "kingdomOfficialAppointView", "default" });
        });
    }

    public static bool UpdateUnionTimerEveryFrame(GameTimer timer)
    {
        if (ViewKingdomLogic.Instance != null && ViewKingdomLogic.Instance.protection != null)
        {
            // `leftSeconds` is truncated to whole seconds. Nothing is written if the view is gone
            // or `protection` was never bound.
            SoldierHelper.SetName(ViewKingdomLogic.Instance.protection, RATime.SecondsAsFormattedString((int)timer.leftSeconds));
        }
        return false;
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
