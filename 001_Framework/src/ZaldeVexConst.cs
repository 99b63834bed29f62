/*
 * Groups the shared constants used across the game into one static class: numeric codes, string
 * keys, enums, resource path prefixes, and a few lookup tables that turn small integer codes into
 * sprite or text names. There are no methods or behaviour, only values that other code reads.
 * Const members are compiled into each caller, so changing one means rebuilding everything that
 * uses it. The dictionaries and the list are ordinary static fields, so each is a single instance
 * shared by every caller, and any change to it is seen everywhere.
 */
using System.Collections.Generic;
using UnityEngine;
public static class ZaldeVexConst
{
  /// <summary>
  /// The rectangl e_ vertex_ num.
  /// </summary>
   public const int RECTANGLE_VERTEX_NUM = 4;

    /// <summary>
    /// The trian gl e_ vertex_ num.
    /// </summary>
   public const int TRIANGLE_VERTEX_NUM = 6;

   public const int SOLDIER_ROW_COUNT = 4;

   /// <summary>
   /// The numbers jump from 2 to 6, so casting 3, 4 or 5 to ItemType gives a value with no named
   /// member.
   /// </summary>
   public enum ItemType
   {
      props = 0,//材料类（勋章，头像，车标等）
      equipment = 1,//装备
      material = 2,//材料
      fragment = 6//碎片（军官碎片，装备碎片）
   }

   /// <summary>
   /// No member is zero, so default(EquipmentType) and an uninitialised field hold 0, which matches
   /// none of these names. The value 9 follows the eight slot kinds in numeric order.
   /// </summary>
   public enum EquipmentType
   {
      arm = 1,//武器
      chest = 2,//铠甲
      head = 3,//头盔
      gloves= 4,//手套
      shoes = 5,//鞋子
      leg = 6,//裤子
      belt = 7,//腰带
      medal = 8,//勋章
      all = 9//全部
   }

   /// <summary>
   /// The values run 0 to 2 without gaps, so default(EquipState) is Unequip.
   /// </summary>
   public enum EquipState
   {
      Unequip =  0,
      Equiped = 1,
      Upgrading =2
   }

   //军队状态
   public enum ArmyState
   {
      defend = 0,//驻守 
              march = 1, //行军
              injured = 2, //受伤
              mass = 3, //行军集结
              massed =4 , //驻扎集结
      /// <summary>
      /// This value stands apart from the 0 to 4 run, so range checks such as "state &lt;= massed"
      /// leave it out.
      /// </summary>
      upgrading =88//升级中
   }

   //文件类型枚举
   public enum FileExtension
   {
      /// <summary>
      /// Each value is a fixed number chosen member by member, not a sequence, so any int cast to
      /// this enum must match one exactly. VALIDFILE lies far outside the range of the others.
      /// </summary>
      JPG = 255216,		//JPEG (jpg)  
      GIF = 7173,		//GIF (gif)  
      PNG = 13780,		//PNG (png)  
      SWF = 6787,		//Flash (swf)  
      RAR = 8297,	         //RAR Archive (rar)  
      ZIP = 8075,	//ZIP Archive (zip)  
      _7Z  = 55122,     //7Zip compressed file (7Z)
      VALIDFILE = 9999999, //canuseFile
   }

   public enum ChatChannelType
   {
     GENERRAL = 0, //综合
     WORLD = 1 , //世界
     GUILD = 2,//联盟
     GROUP = 3,//私聊
     MAIL_SYSTEM = 4,
     REPORT_SYSTEM = 5,
     /// <summary>
     /// With no explicit value, this member takes the previous value plus one, so ACTIVE_SYSTEM is
     /// 6.
     /// </summary>
     ACTIVE_SYSTEM
   }

   /// <summary>
   /// Only the first member is set explicitly, so the rest count up from 5: ALL_REPORT_SEND is 6,
   /// WORLD_CHAT_MSGS_UPDATE is 9, and ROLE_GROUP_UPDATE is 15. Inserting a member in the middle
   /// shifts every value after it.
   /// </summary>
   public enum ChatModuleType
   {
       UI_TYPE_WORLD_NOTICE_MSG_SEND = 5, // 世界通告 filterList
       UI_TYPE_ALL_REPORT_SEND,
       UI_TYPE_ALL_REPORT_UPDATE, // alReport stRes,alreport filterList
       UI_TYPE_WORLD_CHAT_MSGS_SEND,
       UI_TYPE_WORLD_CHAT_MSGS_UPDATE, // 世界聊天 stChatMsgs cn,filterList
       UI_TYPE_UNION_CHAT_MSGS_SEND,
       UI_TYPE_UNION_CHAT_MSGS_UPDATE, // 联盟聊天 stChatMsgs filterList
       UI_TYPE_GROUP_CHAT_MSGS_SEND,
       UI_TYPE_GROUP_CHAT_MSGS_UPDATE, // 私人聊天 stChatMsgs filterList
       UI_TYPE_ROLE_GROUP_SEND,
       UI_TYPE_ROLE_GROUP_UPDATE, // 私人聊天stHRFL filterList
   }

