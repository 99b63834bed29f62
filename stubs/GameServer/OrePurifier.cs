// Part of the game's server stand-in: the ore purifier (ViewOrePurifierLogic). Its "gem" component (the client's Gem)
// refines one ore at a time (its GEM timer); a finished ore waits on the building until it is collected (request 18)
// into the backpack. The purifier starts on its first ore when it is placed; when an ore is done the first ore waiting
// in its slots goes on (else a new one), and new raw ore fills its free slots. A slot is unlocked with gold (19: the
// client's price, 25 x 2^(unlocked + 1)), an ore is taken out of a slot (20), the ore under way is finished with gold
// (request 9 on the purifier, CityRequests.OnAccelerate sends it here).
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// The "gem" component: state (1 refining), the ore under way, the unlocked slots, the ores waiting in them, the
    /// finished ores.
    /// </summary>
    public class GemState
    {
        public int state;
        public string gemID = "";
        public int maxcount;
        public List<string> producting = new List<string>();
        public List<string> producted = new List<string>();
    }

    public static class OrePurifier
    {
        public const int CS_GEM = 18;
        public const int CS_BUY_GEM_GRID = 19;
        public const int CS_REMOVE_GEM = 20;
        public const string ID = "OrePurifier";
        public const string GEM = "GEM";
        // ZaldeVexConst.GemAction.get
        public const byte GET = 1;
        public const int maxSlots = 5;
        // The ore the purifier makes (an Item row) and the seconds one takes.
        public const string ore = "gem_ore";
        public static long oreSeconds = 60;

        /// <summary>
        /// A purifier just placed (CityRequests.OnBuild): its component, refining its first ore.
        /// </summary>
        public static void Place(Session s, City city, Building b, long now)
        {
            b.gem = new GemState();
            Next(s, city, b, now);
        }

        // The next ore goes on (the first waiting, else a new one) and the free slots fill; looks again when it is done.
        static void Next(Session s, City city, Building b, long now)
        {
            GemState gem = b.gem;
            gem.state = 1;
            gem.gemID = ore;
            if (gem.producting.Count > 0)
            {
                gem.gemID = gem.producting[0];
                gem.producting.RemoveAt(0);
            }
            while (gem.producting.Count < gem.maxcount)
            {
                gem.producting.Add(ore);
            }
            b.timers.RemoveAll((t) => t.type == GEM);
            TimerState timer = new TimerState(GEM, now, oreSeconds);
            b.timers.Add(timer);
            SpeedUp.Later(oreSeconds, () =>
            {
                if (b.timers.Contains(timer) && city.buildings.Contains(b))
                {
                    long later = Players.Now();
                    Done(s, city, b, later);
                    CityRequests.PushCity(s, city, later);
                }
            });
        }

        static void Done(Session s, City city, Building b, long now)
        {
            b.gem.producted.Add(b.gem.gemID);
            Next(s, city, b, now);
        }

        static long Left(Building b, long now)
        {
            TimerState timer = b.timers.Find((t) => t.type == GEM);
            return timer == null ? 0 : Math.Max(0, timer.start + timer.last - now);
        }

        public static int UnlockGold(GemState gem)
        {
            return 25 * (1 << (gem.maxcount + 1));
        }

        /// <summary>
        /// Mirrors Gem.ReadFromNet: Byte state, String16 ore under way, Int32 unlocked slots, Int32 count + String16 ores
        /// waiting, Int32 count + String16 finished ores, Int32 the gold to finish the ore under way.
        /// </summary>
        public static void WriteGem(ProtocolStream w, Building b, long now)
        {
            w.WriteByte((byte)b.gem.state);
            w.WriteString16(b.gem.gemID);
            w.WriteInt32(b.gem.maxcount);
            w.WriteInt32(b.gem.producting.Count);
            foreach (string id in b.gem.producting)
            {
                w.WriteString16(id);
            }
            w.WriteInt32(b.gem.producted.Count);
            foreach (string id in b.gem.producted)
            {
                w.WriteString16(id);
            }
            w.WriteInt32(CityRequests.TimeGold(Left(b, now)));
        }

        static Building Find(Player p, long dataBaseId, out City city)
        {
            Building b;
            city = CityRequests.CityOf(p, dataBaseId, out b);
            return b != null && b.gem != null ? b : null;
        }

        /// <summary>
        /// Request 18: Int32 city id, Int64 purifier, Byte action (1 collect), String16 ore. A finished ore goes to the
        /// backpack (the items and the city pushed). Reply: Byte result (0 done, 1 no such finished ore), Byte action.
        /// </summary>
        public static void OnGem(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            byte action = r.ReadByte();
            string id = r.ReadString16();
            long now = Players.Now();
            City city;
            Building b = Find(s.player, dataBaseId, out city);
            byte result = (byte)(b != null && action == GET && b.gem.producted.Remove(id) ? 0 : 1);
            if (result == 0)
            {
                Items.PushItems(s, new List<ItemState> { Items.Give(s.player, id, 1) });
                CityRequests.PushCity(s, city, now);
            }
            Program.Log("gem " + action + " " + id + ": " + result);
            s.Reply(CS_GEM, (w) =>
            {
                w.WriteByte(result);
                w.WriteByte(action);
            });
        }

        /// <summary>
        /// Request 19: Int32 city id, Int64 purifier. Unlocks the next slot for UnlockGold (a raw ore fills it).
        /// Reply: Byte result (0 done, 1 all unlocked, 2 too little gold); the city and the gold pushed first.
        /// </summary>
        public static void OnBuyGemGrid(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            Player p = s.player;
            long now = Players.Now();
            City city;
            Building b = Find(p, dataBaseId, out city);
            byte result = 0;
            if (b == null || b.gem.maxcount >= maxSlots)
            {
                result = 1;
            }
            else if (p.money < UnlockGold(b.gem))
            {
                result = 2;
            }
            if (result == 0)
            {
                p.money -= UnlockGold(b.gem);
                b.gem.maxcount++;
                b.gem.producting.Add(ore);
            }
            if (city != null)
            {
                CityRequests.PushCity(s, city, now);
            }
            Program.Log("gem slot: " + result);
            s.Reply(CS_BUY_GEM_GRID, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 20: Int32 city id, Int64 purifier, Int32 slot (from 0). The ore waiting in it is taken out.
        /// Reply: Byte result (0 done, 1 no ore there); the city pushed first.
        /// </summary>
        public static void OnRemoveGem(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int index = r.ReadInt32();
            long now = Players.Now();
            City city;
            Building b = Find(s.player, dataBaseId, out city);
            byte result = (byte)(b != null && index >= 0 && index < b.gem.producting.Count ? 0 : 1);
            if (result == 0)
            {
                b.gem.producting.RemoveAt(index);
            }
            if (city != null)
            {
                CityRequests.PushCity(s, city, now);
            }
            Program.Log("gem removed from slot " + index + ": " + result);
            s.Reply(CS_REMOVE_GEM, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 9 on a purifier: Int32 type (read by CityRequests.OnAccelerate; gold in any case). The ore under way is
        /// finished for the gold of its time left. Reply: Byte result (0 done, 3 too little gold); the city pushed first.
        /// </summary>
        public static void OnSpeedUp(Session s, City city, Building b)
        {
            Player p = s.player;
            long now = Players.Now();
            int gold = CityRequests.TimeGold(Left(b, now));
            byte result = (byte)(p.money < gold ? 3 : 0);
            if (result == 0)
            {
                p.money -= gold;
                Done(s, city, b, now);
                CityRequests.PushCity(s, city, now);
            }
            Program.Log("gem speed up for " + gold + ": " + result);
            s.Reply(CityRequests.CS_ACCELERATE, (w) => w.WriteByte(result));
        }
    }
}
