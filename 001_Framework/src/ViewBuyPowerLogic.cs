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
        if (ANetModulesDataAtlas.stamina.bugTimes >= ANetModulesDataAtlas.stamina.maxTimes)
        {
            ZaldeVexTools.MakeButtonGrey(GetDataBind("btn_buy").GetComponent<Button>());
        }
        else
        {
            ZaldeVexTools.MakeButtonNormal(GetDataBind("btn_buy").GetComponent<Button>());
        }
        desc = instance.GetDataBind("vip_info").GetComponent<Text>();
        desc.text = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("buyPower_vipInfo").content,
            ANetModulesDataAtlas.vipInfo.level.ToString(),
            ANetModulesDataAtlas.stamina.maxTimes + "/" + (ANetModulesDataAtlas.stamina.maxTimes - ANetModulesDataAtlas.stamina.bugTimes).ToString());
    }


    public static void SendBuyStaminaMessage()
    {
        ANetManager.SocketGameSend(writer =>
        {
            writer.WriteInt32((int)NetChannel.C2G_BuyStamina);
        }, () =>
        {
            ADebug.Log("BuyStamina message has been send");
        });
    }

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
        instance = null;

    }
}