   /// <summary>
   /// The codes run 1 to 7 with no zero member, so default(ArmyType) is unnamed.
   /// </summary>
   public enum ArmyType
   {
      SoldiersCamp = 1,      //步兵训练营
               WarFact = 2,         //战争工坊
               TankFact = 3,        //坦克工厂
               AirCom = 4,          //飞机制造工厂
               MilitaryFact = 5,    //军工厂
               Kirov = 6,           //科洛夫战舰
               SoldiersFly = 7         //伞兵工厂
   }
   /// <summary>
   /// These byte codes equal the numbers of ChatChannelType.WORLD (1), GUILD (2) and GROUP (3), but
   /// they are separate constants of type byte rather than enum members.
   /// </summary>
   public const byte CHANNEL_WORLD = 1;

   public const byte CHANNEL_ALLIANCE = 2;

   public const byte CHANNEL_GROUP = 3;

   /// <summary>
   /// The message type codes are bytes with contiguous values 0 to 7, so each fits in a single byte
   /// field.
   /// </summary>
   public const byte MSGSTYPE_NORMAL = 0;
   public const byte MSGSTYPE_VOICE = 1;
   public const byte MSGSTYPE_SYSTEM = 2;
   public const byte MSGSTYPE_HORN = 3;

   public const byte MSGSTYPE_UNIONNOTICE = 4;
   public const byte MSGSTYPE_UNIONINVITE = 5;
   public const byte MSGSTYPE_SYSTEMCHAT = 6;
   public const byte MSGSTYPE_REDPACKET = 7;

   /// <summary>
   /// The report type codes start at 2 and skip 9, so 0, 1 and 9 are not named here.
   /// </summary>
   public const byte REPORTTYPE_UNION_NOTICE = 2;
   public const byte REPORTTYPE_UNION_INVITE = 3;
   public const byte REPORTTYPE_INVESTIGATION_REPORT = 4;
   public const byte REPORTTYPE_BATTLE_REPORT = 5;
   public const byte REPORTTYPE_MOVECITY_INVITE = 6;
   public const byte REPORTTYPE_SYSTEM_MAIL = 7;
   public const byte REPORTTYPE_ENEMY_OR_COLLECTION = 8;
   public const byte REPORTTYPE_UNION_RECOMMEND = 10;

   /// <summary>
   /// These headers are strings, not numbers, so they are compared as text. "6" will not equal the
   /// integer 6, and a header such as "10" would not sort after "2".
   /// </summary>
   public const string MSG_HEAD_NORMAL = "0";
   public const string MSG_HEAD_SHARE_BATTLE = "1";
   public const string MSG_HEAD_SHARE_ZC = "2";
   public const string MSG_HEAD_SHARE_JJ = "3";
   public const string MSG_HEAD_UNION_INVITE = "4";
   public const string MSG_HEAD_NPC_CITY = "5";
   public const string MSG_HEAD_SHARE_EQUIP = "6";

   public const string PEOPLESIDE_A = "ATTACK";
   public const string PEOPLESIDE_D = "DEFENSE";

   /// <summary>
   /// Each key's text matches its constant name letter for letter, including BARRRACKS. The A_ and
   /// D_ keys come in pairs for the same target kind.
   /// </summary>
   public const string TITLE_TYPE_A_P_CITY = "TITLE_TYPE_A_P_CITY";
   public const string TITLE_TYPE_D_P_CITY = "TITLE_TYPE_D_P_CITY";
   public const string TITLE_TYPE_A_U_CITY = "TITLE_TYPE_A_U_CITY";
   public const string TITLE_TYPE_D_U_CITY = "TITLE_TYPE_D_U_CITY";
   public const string TITLE_TYPE_A_RESOURCES = "TITLE_TYPE_A_RESOURCES";
   public const string TITLE_TYPE_D_RESOURCES = "TITLE_TYPE_D_RESOURCES";
   public const string TITLE_TYPE_A_FORTRESS = "TITLE_TYPE_A_FORTRESS";
   public const string TITLE_TYPE_D_FORTRESS = "TITLE_TYPE_D_FORTRESS";
   public const string TITLE_TYPE_A_BARRRACKS = "TITLE_TYPE_A_BARRRACKS";
   public const string TITLE_TYPE_D_BARRRACKS = "TITLE_TYPE_D_BARRRACKS";
   public const string TITLE_TYPE_A_MOVE = "TITLE_TYPE_A_MOVE";
   public const string TITLE_TYPE_D_MOVE = "TITLE_TYPE_D_MOVE";
   public const string TITLE_TYPE_MONSTER = "TITLE_TYPE_MONSTER";
   public const string TITLE_TYPE_ECTYPE = "TITLE_TYPE_ECTYPE";
   public const string TITLE_TYPE_GARRISON = "TITLE_TYPE_GARRISON";

