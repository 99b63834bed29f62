// Part of the game's server stand-in: the nuclear reactor (ViewUseNuclearFuelLogic). Its "electrical" component
// (the client's Electrical) is idle (state 6) until nuclear fuel burns: request 13 (use an item) with a fuel and the
// reactor as its target lengthens the reactor's CONSUME timer by the fuel's hold time x count (state 3, the city's
// power grows by the reactor's power); when the timer ends the reactor is idle again. Request 316 (AUTON_LOADING)
// sets the reactor's automatic refuelling (escalator 1 on, 0 off).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// The "electrical" component: state (3 burning, 6 idle), output, store, sped up, automatic refuelling (escalator).
    /// </summary>
    public class ElectricalState
    {
        public int state = Nuclear.IDLE;
        public byte escalator;
    }

    public static class Nuclear
    {
        public const int CS_AUTO_LOADING = 316;
        public const int BURNING = 3;
        public const int IDLE = 6;
        public const string CONSUME = "CONSUME";
        // The reactor's power while it burns (its Buildinglevel row's paramList[0]).
        public const int reactorPower = 50;

        // The fuels (Item rows of itemType 30): item id -> seconds one burns (holdTime).
        public static Dictionary<string, long> fuels = new Dictionary<string, long> { { "nuclear_fuel", 3600 } };

        // A new player's fuel: id, count.
        public static string[] startFuel = new string[] { "nuclear_fuel", "3" };

        public static void GiveStartItems(Player p)
        {
            Items.Give(p, startFuel[0], long.Parse(startFuel[1]));
        }

        /// <summary>
        /// Mirrors Electrical.ReadFromNet: Int32 state, Int64 output, Int64 store, Bool sped up, Byte escalator.
        /// </summary>
        public static void WriteElectrical(ProtocolStream w, ElectricalState e)
        {
            w.WriteInt32(e.state);
            w.WriteInt64(0);
            w.WriteInt64(0);
            w.WriteBool(false);
            w.WriteByte(e.escalator);
        }

        /// <summary>
        /// Request 13 with a fuel (SpeedUp.OnUseItem sends it here): Int64 count, Byte isUseGold, Int64 target (the reactor).
        /// Refused (Byte 1) when the fuel is not held in that count, is to be bought with gold, or the target is not the
        /// reactor. Else the city and the stack are pushed, then the reply: Byte 0, String16 item id.
        /// </summary>
        public static void OnUseFuel(Session s, string id, long count, byte isUseGold, long target)
        {
            Player p = s.player;
            long now = Players.Now();
            ItemState item = Items.Find(p, id);
            City city = null;
            Building reactor = null;
            foreach (City c in p.cities)
            {
                foreach (Building b in c.buildings)
                {
                    if (b.dataBaseId == target && b.electrical != null)
                    {
                        city = c;
                        reactor = b;
                    }
                }
            }
            if (isUseGold != 0 || item == null || count < 1 || count > item.count || reactor == null)
            {
                Program.Log("nuclear fuel " + id + " x" + count + " on " + target + ": refused");
                s.Reply(Items.USE_ITEM, (w) => w.WriteByte(1));
                return;
            }
            long seconds = fuels[id] * count;
            TimerState timer = reactor.timers.Find((t) => t.type == CONSUME);
            if (timer == null)
            {
                timer = new TimerState(CONSUME, now, 0);
                reactor.timers.Add(timer);
                reactor.electrical.state = BURNING;
                city.allPower += reactorPower;
            }
            timer.last += seconds;
            CityRequests.Schedule(s, timer.start + timer.last - now);
            SpeedUp.Take(p, item, count);
            CityRequests.PushCity(s, city, now);
            Items.PushItems(s, new List<ItemState> { item });
            Program.Log("nuclear fuel " + id + " x" + count + ": burns " + (timer.start + timer.last - now) + " s");
            s.Reply(Items.USE_ITEM, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(id);
            });
        }

        /// <summary>
        /// Ends the reactor's burning when its fuel is spent (called from CityRequests.Update); true when it changed.
        /// </summary>
        public static bool Update(City city, Building b, long now)
        {
            if (b.electrical == null || b.timers.RemoveAll((t) => t.type == CONSUME && t.start + t.last <= now) == 0)
            {
                return false;
            }
            b.electrical.state = IDLE;
            city.allPower -= reactorPower;
            return true;
        }

        /// <summary>
        /// Request 316: Int32 city id, Int32 type (1 refuel automatically, 0 not). The reply is empty; the city is pushed.
        /// </summary>
        public static void OnAutoLoading(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            int type = r.ReadInt32();
            long now = Players.Now();
            foreach (City city in s.player.cities)
            {
                Building reactor = city.GetBuilding("NuclearReactor");
                if (city.id == cityId && reactor != null && reactor.electrical != null)
                {
                    reactor.electrical.escalator = (byte)(type == 1 ? 1 : 0);
                    CityRequests.PushCity(s, city, now);
                }
            }
            Program.Log("nuclear auto loading " + type);
            s.Reply(CS_AUTO_LOADING, (w) => { });
        }
    }
}
