// Part of the game's server stand-in: healing at the Hospital (wounded soldiers, the client's armyType 1) and repair at
// the Repairer (damaged vehicles). Of a battle's losses (Reports.Fight) the building's share is wounded, not dead: they
// stand in the city's armies as injured (state 2). Request 260 heals some of them: the cost is their conscription cost
// (Troops.trainCost) x GameRules.cureResourceRate, the time their conscription time (Troops.consSeconds) x
// GameRules.cureTimeRate, each rounded up. Meanwhile the building works (serverState 6, its "cure" component's state 1
// with the soldiers' ids, a CURE timer); when the time is up they are back on their cards and defending in the city.
// The gold speed-up (request 9: CityRequests.OnAccelerate sends it here) ends it at once; speed-up props
// (SpeedUp.OnUseItem) shorten its timer.
using System;
using System.Collections.Generic;
using System.Globalization;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// The "cure" component of the Hospital and the Repairer: its state (1 healing) and the soldiers being healed.
    /// </summary>
    public class CureState
    {
        public int state;
        // army id -> soldiers being healed
        public Dictionary<string, int> armies = new Dictionary<string, int>();
    }

    public static class Hospital
    {
        public const int CS_CURE = 260;
        const int WORKING = 6;
        public const string CURE = "CURE";
        const byte ArmyDefend = 0;
        const byte ArmyInjured = 2;

        // The share of a battle's losses that are wounded (the Hospital1 and Repairer1 rows' paramList[0]).
        public const double woundedShare = 0.5;

        // The building that heals each kind of soldier (the Army rows' armyType: 1 people, at the Hospital; vehicles
        // at the Repairer).
        public static Dictionary<string, string> healers = new Dictionary<string, string>
        {
            { "Army_1", "Hospital" },
            { "Army_2", "Repairer" },
        };

        /// <summary>
        /// Mirrors Cure.ReadFromNet: Byte state, Int32 count, String16 army ids.
        /// </summary>
        public static void WriteCure(ProtocolStream w, CureState cure)
        {
            w.WriteByte((byte)cure.state);
            w.WriteInt32(cure.armies.Count);
            foreach (string id in cure.armies.Keys)
            {
                w.WriteString16(id);
            }
        }

        /// <summary>
        /// The battle's rule: of lost soldiers of a kind, the share of the city's building that heals them is wounded.
        /// </summary>
        public static void Wound(City city, string armyId, int lost)
        {
            string healer;
            int wounded = (int)(lost * woundedShare);
            if (healers.TryGetValue(armyId, out healer) && city.GetBuilding(healer) != null && wounded > 0)
            {
                Troops.CityArmy(city, armyId, ArmyInjured, true).count += wounded;
            }
        }

        static Dictionary<string, long> Cost(Dictionary<string, int> picked)
        {
            double rate = double.Parse(GameRules.cureResourceRate, CultureInfo.InvariantCulture);
            Dictionary<string, long> costs = new Dictionary<string, long>();
            foreach (KeyValuePair<string, int> pair in picked)
            {
                foreach (string cost in Troops.trainCost[pair.Key])
                {
                    string[] kv = cost.Split(':');
                    long sum;
                    costs.TryGetValue(kv[0], out sum);
                    costs[kv[0]] = sum + (long)Math.Ceiling(long.Parse(kv[1]) * pair.Value * rate);
                }
            }
            return costs;
        }

        static long Seconds(Dictionary<string, int> picked)
        {
            int soldiers = 0;
            foreach (int count in picked.Values)
            {
                soldiers += count;
            }
            return (long)Math.Ceiling(soldiers * Troops.consSeconds * double.Parse(GameRules.cureTimeRate, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 260: Int32 city id, Int64 building, Int32 count, then String16 army id and Int32 soldiers each. Reply: Byte result
        /// (0 healing, 1 nothing to heal: no such building, nothing picked, or soldiers that are not its wounded, 2 too few
        /// resources, 3 already healing). The city is pushed before the reply.
        /// </summary>
        public static void OnCure(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int kinds = r.ReadInt32();
            Dictionary<string, int> picked = new Dictionary<string, int>();
            for (int i = 0; i < kinds; i++)
            {
                string id = r.ReadString16();
                picked[id] = r.ReadInt32();
            }
            Player p = s.player;
            long now = Players.Now();
            City city = p.cities.Find((c) => c.id == cityId);
            Building b = city == null ? null : city.buildings.Find((x) => x.dataBaseId == dataBaseId && x.cure != null);
            byte result = Refusal(city, b, picked);
            if (result == 0)
            {
                foreach (KeyValuePair<string, long> cost in Cost(picked))
                {
                    city.resources[cost.Key] -= cost.Value;
                }
                long seconds = Seconds(picked);
                b.cure.state = 1;
                b.cure.armies = picked;
                b.serverState = WORKING;
                b.timers.Add(new TimerState(CURE, now, seconds));
                CityRequests.Schedule(s, seconds);
                Research.PushCity(s, p, city, now);
            }
            Program.Log("cure at " + dataBaseId + ": " + result);
            s.Reply(CS_CURE, (w) => w.WriteByte(result));
        }

        static byte Refusal(City city, Building b, Dictionary<string, int> picked)
        {
            if (b == null || picked.Count == 0)
            {
                return 1;
            }
            foreach (KeyValuePair<string, int> pair in picked)
            {
                string healer;
                Army injured = Troops.CityArmy(city, pair.Key, ArmyInjured, false);
                if (!healers.TryGetValue(pair.Key, out healer) || healer != b.buildingID || injured == null || pair.Value <= 0 || pair.Value > injured.count)
                {
                    return 1;
                }
            }
            if (b.cure.state != 0)
            {
                return 3;
            }
            foreach (KeyValuePair<string, long> cost in Cost(picked))
            {
                long have;
                city.resources.TryGetValue(cost.Key, out have);
                if (have < cost.Value)
                {
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// Ends the building's healing when its time is up (called from CityRequests.Update); true when it changed.
        /// </summary>
        public static bool Update(Player p, City city, Building b, long now)
        {
            if (b.cure == null || b.timers.RemoveAll((t) => t.type == CURE && t.start + t.last <= now) == 0)
            {
                return false;
            }
            Heal(p, city, b);
            return true;
        }

        // The healed soldiers (those still wounded) leave the injured, defend the city again and are back on their cards,
        // in their troops.
        static void Heal(Player p, City city, Building b)
        {
            List<CardState> cards = new List<CardState>();
            foreach (KeyValuePair<string, int> pair in b.cure.armies)
            {
                Army injured = Troops.CityArmy(city, pair.Key, ArmyInjured, true);
                int healed = Math.Min(pair.Value, injured.count);
                injured.count -= healed;
                Troops.CityArmy(city, pair.Key, ArmyDefend, true).count += healed;
                CardState card = p.cards.Find((c) => c.id == pair.Key);
                if (card != null)
                {
                    card.count += healed;
                    cards.Add(card);
                }
            }
            b.cure = new CureState();
            b.serverState = 0;
            Session s = Chat.online.Find((o) => o.player == p);
            if (s != null)
            {
                Troops.PushCards(s, cards);
                foreach (CardState card in cards)
                {
                    TroopGroupState troop = p.troops.Find((t) => t.troopId == card.troopId);
                    if (troop != null)
                    {
                        Troops.PushTroop(s, p, troop);
                    }
                }
            }
        }

        /// <summary>
        /// Request 9 on a building that heals: type 0 free (only within CityRequests.freeSeconds), else gold for the time
        /// left (CityRequests.TimeGold). Reply: Byte result (0 healed, 2 not yet free, 3 too little gold); the city is pushed.
        /// </summary>
        public static void OnSpeedUp(Session s, City city, Building b, int type)
        {
            Player p = s.player;
            long now = Players.Now();
            TimerState timer = b.timers.Find((t) => t.type == CURE);
            long left = Math.Max(0, timer.start + timer.last - now);
            int gold = type == 0 ? 0 : CityRequests.TimeGold(left);
            byte result = (byte)(type == 0 && left > CityRequests.freeSeconds ? 2 : p.money < gold ? 3 : 0);
            if (result == 0)
            {
                p.money -= gold;
                b.timers.Remove(timer);
                Heal(p, city, b);
            }
            Program.Log("speed up cure " + b.dataBaseId + " (" + type + "): " + result);
            s.Reply(CityRequests.CS_ACCELERATE, (w) => w.WriteByte(result));
            CityRequests.PushCity(s, city, now);
        }
    }
}
