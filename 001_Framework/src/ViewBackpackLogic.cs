using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bag dialog ("backpack"): the player's items (ViewBackpackItemAdapter), and buying items from the gold shop into it.
/// </summary>
public class ViewBackpackLogic : UIViewDataBind
{
    //request ids: buy a gold shop item into the bag; buy a recharge shop entry (answered unpaid unless really paid)
    public const int BUY_GOLD_SHOP_ITEM = 38;
    public const int BUY_RECHARGES_SHOP_ITEM = 43;

    public static ViewBackpackLogic instance;
    public AListView backpackList;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "backpack_list":
                backpackList = dataBind.GetComponentInChildren<AListView>();
                backpackList.Adapter = backpackList.gameObject.AddComponentSafe<ViewBackpackItemAdapter>();
                break;
            case "gold_num":
                dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                break;
        }
        yield break;
    }

    /// <summary>
    /// Shows the bag's items again (after items were used, bought or got).
    /// </summary>
    public static void BackPackRefresh()
    {
        if (instance != null)
        {
            instance.RefreshDataBind();
        }
    }

    /// <summary>
    /// Buys count of the gold shop row shopId with gold; the item goes to the bag.
    /// </summary>
    public static void BuyGoldShopItem(string shopId, int count)
    {
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(BUY_GOLD_SHOP_ITEM);
            writer.WriteString16(shopId);
            writer.WriteInt32(count);
        }, delegate ()
        {
            ADebug.Log("BuyGoldShopItem message has been send");
        });
    }

    /// <summary>
    /// Asks to buy a recharge shop entry (a banner's product) through the game server.
    /// </summary>
    public static void BuyRechargesShopItem(string bannerID, string productID)
    {
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(BUY_RECHARGES_SHOP_ITEM);
            writer.WriteString16(bannerID);
            writer.WriteString16(productID);
        }, delegate ()
        {
            ADebug.Log("BuyRechargesShopItem message has been send");
        });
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
