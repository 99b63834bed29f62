// Part of the game's server stand-in: an alliance's land and its alliance buildings. The land is the map's NPC city
// that the alliance holds (Kingdom: a march of a member takes it). Alliance sub-command 26 (UnionInfo.SendGetUnionLand)
// is answered with the alliance's lands and the buildings on them (UnionLandInfo.ReadFromNet); request 320
// (UnionInfo.SendUnionBuildingOperate: Byte command 0 build, Int32 city position, Int32 tile, String16 building) puts a
// building of the city's list (the Npccity row's Architecture) on a free tile of the city's scope for alliance points,
// answered by Byte result (0 done) and Byte command (UnionInfo.ReadUnionBuildOperate).
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// An alliance building on a land: its building id, level, tile, and the start (Unix seconds) and length of its construction.
    /// </summary>
    public class UnionBuildingState
    {
        public string id;
        public int level = 1;
        public int position;
        public long startTime;
        public long seconds;
    }

    public static class AllianceLands
    {
        public const byte UNION_UI_UNION_LAND_INFO = 26;
        public const int CS_UNION_BUILDING_OPERATE = 320;
        public const byte BUILD_CREATE = 0;

        // The buildings of the NPC city's land (its Npccity row's Architecture "id:level:count"), the alliance points each
        // costs (its Worldbuildinglevel row's buildCostList "score:N"), its construction seconds, and the tiles from the
        // city a building may stand on (the city's building scope).
        public static string[] buildingIds = { "union_depot" };
        public static int[] buildingCounts = { 1 };
        public static long[] buildingPoints = { 100 };
        public static long[] buildingSeconds = { 600 };
        public static int scope = 5;

        // the buildings of each land (the NPC city's object id)
        public static Dictionary<long, List<UnionBuildingState>> buildings = new Dictionary<long, List<UnionBuildingState>>();

        static List<UnionBuildingState> Of(WorldObject city)
        {
            if (!buildings.ContainsKey(city.id))
            {
                buildings[city.id] = new List<UnionBuildingState>();
            }
            return buildings[city.id];
        }

        /// <summary>
        /// 26: Byte 0, Byte 26, the lands of the player's alliance: position, Npccity row, 2 (its main land), its buildings.
        /// </summary>
        public static void OnLandInfo(Session s)
        {
            Player p = s.player;
            List<WorldObject> lands = World.objects.FindAll(o => o.type == Kingdom.TYPE_NPC_CITY && p.unionId != 0 && o.unionId == p.unionId);
            long now = Players.Now();
            s.Reply(Alliance.CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_UNION_LAND_INFO);
                w.WriteInt32(lands.Count);
                foreach (WorldObject land in lands)
                {
                    w.WriteInt32(land.position);
                    w.WriteString16(land.key);
                    w.WriteByte(2);
                    List<UnionBuildingState> list = Of(land);
                    w.WriteInt32(list.Count);
                    foreach (UnionBuildingState b in list)
                    {
                        // UnionBuilding.ReadFromNet: level, id, tile, state (0 standing, 1 in construction), its timer
                        bool building = now < b.startTime + b.seconds;
                        w.WriteInt32(b.level);
                        w.WriteString16(b.id);
                        w.WriteInt32(b.position);
                        w.WriteByte((byte)(building ? 1 : 0));
                        w.WriteInt32(building ? 1 : 0);
                        if (building)
                        {
                            w.WriteString16("CREATE");
                            w.WriteInt64(b.startTime);
                            w.WriteInt64(b.seconds);
                            w.WriteInt64(now);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 320, build: a member puts a building of the list (not more than its count) on a free tile within the scope of
        /// the city his alliance holds, for its alliance points.
        /// </summary>
        public static void OnBuildingOperate(Session s, ProtocolStream r)
        {
            byte command = r.ReadByte();
            bool ok = false;
            if (command == BUILD_CREATE)
            {
                int cityPosition = r.ReadInt32();
                int position = r.ReadInt32();
                string id = r.ReadString16();
                ok = Build(s.player, cityPosition, position, id);
            }
            s.Reply(CS_UNION_BUILDING_OPERATE, (w) =>
            {
                w.WriteByte((byte)(ok ? 0 : 1));
                w.WriteByte(command);
            });
        }

        public static bool Build(Player p, int cityPosition, int position, string id)
        {
            Union union = Alliance.Find(p.unionId);
            WorldObject city = World.ObjectAt(cityPosition);
            int kind = Array.IndexOf(buildingIds, id);
            if (union == null || city == null || city.type != Kingdom.TYPE_NPC_CITY || city.unionId != union.id || kind < 0)
            {
                return false;
            }
            List<UnionBuildingState> list = Of(city);
            bool inScope = Math.Abs(World.X(position) - World.X(cityPosition)) < scope && Math.Abs(World.Y(position) - World.Y(cityPosition)) < scope;
            if (list.FindAll(b => b.id == id).Count >= buildingCounts[kind] || !inScope || position == cityPosition
                || World.ObjectAt(position) != null || list.Exists(b => b.position == position) || union.donation < buildingPoints[kind])
            {
                Program.Log("alliance building " + id + " at " + position + " refused");
                return false;
            }
            union.donation -= buildingPoints[kind];
            UnionBuildingState building = new UnionBuildingState();
            building.id = id;
            building.position = position;
            building.startTime = Players.Now();
            building.seconds = buildingSeconds[kind];
            list.Add(building);
            Program.Log("alliance " + union.id + " builds " + id + " at " + position);
            return true;
        }
    }
}
