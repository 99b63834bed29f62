/*
 * A Unity singleton that survives scene loads. Awake sets the static instance, Start loads the
 * config tables, expressions and rich text and then opens the login dialog, and Update advances
 * the shared server clock. serverLiveTime counts seconds since 1970 UTC and is incremented locally
 * once per elapsed real second; GlobalVariable and serverTime read it. GoBackLogin closes the
 * socket, leaves the world map, closes all dialogs and empties the per-account caches before
 * reopening login.
 */
using System;
using Framework;
using UnityEngine;

/// <summary>
/// 游戏入口：读配置表，打开登录界面；保存服务器时间；返回登录
/// </summary>
public class Global : MonoBehaviour
{
    public static Global instance;

    /// <summary>
    /// 服务器时间（秒），登录时由服务器给出，之后每秒递增
    /// </summary>
    public static long serverLiveTime;

    public static long serverTimeJava
    {
        get { return serverLiveTime; }
    }

    public static DateTime serverTime
    {
        // Converts epoch seconds to local time. For example, 86400 becomes 1970-01-02 00:00 UTC,
        // which is then shifted to the device's time zone.
        get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverLiveTime).ToLocalTime(); }
    }

    public bool isNeedbind = false;
    public bool isGoBackLogin = false;

    float secondTime = 0f;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        ADataAtlasManager.Initialize();
        ACustomExpression.Init();
        // 表情的图（聊天里的表情代码）
        RichTextManager.Instance.Init();
        OpenLogin();
    }

    void Update()
    {
        secondTime += Time.deltaTime;
        // This is a loop rather than an if, so a long frame still counts every second. With
        // deltaTime 2.3 it adds two seconds and carries 0.3 forward.
        while (secondTime >= 1f)
        {
            secondTime -= 1f;
            serverLiveTime++;
        }
    }

    void OpenLogin()
    {
        View view = ADataAtlasManager.GetDataWithTypeById<View>("login");
        AUIManager.OpenDialog(view.path + view.uID);
    }

    /// <summary>
    /// 断开游戏服，关闭所有界面，回到登录界面
    /// </summary>
    public void GoBackLogin()
    {
        isGoBackLogin = true;
        ANetManager.Close();
        // 离开世界地图（清掉上一个帐号的地块），如同 HUD 的城市按钮
        if (ASceneManager.Instance.isInWorld)
        {
            ASceneManager.Instance.Switch2CityFull(null);
        }
        AUIManager.CloseAllDialogs();
        // 结束正在进行的漫游引导（它的对话框刚被关掉，下一步要读已关掉的 HUD）
        WanderGuide.Instance.ActiveGuideComplete();
        // 上一个帐号的引导（遮罩、箭头）、聊天与邮件、好友、联盟、绑定的帐号与认证
        TaskGuide.Instance.ClearTaskStep();
        AChatManager.Clear();
        FriendBase.Clear();
        UnionInfo.ClearAllData();
        ExternalAccount.Clear();
        Verification.Clear();
        // 上一个帐号的行军、地块与驻留在地块上的部队（HUD 的外出部队列表读它们）
        WorldExpeditionTroop.myExpeditionTroopList.Clear();
        WorldExpeditionTroop.attackMeExpeditionTroopList.Clear();
        AWorldMapLogic.myTileInfoDic.Clear();
        WorldTroop.GetMyStaticTroopsByType(WorldTroop.GarrisonInfoType.All).Clear();
        WorldTroop.UpdateMyStaticTroops();
        OpenLogin();
    }
}
