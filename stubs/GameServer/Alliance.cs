// Part of the game's server stand-in: the alliances (unions). Requests CS_CREATE_UNION (318, answered by
// UnionInfo.ReadCreateResult) and CS_UNION_UI (0x33, a sub-command byte, answered by UnionInfo.ReadUnionUI),
// and the push SC_UNION_INFO (10070, UnionInfo.ReadUserUnionInfo) of the player's own alliance, followed by its
// sciences (10078, 10081), store goods (10073), records (10077: buys, news), the player's gifts (10076) and the alliance
// task (10075, 10079); request 172 (UnionTask.SendUnionTaskMessage) is answered by those two task pushes.
// Each writer mirrors, field by field, the reader named in its comment.
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    public class UnionMember
    {
        public long playerId;
        // 1 leader, 2 vice-leader, 3, 4 officers, 5 member (Alliancemembers rows)
        public int rank;
        public long score;
        // donations to the alliance science: all, this day and this week (day / week numbers since 1970)
        public long science;
        public long scienceDaily;
        public long scienceWeekly;
        public long scoreDaily;
        public long scoreWeekly;
        public long day;
        public long week;
        // the boxes of the alliance task this member took
        public List<int> taskGot = new List<int>();
    }

    /// <summary>
    /// An alliance gift waiting for a member: the item it holds, and the time it may be opened in.
    /// </summary>
    public class GiftState
    {
        public string id;
        public string itemId;
        public TimerState timer;
    }

    /// <summary>
    /// A line of the alliance's records (UnionRecord): type (1 a member's buy in the store), the text's id, its parameters (":").
    /// </summary>
    public class UnionRecordState
    {
        public byte type;
        public string text;
        public string param;
        public long time;
    }

    /// <summary>
    /// An alliance science: its level and the experience its members donated towards the next.
    /// </summary>
    public class UnionScience
    {
        public string id;
        public int level;
        public long exp;
    }

    /// <summary>
    /// A member's call for help with a building at work: each helper shortens its timer.
    /// </summary>
    public class HelpRequest
    {
        public long id;
        public long playerId;
        public int cityId;
        public long buildingId;
        public long startTime;
        public string desc;
        public List<string> param = new List<string>();
        public List<long> helpers = new List<long>();
    }

    public class Union
    {
        public long id;
        public string name;
        public string shortName;
        public int position;
        public string language = "English";
        public string flagIcon = "allianceFlag_red";
        public string notice = "";
        public int level = 1;
        public long donation;
        // "" = anyone may join; else "0,level,fight" and a player applies
        public string recruitCondition = "";
        public List<UnionMember> members = new List<UnionMember>();
        public List<long> applies = new List<long>();
        // players the alliance invited
        public List<long> invites = new List<long>();
        public List<HelpRequest> helps = new List<HelpRequest>();
        public List<UnionScience> sciences = new List<UnionScience>();
        // the store's stock: goods id -> count
        public Dictionary<string, int> goods = new Dictionary<string, int>();
        public List<UnionRecordState> records = new List<UnionRecordState>();
        // the gift set's level and experience (opened gifts), and each member's gifts
        // the alliance task's progress: the food its members donated to the science
        public long taskProgress;
        public int giftLevel;
        public int giftExp;
        public Dictionary<long, List<GiftState>> gifts = new Dictionary<long, List<GiftState>>();

        public List<GiftState> Gifts(long playerId)
        {
            if (!gifts.ContainsKey(playerId))
            {
                gifts[playerId] = new List<GiftState>();
            }
            return gifts[playerId];
        }
        // the science whose level-up runs ("" none), and its timer
        public string levelUpScience = "";
        public TimerState levelUpTimer;

        public UnionScience Science(string id)
        {
            foreach (UnionScience science in sciences)
            {
                if (science.id == id)
                {
                    return science;
                }
            }
            return null;
        }

        public UnionMember Member(long playerId)
        {
            foreach (UnionMember member in members)
            {
                if (member.playerId == playerId)
                {
                    return member;
                }
            }
            return null;
        }
    }

    public static class Alliance
    {
        public const int CS_UNION_UI = 0x33;
        public const int CS_CREATE_UNION = 318;
        public const int SC_UNION_INFO = 10070;
        public const int SC_UNION_HELPER = 10072;
        public const int SC_EXIT_UNION = 10074;

        public const byte UNION_UI_GET_LIST = 0;
        public const byte UNION_UI_SEARCH_BY_SHORT_NAME = 1;
        public const byte UNION_UI_ENTER_UNION = 2;
        public const byte UNION_UI_Apply_VERIFY = 3;
        public const byte UNION_UI_EXIT = 4;
        public const byte UNION_UI_APPOINTMENT = 5;
        public const byte UNION_UI_JOIN_PREFENCE = 7;
        public const byte UNION_UI_CHANGE_ICON = 8;
        public const byte UNION_UI_LEVEL_UP = 9;
        public const byte UNION_UI_KICK = 10;
        public const byte UNION_UI_SEND_INVITE_DATA = 11;
        public const byte UNION_UI_SEARCH_INVITE_DATA = 12;
        public const byte UNION_UI_INVITE_USER_ID = 13;
        public const byte UNION_UI_NEED_HELP = 14;
        public const byte UNION_UI_HELP_OTHER = 15;
        public const byte UNION_UI_TECH_DONATE = 16;
        public const byte UNION_UI_SCIENCE_LEVEL_UP = 17;
        public const byte UNION_UI_HELP_ALL_MSG = 23;
        public const int SC_UNION_SCIENCE = 10078;
        public const int SC_UNION_GOODS = 10073;
        public const int SC_UNION_RECORDS = 10077;
        public const byte UNION_UI_MEMBER_BUY_GOODS = 19;
        public const byte UNION_UI_GET_UNION_GIFT = 27;
        public const byte UNION_UI_DELETE_UNION_GIFT = 30;
        public const int SC_UNION_GIFT = 10076;
        public const int CS_UNION_TASK = 172;
        public const int SC_UNION_TASK = 10075;
        public const int SC_UNION_TASK_PRIZES = 10079;
        // The alliance task (Alliancetask row): food donated to the science (target type 1); a box at each count, and its reward.
        public static string taskId = "allianceTask_1";
        static long[] taskBoxes = { 1000, 3000, 5000 };
        static string taskReward = "steel_1";
        static int[] taskRewardCount = { 1, 2, 3 };
        // The gift set's experience an opened gift gives, and that of a level.
        public static int giftExp = 10;
        public static int giftLevelExp = 100;
        static long nextGiftId = 1;
        // The store (Allianceshop rows): goods, alliance level to buy, price in personal contribution; the stock an alliance starts with.
        static string[] goodsIds = { "steel_1", "modify_userName" };
        static int[] goodsLevel = { 1, 2 };
        static int[] goodsPrice = { 20, 100 };
        public static int goodsStock = 10;
        public const int SC_UNION_SCIENCE_DONATION = 10081;

        // The alliance sciences (Tech rows), per level to reach: the experience of a star (Alliancetechlevel techExp),
        // and the seconds the level-up takes (restime); a level needs scienceStars stars.
        public static string[] scienceIds = { "allianceScience_1" };
        static long[] scienceStarExp = { 100, 200 };
        public static long[] scienceSeconds = { 60, 120 };
        static int scienceStars = 3;
        // The donations (Allianceresearch rows 1..3): resource, count, science experience, personal contribution.
        static string[] donationResource = { "", "food", "oil", "goldcoin" };
        static long[] donationCount = { 0, 1000, 2000, 20 };
        static long[] donationExp = { 0, 10, 25, 50 };
        static long[] donationHonor = { 0, 10, 25, 50 };
        public const byte UNION_UI_GET_UNION_MEMBER_LIST = 21;
        public const byte UNION_UI_SEARCH_BY_ID = 31;

        // Gold to found an alliance (the Alliance row "1": clientneed "Gold(300)").
        public static int createGold = 300;
        // Members an alliance of level 1, 2 holds (Alliance rows: num), and the alliance points a level-up to 2 takes (expend).
        public static int[] levelSize = { 50, 60 };
        public static long[] levelCost = { 0, 500 };
        // Helpers a call for help takes, and the seconds each takes off the building's timer.
        public static int helpMax = 5;
        public static int helpSeconds = 60;
        static long nextHelpId = 1;

        public static List<Union> unions = new List<Union>();
        // player id -> the connection it last sent an alliance request on (to push its alliance's changes)
        public static Dictionary<long, Session> sessions = new Dictionary<long, Session>();
        static long nextUnionId = 1;

        public static Union Find(long id)
        {
            foreach (Union union in unions)
            {
                if (union.id == id)
                {
                    return union;
                }
            }
            return null;
        }

        static bool NameTaken(string name, bool shortName)
        {
            foreach (Union union in unions)
            {
                if ((shortName ? union.shortName : union.name).ToLower() == name.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A name is 3..16 characters long (GameRules.unionNameMin/Max) and no other alliance's name.
        /// </summary>
        public static bool NameOK(string name)
        {
            return name.Length >= GameRules.unionNameMin && name.Length <= GameRules.unionNameMax && !NameTaken(name, false);
        }

        /// <summary>
        /// A short name is GameRules.unionShortNameLimit letters or digits and no other alliance's short name.
        /// </summary>
        public static bool ShortNameOK(string shortName)
        {
            if (shortName.Length != GameRules.unionShortNameLimit)
            {
                return false;
            }
            foreach (char c in shortName)
            {
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }
            return !NameTaken(shortName, true);
        }

        /// <summary>
        /// Makes an alliance led by the player (also used for the server's own players in tests).
        /// </summary>
        public static Union Create(Player leader, string name, string shortName)
        {
            Union union = new Union();
            union.id = nextUnionId++;
            union.name = name;
            union.shortName = shortName;
            union.position = leader.cities[0].position;
            UnionMember member = new UnionMember();
            member.playerId = leader.id;
            member.rank = 1;
            union.members.Add(member);
            foreach (string id in goodsIds)
            {
                union.goods[id] = goodsStock;
            }
            foreach (string id in scienceIds)
            {
                UnionScience science = new UnionScience();
                science.id = id;
                union.sciences.Add(science);
            }
            unions.Add(union);
            leader.unionId = union.id;
            leader.joinedUnionOnce = true;
            return union;
        }

        /// <summary>
        /// Request: Byte type (0 check the name, 1 check the short name, 2 found), String16 name, String16 short name.
        /// Reply: Byte result (0 ok), Byte type. A founding pays createGold and pushes the new alliance first.
        /// </summary>
        public static void OnCreate(Session s, ProtocolStream r)
        {
            byte type = r.ReadByte();
            string name = r.ReadString16();
            string shortName = r.ReadString16();
            Player p = s.player;
            sessions[p.id] = s;
            bool ok;
            if (type == 0)
            {
                ok = NameOK(name);
            }
            else if (type == 1)
            {
                ok = ShortNameOK(shortName);
            }
            else
            {
                ok = p.unionId == 0 && NameOK(name) && ShortNameOK(shortName) && p.money >= createGold;
                if (ok)
                {
                    p.money -= createGold;
                    Union union = Create(p, name, shortName);
                    Program.Log("player " + p.id + " founds alliance " + union.id + " [" + shortName + "]" + name);
                    PushUnionInfo(s, union);
                    Research.PushCity(s, p, p.cities[0], Players.Now());
                }
            }
            s.Reply(CS_CREATE_UNION, (w) =>
            {
                w.WriteByte((byte)(ok ? 0 : 1));
                w.WriteByte(type);
            });
        }

        /// <summary>
        /// Request: Byte sub-command, then its fields. Reply: Byte result (0 ok), Byte sub-command, then its answer.
        /// </summary>
        public static void OnUnionUI(Session s, ProtocolStream r)
        {
            byte sub = r.ReadByte();
            Player p = s.player;
            sessions[p.id] = s;
            switch (sub)
            {
                case UNION_UI_Apply_VERIFY:
                    {
                        bool agree = r.ReadByte() == 1;
                        OnVerify(s, p, Players.FindPlayer(r.ReadInt64()), agree);
                        break;
                    }
                case UNION_UI_APPOINTMENT:
                    {
                        int rank = r.ReadInt32();
                        OnAppoint(s, p, r.ReadInt64(), rank);
                        break;
                    }
                case UNION_UI_KICK:
                    OnKick(s, p, r.ReadInt64());
                    break;
                case UNION_UI_SEND_INVITE_DATA:
                    {
                        // The players of no alliance, not yet invited, after those the client holds.
                        r.ReadString16();
                        int count = r.ReadInt32();
                        Union union = Find(p.unionId);
                        List<Player> list = new List<Player>();
                        foreach (Player player in Players.players)
                        {
                            if (player.unionId == 0 && player != p && list.Count < count && (union == null || !union.invites.Contains(player.id)))
                            {
                                list.Add(player);
                            }
                        }
                        ReplyUsers(s, sub, list);
                        break;
                    }
                case UNION_UI_SEARCH_INVITE_DATA:
                    {
                        string text = r.ReadString16().ToLower();
                        List<Player> list = new List<Player>();
                        foreach (Player player in Players.players)
                        {
                            if (player != p && player.name.ToLower().Contains(text))
                            {
                                list.Add(player);
                            }
                        }
                        ReplyUsers(s, sub, list);
                        break;
                    }
                case UNION_UI_INVITE_USER_ID:
                    {
                        // Ranks 1..3 invite a player of no alliance.
                        Player invited = Players.FindPlayer(r.ReadInt64());
                        Union union = Find(p.unionId);
                        bool ok = union != null && union.Member(p.id).rank <= 3 && invited != null && invited.unionId == 0;
                        if (ok && !union.invites.Contains(invited.id))
                        {
                            union.invites.Add(invited.id);
                        }
                        ReplyResult(s, sub, ok);
                        break;
                    }
                case UNION_UI_TECH_DONATE:
                    {
                        string scienceId = r.ReadString16();
                        bool ok = Donate(p, scienceId, r.ReadInt32());
                        if (ok)
                        {
                            Research.PushCity(s, p, p.cities[0], Players.Now());
                        }
                        ReplyResult(s, sub, ok);
                        break;
                    }
                case UNION_UI_GET_UNION_GIFT:
                case UNION_UI_DELETE_UNION_GIFT:
                    {
                        List<string> ids = new List<string>();
                        int count = r.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            ids.Add(r.ReadString16());
                        }
                        List<ItemState> items = sub == UNION_UI_GET_UNION_GIFT ? OpenGifts(p, ids) : DeleteGifts(p, ids);
                        if (items != null && items.Count > 0)
                        {
                            Items.PushItems(s, items);
                        }
                        if (items != null)
                        {
                            PushGifts(s, Find(p.unionId));
                        }
                        ReplyResult(s, sub, items != null);
                        break;
                    }
                case UNION_UI_CHANGE_ICON:
                    {
                        bool ok = ChangeFlag(p, r.ReadString16());
                        if (ok)
                        {
                            Research.PushCity(s, p, p.cities[0], Players.Now());
                        }
                        ReplyResult(s, sub, ok);
                        break;
                    }
                case UNION_UI_LEVEL_UP:
                    ReplyResult(s, sub, LevelUp(p));
                    break;
                case UNION_UI_MEMBER_BUY_GOODS:
                    {
                        string goodsId = r.ReadString16();
                        ItemState item = Buy(p, goodsId, r.ReadInt32());
                        if (item != null)
                        {
                            Items.PushItems(s, new List<ItemState> { item });
                        }
                        ReplyResult(s, sub, item != null);
                        break;
                    }
                case UNION_UI_SCIENCE_LEVEL_UP:
                    ReplyResult(s, sub, ScienceLevelUp(p, r.ReadString16()));
                    break;
                case UNION_UI_JOIN_PREFENCE:
                    {
                        // "" = anyone may join, else the client's condition (city center level, fight); ranks 1..3 set it.
                        string condition = r.ReadString16();
                        Union union = Find(p.unionId);
                        bool ok = union != null && union.Member(p.id).rank <= 3;
                        if (ok)
                        {
                            union.recruitCondition = condition;
                            PushToMembers(union);
                        }
                        ReplyResult(s, sub, ok);
                        break;
                    }
                case UNION_UI_NEED_HELP:
                    {
                        int cityId = r.ReadInt32();
                        bool asked = AskHelp(p, cityId, r.ReadInt64()) != null;
                        ReplyResult(s, sub, asked);
                        break;
                    }
                case UNION_UI_HELP_OTHER:
                    ReplyResult(s, sub, Help(p, r.ReadInt64()));
                    break;
                case UNION_UI_HELP_ALL_MSG:
                    {
                        bool any = false;
                        foreach (string id in r.ReadString16().Split(','))
                        {
                            long helpId;
                            if (long.TryParse(id, out helpId) && Help(p, helpId))
                            {
                                any = true;
                            }
                        }
                        ReplyResult(s, sub, any);
                        break;
                    }
                case UNION_UI_GET_LIST:
                    {
                        r.ReadString16();
                        int count = r.ReadInt32();
                        List<Union> list = new List<Union>();
                        foreach (Union union in unions)
                        {
                            if (union.id != p.unionId && list.Count < count)
                            {
                                list.Add(union);
                            }
                        }
                        ReplyBriefs(s, sub, list);
                        break;
                    }
                case UNION_UI_SEARCH_BY_SHORT_NAME:
                    {
                        string text = r.ReadString16().ToLower();
                        List<Union> list = new List<Union>();
                        foreach (Union union in unions)
                        {
                            if (union.name.ToLower().Contains(text) || union.shortName.ToLower().Contains(text))
                            {
                                list.Add(union);
                            }
                        }
                        ReplyBriefs(s, sub, list);
                        break;
                    }
                case UNION_UI_SEARCH_BY_ID:
                    {
                        Union union = Find(r.ReadInt64());
                        List<Union> list = new List<Union>();
                        if (union != null)
                        {
                            list.Add(union);
                        }
                        ReplyBriefs(s, sub, list);
                        break;
                    }
                case UNION_UI_ENTER_UNION:
                    OnEnter(s, p, Find(r.ReadInt64()));
                    break;
                case UNION_UI_EXIT:
                    OnExit(s, p);
                    break;
                case UNION_UI_GET_UNION_MEMBER_LIST:
                    {
                        Union union = Find(r.ReadInt64());
                        if (union == null)
                        {
                            ReplyFailure(s, sub);
                            break;
                        }
                        // Mirrors SearchedUnion.ReadFromNet.
                        s.Reply(CS_UNION_UI, (w) =>
                        {
                            w.WriteByte(0);
                            w.WriteByte(sub);
                            w.WriteInt32(union.level);
                            for (int i = 1; i <= 4; i++)
                            {
                                w.WriteString16("0|alliance_rank" + i);
                            }
                            WriteMembers(w, union);
                        });
                        break;
                    }
                case Items.UNION_UI_SALE_ITEM:
                    Items.OnSale(s, r);
                    break;
                case AllianceLands.UNION_UI_UNION_LAND_INFO:
                    AllianceLands.OnLandInfo(s);
                    break;
                default:
                    Program.Log("alliance: sub-command " + sub + " not served");
                    break;
            }
        }

        /// <summary>
        /// A member gives one of the donations (1..3) to a science that is not full: pays its resource, the science
        /// gains its experience and the member its contribution (all, this day, this week); the members get it pushed.
        /// </summary>
        public static bool Donate(Player p, string scienceId, int donation)
        {
            Union union = Find(p.unionId);
            UnionScience science = union != null ? union.Science(scienceId) : null;
            if (science == null || donation < 1 || donation > 3 || science.level >= scienceStarExp.Length || union.levelUpScience == science.id
                || science.exp >= scienceStarExp[science.level] * scienceStars)
            {
                return false;
            }
            string resource = donationResource[donation];
            long count = donationCount[donation];
            City city = p.cities[0];
            long have = resource == "goldcoin" ? p.money : (city.resources.ContainsKey(resource) ? city.resources[resource] : 0);
            if (have < count)
            {
                return false;
            }
            if (resource == "goldcoin")
            {
                p.money -= (int)count;
            }
            else
            {
                city.resources[resource] = have - count;
            }
            science.exp += donationExp[donation];
            if (resource == "food")
            {
                union.taskProgress += count;
            }
            UnionMember member = union.Member(p.id);
            long day = Players.Now() / 86400;
            if (member.day != day)
            {
                member.day = day;
                member.scoreDaily = member.scienceDaily = 0;
            }
            if (member.week != (day + 3) / 7)
            {
                member.week = (day + 3) / 7;
                member.scoreWeekly = member.scienceWeekly = 0;
            }
            long honor = donationHonor[donation];
            member.score += honor;
            member.scoreDaily += honor;
            member.scoreWeekly += honor;
            member.science += donationExp[donation];
            member.scienceDaily += donationExp[donation];
            member.scienceWeekly += donationExp[donation];
            union.donation += honor;
            PushToMembers(union);
            return true;
        }

        /// <summary>
        /// Every member gets a gift holding the item, to open within the seconds given; members online get their gifts.
        /// </summary>
        public static void AddGift(Union union, string itemId, long seconds)
        {
            foreach (UnionMember member in union.members)
            {
                GiftState gift = new GiftState();
                gift.id = "gift" + nextGiftId++;
                gift.itemId = itemId;
                gift.timer = new TimerState("unionGift", Players.Now(), seconds);
                union.Gifts(member.playerId).Add(gift);
            }
            PushToMembers(union);
        }

        /// <summary>
        /// Opens the player's gifts of these ids whose time runs: each item goes to his bag, the gift set gains experience.
        /// Gives the bag's items, or null when none opened.
        /// </summary>
        public static List<ItemState> OpenGifts(Player p, List<string> ids)
        {
            Union union = Find(p.unionId);
            if (union == null)
            {
                return null;
            }
            List<ItemState> items = new List<ItemState>();
            foreach (GiftState gift in union.Gifts(p.id).ToArray())
            {
                if (ids.Contains(gift.id) && gift.timer.start + gift.timer.last > Players.Now())
                {
                    union.Gifts(p.id).Remove(gift);
                    items.Add(Items.Give(p, gift.itemId, 1));
                    union.giftExp += giftExp;
                    union.giftLevel += union.giftExp / giftLevelExp;
                    union.giftExp %= giftLevelExp;
                }
            }
            return items.Count > 0 ? items : null;
        }

        // Clears the player's gifts of these ids (no item).
        static List<ItemState> DeleteGifts(Player p, List<string> ids)
        {
            Union union = Find(p.unionId);
            if (union == null || union.Gifts(p.id).RemoveAll((gift) => ids.Contains(gift.id)) == 0)
            {
                return null;
            }
            return new List<ItemState>();
        }

        // Pushes the player's gifts (UnionGiftSet.ReadFromNet).
        static void PushGifts(Session s, Union union)
        {
            s.Push(SC_UNION_GIFT, (w) =>
            {
                w.WriteInt32(union.giftLevel);
                w.WriteInt32(union.giftExp);
                w.WriteInt32(0);   // upgrade reward roles
                List<GiftState> gifts = union.Gifts(s.player.id);
                w.WriteInt32(gifts.Count);
                foreach (GiftState gift in gifts)
                {
                    w.WriteString16(gift.id);
                    w.WriteByte(0);
                    Login.WriteBuildingTimer(w, gift.timer, Players.Now());
                    w.WriteString16(gift.itemId);
                }
            });
        }

        /// <summary>
        /// Request 172: Int32 action (1 the tasks, 2 take a box: String16 task id, Int32 box, 100 = every box ready).
        /// Answered by the pushes of the tasks and of the boxes ready.
        /// </summary>
        public static void OnTask(Session s, ProtocolStream r)
        {
            int action = r.ReadInt32();
            Player p = s.player;
            Union union = Find(p.unionId);
            if (union == null)
            {
                return;
            }
            if (action == 2)
            {
                r.ReadString16();
                int box = r.ReadInt32();
                ItemState item = TakeTaskBoxes(p, box);
                if (item != null)
                {
                    Items.PushItems(s, new List<ItemState> { item });
                }
            }
            PushTasks(s, union);
        }

        // 0 not reached, 1 ready (UnionTask.BoxState.CAN_GET), 2 taken
        static int TaskBoxState(Union union, UnionMember member, int box)
        {
            if (member.taskGot.Contains(box))
            {
                return 2;
            }
            return union.taskProgress >= taskBoxes[box] ? 1 : 0;
        }

        /// <summary>
        /// The member takes a ready box of the task (100: every ready box); their rewards go to his bag. Gives the item, or null.
        /// </summary>
        public static ItemState TakeTaskBoxes(Player p, int box)
        {
            Union union = Find(p.unionId);
            UnionMember member = union.Member(p.id);
            ItemState item = null;
            for (int i = 0; i < taskBoxes.Length; i++)
            {
                if ((box == i || box == 100) && TaskBoxState(union, member, i) == 1)
                {
                    member.taskGot.Add(i);
                    item = Items.Give(p, taskReward, taskRewardCount[i]);
                }
            }
            return item;
        }

        // Pushes the task as UnionTask.ReadFromNet reads it, then the count of boxes ready.
        static void PushTasks(Session s, Union union)
        {
            UnionMember member = union.Member(s.player.id);
            int ready = 0;
            s.Push(SC_UNION_TASK, (w) =>
            {
                w.WriteInt32(1);
                w.WriteString16(taskId);
                w.WriteInt32(1);   // target: food
                w.WriteInt32((int)union.taskProgress);
                w.WriteInt32(taskBoxes.Length);
                for (int i = 0; i < taskBoxes.Length; i++)
                {
                    int state = TaskBoxState(union, member, i);
                    w.WriteInt32(state);
                    if (state == 1)
                    {
                        ready++;
                    }
                }
                w.WriteInt32(0);   // ready state (a task to take part in)
                w.WriteInt32(0);   // no timer
            });
            s.Push(SC_UNION_TASK_PRIZES, (w) => w.WriteInt32(ready));
        }

        /// <summary>
        /// Ranks 1, 2 change the alliance's flag (an Iconlist id "allianceFlag_...") for GameRules.unionFlagPrice gold.
        /// </summary>
        public static bool ChangeFlag(Player p, string flag)
        {
            Union union = Find(p.unionId);
            if (union == null || union.Member(p.id).rank > 2 || !flag.StartsWith("allianceFlag_") || flag == union.flagIcon || p.money < GameRules.unionFlagPrice)
            {
                return false;
            }
            p.money -= GameRules.unionFlagPrice;
            union.flagIcon = flag;
            PushToMembers(union);
            return true;
        }

        // Adds a line to the alliance's news (a record of type 5, UNION_GENERAL_RECORD).
        static void News(Union union, string text, string param)
        {
            UnionRecordState record = new UnionRecordState();
            record.type = 5;
            record.text = text;
            record.param = param;
            record.time = Players.Now();
            union.records.Add(record);
        }

        public static int MaxSize(Union union)
        {
            return levelSize[union.level - 1];
        }

        /// <summary>
        /// The leader raises the alliance a level with its alliance points (donations).
        /// </summary>
        public static bool LevelUp(Player p)
        {
            Union union = Find(p.unionId);
            if (union == null || union.Member(p.id).rank != 1 || union.level >= levelSize.Length || union.donation < levelCost[union.level])
            {
                return false;
            }
            union.donation -= levelCost[union.level];
            union.level++;
            News(union, "alliance_news_level", union.level.ToString());
            PushToMembers(union);
            return true;
        }

        /// <summary>
        /// A member buys goods of the store's stock with his contribution, if the alliance's level allows them;
        /// they go to his bag and the buy to the alliance's records. Gives the bag's item, or null.
        /// </summary>
        public static ItemState Buy(Player p, string goodsId, int count)
        {
            Union union = Find(p.unionId);
            int i = Array.IndexOf(goodsIds, goodsId);
            if (union == null || i < 0 || count < 1 || goodsLevel[i] > union.level || union.goods[goodsId] < count)
            {
                return null;
            }
            UnionMember member = union.Member(p.id);
            if (member.score < (long)goodsPrice[i] * count)
            {
                return null;
            }
            member.score -= goodsPrice[i] * count;
            union.goods[goodsId] -= count;
            UnionRecordState record = new UnionRecordState();
            record.type = 1;
            record.text = "alliance_shop_record_self";
            record.param = p.name + ":" + count + ":" + goodsId;
            record.time = Players.Now();
            union.records.Add(record);
            PushToMembers(union);
            return Items.Give(p, goodsId, count);
        }

        // Pushes the store's goods (UnionInfo.ReadUnionGoods) and the records (ReadUnionRecords).
        static void PushStore(Session s, Union union)
        {
            s.Push(SC_UNION_GOODS, (w) =>
            {
                w.WriteInt32(union.goods.Count);
                foreach (KeyValuePair<string, int> pair in union.goods)
                {
                    w.WriteString16(pair.Key);
                    w.WriteByte(1);
                    w.WriteInt32(pair.Value);
                }
            });
            s.Push(SC_UNION_RECORDS, (w) =>
            {
                w.WriteInt32(union.records.Count);
                foreach (UnionRecordState record in union.records)
                {
                    w.WriteByte(record.type);
                    w.WriteByte((byte)(record.type == 5 ? 2 : 1));   // color: news blue, buys green
                    w.WriteString16(record.text);
                    w.WriteString16(record.param);
                    w.WriteInt64(record.time);
                }
            });
        }

        // Ranks 1, 2 (jurisdiction "16") start the level-up of a full science, one at a time.
        static bool ScienceLevelUp(Player p, string scienceId)
        {
            Union union = Find(p.unionId);
            UnionScience science = union != null ? union.Science(scienceId) : null;
            FinishScience(union);
            if (science == null || union.Member(p.id).rank > 2 || union.levelUpScience != "" || science.level >= scienceStarExp.Length
                || science.exp < scienceStarExp[science.level] * scienceStars)
            {
                return false;
            }
            union.levelUpScience = science.id;
            union.levelUpTimer = new TimerState("unionScience", Players.Now(), scienceSeconds[science.level]);
            PushToMembers(union);
            // When its time is up the level-up ends and the members get the sciences again.
            Timer timer = null;
            timer = new Timer((o) =>
            {
                lock (Players.sync)
                {
                    PushToMembers(union);
                }
                timer.Dispose();
            }, null, union.levelUpTimer.last * 1000 + 200, Timeout.Infinite);
            return true;
        }

        // A level-up whose time is up raises the science's level.
        static void FinishScience(Union union)
        {
            if (union == null || union.levelUpScience == "" || union.levelUpTimer.start + union.levelUpTimer.last > Players.Now())
            {
                return;
            }
            UnionScience science = union.Science(union.levelUpScience);
            science.exp -= scienceStarExp[science.level] * scienceStars;
            science.level++;
            union.levelUpScience = "";
            union.levelUpTimer = null;
        }

        /// <summary>
        /// Pushes the sciences (UnionInfo.ReadScienceInfo) and the donations each takes (ReadScienceDonationInfo).
        /// </summary>
        static void PushSciences(Session s, Union union)
        {
            FinishScience(union);
            s.Push(SC_UNION_SCIENCE, (w) =>
            {
                w.WriteString16(union.levelUpScience);
                if (union.levelUpScience != "")
                {
                    Login.WriteBuildingTimer(w, union.levelUpTimer, Players.Now());
                }
                w.WriteInt32(union.sciences.Count);
                foreach (UnionScience science in union.sciences)
                {
                    w.WriteString16(science.id);
                    w.WriteInt32(science.level);
                    w.WriteInt32((int)science.exp);
                }
            });
            s.Push(SC_UNION_SCIENCE_DONATION, (w) =>
            {
                w.WriteInt32(union.sciences.Count);
                foreach (UnionScience science in union.sciences)
                {
                    w.WriteString16(science.id);
                    w.WriteInt32(3);
                    for (int i = 1; i <= 3; i++)
                    {
                        w.WriteInt32(i);
                    }
                }
            });
        }

        static void ReplyResult(Session s, byte sub, bool ok)
        {
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte((byte)(ok ? 0 : 1));
                w.WriteByte(sub);
            });
        }

        /// <summary>
        /// A member calls for help with a building whose timer runs (an upgrade), once per run of the timer.
        /// </summary>
        public static HelpRequest AskHelp(Player p, int cityId, long buildingId)
        {
            Union union = Find(p.unionId);
            City city = null;
            foreach (City c in p.cities)
            {
                if (c.id == cityId)
                {
                    city = c;
                }
            }
            Building building = null;
            if (city != null)
            {
                foreach (Building b in city.buildings)
                {
                    if (b.dataBaseId == buildingId)
                    {
                        building = b;
                    }
                }
            }
            long now = Players.Now();
            if (union == null || building == null || building.timers.Count == 0 || building.timers[0].start + building.timers[0].last <= now)
            {
                return null;
            }
            foreach (HelpRequest old in union.helps)
            {
                if (old.buildingId == buildingId && old.startTime == building.timers[0].start)
                {
                    return null;
                }
            }
            HelpRequest help = new HelpRequest();
            help.id = nextHelpId++;
            help.playerId = p.id;
            help.cityId = cityId;
            help.buildingId = buildingId;
            help.startTime = building.timers[0].start;
            help.desc = "des_assistance_build_level_up";
            help.param.Add((building.level + 1).ToString());
            help.param.Add(building.buildingID);
            union.helps.Add(help);
            PushHelp(union, 0, help);
            return help;
        }

        // A member helps another's call: the building's timer is shortened; a full call, or a finished timer, ends it.
        static bool Help(Player p, long helpId)
        {
            Union union = Find(p.unionId);
            HelpRequest help = null;
            if (union != null)
            {
                foreach (HelpRequest h in union.helps)
                {
                    if (h.id == helpId)
                    {
                        help = h;
                    }
                }
            }
            if (help == null || help.playerId == p.id || help.helpers.Contains(p.id) || help.helpers.Count >= helpMax)
            {
                return false;
            }
            help.helpers.Add(p.id);
            Player asker = Players.FindPlayer(help.playerId);
            bool done = help.helpers.Count >= helpMax;
            foreach (City city in asker.cities)
            {
                foreach (Building b in city.buildings)
                {
                    if (b.dataBaseId == help.buildingId && b.timers.Count > 0)
                    {
                        b.timers[0].last = Math.Max(0, b.timers[0].last - helpSeconds);
                        done = done || b.timers[0].start + b.timers[0].last <= Players.Now();
                    }
                }
            }
            PushHelp(union, 2, help);
            if (done)
            {
                union.helps.Remove(help);
                PushHelp(union, 1, help);
            }
            return true;
        }

        /// <summary>
        /// Pushes a call for help to the members online: operate 0 new, 1 ended, 2 changed (UnionInfo.ReadHelperInfoFromNet).
        /// </summary>
        static void PushHelp(Union union, byte operate, HelpRequest help)
        {
            foreach (UnionMember member in union.members)
            {
                Session session = Online(member.playerId);
                if (session != null)
                {
                    try
                    {
                        session.Push(SC_UNION_HELPER, (w) =>
                        {
                            w.WriteByte(operate);
                            WriteHelp(w, help);
                        });
                    }
                    catch (ObjectDisposedException)
                    {
                        sessions.Remove(member.playerId);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors UnionHelperInfo.ReadFromNet.
        /// </summary>
        static void WriteHelp(ProtocolStream w, HelpRequest help)
        {
            Player asker = Players.FindPlayer(help.playerId);
            w.WriteInt64(help.id);
            w.WriteInt64(asker.id);
            w.WriteString16(asker.name);
            Players.WriteHead(w, asker);
            w.WriteInt32(help.cityId);
            w.WriteInt64(help.buildingId);
            w.WriteInt64(help.startTime);
            w.WriteString16(help.desc);
            w.WriteInt32(help.param.Count);
            foreach (string param in help.param)
            {
                w.WriteString16(param);
            }
            w.WriteInt32(help.helpers.Count);
            foreach (long id in help.helpers)
            {
                w.WriteInt64(id);
                w.WriteString16(Players.FindPlayer(id).name);
            }
            w.WriteInt32(helpMax);
        }

        // Int32 count, then each player as BriefUserInfo.ReadFromNet reads it.
        static void ReplyUsers(Session s, byte sub, List<Player> list)
        {
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(sub);
                w.WriteInt32(list.Count);
                foreach (Player player in list)
                {
                    w.WriteInt64(player.id);
                    w.WriteInt64(player.unionId);
                    w.WriteString16(player.name);
                    w.WriteInt32(0);   // language
                    w.WriteInt32((int)player.fightingForce);
                    Players.WriteHead(w, player);
                }
            });
        }

        static void ReplyFailure(Session s, byte sub)
        {
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(1);
                w.WriteByte(sub);
            });
        }

        static void ReplyBriefs(Session s, byte sub, List<Union> list)
        {
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(sub);
                w.WriteInt32(list.Count);
                foreach (Union union in list)
                {
                    WriteBrief(w, union);
                }
            });
        }

        /// <summary>
        /// Joins an alliance that takes anyone (reply Int32 0, then the alliance is pushed), or applies to one with a
        /// recruit condition (reply Int32 1 and the alliance's brief, which lists the player among its applicants).
        /// </summary>
        static void OnEnter(Session s, Player p, Union union)
        {
            if (union == null || p.unionId != 0 || union.members.Count >= MaxSize(union))
            {
                ReplyFailure(s, UNION_UI_ENTER_UNION);
                return;
            }
            if (union.recruitCondition != "")
            {
                Apply(p, union);
                s.Reply(CS_UNION_UI, (w) =>
                {
                    w.WriteByte(0);
                    w.WriteByte(UNION_UI_ENTER_UNION);
                    w.WriteInt32(1);
                    WriteBrief(w, union);
                });
                return;
            }
            Join(p, union);
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_ENTER_UNION);
                w.WriteInt32(0);
            });
        }

        /// <summary>
        /// Leaves the alliance; the last member leaving ends it, a leader leaving hands the lead to the next member.
        /// </summary>
        static void OnExit(Session s, Player p)
        {
            Union union = Find(p.unionId);
            if (union == null)
            {
                ReplyFailure(s, UNION_UI_EXIT);
                return;
            }
            Leave(p, union);
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_EXIT);
            });
            s.Push(SC_EXIT_UNION, (w) => w.WriteString16(""));
        }

        /// <summary>
        /// The player applies to an alliance with a recruit condition; its members online see the application.
        /// </summary>
        public static void Apply(Player p, Union union)
        {
            if (!union.applies.Contains(p.id))
            {
                union.applies.Add(p.id);
            }
            PushToMembers(union);
        }

        /// <summary>
        /// The player becomes a member (rank 5); every member online gets the alliance again.
        /// </summary>
        public static void Join(Player p, Union union)
        {
            UnionMember member = new UnionMember();
            member.playerId = p.id;
            member.rank = 5;
            union.members.Add(member);
            union.applies.Remove(p.id);
            p.unionId = union.id;
            p.joinedUnionOnce = true;
            Program.Log("player " + p.id + " joins alliance " + union.id);
            News(union, "alliance_news_join", p.name);
            PushToMembers(union);
        }

        // The last member leaving ends the alliance; a leader leaving hands the lead to the next member.
        static void Leave(Player p, Union union)
        {
            UnionMember member = union.Member(p.id);
            union.members.Remove(member);
            p.unionId = 0;
            if (union.members.Count == 0)
            {
                unions.Remove(union);
                return;
            }
            if (member.rank == 1)
            {
                union.members[0].rank = 1;
            }
            News(union, "alliance_news_leave", p.name);
            PushToMembers(union);
        }

        /// <summary>
        /// Pushes the alliance to each of its members that has a connection.
        /// </summary>
        public static void PushToMembers(Union union)
        {
            foreach (UnionMember member in union.members)
            {
                Session session = Online(member.playerId);
                if (session != null)
                {
                    try
                    {
                        PushUnionInfo(session, union);
                    }
                    catch (ObjectDisposedException)
                    {
                        sessions.Remove(member.playerId);
                    }
                }
            }
        }

        // The connection of a player that sent an alliance request on it, or null.
        static Session Online(long playerId)
        {
            Session session;
            if (sessions.TryGetValue(playerId, out session) && session.player != null && session.player.id == playerId)
            {
                return session;
            }
            return null;
        }

        // Ranks 1..4 may take or refuse applications (Alliancemembers: "3" verify).
        static void OnVerify(Session s, Player p, Player applicant, bool agree)
        {
            Union union = Find(p.unionId);
            if (union == null || applicant == null || union.Member(p.id).rank > 4 || !union.applies.Contains(applicant.id))
            {
                ReplyFailure(s, UNION_UI_Apply_VERIFY);
                return;
            }
            if (agree && applicant.unionId == 0 && union.members.Count < MaxSize(union))
            {
                Join(applicant, union);
            }
            else
            {
                union.applies.Remove(applicant.id);
                PushToMembers(union);
            }
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_Apply_VERIFY);
            });
        }

        // A member of a higher rank (smaller number) sets the rank of one of lower rank below his own;
        // the leader giving rank 1 hands over the lead and becomes rank 2.
        static void OnAppoint(Session s, Player p, long targetId, int rank)
        {
            Union union = Find(p.unionId);
            UnionMember me = union != null ? union.Member(p.id) : null;
            UnionMember target = union != null ? union.Member(targetId) : null;
            if (me == null || target == null || target == me || target.rank <= me.rank || rank < me.rank || (rank == me.rank && rank != 1) || rank > 5)
            {
                ReplyFailure(s, UNION_UI_APPOINTMENT);
                return;
            }
            target.rank = rank;
            if (rank == 1)
            {
                me.rank = 2;
            }
            PushToMembers(union);
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_APPOINTMENT);
            });
        }

        // A member of a higher rank removes one of lower rank.
        static void OnKick(Session s, Player p, long targetId)
        {
            Union union = Find(p.unionId);
            UnionMember me = union != null ? union.Member(p.id) : null;
            UnionMember target = union != null ? union.Member(targetId) : null;
            if (me == null || target == null || target.rank <= me.rank || me.rank > 3)
            {
                ReplyFailure(s, UNION_UI_KICK);
                return;
            }
            Player kicked = Players.FindPlayer(targetId);
            Session session = Online(targetId);
            if (session != null)
            {
                try
                {
                    session.Push(SC_EXIT_UNION, (w) => w.WriteString16(union.name));
                }
                catch (ObjectDisposedException)
                {
                    sessions.Remove(targetId);
                }
            }
            Leave(kicked, union);
            s.Reply(CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_KICK);
            });
        }

        /// <summary>
        /// Mirrors UnionBriefInfo.ReadFromNet.
        /// </summary>
        static void WriteBrief(ProtocolStream w, Union union)
        {
            Player leader = Players.FindPlayer(union.members[0].playerId);
            foreach (UnionMember member in union.members)
            {
                if (member.rank == 1)
                {
                    leader = Players.FindPlayer(member.playerId);
                }
            }
            w.WriteInt64(union.id);
            w.WriteInt32(union.position);
            w.WriteString16(union.name);
            w.WriteString16(union.shortName);
            w.WriteString16(union.language);
            w.WriteString16(union.notice);
            w.WriteString16(leader.name);
            w.WriteByte(leader.iconType);
            w.WriteByte(leader.iconId);
            w.WriteString16(leader.iconName);
            w.WriteString16(union.flagIcon);
            w.WriteString16(union.recruitCondition);
            w.WriteInt32(union.members.Count);
            w.WriteInt32(MaxSize(union));
            w.WriteInt64(Fight(union));
            w.WriteInt32(union.level);
            w.WriteInt32(union.applies.Count);
            foreach (long id in union.applies)
            {
                w.WriteInt64(id);
            }
        }

        static long Fight(Union union)
        {
            long fight = 0;
            foreach (UnionMember member in union.members)
            {
                fight += Players.FindPlayer(member.playerId).fightingForce;
            }
            return fight;
        }

        /// <summary>
        /// Int32 count, then each member as UnionMemberInfo.ReadFromNet reads it.
        /// </summary>
        static void WriteMembers(ProtocolStream w, Union union)
        {
            w.WriteInt32(union.members.Count);
            foreach (UnionMember member in union.members)
            {
                Player player = Players.FindPlayer(member.playerId);
                w.WriteInt64(player.id);
                w.WriteInt64(union.id);
                w.WriteString16(player.name);
                w.WriteInt32(player.level);
                long day = Players.Now() / 86400;
                w.WriteInt64(member.score);
                w.WriteInt64(member.day == day ? member.scoreDaily : 0);
                w.WriteInt64(member.week == (day + 3) / 7 ? member.scoreWeekly : 0);
                w.WriteInt64(member.score);   // scoreRecord
                w.WriteInt64(member.day == day ? member.scienceDaily : 0);
                w.WriteInt64(member.week == (day + 3) / 7 ? member.scienceWeekly : 0);
                w.WriteInt64(member.science);
                w.WriteInt32(0);   // donationState
                w.WriteInt32(0);   // no donation CD
                w.WriteString16(member.rank < 5 ? "0|alliance_rank" + member.rank : "0|general_member");
                w.WriteInt32(member.rank);
                w.WriteInt32(player.cities[0].position);
                w.WriteInt32((int)player.fightingForce);
                Players.WriteHead(w, player);
                w.WriteInt32(0);   // MemberGift: gotNum
                w.WriteInt32(0);   // MemberGift: gifts
                w.WriteByte(1);    // online
                w.WriteInt64(0);   // lastExitTime
            }
        }

        /// <summary>
        /// After a login: a player in an alliance gets it pushed (the login's user carries only its id).
        /// </summary>
        public static void PushOnLogin(Session s)
        {
            Union union = Find(s.player.unionId);
            if (union != null)
            {
                sessions[s.player.id] = s;
                PushUnionInfo(s, union);
            }
        }

        /// <summary>
        /// Pushes the player's alliance: mirrors UnionInfo.ReadFromNet.
        /// </summary>
        public static void PushUnionInfo(Session s, Union union)
        {
            s.Push(SC_UNION_INFO, (w) =>
            {
                w.WriteInt64(union.id);
                w.WriteString16(union.name);
                w.WriteString16(union.shortName);
                w.WriteInt32(union.position);
                w.WriteInt32(-1);   // target
                w.WriteString16(union.language);
                w.WriteString16(union.flagIcon);
                w.WriteString16(union.notice);
                w.WriteString16("");   // inner notice
                w.WriteInt32(union.level);
                w.WriteInt64(union.donation);
                w.WriteString16(union.recruitCondition);
                w.WriteInt32(0);   // occupied cities
                w.WriteString16("");   // main city
                WriteMembers(w, union);
                w.WriteInt32(MaxSize(union));
                w.WriteInt64(Fight(union));
                w.WriteInt32(union.applies.Count);
                foreach (long id in union.applies)
                {
                    Player applicant = Players.FindPlayer(id);
                    w.WriteInt64(applicant.id);
                    w.WriteString16(applicant.name);
                    Players.WriteHead(w, applicant);
                    w.WriteInt32((int)applicant.fightingForce);
                }
                w.WriteInt32(union.helps.Count);
                foreach (HelpRequest help in union.helps)
                {
                    WriteHelp(w, help);
                }
                w.WriteInt32(4);   // rank names
                for (int i = 1; i <= 4; i++)
                {
                    w.WriteInt32(i);
                    w.WriteString16("0|alliance_rank" + i);
                }
                w.WriteInt32(0);   // NPC city level
                w.WriteInt32(0);   // warehouse level
            });
            PushSciences(s, union);
            PushStore(s, union);
            PushGifts(s, union);
            PushTasks(s, union);
        }
    }
}
