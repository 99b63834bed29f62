using UnityEngine;
using Framework;

/// <summary>
/// 用于暂存转跳世界地图后需要读取的临时数据
/// </summary>
public class WorldMapParams
{
    /// <summary>
    /// 读取升级提示后执行的逻辑
    /// </summary>
    public static int ReadLevelUpOrDiscardMessageResult;

    /// <summary>
    /// 是否是联盟塔攻击别人的tiled
    /// </summary>
    public static bool unionTowerAttack = false;

    //读取攻击信息后的目标
    public static long readAttackInfoTroopsId;
    /// <summary>
    /// Static fields survive scene changes, so readers get whatever was last stored.
    /// </summary>
    public static long readAttackInfoKey;

    //战斗类型
    public static byte battletype;

    //线ID的KEY
    public static long linekey;

    //tiledKEY
    public static long tiledkey;

    //保护罩时间ID
    public static string timerID;

    /// <summary>
    /// 【月黑高飞计划】临时暂存占领的要塞的描述
    /// </summary>
    public static bool needShowFortress;
    /// <summary>
    /// Read together with needShowFortress; the camp fields follow the same flag-plus-text pattern.
    /// </summary>
    public static string fortressContent;

    /// <summary>
    ///  【月黑高飞计划】临时暂存占领的军营的描述
    /// </summary>
    public static bool needShowCamp;
    public static string campContent;

	/// <summary>
	/// 【月黑高飞计划】重生令返回的跳转
	/// </summary>
	public static bool needShowHome;

	/// <summary>
	/// 【月黑高飞计划】重生令返回的跳转数据
	/// </summary>
	public static WorldExpeditionTroop expeditionTroop;
}
