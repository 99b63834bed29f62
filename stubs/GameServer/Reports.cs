// Part of the game's server stand-in: the reports a march brings (mails of the player, Chat.Mail). A march that reaches a
// monster of the map fights it: a battle report (reportType 5, JSON as the client's BattleReport reads it) and the
// soldiers lost; a march that reaches a resource field gathers a load, brought home when it comes back: the city's
// resources and a resource report (reportType 8, JSON as the client's ResourceReport reads it).
// Requests: 734 a report shared in the chat (AChatManager.SendGetReport), 715 the translation of a chat message.
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Reports
    {
        public const int CS_CHAT_TRANSLATE = 715;
        public const int CS_REPORT_GET = 734;
        public const byte REPORT_BATTLE = 5;
        public const byte REPORT_RESOURCE = 8;

        // a monster's soldiers for each of its levels
        public static int monsterSoldiersPerLevel = 40;
        // what one soldier carries home from a field (at most what the field holds)
        public static int loadPerSoldier = 20;

        public class Load
        {
            public string field;
            public int level;
            public int position;
            public int amount;
        }

        // the loads of the marches on their way home (march id -> load)
        public static Dictionary<long, Load> loads = new Dictionary<long, Load>();

        /// <summary>
        /// A march arrived (Marches.Arrive): out at a monster, a battle; out at a resource field, a load gathered;
        /// home with a load, the resources and the report.
        /// </summary>
        public static void Arrived(Player p, MarchState march, bool goingOut)
        {
            int x = World.X(march.target);
            int y = World.Y(march.target);
            int level;
            if (!goingOut)
            {
                Load load;
                if (loads.TryGetValue(march.id, out load))
                {
                    loads.Remove(march.id);
                    BringHome(p, load);
                }
                return;
            }
            string monster = World.MonsterAt(x, y, out level);
            if (monster != null)
            {
                Fight(p, march, monster, level);
                return;
            }
            string field = World.ResourceFieldAt(x, y, out level);
            if (field != null)
            {
                Load load = new Load();
                load.field = field;
                load.level = level;
                load.position = march.target;
                load.amount = Math.Min(Soldiers(p, march.troopId) * loadPerSoldier, (int)World.FIELD_RESERVE_PER_LEVEL * level);
                loads[march.id] = load;
            }
        }

        static List<CardState> Cards(Player p, byte troopId)
        {
            TroopGroupState troop = p.troops.Find(t => t.troopId == troopId);
            return p.cards.FindAll(c => c.troopId == troopId && Array.IndexOf(troop.armyIds, c.id) >= 0 && c.count > 0);
        }

        static int Soldiers(Player p, byte troopId)
        {
            int count = 0;
            foreach (CardState card in Cards(p, troopId))
            {
                count += card.count;
            }
            return count;
        }

        // The troop against the monster: each side loses half the other's soldiers (at most all its own); the side with
        // more soldiers wins (as many: a draw). The player's losses leave its cards and the city's defending armies; some
        // of them are wounded (Hospital.Wound). The city is pushed.
        static void Fight(Player p, MarchState march, string monster, int level)
        {
            int mine = Soldiers(p, march.troopId);
            int theirs = monsterSoldiersPerLevel * level;
            int lost = Math.Min(mine, theirs / 2);
            int result = mine > theirs ? 1 : mine < theirs ? 2 : 3;
            List<CardState> cards = Cards(p, march.troopId);
            List<string> troops = new List<string>();
            int left = lost;
            foreach (CardState card in cards)
            {
                int dead = Math.Min(card.count, left);
                troops.Add("{\"a\":\"" + card.id + "\",\"c\":" + card.count + ",\"d\":" + dead + "}");
                card.count -= dead;
                left -= dead;
                List<Army> armies;
                if (p.cities[0].armies.TryGetValue(card.id, out armies))
                {
                    // state 0: defending (Troops' ArmyDefend)
                    Army army = armies.Find(a => a.state == 0);
                    if (army != null)
                    {
                        army.count = Math.Max(0, army.count - dead);
                    }
                }
                Hospital.Wound(p.cities[0], card.id, dead);
            }
            Union union = p.unionId != 0 ? Alliance.Find(p.unionId) : null;
            string attacker = "{\"uid\":" + p.id + ",\"n\":" + Quote(p.name) + ",\"uN\":" + Quote(union != null ? union.name : "")
                + ",\"i\":" + p.iconId + ",\"p\":" + p.cities[0].position + ",\"t\":[" + string.Join(",", troops) + "]}";
            string defender = "{\"uid\":0,\"n\":\"" + monster + "\",\"uN\":\"\",\"i\":0,\"p\":" + march.target
                + ",\"t\":[{\"a\":\"" + monster + "\",\"c\":" + theirs + ",\"d\":" + Math.Min(theirs, mine / 2) + "}]}";
            Chat.Mail(p, REPORT_BATTLE, "", "{\"attacker\":" + attacker + ",\"defender\":" + defender
                + ",\"isMonster\":true,\"isNoWar\":false,\"result\":" + result + "}");
            Program.Log("battle of " + p.id + " with " + monster + ": " + mine + " against " + theirs + ", result " + result);
            Session s = Chat.online.Find(o => o.player == p);
            if (s != null)
            {
                Troops.PushCards(s, cards);
                Research.PushCity(s, p, p.cities[0], Players.Now());
            }
        }

        static void BringHome(Player p, Load load)
        {
            string kind = load.field.Substring(0, load.field.IndexOf("_lv"));
            City city = p.cities[0];
            long had;
            city.resources.TryGetValue(kind, out had);
            city.resources[kind] = had + load.amount;
            Chat.Mail(p, REPORT_RESOURCE, "", "{\"collect\":" + load.amount + ",\"key\":\"" + load.field + "\",\"level\":" + load.level
                + ",\"position\":" + load.position + ",\"packages\":{\"resources\":{\"" + kind + "\":" + load.amount + "}},\"time\":\""
                + Players.Now() + "\"}");
            Program.Log("gathered " + load.amount + " " + kind + " for " + p.id);
            Session s = Chat.online.Find(o => o.player == p);
            if (s != null)
            {
                Research.PushCity(s, p, city, Players.Now());
            }
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// 734: Byte kind (1 battle, 2 scouting), Int64 msgId. Reply: Byte kind, String16 the report (JSON; "" when that
        /// report of that kind is gone). Any player may read a report shared in the chat.
        /// </summary>
        public static void OnGetReport(Session s, ProtocolStream r)
        {
            byte kind = r.ReadByte();
            long msgId = r.ReadInt64();
            byte reportType = (byte)(kind == 2 ? 4 : REPORT_BATTLE);
            Chat.Message m = Chat.messages.Find(x => x.msgId == msgId && x.channel == Chat.CHANNEL_MAIL && x.reportType == reportType);
            s.Reply(CS_REPORT_GET, w =>
            {
                w.WriteByte(kind);
                w.WriteString16(m != null ? m.text : "");
            });
        }

        /// <summary>
        /// 715: Int64 msgId, Byte channel, String16 the player's language. There is no translation service here: the
        /// reply carries the message's text as it was written (after its kind character), as an unavailable service
        /// leaves it. Reply: Int64 msgId, String16 the text.
        /// </summary>
        public static void OnTranslate(Session s, ProtocolStream r)
        {
            long msgId = r.ReadInt64();
            r.ReadByte();
            r.ReadString16();
            Chat.Message m = Chat.messages.Find(x => x.msgId == msgId && x.channel != Chat.CHANNEL_MAIL && Chat.CanRead(s.player, x));
            if (m == null)
            {
                return;
            }
            s.Reply(CS_CHAT_TRANSLATE, w =>
            {
                w.WriteInt64(msgId);
                w.WriteString16(m.text.Length > 1 ? m.text.Substring(1) : "");
            });
        }
    }
}
