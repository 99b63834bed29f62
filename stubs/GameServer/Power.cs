// Part of the game's server stand-in: the city's power (ViewPowerConsoleLogic). A building draws its level's power
// (the client's Buildinglevel "power") times its power load (25..125 %, 100 at first); the city's power in use is the
// sum. The city carries, after its power, the buildings that draw power (the client's ElectricSysInfo). Request 167
// sets a building's load, refused when it would draw more than the free power.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Power
    {
        public const int CS_POWER_REGULATE = 167;
        public const int minLoad = 25;
        public const int maxLoad = 125;

        // building id -> the power of each level (index 0 = level 1), and the component the power goes to
        public static Dictionary<string, int[]> draws = new Dictionary<string, int[]>
        {
            { "TechCenter", new int[] { 0, 0, 0, 0, 90, 90, 90, 90, 90, 90 } },
        };
        public static Dictionary<string, string> components = new Dictionary<string, string> { { "TechCenter", "research" } };

        public static int Draw(Building b, int load)
        {
            int[] levels;
            if (!draws.TryGetValue(b.buildingID, out levels) || b.level < 1 || b.level > levels.Length)
            {
                return 0;
            }
            return levels[b.level - 1] * load / 100;
        }

        public static int Used(City city)
        {
            int used = 0;
            foreach (Building b in city.buildings)
            {
                used += Draw(b, b.powerLoad);
            }
            return used;
        }

        /// <summary>
        /// Mirrors ElectricSysInfo.ReadFromNet: Int32 count, then each building that draws power: String16 building id,
        /// Int64 building, String16 component, Int32 level, Int32 power load.
        /// </summary>
        public static void WriteBuildings(ProtocolStream w, City city)
        {
            List<Building> drawing = city.buildings.FindAll((b) => Draw(b, 100) > 0);
            w.WriteInt32(drawing.Count);
            foreach (Building b in drawing)
            {
                w.WriteString16(b.buildingID);
                w.WriteInt64(b.dataBaseId);
                w.WriteString16(components[b.buildingID]);
                w.WriteInt32(b.level);
                w.WriteInt32(b.powerLoad);
            }
        }

        /// <summary>
        /// Request 167: Int32 city id, Int64 building, String16 component, Int32 power load. Reply: Byte result (0 done,
        /// 1 no building that draws power or a load out of range, 2 more than the free power); the city pushed first.
        /// </summary>
        public static void OnRegulate(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            r.ReadString16();
            int load = r.ReadInt32();
            long now = Players.Now();
            City city = s.player.cities.Find((c) => c.id == cityId);
            Building b = city == null ? null : city.buildings.Find((x) => x.dataBaseId == dataBaseId);
            byte result = 0;
            if (b == null || Draw(b, 100) == 0 || load < minLoad || load > maxLoad)
            {
                result = 1;
            }
            else if (Draw(b, load) - Draw(b, b.powerLoad) > city.allPower - Used(city))
            {
                result = 2;
            }
            if (result == 0)
            {
                b.powerLoad = load;
            }
            if (city != null)
            {
                CityRequests.PushCity(s, city, now);
            }
            Program.Log("power load " + dataBaseId + " " + load + ": " + result);
            s.Reply(CS_POWER_REGULATE, (w) => w.WriteByte(result));
        }
    }
}