   /// <summary>
   /// Each key begins with TROOPS_TYPE_, and the key text differs from the short constant name.
   /// DESTORY, for example, holds "TROOPS_TYPE_DESTORY_NUM".
   /// </summary>
   public const string DESTORY = "TROOPS_TYPE_DESTORY_NUM";
   public const string INJU = "TROOPS_TYPE_INJU_NUM";
   public const string DIE = "TROOPS_TYPE_DIE_NUM";
   public const string ALIVE = "TROOPS_TYPE_ALIVE_NUM";
   public const string BUILD_NUM = "TROOPS_TYPE_BUILD_NUM";
   public const string BUILD_HP = "TROOPS_TYPE_BUILD_HP";

   /// <summary>
   /// Every key here uses the PACKAGE_TYPE_ prefix except EARNING_UNIONREWARD, which is the
   /// lowercase "union".
   /// </summary>
   public const string EARNING_GOODS = "PACKAGE_TYPE_GOODS";
   public const string EARNING_RES = "PACKAGE_TYPE_RESOURCE";
   public const string EARNING_UNIONREWARD = "union";
   public const string EARNING_EQUIP = "PACKAGE_TYPE_EQUIP";
   public const string EARNING_STONE = "PACKAGE_TYPE_STONE";
   public const string EARNING_EXP = "PACKAGE_TYPE_EXP";
   public const string EARNING_GOLD = "PACKAGE_TYPE_GOLD";

   /// <summary>
   /// Only keys 3, 4 and 5 exist. The indexer throws KeyNotFoundException for any other key, while
   /// TryGetValue returns false. rankBg and RankSmallFrameBg below use the same three keys.
   /// </summary>
   public static Dictionary<int, string> typeIconBg = new Dictionary<int, string>
 {
    {3, "soldierTypeBg_1"},//初级  5~28      1级
    {4, "soldierTypeBg_2"},//中级  29~52      2级
    {5, "soldierTypeBg_3"},//高级  53 以上    3级
 };
   public static Dictionary<int, string> rankBg = new Dictionary<int, string>
 {
    {3, "soldierCardQuality_1"},
    {4, "soldierCardQuality_2"},
    {5, "soldierCardQuality_3"},
 };
   public static Dictionary<int, string> RankSmallFrameBg = new Dictionary<int, string>
 {
    {3, "soldierQualityFrame_1"},
    {4, "soldierQualityFrame_2"},
    {5, "soldierQualityFrame_3"},
 };

   /// <summary>
   /// Keys 1 to 4 map to title icon names. Any other key is missing, so the indexer throws.
   /// </summary>
   public static Dictionary<int, string> typeName = new Dictionary<int, string>
 {
    {1, "titleTypeIcon_soldier"},//步兵
    {2, "titleTypeIcon_chariot"},//战车
    {3, "titleTypeIcon_tank"},//装甲
    {4, "titleTypeIcon_airplane"},//飞机
 };
   /// <summary>
   /// Here the key and the sprite suffix differ: key 2 gives "soldierType_3", key 3 gives
   /// "soldierType_4" and key 4 gives "soldierType_2". Only key 1 matches its suffix.
   /// </summary>
   public static Dictionary<int, string> typeIconName = new Dictionary<int, string>
 {
    {1, "soldierType_1"},//步兵
    {2, "soldierType_3"},//战车
    {3, "soldierType_4"},//装甲
    {4, "soldierType_2"},//飞机
 };

   /// <summary>
   /// The list is zero-based with six entries, so rankIconId[0] is "sbxingji1" and rankIconId[5] is
   /// "sbxingji6". Index 6 throws ArgumentOutOfRangeException.
   /// </summary>
   public static List<string> rankIconId = new List<string>()
   {
       "sbxingji1",//士兵星级
       "sbxingji2",//士兵星级
       "sbxingji3",//士兵星级
       "sbxingji4",//士兵星级
       "sbxingji5",//士兵星级
       "sbxingji6",//士兵星级
   };

