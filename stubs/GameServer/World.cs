// Part of the game's server stand-in: the world map: the objects on the tiles a client looks at (request 10, read by
// WorldMapProto.ReceiveVisibleBuilding): the players' cities of the server, found from the players' state, and the
// monsters that stand on the map by its rule (MonsterAt); and the small
// map's marks (91, read by ViewSmallMapLogic.ReadLittleMapHandler): the player's cities and its alliance members'.
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class World
    {
        public const int CS_VISIBLE_OBJECTS = 10;
        public const int CS_SMALL_MAP = 91;

        // the client's WorldObjectType
        public const int TYPE_ROLE_CITY = 1;
        public const int TYPE_MONSTER = 4;
        // the ids of the monsters' objects: this plus their position
        public const long MONSTER_ID_BASE = 1000000000L;

        /// <summary>
        /// The monster on a tile, or null: one on every tile whose x ends in 2 and y in 8, its level from 1 to 5 (its
        /// Monster row "monster_lv" + level).
        /// </summary>
        public static string MonsterAt(int x, int y, out int level)
        {
            level = 1 + (x / 10 + y / 10) % 5;
            if (x < 0 || y < 0 || x >= GameRules.worldCalcWidth || y >= GameRules.worldCalcWidth || x % 10 != 2 || y % 10 != 8)
            {
                return null;
            }
            return "monster_lv" + level;
        }

        public static int X(int position)
        {
            return position % GameRules.worldCalcWidth;
        }

        public static int Y(int position)
        {
            return position / GameRules.worldCalcWidth;
        }

        /// <summary>
        /// 10: serverId, centerX (-1: around the player's city), centerY, radiusX, radiusY, exit (byte).
        /// Reply: 0, the count, then each object: position, objectID, type, the object's data.
        /// </summary>
        public static void OnVisibleObjects(Session s, ProtocolStream r)
        {
            int serverId = r.ReadInt32();
            int centerX = r.ReadInt32();
            int centerY = r.ReadInt32();
            int radiusX = r.ReadInt32();
            int radiusY = r.ReadInt32();
            r.ReadByte();
            List<Player> owners = new List<Player>();
            List<City> cities = new List<City>();
            lock (Players.sync)
            {
                Player me = s.player;
                if (centerX < 0 && me.cities.Count > 0)
                {
                    centerX = X(me.cities[0].position);
                    centerY = Y(me.cities[0].position);
                }
                foreach (Player p in Players.players)
                {
                    if (p.serverId != me.serverId)
                    {
                        continue;
                    }
                    foreach (City city in p.cities)
                    {
                        if (Math.Abs(X(city.position) - centerX) <= radiusX && Math.Abs(Y(city.position) - centerY) <= radiusY)
                        {
                            owners.Add(p);
                            cities.Add(city);
                        }
                    }
                }
                List<int> monsterPositions = new List<int>();
                List<string> monsterIds = new List<string>();
                List<int> monsterLevels = new List<int>();
                for (int x = centerX - radiusX; x <= centerX + radiusX; x++)
                {
                    for (int y = centerY - radiusY; y <= centerY + radiusY; y++)
                    {
                        int level;
                        string monsterId = MonsterAt(x, y, out level);
                        if (monsterId != null)
                        {
                            monsterPositions.Add(x + y * GameRules.worldCalcWidth);
                            monsterIds.Add(monsterId);
                            monsterLevels.Add(level);
                        }
                    }
                }
                long now = Players.Now();
                s.Reply(CS_VISIBLE_OBJECTS, w =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(cities.Count + monsterPositions.Count);
                    for (int i = 0; i < cities.Count; i++)
                    {
                        w.WriteInt32(cities[i].position);
                        w.WriteInt64(cities[i].uid);
                        w.WriteInt32(TYPE_ROLE_CITY);
                        WriteCity(w, owners[i], cities[i]);
                    }
                    // WorldMonster.ReadFromNet: its Monster row, level, health, the monsters left (all), its timer
                    for (int i = 0; i < monsterPositions.Count; i++)
                    {
                        w.WriteInt32(monsterPositions[i]);
                        w.WriteInt64(MONSTER_ID_BASE + monsterPositions[i]);
                        w.WriteInt32(TYPE_MONSTER);
                        w.WriteString16(monsterIds[i]);
                        w.WriteInt32(monsterLevels[i]);
                        w.WriteString16("1");
                        w.WriteInt32(0);
                        w.WriteString16("monsterExist");
                        w.WriteInt64(now);
                        w.WriteInt64(0);
                        w.WriteInt64(now);
                    }
                });
            }
        }

        /// <summary>
        /// 91: no fields. Reply: 0, then lists of positions: my cities, my fortresses, the alliance members' cities, their
        /// fortresses, my moving cities; then the alliance (NPC) cities and the passes (none on this map).
        /// </summary>
        public static void OnSmallMap(Session s, ProtocolStream r)
        {
            lock (Players.sync)
            {
                Player me = s.player;
                List<int> mine = new List<int>();
                foreach (City city in me.cities)
                {
                    mine.Add(city.position);
                }
                List<int> comrades = new List<int>();
                Union union = me.unionId != 0 ? Alliance.Find(me.unionId) : null;
                if (union != null)
                {
                    foreach (UnionMember member in union.members)
                    {
                        Player p = member.playerId != me.id ? Players.FindPlayer(member.playerId) : null;
                        if (p != null)
                        {
                            foreach (City city in p.cities)
                            {
                                comrades.Add(city.position);
                            }
                        }
                    }
                }
                s.Reply(CS_SMALL_MAP, w =>
                {
                    w.WriteByte(0);
                    WritePositions(w, mine);
                    w.WriteInt32(0);
                    WritePositions(w, comrades);
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                });
            }
        }

        static void WritePositions(ProtocolStream w, List<int> positions)
        {
            w.WriteInt32(positions.Count);
            foreach (int position in positions)
            {
                w.WriteInt32(position);
            }
        }

        // WorldPlayerCity.ReadFromNet: PlayerInfo, flag, troops (none), noWar, noSpy, doubleSpy, resourceProtected, fire
        static void WriteCity(ProtocolStream w, Player p, City city)
        {
            Union union = p.unionId != 0 ? Alliance.Find(p.unionId) : null;
            w.WriteInt64(p.id);
            w.WriteInt32(city.id);
            w.WriteInt64(p.unionId);
            w.WriteString16(p.name ?? "");
            w.WriteInt32(p.level);
            w.WriteInt32(city.position);
            w.WriteByte(p.iconType);
            if (p.iconType == 0)
            {
                w.WriteByte(p.iconId);
            }
            else
            {
                w.WriteString16(p.iconName ?? "");
            }
            w.WriteString16(union != null ? union.name : "");
            w.WriteString16(union != null ? union.shortName : "");
            w.WriteString16(union != null ? union.flagIcon : "");
            w.WriteInt32((int)p.fightingForce);
            w.WriteString16("");
            w.WriteString16("");
            w.WriteInt32(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte((byte)(city.fireState != 0 ? 1 : 0));
        }
    }
}
