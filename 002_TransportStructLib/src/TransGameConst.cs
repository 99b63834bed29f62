/*
 * Holds string keys as compile-time constants that are visible only inside this assembly. Several
 * values, such as MAPSTATION, MAP_MASS and BACKCITY, are the same strings that
 * TransWorldTroop.GetState compares against its countdown type. GetState spells them out as
 * literals, though, so editing a value here does not change how that method classifies troops.
 */
namespace TransportStructLib
{
    internal class TransGameConst
    {
        public const string FOREVER = "FOREVER";
        public const string CREATE = "CREATE";
        public const string TRAIN = "TRAIN";
        public const string LEVEL = "LEVEL";
        public const string RESEARCH = "RESEARCH";
        public const string CURE = "CURE";
        public const string CONSUME = "CONSUME";
        public const string ITEM_RES = "ITEM_RES";
        public const string QUEUE = "QUEUE";
        public const string AT_ECTYPE = "AT_ECTYPE";
        public const string GOTOCOLLECT = "GOTOCOLLECT";
        public const string MAPCOLLECT = "MAPCOLLECT";
        public const string MAPGARRISON = "MAPGARRISON";
        /// <summary>
        /// The value drops the TIME_ prefix: the string is MAPSTATION, not TIME_MAP_STATION.
        /// </summary>
        public const string TIME_MAP_STATION = "MAPSTATION";
        public const string TIME_CITY_FIRE = "CITYFIRE";
        public const string GEM = "GEM";
        /// <summary>
        /// From here on, names and values often differ: ARMY_BACK holds BACKCITY, so search by
        /// value when matching a countdown type.
        /// </summary>
        public const string ARMY_BACK = "BACKCITY";//队伍撤回
        public const string ARMY_BACK_FORTRESS = "BACKFORTRESS";//撤回中转站
        public const string MAP_OBJ_SAFE = "SAFETIME";
        public const string ITEM_LAST = "ITEMLAST"; //倒计时藏宝图类物品
        public const string EXPEDITE_RES_GRAB = "RESGRAB"; //加速
        public const string EXPEDITE_CREATE_MOVE = "CREATEMOVE"; //加速召唤 
        public const string EXPEDITE_CREATE_FORTRESS = "CREATEFORTRESS"; //加速召唤
        public const string EXPEDITE_CREATE_POINT = "CREATEPOINT"; //加速召唤
        public const string EXPEDITE_CLEAR_MONSTER = "CLEARMONSTER"; //加速	
        public const string UPGRADEEQUIP = "UPGRADEEQUIP";//加速装备升级
        public const string PROXY_OBJ_DEL = "DELETEPROXY";
        public const string REMOVE = "REMOVE";
        public const string REPAIR = "REPAIR";
        public const string WAR_PROTECT = "WAR_PROTECT";
        public const string ATISPY = "ATISPY";//侦查
        public const string GOTOSPY = "GOTOSPY";
        /// <summary>
        /// SPYOVER holds BACKSPY, one of the three values that GetState maps to Back.
        /// </summary>
        public const string SPYOVER = "BACKSPY";//侦查返回
        public const string CAMOUFLAGE = "CAMOUFLAGE";//伪装
        public const string TROOPS_LIMIT = "TROOPS_LIMIT";//兵力上限
        public const string DEF_ADD = "DEF_ADD";//防御增益
        public const string ATK_ADD = "ATK_ADD";//攻击增益
        public const string FOOD_CONSUME_RED = "FOOD_CONSUME_RED";//军队每日粮缺减耗增益
        public const string RESOURCE_COLLECTION = "RESOURCE_COLLECTION";//资源采集增益BUFFId
        /// <summary>
        /// MASS holds MAP_MASS, the value that GetState maps to JiJie.
        /// </summary>
        public const string MASS = "MAP_MASS";//集结
        public const string MARKET_REFRESH = "MARKET_REFRESH";//交易所免费刷新
        public const string DAILY_REWARD = "DAILY_REWARD";//每日奖励领取
        public const string TRADE_CD_CITY = "TRADE_CD_CITY";//限时炼金CD
        public const string DEFENSE_REPAIR = "DEFENSE_REPAIR";//城防维修
        /// <summary>
        /// GOTOFIGHT is one of the seven outgoing values for which GetState returns GoOut.
        /// </summary>
        public const string GOTOFIGHT = "GOTOFIGHT";//动身去打
        public const string SOLDIER_UPGRADE = "SOLDIERUPGRADE";


        public const string SERVERID = "SERVERID";

    }
}