   /// <summary>
   /// Ranking codes 1 to 8 have ROLE in their names (apart from RANK_TYPE_FIGHT), and 9 to 12 have
   /// UNION, so the two groups share one number range without overlap.
   /// </summary>
   public const int RANK_TYPE_FIGHT = 1;
   public const int RANK_TYPE_ROLEKILLENEMY = 2;
   public const int RANK_TYPE_ROLECITYLEVEL = 3;
   public const int RANK_TYPE_ROLEHEROLEVEL = 4;
   public const int RANK_TYPE_ROLEOCCUPYLAND = 5;
   public const int RANK_TYPE_ROLECOLLECTIONRES = 6;
   public const int RANK_TYPE_ROLEASSISTANCE = 7;
   public const int RANK_TYPE_ROLEDUNGEONSPEED = 8;

   public const int RANK_TYPE_UNIONFIGHT = 9;
   public const int RANK_TYPE_UNIONKILLENEMY = 10;
   public const int RANK_TYPE_UNIONOCCUPYLAND = 11;
   public const int RANK_TYPE_UNIONCOLLECTIONRES = 12;

   public const string FIGHTREPORTCOLOR_DIE = "AC7F4AFF";
   public const string SOUND_OFFON = "SOUND_OFFON";
   public const string MUSIC_OFFON = "MUSIC_OFFON";
   public const string BuildAndTrainAndTech = "UpgradeAndTrain";
   /// <summary>
   /// For several of these keys the text differs from the constant name. Fight holds
   /// "FightAndTroops", Munitions holds "ArmsDealor", and Resource holds "Production", so searching
   /// by value needs the string itself.
   /// </summary>
   public const string Fight = "FightAndTroops";
   public const string Mail = "Mail";
   public const string Union = "Alliance";
   public const string Activity = "Activity";
   public const string Resource = "Production";
   public const string UnionChat = "Chat";
   public const string Rewards = "Rewards";
   public const string Munitions = "ArmsDealor";
   public const string phoneVerification = "phone";
   public const string weixinVerification = "wechat";
   public const string unionVerification = "wechat_union";
   public const string charge = "charge";
   public const string more = "more";

   /// <summary>
   /// The state codes are 0, 1, 2, 5, 6, 7 and 8, then 100 and 101, so 3 and 4 are unnamed. REMOVED
   /// and CANCELBUILD sit apart from the lower run.
   /// </summary>
   public const int NORMAL = 0;
   public const int LEVELUPNOTFREE = 1;
   public const int LEVELUPFREE = 2;
   public const int REMOVING = 5;
   public const int TREATING = 6;
   public const int TRADING = 7;
   public const int RESEARCHFREE = 8;
   public const int REMOVED = 100;
   public const int CANCELBUILD = 101;
   public const string NOTITLE = "no_title";

   /// <summary>
   /// Paths ending in "/" are folder prefixes, and an asset name is appended to them. Paths without
   /// a trailing "/" name one asset directly.
   /// </summary>
   public const string CG_PREFAB_PATH = "default/Game/Tiled2Unity/Prefabs/";

   /// <summary>
   /// The chuansong_ path.
   /// </summary>
   public const string CHUANSONG_PATH = "default/Game/Effects/";


   /// <summary>
   /// The occupatio n_ labe l_ prefa b_ path.
   /// </summary>
   public const string OCCUPATION_LABEL_PREFAB_PATH = "default/Game/Prefabs/UIView/OccupationLabel";


   /// <summary>
   /// This path has no trailing "/", so it names a single asset rather than a folder. The constant
   /// name is spelled WOLRD.
   /// </summary>
   public const string WOLRD_MAP_MESH = "default/Game/Prefabs/WorldMap/Submesh";

   public const string SPRITE_PATH = "default/Game/Prefabs/Sprites/";
    /// <summary>
    /// The game prefab path.
    /// </summary>
   public const string GENERAL_PREFAB_PATH = "default/Game/Prefabs/";
   /// <summary>
   /// The activity icon path.
   /// </summary>
   public const string ACTIVITY_ICON_PATH = "default/Game/Activity/";

   /// <summary>
   /// The shop icon path.
   /// </summary>
   public const string SHOP_ICON_PATH = "default/image/middle/Shop/";

   /// <summary>
   /// This prefix points at the Framework folder, while GENERAL_PREFAB_PATH points at the Game
   /// folder.
   /// </summary>
   public const string GENERAL_PREFAB_FRAMEWORK_PATH = "default/Framework/Prefabs/";

