/*
 * Drives the stamina purchase window. The buy button records the gold price of the stamina item in
 * AUILogic.cost. The price label turns red and loses its shadow when the player's money is below
 * that price. StartEnd greys the button once the day's purchases reach the limit and writes the
 * VIP line. Network handlers store the buy result and apply purchase-info pushes to the shared
 * stamina record. A second handler on the same message redraws the window only while an instance
 * is registered, which OnSpawn sets and OnDeSpawn clears.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewBuyPowerLogic : UIViewDataBind
{
    public static ViewBuyPowerLogic instance;
    public Text desc;
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_buy":
                button.onClick.AddListener(delegate
                {
                    int cost = 0;
                    // If goldPrice does not parse, TryParse leaves cost at 0.
                    int.TryParse(ADataAtlasManager.GetDataWithTypeById<Item>("add_physicalStrength_50").goldPrice, out cost);
                    AUILogic.cost = cost;
                });
              break;
        }

    }

    public override void StartBegin()
    {
        instance = this;

    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "prize_num":
                    int cost = 0;
                    int.TryParse(ADataAtlasManager.GetDataWithTypeById<Item>("add_physicalStrength_50").goldPrice, out cost);
                    Text prize_num = dataBind.GetComponent<Text>();
                    prize_num.text = cost.ToString();
                    // Compares against the same parsed price, so a 0 price never triggers the red
                    // style.
                    if (ANetModulesDataAtlas.userInfo.money < cost)
                    {
                        prize_num.color = new Color(167 / 255f, 67 / 255f, 67 / 255f);
                        UnityEngine.GameObject.Destroy(prize_num.GetComponent<Shadow>());
                    }
              break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        // Bought count at or above the limit greys the button, e.g. 3 bought of 3.
        if (ANetModulesDataAtlas.stamina.bugTimes >= ANetModulesDataAtlas.stamina.maxTimes)
        {
            ZaldeVexTools.MakeButtonGrey(GetDataBind("btn_buy").GetComponent<Button>());
        }
        else
        {
            ZaldeVexTools.MakeButtonNormal(GetDataBind("btn_buy").GetComponent<Button>());
        }
        desc = instance.GetDataBind("vip_info").GetComponent<Text>();
        // The second argument is the limit, then a slash and the remaining count, e.g. maxTimes 5
        // and bugTimes 2 give "5/3".
        desc.text = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("buyPower_vipInfo").content,
            ANetModulesDataAtlas.vipInfo.level.ToString(),
            ANetModulesDataAtlas.stamina.maxTimes + "/" + (ANetModulesDataAtlas.stamina.maxTimes - ANetModulesDataAtlas.stamina.bugTimes).ToString());
    }


    public static void SendBuyStaminaMessage()
    {
        // The request body is only the channel id.
        ANetManager.SocketGameSend(writer =>
        {
            writer.WriteInt32((int)NetChannel.C2G_BuyStamina);
        }, () =>
        {
            ADebug.Log("BuyStamina message has been send");
        });
    }

    // The push of the stamina purchases: after the login and a purchase. The tree names no id; the server stand-in
    // sends the same number.
    public const int SC_STAMINA_BUY_INFO = 10208;

    static byte buyStaminaResult;

    /// <summary>
    /// 购买体力的回复：Byte 结果（0 成功，1 金币不足，2 今日次数已用完）
    /// </summary>
    [Net(0, NetRoleType.Self, (int)NetChannel.C2G_BuyStamina)]
    static void BuyStaminaHandler(NetStream reader)
    {
        buyStaminaResult = reader.ReadByte();
        ADebug.Log("BuyStamina result " + buyStaminaResult);
    }

    /// <summary>
    /// 体力购买信息：Int32 今日已购次数，Int32 每日次数上限，然后是体力（Stamina.ReadFormNet）
    /// </summary>
    [Net(1, NetRoleType.Self, SC_STAMINA_BUY_INFO)]
    static void StaminaBuyInfoHandler(NetStream reader)
    {
        // Read order is bought count, daily limit, then the stamina block, which must match the
        // push's byte layout.
        ANetModulesDataAtlas.stamina.bugTimes = reader.ReadInt32();
        ANetModulesDataAtlas.stamina.maxTimes = reader.ReadInt32();
        ANetModulesDataAtlas.stamina.ReadFormNet(reader);
    }

    [Net(1, NetRoleType.Other, SC_STAMINA_BUY_INFO)]
    static void StaminaBuyInfoDoEvent(NetStream reader)
    {
        // Registered instance means the window is open; otherwise the push only updates data
        // through the Self handler.
        if (instance != null)
        {
            RefreashView(reader);
        }
    }

    /// <summary>
    /// Dereferences instance without a check, so callers must ensure the window is open. It reruns
    /// StartBegin, then the bindings such as the price label, then StartEnd for the button and VIP
    /// text.
    /// </summary>
    public static void RefreashView(NetStream reader = null)
    {
        instance.StartBegin();
        instance.RefreshDataBind();
        instance.StartEnd();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared so later pushes skip the redraw once the window is gone.
        instance = null;

    }
}
