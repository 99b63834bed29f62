// Part of the game's server stand-in: the player's soldiers (cards, one per kind of soldier) and troop groups, and the
// requests that change them: put a soldier kind in a troop slot (246), conscript soldiers (247: in time, or at once
// from the quick conscription reserve), dismiss soldiers (21), speed up a soldier upgrade (164), rank up a card (245),
// put army skills in a card's skill slots (242). Soldiers of a kind are counted on their card and, in step, in the
// city's defending armies (what CityInfo reads at login). Pushes: the troop groups (10115 all, 10116 one), the cards
// (10114) and the quick conscription reserve (10121).
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A card: one kind of soldier the player owns, its soldiers and the troop slot it stands in (0 = none).
    /// </summary>
    public class CardState
    {
        public string id;
        public int count;
        public int limitCount;
        public int rank;
        public int level = 1;
        public byte troopId;
        public byte troopSlotId;
        // soldiers being conscripted and their timer (null when none)
        public int consNumber;
        public TimerState consTimer;
        // the skills in the card's three skill slots ("" = none), each at level 1
        public string[] skills = new string[] { "", "", "" };
    }

    /// <summary>
    /// A troop group: its state (TroopState) and three slots, each unlocked or not, holding a card id or "".
    /// </summary>
    public class TroopGroupState
    {
        public byte troopId;
        public byte state;
        public bool[] unlocked = new bool[3];
        public string[] armyIds = new string[] { "", "", "" };
    }

    public static class Troops
    {
        public const int CS_TROOP_OPERATION = 246;
        public const int CS_CONSCRIPTION = 247;
        public const int CS_ARMY_FIRE = 21;
        public const int CS_SOLDIER_UPGRADE_SPEEDUP = 164;
        public const int CS_ADVANCE_CARD = 245;
        public const int CS_SKILL_OPERATION = 242;
        public const int SC_CARDS = 10114;
        public const int SC_ALL_TROOPS = 10115;
        public const int SC_ONE_TROOP = 10116;
        public const int SC_PLAYER_PARAMS = 10121;

        // City army states (ZaldeVexConst.ArmyState).
        const byte ArmyDefend = 0;
        const byte ArmyInjured = 2;
        const byte ArmyUpgrading = 88;

        // What a new player starts with: its cards (id, soldiers, limit) and three troop groups, the first with all
        // three slots unlocked and the first card in its first slot, the others with one slot unlocked.
        public static string[][] startCards = new string[][]
        {
            new string[] { "Army_1", "50", "200" },
            new string[] { "Army_2", "0", "100" },
        };

        // The resources that one soldier of a kind costs to conscript (the client's Army.traincost).
        public static Dictionary<string, string[]> trainCost = new Dictionary<string, string[]>
        {
            { "Army_1", new string[] { "food:10", "oil:5" } },
            { "Army_2", new string[] { "food:20", "metal:10" } },
            { "Army_3", new string[] { "food:15", "oil:10" } },
            { "Army_4", new string[] { "food:25", "oil:15" } },
        };

        // The fragments (items) that activating a card (its rank 0 entry) and each rank up cost (the client's Army.rankupcost).
        public static Dictionary<string, string[]> rankUpCost = new Dictionary<string, string[]>
        {
            { "Army_1", new string[] { "Frag_1:10", "Frag_1:20" } },
            { "Army_2", new string[] { "Frag_2:10", "Frag_2:20" } },
            { "Army_3", new string[] { "Frag_1:10", "Frag_1:20" } },
            { "Army_4", new string[] { "Frag_1:10", "Frag_1:20" } },
        };

        // Seconds that conscripting one soldier takes; the quick conscription reserve a new player starts with.
        public const int consSeconds = 1;
        public const long quickConscriptionLimit = 1000;

        // Gold for each started minute of a soldier upgrade left.
        public const int goldPerMinute = 1;

        /// <summary>
        /// The player's cards and troop groups, made at the first call (at login, before the city is sent: the first
        /// soldiers stand in the city too).
        /// </summary>
        public static void Ensure(Player p)
        {
            if (p.troops != null)
            {
                return;
            }
            p.cards = new List<CardState>();
            p.conscriptionRemain = quickConscriptionLimit;
            foreach (string[] start in startCards)
            {
                CardState card = new CardState();
                card.id = start[0];
                card.count = int.Parse(start[1]);
                card.limitCount = int.Parse(start[2]);
                p.cards.Add(card);
                if (card.count > 0)
                {
                    CityArmy(p.cities[0], card.id, ArmyDefend, true).count += card.count;
                }
            }
            p.troops = new List<TroopGroupState>();
            for (byte i = 1; i <= 3; i++)
            {
                TroopGroupState troop = new TroopGroupState();
                troop.troopId = i;
                troop.unlocked[0] = true;
                troop.unlocked[1] = i == 1;
                troop.unlocked[2] = i == 1;
                p.troops.Add(troop);
            }
            // The first kind stands in the first slot of the first troop.
            p.troops[0].armyIds[0] = p.cards[0].id;
            p.cards[0].troopId = 1;
            p.cards[0].troopSlotId = 1;
        }

        static CardState FindCard(Player p, string id)
        {
            foreach (CardState card in p.cards)
            {
                if (card.id == id)
                {
                    return card;
                }
            }
            return null;
        }

        public static TroopGroupState FindTroop(Player p, int troopId)
        {
            foreach (TroopGroupState troop in p.troops)
            {
                if (troop.troopId == troopId)
                {
                    return troop;
                }
            }
            return null;
        }

        /// <summary>
        /// The city's armies of a kind in a state (made when missing and make is set).
        /// </summary>
        public static Army CityArmy(City city, string id, byte state, bool make)
        {
            List<Army> list;
            if (!city.armies.TryGetValue(id, out list))
            {
                if (!make)
                {
                    return null;
                }
                list = new List<Army>();
                city.armies[id] = list;
            }
            foreach (Army army in list)
            {
                if (army.state == state)
                {
                    return army;
                }
            }
            if (!make)
            {
                return null;
            }
            Army added = new Army();
            added.id = id;
            added.state = state;
            list.Add(added);
            return added;
        }

        /// <summary>
        /// After login: all cards and all troop groups.
        /// </summary>
        public static void PushAll(Session s, Player p)
        {
            Ensure(p);
            FinishConscriptions(s, p, false);
            PushCards(s, p.cards);
            PushConscriptionRemain(s, p);
            s.Push(SC_ALL_TROOPS, (w) =>
            {
                w.WriteInt32(p.troops.Count);
                foreach (TroopGroupState troop in p.troops)
                {
                    WriteTroop(w, p, troop);
                }
            });
        }

        /// <summary>
        /// Push SC_CARDS, mirrors ArmyTroopProto.ReceiveMoudle_AllArmy: Int32 count, then each card as Cards.ReadFromNet reads it.
        /// </summary>
        public static void PushCards(Session s, List<CardState> cards)
        {
            long now = Players.Now();
            s.Push(SC_CARDS, (w) =>
            {
                w.WriteInt32(cards.Count);
                foreach (CardState card in cards)
                {
                    w.WriteString16(card.id);
                    w.WriteInt32(card.rank);
                    w.WriteInt32(card.level);
                    w.WriteInt32(0);            // cardExp
                    w.WriteInt32(card.count);
                    w.WriteInt32(card.limitCount);
                    w.WriteInt32(100);          // stamina
                    w.WriteInt32(100);          // staminaLimit
                    w.WriteByte(card.troopId);
                    w.WriteByte(card.troopSlotId);
                    w.WriteInt32(card.consNumber);
                    w.WriteString16(consSeconds.ToString());
                    w.WriteInt32(card.consTimer == null ? 0 : 1);
                    if (card.consTimer != null)
                    {
                        Login.WriteBuildingTimer(w, card.consTimer, now);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        w.WriteInt32(i + 1);    // skill slot: index, isLock (1 usable), skillId, skillLevel
                        w.WriteByte(1);
                        w.WriteString16(card.skills[i]);
                        w.WriteInt32(card.skills[i] == "" ? 0 : 1);
                    }
                }
            });
        }

        /// <summary>
        /// Mirrors TroopGroup.ReadFromNet: Byte id, Byte state, Int32 resource cost, Int32 soldiers, Int32 speed,
        /// Int32 damage, then three slots (Byte slot id, Byte unlocked, String16 card id).
        /// </summary>
        static void WriteTroop(ProtocolStream w, Player p, TroopGroupState troop)
        {
            int count = 0;
            for (int i = 0; i < 3; i++)
            {
                CardState card = troop.armyIds[i] == "" ? null : FindCard(p, troop.armyIds[i]);
                if (card != null)
                {
                    count += card.count;
                }
            }
            w.WriteByte(troop.troopId);
            w.WriteByte(troop.state);
            w.WriteInt32(0);
            w.WriteInt32(count);
            // every march goes one tile in Marches.secondsPerTile
            w.WriteInt32((int)(1 / Marches.secondsPerTile));
            w.WriteInt32(0);
            for (int i = 0; i < 3; i++)
            {
                w.WriteByte((byte)(i + 1));
                w.WriteByte((byte)(troop.unlocked[i] ? 1 : 0));
                w.WriteString16(troop.armyIds[i]);
            }
        }

        public static void PushTroop(Session s, Player p, TroopGroupState troop)
        {
            s.Push(SC_ONE_TROOP, (w) => WriteTroop(w, p, troop));
        }

        /// <summary>
        /// 246: Byte op; op 0: String16 card id, Byte troop id, Byte slot id (puts the card there, off any slot it held);
        /// op 1: String16 card id (takes it off its slot). Reply: Byte result (0 ok, 1 no such card, troop or slot,
        /// 2 the troop is not free). Pushes the changed troop groups and card.
        /// </summary>
        public static void OnTroopOperation(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            byte op = r.ReadByte();
            string armyId = r.ReadString16();
            CardState card = FindCard(p, armyId);
            TroopGroupState target = null;
            int slot = 0;
            if (op == 0)
            {
                target = FindTroop(p, r.ReadByte());
                slot = r.ReadByte();
                if (target == null || slot < 1 || slot > 3 || !target.unlocked[slot - 1])
                {
                    card = null;
                }
            }
            if (card == null)
            {
                s.Reply(CS_TROOP_OPERATION, (w) => w.WriteByte(1));
                return;
            }
            TroopGroupState old = card.troopId == 0 ? null : FindTroop(p, card.troopId);
            if ((old != null && old.state != 0) || (target != null && target.state != 0))
            {
                s.Reply(CS_TROOP_OPERATION, (w) => w.WriteByte(2));
                return;
            }
            if (old != null)
            {
                old.armyIds[card.troopSlotId - 1] = "";
            }
            card.troopId = 0;
            card.troopSlotId = 0;
            List<CardState> changed = new List<CardState> { card };
            if (target != null)
            {
                CardState before = FindCard(p, target.armyIds[slot - 1]);
                if (before != null)
                {
                    before.troopId = 0;
                    before.troopSlotId = 0;
                    changed.Add(before);
                }
                target.armyIds[slot - 1] = card.id;
                card.troopId = target.troopId;
                card.troopSlotId = (byte)slot;
            }
            Program.Log("troop: " + card.id + " to troop " + card.troopId + " slot " + card.troopSlotId);
            s.Reply(CS_TROOP_OPERATION, (w) => w.WriteByte(0));
            PushCards(s, changed);
            if (old != null)
            {
                PushTroop(s, p, old);
            }
            if (target != null && target != old)
            {
                PushTroop(s, p, target);
            }
        }

        /// <summary>
        /// 247: Byte op; op 0 (conscript in time) or 1 (quick: at once, from the reserve): Int32 count, then String16 card
        /// id and Int32 soldiers each; op 2 (cancel): String16 card id. Op 0 pays each soldier's trainCost and starts the
        /// card's ARMY_CONSTRIPT timer (consSeconds a soldier; its troop is Conscripting meanwhile). Op 1 on a card being
        /// conscripted brings that many of its soldiers now (paid already), on another card pays and brings them; both
        /// take them from the quick conscription reserve. Cancel gives back the cost of the soldiers not come yet.
        /// Reply: Byte result (0 ok, 1 bad card or count, 2 too few resources, 3 nothing to cancel, 4 reserve too small);
        /// if 0: Byte op. Pushes the changed cards, their troop groups and the reserve.
        /// </summary>
        public static void OnConscription(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            City city = p.cities[0];
            byte op = r.ReadByte();
            if (op == 2)
            {
                CardState cancelled = FindCard(p, r.ReadString16());
                if (cancelled == null || cancelled.consTimer == null)
                {
                    s.Reply(CS_CONSCRIPTION, (w) => w.WriteByte(3));
                    return;
                }
                foreach (KeyValuePair<string, long> pair in Cost(cancelled.id, cancelled.consNumber))
                {
                    city.resources[pair.Key] += pair.Value;
                }
                cancelled.consNumber = 0;
                EndConscription(s, p, cancelled);
                s.Reply(CS_CONSCRIPTION, (w) =>
                {
                    w.WriteByte(0);
                    w.WriteByte(op);
                });
                return;
            }
            int n = r.ReadInt32();
            Dictionary<CardState, int> wanted = new Dictionary<CardState, int>();
            Dictionary<string, long> cost = new Dictionary<string, long>();
            long total = 0;
            byte result = 0;
            for (int i = 0; i < n; i++)
            {
                CardState card = FindCard(p, r.ReadString16());
                int count = r.ReadInt32();
                bool running = card != null && card.consTimer != null;
                if (card == null || count <= 0 || wanted.ContainsKey(card) || (running && (op == 0 || count > card.consNumber))
                    || (!running && card.count + count > card.limitCount))
                {
                    result = 1;
                    continue;
                }
                wanted[card] = count;
                total += count;
                if (!running)
                {
                    foreach (KeyValuePair<string, long> pair in Cost(card.id, count))
                    {
                        long value;
                        cost.TryGetValue(pair.Key, out value);
                        cost[pair.Key] = value + pair.Value;
                    }
                }
            }
            if (result == 0 && wanted.Count == 0)
            {
                result = 1;
            }
            if (result == 0)
            {
                foreach (KeyValuePair<string, long> pair in cost)
                {
                    long have;
                    city.resources.TryGetValue(pair.Key, out have);
                    if (have < pair.Value)
                    {
                        result = 2;
                    }
                }
            }
            if (result == 0 && op == 1 && total > p.conscriptionRemain)
            {
                result = 4;
            }
            if (result != 0)
            {
                Program.Log("conscription refused: " + result);
                s.Reply(CS_CONSCRIPTION, (w) => w.WriteByte(result));
                return;
            }
            foreach (KeyValuePair<string, long> pair in cost)
            {
                city.resources[pair.Key] -= pair.Value;
            }
            long now = Players.Now();
            List<TroopGroupState> troops = new List<TroopGroupState>();
            foreach (KeyValuePair<CardState, int> pair in wanted)
            {
                CardState card = pair.Key;
                TroopGroupState troop = FindTroop(p, card.troopId);
                if (op == 0)
                {
                    card.consNumber = pair.Value;
                    card.consTimer = new TimerState("ARMY_CONSTRIPT", now, pair.Value * consSeconds);
                    if (troop != null && troop.state == 0)
                    {
                        troop.state = TroopConscripting;
                    }
                    ScheduleConscription(s, pair.Value * consSeconds);
                }
                else
                {
                    card.count += pair.Value;
                    CityArmy(city, card.id, ArmyDefend, true).count += pair.Value;
                    if (card.consTimer != null)
                    {
                        card.consNumber -= pair.Value;
                        card.consTimer.last -= pair.Value * consSeconds;
                    }
                }
                if (troop != null && !troops.Contains(troop))
                {
                    troops.Add(troop);
                }
            }
            if (op == 1)
            {
                p.conscriptionRemain -= total;
            }
            Program.Log("conscription " + op + ": " + wanted.Count + " kinds");
            s.Reply(CS_CONSCRIPTION, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(op);
            });
            Research.PushCity(s, p, city, now);
            PushCards(s, new List<CardState>(wanted.Keys));
            foreach (TroopGroupState troop in troops)
            {
                PushTroop(s, p, troop);
            }
            if (op == 1)
            {
                PushConscriptionRemain(s, p);
                FinishConscriptions(s, p, true);
            }
        }

        const byte TroopConscripting = 6;

        // The resources that count soldiers of a kind cost.
        static Dictionary<string, long> Cost(string armyId, int count)
        {
            Dictionary<string, long> cost = new Dictionary<string, long>();
            foreach (string item in trainCost[armyId])
            {
                string[] pair = item.Split(':');
                cost[pair[0]] = long.Parse(pair[1]) * count;
            }
            return cost;
        }

        /// <summary>
        /// Ends the card's conscription: its soldiers left come, its troop is free again. Pushes the card and the troop.
        /// </summary>
        static void EndConscription(Session s, Player p, CardState card)
        {
            card.count += card.consNumber;
            if (card.consNumber > 0)
            {
                CityArmy(p.cities[0], card.id, ArmyDefend, true).count += card.consNumber;
            }
            card.consNumber = 0;
            card.consTimer = null;
            Research.PushCity(s, p, p.cities[0], Players.Now());
            PushCards(s, new List<CardState> { card });
            TroopGroupState troop = FindTroop(p, card.troopId);
            if (troop == null)
            {
                return;
            }
            foreach (string id in troop.armyIds)
            {
                CardState other = FindCard(p, id);
                if (other != null && other.consTimer != null)
                {
                    return;
                }
            }
            if (troop.state == TroopConscripting)
            {
                troop.state = 0;
            }
            PushTroop(s, p, troop);
        }

        /// <summary>
        /// Ends the conscriptions whose time is up (or, with all set, whose soldiers have all come quickly).
        /// </summary>
        static void FinishConscriptions(Session s, Player p, bool all)
        {
            long now = Players.Now();
            foreach (CardState card in p.cards)
            {
                if (card.consTimer != null && (card.consTimer.start + card.consTimer.last <= now || (all && card.consNumber == 0)))
                {
                    EndConscription(s, p, card);
                }
            }
        }

        // Looks again when a conscription's time is up.
        static void ScheduleConscription(Session s, long seconds)
        {
            Timer timer = null;
            timer = new Timer((state) =>
            {
                lock (Players.sync)
                {
                    if (s.player != null)
                    {
                        FinishConscriptions(s, s.player, false);
                    }
                }
                timer.Dispose();
            }, null, seconds * 1000 + 200, Timeout.Infinite);
        }

        /// <summary>
        /// Push SC_PLAYER_PARAMS (LTSkillProto.ReceiveMoudle_PlayerParams): Int32 count, then Byte param, Int64 value each:
        /// the quick conscription reserve (PlayerParam.ConscriptionRemain 1) and its limit (2).
        /// </summary>
        static void PushConscriptionRemain(Session s, Player p)
        {
            long remain = p.conscriptionRemain;
            s.Push(SC_PLAYER_PARAMS, (w) =>
            {
                w.WriteInt32(2);
                w.WriteByte(1);
                w.WriteInt64(remain);
                w.WriteByte(2);
                w.WriteInt64(quickConscriptionLimit);
            });
        }

        /// <summary>
        /// 21: Int32 city id, String16 army id, Int32 count, Byte state (0 defending soldiers, 2 wounded).
        /// Reply: Byte result (0 ok, 1 no such city or army, or a count out of 1..what there is).
        /// Dismissed defending soldiers leave their card too.
        /// </summary>
        public static void OnArmyFire(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            int cityId = r.ReadInt32();
            string armyId = r.ReadString16();
            int count = r.ReadInt32();
            byte state = r.ReadByte();
            City city = null;
            foreach (City c in p.cities)
            {
                if (c.id == cityId)
                {
                    city = c;
                }
            }
            Army army = city == null || (state != ArmyDefend && state != ArmyInjured) ? null : CityArmy(city, armyId, state, false);
            if (army == null || count <= 0 || count > army.count)
            {
                s.Reply(CS_ARMY_FIRE, (w) => w.WriteByte(1));
                return;
            }
            army.count -= count;
            if (army.count == 0)
            {
                city.armies[armyId].Remove(army);
                if (city.armies[armyId].Count == 0)
                {
                    city.armies.Remove(armyId);
                }
            }
            CardState card = FindCard(p, armyId);
            if (card != null && state == ArmyDefend)
            {
                card.count = Math.Max(0, card.count - count);
            }
            Program.Log("dismissed " + count + " " + armyId);
            // the city's armies first: the reply's handler counts them again
            Research.PushCity(s, p, city, Players.Now());
            s.Reply(CS_ARMY_FIRE, (w) => w.WriteByte(0));
            if (card != null && state == ArmyDefend)
            {
                PushCards(s, new List<CardState> { card });
                TroopGroupState troop = FindTroop(p, card.troopId);
                if (troop != null)
                {
                    PushTroop(s, p, troop);
                }
            }
        }

        /// <summary>
        /// 164: Int32 op; op 0 (an item): String16 army id, String16 item id, Int32 count; op 1 (gold): String16 army id.
        /// Finishes the city's upgrading soldiers of that kind: they become defending. Gold costs goldPerMinute a started
        /// minute left. Reply: Byte result (0 ok, 1 nothing upgrading, 2 too little gold, 3 items are not taken here).
        /// </summary>
        public static void OnSoldierUpgradeSpeedUp(Session s, ProtocolStream r)
        {
            Player p = s.player;
            int op = r.ReadInt32();
            string armyId = r.ReadString16();
            City city = p.cities[0];
            Army upgrading = CityArmy(city, armyId, ArmyUpgrading, false);
            if (upgrading == null)
            {
                s.Reply(CS_SOLDIER_UPGRADE_SPEEDUP, (w) => w.WriteByte(1));
                return;
            }
            if (op != 1)
            {
                s.Reply(CS_SOLDIER_UPGRADE_SPEEDUP, (w) => w.WriteByte(3));
                return;
            }
            long left = Math.Max(0, upgrading.timer.start + upgrading.timer.last - Players.Now());
            int gold = (int)((left + 59) / 60) * goldPerMinute;
            if (p.money < gold)
            {
                s.Reply(CS_SOLDIER_UPGRADE_SPEEDUP, (w) => w.WriteByte(2));
                return;
            }
            p.money -= gold;
            city.armies[armyId].Remove(upgrading);
            CityArmy(city, armyId, ArmyDefend, true).count += upgrading.count;
            Program.Log("soldier upgrade of " + armyId + " finished for " + gold + " gold");
            Research.PushCity(s, p, city, Players.Now());
            s.Reply(CS_SOLDIER_UPGRADE_SPEEDUP, (w) => w.WriteByte(0));
        }

        /// <summary>
        /// 245: Byte type (0 activate a card of level 0, 1 rank it up), String16 card id. Costs the fragments of
        /// rankUpCost (the entry of the card's rank to activate, of the next rank to rank up), taken from the items.
        /// Reply: Byte result (0 ok, 1 no such card or nothing to do, 2 too few fragments). Pushes the card and the items.
        /// </summary>
        public static void OnAdvanceCard(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            byte type = r.ReadByte();
            CardState card = FindCard(p, r.ReadString16());
            string[] costs = card == null ? null : rankUpCost[card.id];
            int step = card == null ? -1 : (type == 0 ? card.rank : card.rank + 1);
            if (card == null || (type == 0) != (card.level == 0) || step >= costs.Length)
            {
                s.Reply(CS_ADVANCE_CARD, (w) => w.WriteByte(1));
                return;
            }
            string[] pair = costs[step].Split(':');
            long need = long.Parse(pair[1]);
            ItemState fragment = Items.Find(p, pair[0]);
            if (fragment == null || fragment.count < need)
            {
                s.Reply(CS_ADVANCE_CARD, (w) => w.WriteByte(2));
                return;
            }
            fragment.count -= need;
            if (fragment.count == 0)
            {
                p.items.Remove(fragment);
            }
            if (type == 0)
            {
                card.level = 1;
            }
            else
            {
                card.rank++;
            }
            Program.Log("card " + card.id + ": rank " + card.rank + ", level " + card.level);
            s.Reply(CS_ADVANCE_CARD, (w) => w.WriteByte(0));
            Items.PushItems(s, new List<ItemState> { fragment });
            PushCards(s, new List<CardState> { card });
        }
    
        /// <summary>
        /// 242: Byte op, String16 skill id, String16 card id; op 0 (equip): Int32 slot (1..3). Equips an active army skill
        /// (Heroes: all its fragments studied) that the card does not hold yet in an empty slot of an activated card;
        /// op 1 takes it off. Reply: Byte result (0 ok, 1 no such card, slot or skill, or not allowed); if 0: Byte op.
        /// Pushes the card.
        /// </summary>
        public static void OnSkillOperation(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            byte op = r.ReadByte();
            string skillId = r.ReadString16();
            CardState card = FindCard(p, r.ReadString16());
            int slot = op == 0 ? r.ReadInt32() : 0;
            int held = card == null ? -1 : Array.IndexOf(card.skills, skillId);
            int studied;
            p.armySkillStudy.TryGetValue(skillId, out studied);
            bool ok = card != null && card.level > 0;
            if (op == 0)
            {
                ok = ok && slot >= 1 && slot <= 3 && card.skills[slot - 1] == "" && held < 0
                    && Heroes.armySkillFragments.ContainsKey(skillId) && studied >= Heroes.armySkillFragments[skillId];
            }
            else
            {
                ok = ok && op == 1 && held >= 0;
            }
            if (!ok)
            {
                s.Reply(CS_SKILL_OPERATION, (w) => w.WriteByte(1));
                return;
            }
            if (op == 0)
            {
                card.skills[slot - 1] = skillId;
            }
            else
            {
                card.skills[held] = "";
            }
            Program.Log("card " + card.id + " skills: " + string.Join(",", card.skills));
            s.Reply(CS_SKILL_OPERATION, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(op);
            });
            PushCards(s, new List<CardState> { card });
        }
    }
}
