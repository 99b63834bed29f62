// Part of the game's server stand-in: the server's settings: what a new player starts with, and the game settings
// and feature switches that the login sends (the client's GameConfig and GameSwitch read them).
using System.Collections.Generic;

namespace GameServer
{
    public static class GameRules
    {
        // A new player
        public const int startGold = 500;
        public const int startPower = 100;
        public const int startTrainingCount = 10;
        public const int staminaMax = 100;
        public const long staminaRecoverSeconds = 360;
        public const int attackMonstLimit = 10;
        public const int attackMonstBuyLimit = 5;
        // The name (timerType) of a city's own build queue, and of its research queue; "QUEUE" is the bought one.
        public const string buildQueueType = "FOREVER";
        public const string researchQueueType = "RESEARCH";
        // The width of the world map in tiles (the client's MapTool.worldMapCalcWidth): position = x + y * width.
        public const int worldCalcWidth = 600;

        public static Dictionary<string, long> startResources = new Dictionary<string, long>
        {
            { "food", 5000 },
            { "oil", 5000 },
            { "metal", 2000 },
            { "alloy", 500 },
        };

        // building id, slot id (the client's Basebuildingslot ids; the city map names its slots NN_<slot id>)
        public static string[][] startBuildings = new string[][]
        {
            new string[] { "CityCenter", "1" },
            new string[] { "SoldiersCamp", "2" },
            new string[] { "TechCenter", "5" },
            new string[] { "Fence", "7" },
            new string[] { "NuclearReactor", "8" },
            new string[] { "Hospital", "9" },
            new string[] { "Repairer", "10" },
        };

        // Feature switches (GameSwitch): key, on or off, order.
        public static List<Switch> switches = new List<Switch>
        {
            new Switch("redPacket", true, 1),
            new Switch("FBInvite", false, 2),
            new Switch("FBMODE", false, 3),
            new Switch("GPMODE", false, 4),
            new Switch("PDMODE", false, 5),
            new Switch("KOCHAVA", false, 6),
            // the new player's guide after the login (TaskGuide.StartNewbieGuide)
            new Switch("newbieGuide", true, 7),
            // the rows of the game settings list (ViewGameSettingListAdapter shows the switched-on ones, in the cell's order)
            new Switch("setting_soundeffect", true, 20),
            new Switch("setting_music", true, 21),
            new Switch("setting_buildname", true, 22),
            new Switch("setting_code", true, 29),
            new Switch("setting_language", true, 23),
            new Switch("setting_account", true, 24),
            new Switch("setting_notification", true, 25),
            new Switch("setting_certification", true, 26),
            new Switch("setting_officialaccounts", true, 27),
            new Switch("setting_privacy", true, 28),
            new Switch("setting_shield", true, 30),
        };

        // Game settings (GameConfig), by the client's names; decimals are sent as text.
        public static int unionNameMin = 3;
        public static int unionNameMax = 16;
        public static int unionShortNameLimit = 3;
        public static int unionFlagPrice = 100;
        public static int unionAppellationMin = 2;
        public static int unionAppellationMax = 12;
        public static string mapSpeedSlowFactor = "1";
        public static string expediteSpeedFactor = "1";
        public static int fortressLevelLimit = 5;
        public static int scoutFactor = 1;
        public static int specialBuildQueueCost = 100;
        public static int specialBuildQueueTime = 172800;
        public static int unionInvitationPrice = 50;
        public static int StaminaCostMonster = 10;
        public static int StaminaCostFuBen = 6;
        public static int changeUnionNameCost = 500;
        public static int changeUnionShortNameCost = 300;
        public static int fortressNameMin = 2;
        public static int fortressNameMax = 12;
        public static string chargeShopTip = "";
        public static int extraAssistanceCount = 1;
        public static int extraAssistanceEffect = 10;
        public static string cureResourceRate = "0.5";
        // healing takes 60 times the soldiers' conscription time (Troops.consSeconds, 1 s): long enough to speed it up
        public static string cureTimeRate = "60";
        public static string soldierPromoteResources = "1";
        public static string soldierPromoteTimes = "1";
        // The gold price of missing resources: RES_RANGE_n (amount up to), RES_MIN_n (gold at least), RES_RATE_n (gold per unit).
        public static string[] resRange = new string[] { "1000", "10000", "100000", "1000000", "10000000" };
        public static string[] resMin = new string[] { "1", "10", "50", "300", "2000" };
        public static string[] resRate = new string[] { "0.01", "0.005", "0.003", "0.002", "0.001" };
        // The gold price of time: TIME_RANGE_n (seconds up to), TIME_MIN_n, TIME_RATE_n (gold per second).
        public static string[] timeRange = new string[] { "60", "3600", "86400", "604800" };
        public static string[] timeMin = new string[] { "1", "2", "30", "500" };
        public static string[] timeRate = new string[] { "0.02", "0.01", "0.006", "0.004" };
        public static int FlagPrice = 0;
        public static int playerStrengthConsume = 5;
        public static int armyStrengthConsume = 5;
        public static byte fragmentOpen = 1;
        public static int fragmentLevel = 5;
        public static string fragmentTip = "";
        public static string transactionRate = "0";
        public static int buyAttackMonsterPrice = 50;
    }

    /// <summary>
    /// A feature switch as GameSwitch reads it.
    /// </summary>
    public class Switch
    {
        public string key;
        public bool on;
        public int order;

        public Switch(string key, bool on, int order)
        {
            this.key = key;
            this.on = on;
            this.order = order;
        }
    }
}
