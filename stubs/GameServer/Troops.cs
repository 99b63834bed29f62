// Part of the game's server stand-in: the player's soldiers (cards, one per kind of soldier) and troop groups, and the
// requests that change them: put a soldier kind in a troop slot (246), conscript soldiers (247), dismiss soldiers (21),
// speed up a soldier upgrade (164). Soldiers of a kind are counted on their card and, in step, in the city's defending
// armies (what CityInfo reads at login). Pushes: the troop groups (10115 all, 10116 one) and the cards (10114).
using System;
using System.Collections.Generic;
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
        public const int SC_CARDS = 10114;
        public const int SC_ALL_TROOPS = 10115;
        public const int SC_ONE_TROOP = 10116;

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
        };

        // The fragments (items) that activating a card (its rank 0 entry) and each rank up cost (the client's Army.rankupcost).
        public static Dictionary<string, string[]> rankUpCost = new Dictionary<string, string[]>
        {
            { "Army_1", new string[] { "Frag_1:10", "Frag_1:20" } },
            { "Army_2", new string[] { "Frag_2:10", "Frag_2:20" } },
        };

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

        static TroopGroupState FindTroop(Player p, int troopId)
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
        static Army CityArmy(City city, string id, byte state, bool make)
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
            PushCards(s, p.cards);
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
                    w.WriteInt32(0);            // consNumber
                    w.WriteString16("0");       // consTime
                    w.WriteInt32(0);            // timers
                    for (int i = 0; i < 3; i++)
                    {
                        w.WriteInt32(i + 1);    // skill slot: index, isLock, skillId, skillLevel
                        w.WriteByte(1);
                        w.WriteString16("");
                        w.WriteInt32(0);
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
            w.WriteInt32(0);
            w.WriteInt32(0);
            for (int i = 0; i < 3; i++)
            {
                w.WriteByte((byte)(i + 1));
                w.WriteByte((byte)(troop.unlocked[i] ? 1 : 0));
                w.WriteString16(troop.armyIds[i]);
            }
        }

        static void PushTroop(Session s, Player p, TroopGroupState troop)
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
        /// 247: Byte op; op 0 (conscript) or 1 (quick conscript): Int32 count, then String16 card id and Int32 soldiers each;
        /// op 2 (cancel): String16 card id. Soldiers come at once; each costs its trainCost from the current city.
        /// Reply: Byte result (0 ok, 1 bad card or count, 2 too few resources, 3 nothing to cancel); if 0: Byte op.
        /// Pushes the changed cards and their troop groups.
        /// </summary>
        public static void OnConscription(Session s, ProtocolStream r)
        {
            Player p = s.player;
            Ensure(p);
            City city = p.cities[0];
            byte op = r.ReadByte();
            if (op == 2)
            {
                r.ReadString16();
                s.Reply(CS_CONSCRIPTION, (w) => w.WriteByte(3));
                return;
            }
            int n = r.ReadInt32();
            Dictionary<CardState, int> wanted = new Dictionary<CardState, int>();
            Dictionary<string, long> cost = new Dictionary<string, long>();
            byte result = 0;
            for (int i = 0; i < n; i++)
            {
                CardState card = FindCard(p, r.ReadString16());
                int count = r.ReadInt32();
                if (card == null || count <= 0 || wanted.ContainsKey(card) || card.count + count > card.limitCount)
                {
                    result = 1;
                    continue;
                }
                wanted[card] = count;
                foreach (string item in trainCost[card.id])
                {
                    string[] pair = item.Split(':');
                    long value;
                    cost.TryGetValue(pair[0], out value);
                    cost[pair[0]] = value + long.Parse(pair[1]) * count;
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
            List<TroopGroupState> troops = new List<TroopGroupState>();
            foreach (KeyValuePair<CardState, int> pair in wanted)
            {
                pair.Key.count += pair.Value;
                CityArmy(city, pair.Key.id, ArmyDefend, true).count += pair.Value;
                TroopGroupState troop = FindTroop(p, pair.Key.troopId);
                if (troop != null && !troops.Contains(troop))
                {
                    troops.Add(troop);
                }
            }
            Program.Log("conscription: " + wanted.Count + " kinds");
            s.Reply(CS_CONSCRIPTION, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(op);
            });
            PushCards(s, new List<CardState>(wanted.Keys));
            foreach (TroopGroupState troop in troops)
            {
                PushTroop(s, p, troop);
            }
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
    }
}