    /// <summary>
    /// The prefa b_ path.
    /// </summary>
   public const string PREFAB_PATH = "default/Game/Prefabs/UIView/";

    /// <summary>
    /// The buildin g_ prefa b_ path.
    /// </summary>
   public const string BUILDING_PREFAB_PATH = "default/Game/Prefabs/Building/";

    /// <summary>
    /// The worl d_ buildin g_ prefa b_ path.
    /// </summary>
   public const string WORLD_BUILDING_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/";

    /// <summary>
    /// The worl d_ uiview_ prefa b_ path.
    /// </summary>
   public const string WORLD_UIVIEW_PREFAB_PATH = "default/Game/Prefabs/WorldMap/UIView/";

    /// <summary>
    /// The worl d_ prefa b_ path.
    /// </summary>
   public const string WORLD_PREFAB_PATH = "default/Game/Prefabs/WorldMap/";

    /// <summary>
    /// The worldmap data path.
    /// </summary>
   public const string WORLDMAP_DATA_PATH = "default/Game/Data/WorldMap";

    /// <summary>
    /// The worldmap texture dir.
    /// </summary>
   public const string WORLDMAP_TEXTURE_DIR = "default/Game/WorldMap/";

    /// <summary>
    /// The single image path.
    /// </summary>
   public const string SINGLE_IMAGE_PATH = "default/image/";

   public const string WORLDMAP_BLACKLANDTEXTURE_NAME = "blackland";

   public const string WORLDMAP_ARROW = "coordinateTag";


   /// <summary>
   /// These are full asset paths that include the font name. Each one equals FONT_PATH plus that
   /// name, for example FONT_PATH + "SIMHEI".
   /// </summary>
   public const string FONT_SIMHEI = "default/Game/font/SIMHEI";
   public const string FONT_ARA = "default/Game/font/AraHamahAlislam-Regular";

   public const string TECH_TREE = "techTree";

   public const string SKILL_TREE = "skillTree";

   /// <summary>
   /// The HEAR t_ bea t_ interval.
   /// </summary>
   public const float HEART_BEAT_INTERVAL = 30;

   /// <summary>
   /// This holds the same text as CHUANSONG_PATH, so changing one does not change the other.
   /// </summary>
   public const string EFFECTS_PATH = "default/Game/Effects/";

   /// <summary>
   /// 字体路径
   /// </summary>
   public const string FONT_PATH = "default/Game/font/";

   public const string DIALOG_TABNAME_FREE = "free";

   public const string DIALOG_TABNAME_BUSY = "busy";

   public const string BUILDING_TIMER_PARENT = "timerParent";

   public const float EVENTPROGRESS = 1.0f;

   /// <summary>
   /// SYNTHESISNUM equals RECTANGLE_VERTEX_NUM, and MAXQUALITY below equals the largest key in
   /// rankBg. These are only equal values; neither constant refers to the other.
   /// </summary>
   public const int SYNTHESISNUM = 4;

   public const int MAXQUALITY = 5;

   public const string NAME_BG_NORMAL = "nameBg_normal";

   public const string NAME_BG_SP = "nameBg_sp";

   public const string RESEARCH_TECH_CELL = "researchTechCell";

   public const string SOLDIER_SKILL_CELL = "soldierSkill_cell";

   public const string HERO_INFO_SKILL_CELL = "heroInfo_skillCell";

   /// <summary>
   /// This ends in "_", so it is a prefix that takes a suffix. RESEARCH_TECH_BOTTOM_TEXT and the
   /// ARMY_ keys further down are built the same way.
   /// </summary>
   public const string RESEARCH_TECH_TITLE = "scienceTitle_";

   public const string RESEARCH_TECH_BOTTOM_TEXT = "researchTechView_bottomtext_";
   public const string FOOD = "food";
   public const string METAL = "metal";
   public const string OIL = "oil";
   public const string ALLOY = "alloy";
   public const string BuildingFoodFact = "FoodFact";
   public const string BuildingSmelter = "Smelter";
   public const string BuildingRefinery = "Refinery";
   public const string BuildingTitaniumPlant = "TitaniumPlant";
   public const string GOLDCOIN = "goldcoin";
   /// <summary>
   /// The values are not listed in numeric order: PRODUCT is 0, HAVETOGATHER 1, FULL 2 and
   /// CANGATHER 3. Compare them by name, not by their position in the list.
   /// </summary>
   public const int PRODUCTION_STATE_PRODUCT = 0;
   public const int PRODUCTION_STATE_CANGATHER = 3;
   public const int PRODUCTION_STATE_HAVETOGATHER = 1;
   public const int PRODUCTION_STATE_FULL = 2;
   /// <summary>
   /// There is no zero member, so default(TechOrSkill) matches neither tech nor skill.
   /// </summary>
   public enum TechOrSkill
   {
      tech = 1,
      skill = 2
   }
   /// <summary>
   /// ArrowDirection
   /// </summary>
   public enum ArrowDirection
   {
       /// <summary>
       /// The numbers go Up, Left, Down, Right. Adding 1 modulo 4 steps through them in that order:
       /// Up (0) to Left (1), and Right (3) back to Up (0).
       /// </summary>
       Up = 0,
       Left = 1,
       Down = 2,
       Right = 3
   }

