// Part of the game's server stand-in: the state it keeps in memory: the game servers of the list, the accounts
// (registered over HTTP), and each account's player (role) on a game server with its cities and buildings.
// Every handler works on it under the lock Players.sync.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// One game server of the server list (HttpServerList): the client logs in to its serverId.
    /// </summary>
    public class ServerInfo
    {
        public int serverId;
        public int serverIndex;
        public string serverName;

        public ServerInfo(int serverId, int serverIndex, string serverName)
        {
            this.serverId = serverId;
            this.serverIndex = serverIndex;
            this.serverName = serverName;
        }
    }

    /// <summary>
    /// An account of the account server: its name and password, the external account (Facebook id) bound to it,
    /// and the game server it last chose (HttpChangeServer or login).
    /// </summary>
    public class Account
    {
        public string uname;
        public string password;
        public string fbId = "";
        public int currentServerId;
        // the server that HttpChangeServer chose for the account's next login (0: the one the client asks for)
        public int nextServerId;
    }

    /// <summary>
    /// A timer as the client reads it (BuildingTimer): its type, its start (Unix seconds) and its length (seconds).
    /// </summary>
    public class TimerState
    {
        public string type;
        public long start;
        public long last;

        public TimerState(string type, long start, long last)
        {
            this.type = type;
            this.start = start;
            this.last = last;
        }
    }

    /// <summary>
    /// A build or research queue of a city: its name (timerType), its timer and the building it works on (0 = free).
    /// </summary>
    public class BuildQueue
    {
        public string timerType;
        public long start;
        public long last;
        public long buildingDataBaseID;

        public BuildQueue(string timerType)
        {
            this.timerType = timerType;
        }
    }

    /// <summary>
    /// The "armytrain" component of a barracks: its state, the troop in training and how many.
    /// </summary>
    public class ArmyTrainState
    {
        public int state;
        public string armyID = "";
        public int trainCount;
    }

    /// <summary>
    /// The "research" component of a tech center: its state (0 free, 1 researching) and the tech being researched.
    /// </summary>
    public class ResearchState
    {
        public int state;
        public string techID = "";
    }

    public class Building
    {
        public int cityId;
        public long dataBaseId;
        public string buildingID;
        public int level;
        public string slotId;
        public int serverState;
        public List<TimerState> timers = new List<TimerState>();
        // Components (null when the building has none of that kind).
        public ArmyTrainState armyTrain;
        public ResearchState research;
        public WallState wall;
        public ElectricalState electrical;
        public GemState gem;
        // The share of its power a building draws, in % (Power.cs).
        public int powerLoad = 100;
        public CureState cure;
        // A resource building (City.cs): when its store began filling (its output since then is collected).
        public bool production;
        public long productionSince;
        public int productionState;   // as last sent (CityRequests.WriteProduction)
    }

    /// <summary>
    /// Troops of one kind in one state (defending, marching ...) in a city.
    /// </summary>
    public class Army
    {
        public string id;
        public int count;
        public byte state;
        public TimerState timer = new TimerState("", 0, 0);
    }

    public class City
    {
        public int id;
        public long uid;
        public int position;
        public int allPower;
        public int maxBuildQueueCount;
        public int maxResearchQueueCount;
        public long foodConsuming;
        public int maxMarchCount;
        public int fireState;
        public int[] maxTrainingCount = new int[5];
        public Dictionary<string, long> resources = new Dictionary<string, long>();
        public List<BuildQueue> buildQueues = new List<BuildQueue>();
        public List<BuildQueue> researchQueues = new List<BuildQueue>();
        public List<string> unlockedLands = new List<string>();
        public List<Building> buildings = new List<Building>();
        // armies[army id] = the troops of that kind, one entry per state
        public Dictionary<string, List<Army>> armies = new Dictionary<string, List<Army>>();

        public Building GetBuilding(string buildingID)
        {
            foreach (Building building in buildings)
            {
                if (building.buildingID == buildingID)
                {
                    return building;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A player (role): one account on one game server. joyId and shortID are both its id.
    /// </summary>
    public class Player
    {
        public long id;
        public string account;
        public int serverId;
        public string name;
        public byte gender;
        public byte iconType;
        public byte iconId = 1;
        public string iconName = "";
        public int level = 1;
        public long exp;
        public long fightingForce;
        public GameSettings settings = new GameSettings();
        public Dictionary<string, VerificationState> verifications = new Dictionary<string, VerificationState>();
        public long unionId;
        public bool isKing;
        public bool isMayor;
        public TimerState unionCD;
        public int countryId;
        // the country flag on the city's flagpole (a Flag row id; Alliance.OnChangeCountryFlag)
        public string nationalFlag = "tercel";
        public int money;
        public int krypton;
        public int gem;
        public int copper;
        public int silver;
        public int skillPoints = Heroes.startSkillPoints;
        // the hero's skills: skill id -> level
        public Dictionary<string, int> roleSkills = new Dictionary<string, int>();
        // the skill collection: skill id -> skill fragments put into it
        public Dictionary<string, int> armySkillStudy = new Dictionary<string, int>();
        // the hero's skills in effect (used from the HUD): skill id -> its timer
        public Dictionary<string, TimerState> roleSkillTimers = new Dictionary<string, TimerState>();
        public List<string> guides = new List<string>();
        public bool joinedUnionOnce;
        public int maxExpeditionQueueCount;
        public long createTime;
        public int timeZoneDifference;
        public int attackMonstLimit;
        public int attackMonstCount;
        public int attackMonstBuyLimit;
        public TimerState attackMonstTimer;
        public TimerState expendTimer;
        public int stamina;
        public int staminaMax;
        // When the stamina point now recovering began (meaningful while stamina < staminaMax).
        public long staminaTime;
        public List<City> cities = new List<City>();
        // techs[tech id] = its level (researched in the tech center: Research.cs)
        public Dictionary<string, int> techs = new Dictionary<string, int>();
        // The backpack and storage box (Items.cs).
        public List<ItemState> items = new List<ItemState>();
        // the codes this player has redeemed (Events.OnRedeemCode)
        public HashSet<string> redeemedCodes = new HashSet<string>();
        // the activities (Events): when they started for this player; the stamina supply's two rewards (RewardState:
        // 1 can be claimed, 2 claimed); the first charge tiers reached
        public long activityStart;
        public int[] vigorSupply = new int[] { 1, 1 };
        public int firstChargeRewardIndex;
        // the other activities (Activities.cs): the race goals claimed (race id * 10 + goal), the seven-day rush's
        // rewards claimed; the lanterns left and the day (Unix days) of the last one given
        public HashSet<int> raceClaimed = new HashSet<int>();
        public HashSet<int> rushClaimed = new HashSet<int>();
        // the NPC cities (their object ids) whose reward the player has claimed (Activities, OccupyAllCity)
        public HashSet<long> citiesClaimed = new HashSet<long>();
        public int lanterns;
        public long lanternDay;
        // the coffee house: cups drunk, and until when (Unix seconds) each cup's buff runs (item id -> time)
        public int coffeesDrunk;
        public Dictionary<string, long> coffeeUntil = new Dictionary<string, long>();
        // the online reward to claim next ("0": none left) and when its countdown started
        public string onlineRewardId = "1";
        public long onlineRewardStart;
        // the month sign-in: days signed, and the day (Unix days) of the last one
        public int signCount;
        public long lastSignDay;
        // the treasure cases out in the city (random event event.case)
        public int eventCases = 1;
        // the tasks the player has now (Tasks.cs; null: the first ones)
        public List<string> tasks;
        // the daily tasks (Tasks.cs): the day (Unix days) they count for, times each was done, the chests opened
        public long dailyDay;
        public Dictionary<string, int> dailyProgress = new Dictionary<string, int>();
        public HashSet<string> dailyChestsOpened = new HashSet<string>();
        // the achievements: id -> stages claimed (Tasks.cs)
        public Dictionary<string, int> honorsClaimed = new Dictionary<string, int>();
        // stamina bought with gold (Events.OnBuyStamina): the day (Unix days) and how many times that day
        public long staminaBuyDay;
        public int staminaBuys;
        // the lucky turntable (Events.OnTurnStart): the day (Unix days) and spins that day, the last prize drawn
        public long turntableDay;
        public int turntableSpins;
        public int turntableSpinsEver;
        public string lastTurntablePrize;
        // the lucky chest: 0 none, 1 open, 2 shuffled; which of Events.chestItems is at each position; positions opened
        public int chestState;
        public List<int> chestOrder;
        public List<int> chestOpened = new List<int>();
        // the VIP level and points (Events.PushVip)
        public int vipLevel = 1;
        public int vipExp;
        // VIP is active from vipStart until vipUntil (Unix seconds)
        public long vipStart;
        public long vipUntil;
        // The black market and the month cards (Shop.cs).
        public ShopState shop = new ShopState();
        // Soldier cards and troop groups (Troops.cs; made by Troops.Ensure).
        public List<CardState> cards;
        public List<TroopGroupState> troops;
        // The quick conscription reserve left (Troops.OnConscription op 1).
        public long conscriptionRemain;
    }

    /// <summary>
    /// One stack of an item the player holds (the client's GameItem): props, an equipment or a material.
    /// </summary>
    public class ItemState
    {
        public long dataBaseId;
        public string id;
        public long count;
        // 0 props, 1 equipment, 2 material (the client's ZaldeVexConst.ItemType)
        public byte itemType;
        // 0 unequipped, 1 equipped (ZaldeVexConst.EquipState)
        public byte equipState;
        // an equipment's level (raised in the forge, Items.OnRefit)
        public int level;
    }

    public static class Players
    {
        public static readonly object sync = new object();

        public static List<ServerInfo> servers = new List<ServerInfo>
        {
            new ServerInfo(101, 1, "S1"),
            new ServerInfo(102, 2, "S2"),
        };

        public static Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        public static List<Player> players = new List<Player>();

        static long nextPlayerId = 100001;
        static long nextDataBaseId = 1;

        public static long NextDataBaseId()
        {
            return nextDataBaseId++;
        }

        /// <summary>
        /// A player's head as the client reads it: Byte iconType, then Byte iconId (0, a built-in head) or String16 iconName.
        /// </summary>
        public static void WriteHead(NetLibrary.src.ProtocolStream w, Player p)
        {
            w.WriteByte(p.iconType);
            if (p.iconType == 0)
            {
                w.WriteByte(p.iconId);
            }
            else
            {
                w.WriteString16(p.iconName ?? "");
            }
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static ServerInfo FindServer(int serverId)
        {
            foreach (ServerInfo server in servers)
            {
                if (server.serverId == serverId)
                {
                    return server;
                }
            }
            return null;
        }

        public static Player FindPlayer(string account, int serverId)
        {
            foreach (Player player in players)
            {
                if (player.account == account && player.serverId == serverId)
                {
                    return player;
                }
            }
            return null;
        }

        public static Player FindPlayer(long id)
        {
            foreach (Player player in players)
            {
                if (player.id == id)
                {
                    return player;
                }
            }
            return null;
        }

        public static List<Player> PlayersOf(string account)
        {
            List<Player> list = new List<Player>();
            foreach (Player player in players)
            {
                if (player.account == account)
                {
                    list.Add(player);
                }
            }
            return list;
        }

        /// <summary>
        /// A new player of the account on the server: level 1, named after the account, some gold and resources,
        /// full stamina, one city with a headquarters and a barracks.
        /// </summary>
        public static Player NewPlayer(Account account, int serverId, long now)
        {
            Player player = new Player();
            player.id = nextPlayerId++;
            player.account = account.uname;
            player.serverId = serverId;
            player.name = account.uname;
            player.money = GameRules.startGold;
            player.maxExpeditionQueueCount = 1;
            player.createTime = now;
            player.attackMonstLimit = GameRules.attackMonstLimit;
            player.attackMonstCount = GameRules.attackMonstLimit;
            player.attackMonstBuyLimit = GameRules.attackMonstBuyLimit;
            player.stamina = GameRules.staminaMax;
            player.staminaMax = GameRules.staminaMax;
            player.staminaTime = now;
            player.cities.Add(NewCity(player, 1));
            Items.GiveStartItems(player);
            SpeedUp.GiveStartItems(player);
            Nuclear.GiveStartItems(player);
            players.Add(player);
            return player;
        }

        static City NewCity(Player player, int cityId)
        {
            City city = new City();
            city.id = cityId;
            city.uid = nextDataBaseId++;
            int n = players.Count;
            // rows 5 tiles apart: y ends in 1 or 6 and x never in 5, off the monsters (y ending in 8) and the map's
            // fields (x ending in 5, y in 3), and so is the land two tiles below
            city.position = (100 + (n % 50) * 4) + (101 + (n / 50) * 5) * GameRules.worldCalcWidth;
            city.allPower = GameRules.startPower;
            city.maxBuildQueueCount = 1;
            city.maxResearchQueueCount = 1;
            city.maxMarchCount = 1;
            for (int i = 0; i < city.maxTrainingCount.Length; i++)
            {
                city.maxTrainingCount[i] = GameRules.startTrainingCount;
            }
            foreach (KeyValuePair<string, long> pair in GameRules.startResources)
            {
                city.resources[pair.Key] = pair.Value;
            }
            city.buildQueues.Add(new BuildQueue(GameRules.buildQueueType));
            city.researchQueues.Add(new BuildQueue(GameRules.researchQueueType));
            foreach (string[] start in GameRules.startBuildings)
            {
                Building building = new Building();
                building.cityId = cityId;
                building.dataBaseId = nextDataBaseId++;
                building.buildingID = start[0];
                building.slotId = start[1];
                building.level = 1;
                if (building.buildingID == "TechCenter")
                {
                    building.research = new ResearchState();
                }
                if (building.buildingID == "SoldiersCamp")
                {
                    // the first barracks holds soldiers trained and waiting to be collected (CityRequests.OnCollectTroops)
                    building.armyTrain = new ArmyTrainState();
                    building.armyTrain.state = 2;
                    building.armyTrain.armyID = CityRequests.startTrained[0];
                    building.armyTrain.trainCount = int.Parse(CityRequests.startTrained[1]);
                }
                if (building.buildingID == "NuclearReactor")
                {
                    // idle until nuclear fuel burns (Nuclear.cs)
                    building.electrical = new ElectricalState();
                }
                if (building.buildingID == "Hospital" || building.buildingID == "Repairer")
                {
                    // heals the wounded (Hospital.cs)
                    building.cure = new CureState();
                }
                if (building.buildingID == "Fence")
                {
                    // the city was attacked: its wall is damaged and it burns (CityRequests: repair 14, put out 22)
                    building.wall = CityRequests.DamagedWall();
                    city.fireState = 1;
                }
                city.buildings.Add(building);
            }
            return city;
        }

        /// <summary>
        /// Gives back the stamina points recovered since staminaTime (one each GameRules.staminaRecoverSeconds).
        /// </summary>
        public static void RecoverStamina(Player player, long now)
        {
            if (player.stamina >= player.staminaMax)
            {
                player.staminaTime = now;
                return;
            }
            long points = (now - player.staminaTime) / GameRules.staminaRecoverSeconds;
            if (points <= 0)
            {
                return;
            }
            if (player.stamina + points >= player.staminaMax)
            {
                player.stamina = player.staminaMax;
                player.staminaTime = now;
            }
            else
            {
                player.stamina += (int)points;
                player.staminaTime += points * GameRules.staminaRecoverSeconds;
            }
        }
    }
}
