// Part of the game's server stand-in: the alliances (unions). Requests CS_CREATE_UNION (318, answered by
// UnionInfo.ReadCreateResult) and CS_UNION_UI (0x33, a sub-command byte, answered by UnionInfo.ReadUnionUI),
// and the push SC_UNION_INFO (10070, UnionInfo.ReadUserUnionInfo) of the player's own alliance.
// Each writer mirrors, field by field, the reader named in its comment.
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public class UnionMember
    {
        public long playerId;
        // 1 leader, 2 vice-leader, 3, 4 officers, 5 member (Alliancemembers rows)
        public int rank;
        public long score;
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
        public List<HelpRequest> helps = new List<HelpRequest>();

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
        public const byte UNION_UI_KICK = 10;
        public const byte UNION_UI_NEED_HELP = 14;
        public const byte UNION_UI_HELP_OTHER = 15;
        public const byte UNION_UI_HELP_ALL_MSG = 23;
        public const byte UNION_UI_GET_UNION_MEMBER_LIST = 21;
        public const byte UNION_UI_SEARCH_BY_ID = 31;

        // Gold to found an alliance (the Alliance row "1": clientneed "Gold(300)").
        public static int createGold = 300;
        // Members an alliance of level 1 holds (Alliance row "1": num).
        public static int maxSize = 50;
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
                default:
                    Program.Log("alliance: sub-command " + sub + " not served");
                    break;
            }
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
            w.WriteByte(asker.iconType);
            if (asker.iconType == 0)
            {
                w.WriteByte(asker.iconId);
            }
            else
            {
                w.WriteString16(asker.iconName);
            }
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
            if (union == null || p.unionId != 0 || union.members.Count >= maxSize)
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
            if (agree && applicant.unionId == 0 && union.members.Count < maxSize)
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
            w.WriteInt32(maxSize);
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
                w.WriteInt64(member.score);
                w.WriteInt64(0);   // scoreDaily
                w.WriteInt64(0);   // scoreWeekly
                w.WriteInt64(member.score);   // scoreRecord
                w.WriteInt64(0);   // scienceDonationDaily
                w.WriteInt64(0);   // scienceDonationWeekly
                w.WriteInt64(0);   // scienceDonationRecord
                w.WriteInt32(0);   // donationState
                w.WriteInt32(0);   // no donation CD
                w.WriteString16(member.rank < 5 ? "0|alliance_rank" + member.rank : "0|general_member");
                w.WriteInt32(member.rank);
                w.WriteInt32(player.cities[0].position);
                w.WriteInt32((int)player.fightingForce);
                w.WriteByte(player.iconType);
                if (player.iconType == 0)
                {
                    w.WriteByte(player.iconId);
                }
                else
                {
                    w.WriteString16(player.iconName);
                }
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
                w.WriteInt32(maxSize);
                w.WriteInt64(Fight(union));
                w.WriteInt32(union.applies.Count);
                foreach (long id in union.applies)
                {
                    Player applicant = Players.FindPlayer(id);
                    w.WriteInt64(applicant.id);
                    w.WriteString16(applicant.name);
                    w.WriteByte(applicant.iconType);
                    if (applicant.iconType == 0)
                    {
                        w.WriteByte(applicant.iconId);
                    }
                    else
                    {
                        w.WriteString16(applicant.iconName);
                    }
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
        }
    }
}
