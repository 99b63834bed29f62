using System;
using System.Collections.Generic;
using Framework;
using LitJson;
using UnityEngine;

/// <summary>
/// 登录：服务器列表、选服、连接游戏服并登录，登录后进入游戏
/// </summary>
public static class LoginManager
{
    /// <summary>
    /// 登录请求与回复的消息号
    /// </summary>
    public const int LOGIN = 1;

    public static bool isCGPlayerDone = false;

    /// <summary>
    /// 登录回复的结果：1 成功，0 帐号或密码错误
    /// </summary>
    public static byte loginResult;

    /// <summary>
    /// 向帐号服取服务器列表，填入 ViewServerLogic.ServerListInfo
    /// </summary>
    public static void RequestServerList(Action onComplete)
    {
        string url = GameUtils.MergeHttpParam(ANetConfig.GetStrValue("httpChangeServer", ""),
            "logic", "HttpServerList",
            "countryId", "all",
            "group", 0);
        Singleton<WebHttpManager>.Instance.AddRequest(new WebHttp(url).SetCompleteCallback((http) =>
        {
            List<ServerListInfo> servers = JsonMapper.ToObject<List<ServerListInfo>>(http.Text);
            ViewServerLogic.ServerListInfo = new Dictionary<string, ServerData>();
            for (int i = 0; servers != null && i < servers.Count; i++)
            {
                ServerData data = new ServerData();
                data.serviceId = servers[i].serverId;
                data.name = servers[i].serverName;
                data.priority = servers[i].serverIndex;
                data.state = (int)ServerState.normal;
                ViewServerLogic.ServerListInfo[servers[i].serverId.ToString()] = data;
            }
            string last = PlayerPrefs.GetString("lastSelectServer", "");
            if (!ViewServerLogic.ServerListInfo.ContainsKey(last) && servers != null && servers.Count > 0)
            {
                last = servers[0].serverId.ToString();
            }
            if (ViewServerLogic.ServerListInfo.ContainsKey(last))
            {
                ViewServerInfoAdapter.serverID = last;
                ANetManager.GameServerInstanceID = ViewServerLogic.ServerListInfo[last].serviceId;
            }
            RefreshServer();
            if (onComplete != null)
            {
                onComplete();
            }
        }), WebHttpManager.QueryOrder.FIFO);
    }

    /// <summary>
    /// 选服之后刷新登录界面上的服务器
    /// </summary>
    public static void RefreshServer()
    {
        if (ViewLoginLogic.instance != null)
        {
            ViewLoginLogic.instance.RefreshDataBind("text_server");
        }
    }

    /// <summary>
    /// 用 ViewLoginLogic 的帐号密码登录所选的游戏服
    /// </summary>
    public static void StartGame()
    {
        PlayerPrefs.SetString("name", ViewLoginLogic.accountText);
        PlayerPrefs.SetString("password", ViewLoginLogic.passwordText);
        PlayerPrefs.Save();
        if (!ANetManager.IsConnected)
        {
            ANetManager.Connect();
        }
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(LOGIN);
            writer.WriteString16(ViewLoginLogic.accountText);
            writer.WriteString16(ViewLoginLogic.passwordText);
            writer.WriteInt32(ANetManager.GameServerInstanceID);
        });
    }

    /// <summary>
    /// 登录回复：结果，成功时带服务器时间、玩家、配置、开关、玩家的设置和认证、体力和城市
    /// </summary>
    [NetAttribute(0, 0, LOGIN)]
    public static void ReadLogin(NetStream reader)
    {
        loginResult = reader.ReadByte();
        if (loginResult != 1)
        {
            return;
        }
        Global.serverLiveTime = reader.ReadInt64();
        ANetModulesDataAtlas.userInfo.ReadFromNet(reader);
        GameConfig.ReadFromNet(reader);
        GameSwitch.ReadFromNet(reader);
        // 本帐号的设置（推送开关从中重新读取）和认证
        ANotificationManager.NotiDict.Clear();
        ANetModulesDataAtlas.gameSetting.ReadFormNet(reader);
        Verification.Clear();
        int verificationCount = reader.ReadInt32();
        for (int i = 0; i < verificationCount; i++)
        {
            VerificationNet.ReadVerification(reader);
        }
        ANetModulesDataAtlas.stamina.ReadFormNet(reader);
        int cityCount = reader.ReadInt32();
        ANetModulesDataAtlas.cityDic.Clear();
        for (int i = 0; i < cityCount; i++)
        {
            CityInfo city = new CityInfo();
            city.ReadFromNet(reader);
            ANetModulesDataAtlas.cityDic[city.ID] = city;
            if (i == 0)
            {
                ANetModulesDataAtlas.currentCityId = city.ID;
            }
        }
        ANetModulesDataAtlas.currentServerId = ANetManager.GameServerInstanceID;
    }

    [NetAttribute(0, 1, LOGIN)]
    public static void OnLogin()
    {
        if (loginResult != 1)
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("login_failed");
            return;
        }
        Global.instance.isGoBackLogin = false;
        AUIManager.CloseDialog("login");
        // the tech/skill level table (CityMapManager.Initalize builds it too, when the city map is laid out)
        Singleton<AHostDataBuffer>.Instance.InitalizeTechUpgradeMapper();
        // the skill collection of the ArmySkill rows (the push after the login fills in what the player has)
        Singleton<LTSkillManager>.Instance.Initalize();
        // the skill fragments follow the items (ANotifications.onItemChange) from the login's push of the items on
        FragmentManager.Instance.Initialize();
        FragmentManager.Instance.fragmentList.Clear();
        AUIManager.OpenDialog("default/Game/Prefabs/UIView/HUD", null);
        // the city map (the city scene's map object): lay out the current city once the HUD is open
        if (CityMapManager.instance == null)
        {
            UnityEngine.Object.Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/City/cityMap"));
        }
        CityMapManager.instance.Initalize(null);
        // the new player's guide: from the first step that the server has not been told is finished
        TaskGuide.Instance.StartNewbieGuide();
        // the wandering guide (the Guide rows of weak 2): runs whenever the new player's guide is not running
        WanderGuide.Instance.Init();
    }
}