   /// <summary>
   /// Each prefix ends in "_" to take a suffix. The letter case differs between them (WeaponType
   /// versus armorType), and this case must be kept in any key built from them.
   /// </summary>
   public const string ARMY_WEAPONTYPE = "Army_WeaponType_";

   public const string ARMY_ARMORTYPE = "Army_armorType_";

   public const string ARMY_DAMAGETYPE = "Army_DamageType_";

   public const string ARMY_UNITTYPE = "Army_UnitType_";

   public const string ARMY_ATTACKTYPE = "Army_AttackType_";

   public const string ARMY_SPECIAL_LEVEL_BG = "soldierLVGoldBg";

   /// <summary>
   /// This is the only path here without the "default/" lead.
   /// </summary>
   public const string TEXTURE_PATH = "Game/Textures/";

   public const string TAST_TYPE_MAIN = "Main";

   public const string TAST_TYPE_BASE = "Base";

   public const string TAST_TYPE_ALLIANCE = "Alliance";

   public const string TAST_TYPE_COUNTRY = "Country";

   public const string TAST_TYPE_BATTLE = "Battle";

   /// <summary>
   /// These two values are lowercase while the other TAST_TYPE values start with a capital, so
   /// case-sensitive comparisons must use them exactly.
   /// </summary>
   public const string TAST_TYPE_ACTIVE = "active";

   public const string TAST_TYPE_PRIZE = "prize";

   public const string TAST_DIALOG_STATE_MAIN = "taskMain";

   public const string TAST_DIALOG_STATE_BASE = "taskList_base";

   public const string TAST_DIALOG_STATE_ALLIANCE = "taskList_alliance";

   /// <summary>
   /// The text differs from the name: KINGDOM holds "taskList_country" and GLORY holds
   /// "taskList_achievement".
   /// </summary>
   public const string TAST_DIALOG_STATE_KINGDOM = "taskList_country";

   public const string TAST_DIALOG_STATE_GLORY = "taskList_achievement";

   public const string SKILL_RESET_ITEM = "userSkill_resetting";

   public const string SOLDIER_RESET_ITEM = "userArmy_resetting";

   public enum MissionType
   {
      MainTask = 1,
               /// <summary>
               /// After MainTask = 1, the members count up, so BaseTask is 2, AllianceTask 3,
               /// KingdomTask 4 and GloryTask 5.
               /// </summary>
               BaseTask,
               AllianceTask,
               KingdomTask,
               GloryTask
   }

   //战斗结果
   public const string FAIL = "fail";            //失败
   public const string VICTORY = "victory";          //胜利
   public const string DRAW = "draw"; //平局

