/*
 * Static fields hold the client's copy of the player's state and the selections that screens hand
 * on to each other. They live for the whole process, so every reader shares one copy, and a value
 * stays until something overwrites it; whoever writes last wins. Objects and collections start as
 * empty instances, so readers can use them before any message arrives. Plain selection fields
 * start as null, 0 or false.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The client's copy of the player's state as the server sends it (filled by the message handlers),
/// and the selections that the screens pass to each other.
/// </summary>
public partial class ANetModulesDataAtlas
{
    // The building state that AUILogic.GetBuildingState gives for a building being upgraded.
    public const int BUILD_STATE_UPGRATE = 2;

    // The player and the player's cities.
    public static UserInfo userInfo = new UserInfo();
    /// <summary>
    /// Keyed by an int id and empty at start, so any lookup before the cities arrive finds nothing.
    /// </summary>
    public static Dictionary<int, CityInfo> cityDic = new Dictionary<int, CityInfo>();
    public static int currentCityId;
    public static int currentServerId;
    /// <summary>
    /// Starts as an empty BuildingInfo rather than null, so screens can read it before any building
    /// is chosen.
    /// </summary>
    public static BuildingInfo currentBuilding = new BuildingInfo();
    /// <summary>
    /// buildingNumDic and techDic map a string id to an int; both start empty.
    /// </summary>
    public static Dictionary<string, int> buildingNumDic = new Dictionary<string, int>();
    public static Dictionary<string, int> techDic = new Dictionary<string, int>();
    public static BuffAtlas buffAtlas = new BuffAtlas();
    public static List<float> cityBuildingBuff = new List<float>();
    public static VipInfo vipInfo = new VipInfo();
    public static GameSetting gameSetting = new GameSetting();
    public static FreeTime freeTime = new FreeTime();
    public static MissionList missionList = new MissionList();
    public static RoleSkillInfo roleSkillInfo = new RoleSkillInfo();
    public static Dictionary<int, SoldierUnlockInfo> soldierUnlockInfoMapper = new Dictionary<int, SoldierUnlockInfo>();
    public static Dictionary<string, Cards> userArmys = new Dictionary<string, Cards>();
    public static Dictionary<int, TroopGroup> userTroops = new Dictionary<int, TroopGroup>();
    public static NewHudHeadInfo newHudHeadInfo = new NewHudHeadInfo();
    public static Dictionary<string, Verification> vertifications = new Dictionary<string, Verification>();
    /// <summary>
    /// Starts as string.Empty rather than null, so string operations on it work before the server
    /// sets it.
    /// </summary>
    public static string nationalFlag = string.Empty;
    /// <summary>
    /// These counts and buff flags have no initializer, so they read 0 or false until a handler
    /// writes them.
    /// </summary>
    public static int fortressCountPlus;
    public static int ownedLandCount;
    public static int maxOwnedLandCount;
    public static bool isFirstTimeInProtection;
    public static bool isInProtectionBuffOn;
    public static bool isAttackBuffOn;
    public static bool isDefenseBuffOn;
    public static bool isGatheringBuffOn;
    public static bool isTroopsLimitBuffOn;
    public static NewbieProtection newbieProtection = new NewbieProtection();
    public static ElectricSysInfo electricSysInfo = new ElectricSysInfo();
    public static CityResourceInfo cityResourceInfo = new CityResourceInfo();
    public static FormationInfo formationInfo = new FormationInfo();

    // Shop, activities and rewards.
    public static ActivityInfo activityInfo = new ActivityInfo();
    public static LuckTable luckytableInfo = new LuckTable();
    public static MonthCardInfo monthCardInfo = new MonthCardInfo();
    public static DailyOnlineRewardInfo dailyOnlineRewardInfo = new DailyOnlineRewardInfo();
    public static Dictionary<int, SignInRewardInfo> signInRewardMapper = new Dictionary<int, SignInRewardInfo>();
    public static ChargesShopData chargesShopData = new ChargesShopData();
    public static ChargesShopLimitInfo chargesShopLimitInfo = new ChargesShopLimitInfo();
    public static List<AdvertiseInfo> advertiseInfoList = new List<AdvertiseInfo>();
    public static Dictionary<string, ImageVersionShort> imageVersionMapper = new Dictionary<string, ImageVersionShort>();
    public static RoleRedpacket userRedpacket = new RoleRedpacket();
    public static Dictionary<int, RoleRelic> roleCopys = new Dictionary<int, RoleRelic>();
    public static BlackMarketInfo blackMarketInfo = new BlackMarketInfo();

    // The world map.
    public static WorldBaseObject currentWorldObject;
    /// <summary>
    /// currentWorldObject and currentTileDetailInfo have no initializer and stay null until a world
    /// selection sets them, so readers must check for null.
    /// </summary>
    public static TileDetailInfo currentTileDetailInfo;
    /// <summary>
    /// Vector2 is a struct, so startTile and selectedCoordinate start at (0,0), a real-looking
    /// tile, unlike AGuide.selectedTile's (-1,-1) marker for none.
    /// </summary>
    public static Vector2 startTile;
    public static Vector2 selectedCoordinate;
    public static WorldTroop retreatTroops;
    public static WorldExpeditionTroop selectedExpeditionTroop;
    public static long selectedTroopID;

    // The alliance.
    public static UnionBriefInfo selectedUnion;
    public static UnionMemberInfo selectedMember;
    public static UnionApplyInfo selectedApplier;
    public static UnionHelperInfo selectedHelper;
    public static BriefUserInfo selectedUser;
    public static UnionBattleInfo unionBattleInfo = new UnionBattleInfo();
    public static List<string> unionFlagList = new List<string>();
    public static Dictionary<int, string> unionTitleDic = new Dictionary<int, string>();
    public static long selectedJoyID;
    /// <summary>
    /// Starts at -1 while the other ints here start at 0, so an unset target differs from a target
    /// of 0.
    /// </summary>
    public static int unionTarget = -1;
    public static int unionNameType;
    public static string newUnionName = string.Empty;
    public static string searchUnionName = string.Empty;
    public static string searchUserName = string.Empty;
    public static string selectedFlagName = string.Empty;
    public static bool comeFromUnion;
    public static int applyORinvition;
    public static int dismissORquit;

    // Selections and texts passed between screens.
    public static GameItem selectedItem;
    /// <summary>
    /// selectedItem is null and selectedIndex and propType are 0 until a screen sets them.
    /// </summary>
    public static int selectedIndex;
    public static int propType;
    /// <summary>
    /// Both start as one-element arrays holding an empty string, so index 0 can be read before
    /// anything is assigned, while any higher index exists only once the array is replaced.
    /// </summary>
    public static string[] secondConfirm = new string[] { string.Empty };
    public static string[] generalTip = new string[] { string.Empty };
}