   /// <summary>
   /// Keys 1 to 5 exist here, while unitPos below has only keys 1 to 3. A key valid in one table
   /// can therefore be missing from the other.
   /// </summary>
   public static Dictionary<int, string> TroopName = new Dictionary<int, string>() {
		{1,"NewTeamcell_1_budui"},//步兵
        {2,"NewTeamcell_2_budui"},//战车
        {3,"NewTeamcell_3_budui"},//装甲
		{4,"NewTeamcell_4_budui"},//空军
        {5,"NewTeamcell_5_budui"}//商船
	};
   /// <summary>
   /// This table uses FRONT, MIDDLE and BEHIND, which are declared below it. That works because
   /// they are const values fixed at compile time. If they were static readonly fields, the textual
   /// order of initialisation would run first and this table would store nulls.
   /// </summary>
   public static Dictionary<int, string> unitPos = new Dictionary<int, string>() {
        {1,FRONT},//步兵
        {2,MIDDLE},//战车
        {3,BEHIND}//装甲
		};
   /// <summary>
   /// BEHIND is lowercase, unlike FRONT and MIDDLE.
   /// </summary>
   public const string FRONT = "Front";
   public const string MIDDLE = "Middle";
   public const string BEHIND = "behind";
   /// <summary>
   /// The A_, B_ and C_ prefixes are part of each key's text, and every value equals its constant
   /// name.
   /// </summary>
   public const string A_ReduProdTime = "A_ReduProdTime";      //减少建造生产时间
   public const string B_AddSProdLimit = "B_AddSProdLimit";      //战争工坊生产上限增加
   public const string C_ImpResSpeed = "C_ImpResSpeed";    //资源生产速度提升
   public const string C_ReduUpLevelTime = "C_ReduUpLevelTime";    //减少建筑增加时间
   public const string B_ImpProtect = "B_ImpProtect";      //资源保护上限提升
   public const string B_AddHospCapa = "B_AddHospCapa";     //医院容量
   public const string B_AddRepaCapa = "B_AddRepaCapa";     //装甲工坊容量
   public const string B_ReduHospTime = "B_ReduHospTime";    //缩短治疗时间
   public const string B_ReduRepaTime = "B_ReduRepaTime";    //缩短修理时间
   public const string B_ReduRepaRes = "B_ReduRepaRes";     //减少修理消耗
   public const string B_AddPowerProd = "B_AddPowerProd";      //发电站发电量
   public const string B_AddWarLimit = "B_AddWarLimit";      //行军上限
   public const string B_AddSoldNum = "B_AddSoldNum";    //共计增加找兵位数
   public const string B_AddSoldLimit = "B_AddSoldLimit";     //兵营建造上限
   public const string A_ReduDeathRate = "A_ReduDeathRate";    //减少士兵死亡率
   public const string C_ImpBuildSpeed = "C_ImpBuildSpeed";      //建筑加速
   public const string C_ReduSoldCureTime = "C_ReduSoldCureTime";    //减少士兵治疗时间
   public const string C_ReduArmyMoveTime = "C_ReduArmyMoveTime";    //军队行进速度
   public const string A_ImpColl = "A_ImpColl";      //资源采集速度
   public const string B_AddFenceHp = "B_AddFenceHp";      //军队防护值
   public const string B_AddFenceSpace = "B_AddFenceSpace";     //武装直升机容量
   public const string A_ImpHp = "A_ImpHp";      //生命值
   public const string A_ImpDef = "A_ImpDef";      //防御值
   public const string A_ImpAtk = "A_ImpAtk";      //攻击值

   public const string onlineReward = "PushNotification_show13";
   public const string ICONKEY = "iconId";
   public const string ICONSMALLKEY = "iconId2";
   public const string ICONBGKEY = "bottomcolor";
   public const string ICONTRANSPARENT = "picId";

   /// <summary>
   /// These hold key names, not addresses. Each one is a string used to look a setting up.
   /// </summary>
   public const string HttpServer = "httpServer";
   public const string ResourcesImageServer = "resourcesImageServer";
   public const string ResourcesVoiceServer = "resourcesVoiceServer";
   public const string MergeLoginServer = "mergeServerLogin";

   public const string ServerRedirectPort = "redirectPort";

   public const string IOSBuyServer = "IOSBuyServer";
   public const string HttpChangeServer = "httpChangeServer";
   public const string HttpFbInfoGet = "httpFBInfoGet";
   public const string FBFansUrl = "FBFansUrl";
   public const string FBAppLinkUrl = "FBAppLinkUrl";
   public const string FBPreviewImageUrl = "FBPreviewImageUrl";
   public const string FBAppID = "FBAppID";
   public const string WebHttpTagDown = "DownFromNet";
   public const string FOREVER = "FOREVER";

   public const string CREATE = "CREATE";
   public const string TRAIN = "TRAIN";
   public const string LEVEL = "LEVEL";
   public const string RESEARCH = "RESEARCH";
   public const string CURE = "CURE";
   public const string CONSUME = "CONSUME";
   public const string ITEM_RES = "ITEM_RES"; //比上一个多一个用于判断足够就自动扣除
   public const string QUEUE = "QUEUE";  //步兵队列 
   public const string AT_ECTYPE = "AT_ECTYPE";
   public const string GOTOCOLLECT = "GOTOCOLLECT";
   public const string MAPCOLLECT = "MAPCOLLECT";
   public const string MAPGARRISON = "MAPGARRISON";
   public const string TIME_MAP_STATION = "MAPSTATION";
   /// <summary>
   /// The value does not match the name: TIME_GRID_TONDEN holds "GRID_TUNDEN". TIME_MAP_STATION
   /// holding "MAPSTATION" is another case.
   /// </summary>
   public const string TIME_GRID_TONDEN = "GRID_TUNDEN";
   public const string TIME_GRID_TRAIN = "GRID_TRAIN";
   public const string TIME_CITY_FIRE = "CITYFIRE";
   public const string GEM = "GEM";
   /// <summary>
   /// ARMY_BACK holds "BACKCITY", while the next constant holds "BACKFORTRESS", so the two differ
   /// only after "BACK".
   /// </summary>
   public const string ARMY_BACK = "BACKCITY";  //行军回城

   public const string ARMY_BACK_FORTRESS = "BACKFORTRESS";
   public const string MAP_OBJ_SAFE = "SAFETIME";

   public const string ITEM_LAST = "ITEMLAST";  //物品剩余时间
   public const string EXPEDITE_RES_GRAB = "RESGRAB";  //资源抢夺
   public const string EXPEDITE_CREATE_MOVE = "CREATEMOVE"; //迁移城市
   public const string EXPEDITE_CREATE_FORTRESS = "CREATEFORTRESS";
   public const string EXPEDITE_CREATE_POINT = "CREATEPOINT"; //占领据点
   public const string EXPEDITE_CLEAR_MONSTER = "CLEARMONSTER";
   public const string UPGRADEEQUIP = "UPGRADEEQUIP"; //升级装备
   /// <summary>
   /// MAKEEQUIP holds "MANUFACTUREEQUIP", and SPYOVER above holds "BACKSPY". Lookups must use the
   /// value, not the name.
   /// </summary>
   public const string MAKEEQUIP = "MANUFACTUREEQUIP"; //合成装备
   public const string REFITEQUIP = "REFITEQUIP"; //重铸装备


   public const string PROXY_OBJ_DEL = "DELETEPROXY";  //删除代理建筑
   public const string REMOVE = "REMOVE";  //捣毁
   public const string REPAIR = "REPAIR";  //修复
   public const string WAR_PROTECT = "WAR_PROTECT";  //开战保护
   public const string ATISPY = "ATISPY";  //调查
   public const string GOTOSPY = "GOTOSPY";  //前往调查
   public const string SPYOVER = "BACKSPY";  //调查结束
   public const string CAMOUFLAGE = "CAMOUFLAGE"; //伪装
   public const string TROOPS_LIMIT = "TROOPS_LIMIT"; //士兵数量上限
   public const string DEF_ADD = "DEF_ADD"; //防御加成 
   public const string ATK_ADD = "ATK_ADD"; //攻击加成

   public const string FOOD_CONSUME_RED = "FOOD_CONSUME_RED"; //食物消耗减免
   public const string RESOURCE_COLLECTION = "RESOURCE_COLLECTION"; //资源采集速度提升
   /// <summary>
   /// MASS holds "MAP_MASS", with an added prefix, and SOLDIER_UPGRADE below holds
   /// "SOLDIERUPGRADE", with no underscore.
   /// </summary>
   public const string MASS = "MAP_MASS";  //集结
   public const string MARKET_REFRESH = "MARKET_REFRESH";  //黑市
   public const string DAILY_REWARD = "DAILY_REWARD";  //体力奖励免进度
   public const string TRADE_CD_CITY = "TRADE_CD_CITY";  //商会NPC换货
   public const string KIROV_REPAIRE = "KIROV_REPAIRE";  //科洛夫修复
   public const string DEFENSE_REPAIR = "DEFENSE_REPAIR";  //要塞修复
   public const string GOTOFIGHT = "GOTOFIGHT";  //前往战斗
   public const string SOLDIER_UPGRADE = "SOLDIERUPGRADE";  //兵种升级
   public const string SERVERID = "SERVERID";

   /// <summary>
   /// These table names are all lowercase and match exactly when compared case-sensitively.
   /// </summary>
   public const string EQUIP_TABLE = "equip";
   public const string MATERIAL_TABLE = "material";
   public const string ITEM_TABLE = "item";
   public const string RESOURCESTYPE_TABLE = "resourcestype";

   /// <summary>
   /// The codes run 1 to 5 with no zero member, so default(AcquireType) is unnamed.
   /// </summary>
   public enum AcquireType
   {
      Resources = 1,
      Item = 2,
      Gold = 3,
      CombatPower = 4,
      Other = 5
   }
   /// <summary>
   /// With no explicit values, add is 0 and get is 1, so default(GemAction) is add.
   /// </summary>
   public enum GemAction
   {
      add,
      get
   }
   /// <summary>
   /// The values count up from 0, so HotSell is the default and Other is 4. Reordering the members
   /// changes every number.
   /// </summary>
   public enum GoldShopType
   {
      HotSell,
      Resources,
      War,
      Buff,
      Other
   }

   /// <summary>
   /// The constant name and the value differ: STAMINATIME holds "ROLE_STAMINA".
   /// </summary>
   public const string STAMINATIME = "ROLE_STAMINA";
}
