// Part of the game's server stand-in: the world map: the objects on the tiles a client looks at (request 10, read by
// WorldMapProto.ReceiveVisibleBuilding): the players' cities of the server, found from the players' state, and the
// monsters that stand on the map by its rule (MonsterAt); and the small
// map's marks (91, read by ViewSmallMapLogic.ReadLittleMapHandler): the player's cities and its alliance members'.
// Also the resource fields that stand on the map by its rule (ResourceFieldAt) and the objects that players and
// alliances hold (World.objects: fields taken, fortresses, camps, alliance buildings); a tile's details (227), giving up
// a field (228), a fortress's or camp's upgrade or removal (64), moving the player's city (180) and the player's
// territory: its cities and fields (230) and what they hold (229).
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// An object that a player or an alliance holds on a tile: a resource field taken (type 3: key = its Resourcefield
    /// row), a fortress (6) or camp (7) (key = its name), an alliance building (9-14: key = its Worldbuilding row).
    /// A field being given up has abandonEnd (Unix seconds); a fortress or camp being upgraded or removed has its timer.
    /// </summary>
    public class WorldObject
    {
        public long id;
        public int position;
        public int type;
        public long ownerId;
        public long unionId;
        public string key;
        public int level = 1;
        public long abandonEnd;
        public TimerState timer;
    }

    public static class World
    {
        public const int CS_VISIBLE_OBJECTS = 10;
        public const int CS_SMALL_MAP = 91;
        public const int CS_TILE_DETAIL = 227;
        public const int CS_ABANDON_TILE = 228;
        public const int CS_GARRISON_LEVEL_UP_OR_DISCARD = 64;
        public const int CS_MOVE_CITY = 180;
        public const int CS_MANORS = 230;
        public const int CS_MANOR_OUTPUT = 229;
        // a field of level L holds this times L of its resource (its Resourcefield row's "total"); a city's durability
        public const long FIELD_RESERVE_PER_LEVEL = 20000;
        public const int CITY_DURABILITY = 1000;

        public const int TYPE_RESOURCE = 3;
        public const int TYPE_FORTRESS = 6;
        public const int TYPE_CAMP = 7;
        // seconds to give up a field, and to upgrade or remove a fortress or camp
        public const long ABANDON_SECONDS = 60;
        public const long GARRISON_SECONDS = 60;
        // the ids of the map's fields: this plus their position
        public const long FIELD_ID_BASE = 2000000000L;

        // what players and alliances hold on the map (under Players.sync)
        public static List<WorldObject> objects = new List<WorldObject>();
        static long nextObjectId = 3000000000L;

        /// <summary>
        /// The resource field that the map has on a tile, or null: one on every tile whose x ends in 5 and y in 3, of
        /// food, metal, oil or alloy by its area, level 1 to 3 (its Resourcefield row: type + "_lv" + level).
        /// </summary>
        public static string ResourceFieldAt(int x, int y, out int level)
        {
            level = 1 + (x / 10 + 2 * (y / 10)) % 3;
            if (x < 0 || y < 0 || x >= GameRules.worldCalcWidth || y >= GameRules.worldCalcWidth || x % 10 != 5 || y % 10 != 3)
            {
                return null;
            }
            string[] kinds = { "food", "metal", "oil", "alloy" };
            return kinds[(x / 10 + y / 10) % 4] + "_lv" + level;
        }

        /// <summary>
        /// The object held on a position, or null; a field whose giving up has ended goes back to the map first, and a
        /// fortress or camp whose removal has ended goes.
        /// </summary>
        public static WorldObject ObjectAt(int position)
        {
            long now = Players.Now();
            WorldObject o = objects.Find(x => x.position == position);
            if (o != null && ((o.abandonEnd > 0 && now >= o.abandonEnd) || (o.timer != null && o.timer.type == "REMOVE" && now >= o.timer.start + o.timer.last)))
            {
                objects.Remove(o);
                return null;
            }
            if (o != null && o.timer != null && now >= o.timer.start + o.timer.last)
            {
                o.level++;
                o.timer = null;
            }
            return o;
        }

        /// <summary>
        /// Puts an object on a tile for a player or an alliance (a march that takes a field, a build); answers it.
        /// </summary>
        public static WorldObject Hold(int position, int type, long ownerId, long unionId, string key, int level)
        {
            WorldObject o = ObjectAt(position);
            if (o == null)
            {
                o = new WorldObject();
                o.id = nextObjectId++;
                o.position = position;
                objects.Add(o);
            }
            o.type = type;
            o.ownerId = ownerId;
            o.unionId = unionId;
            o.key = key;
            o.level = level;
            o.abandonEnd = 0;
            o.timer = null;
            return o;
        }

        static City CityAt(int position, out Player owner)
        {
            foreach (Player p in Players.players)
            {
                foreach (City city in p.cities)
                {
                    if (city.position == position)
                    {
                        owner = p;
                        return city;
                    }
                }
            }
            owner = null;
            return null;
        }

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
            SendVisibleObjects(s, centerX, centerY, radiusX, radiusY);
        }

        // 10's reply: the objects within radiusX, radiusY of the centre (-1: the player's city)
        static void SendVisibleObjects(Session s, int centerX, int centerY, int radiusX, int radiusY)
        {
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
                // the map's fields (not under a city) and the held objects in the area
                List<int> fieldPositions = new List<int>();
                List<WorldObject> held = new List<WorldObject>();
                for (int x = centerX - radiusX; x <= centerX + radiusX; x++)
                {
                    for (int y = centerY - radiusY; y <= centerY + radiusY; y++)
                    {
                        if (x < 0 || y < 0 || x >= GameRules.worldCalcWidth || y >= GameRules.worldCalcWidth)
                        {
                            continue;
                        }
                        int position = x + y * GameRules.worldCalcWidth;
                        WorldObject o = ObjectAt(position);
                        int level;
                        Player owner;
                        if (o != null)
                        {
                            held.Add(o);
                        }
                        else if (ResourceFieldAt(x, y, out level) != null && CityAt(position, out owner) == null)
                        {
                            fieldPositions.Add(position);
                        }
                    }
                }
                List<int> ruins = Ruins.In(centerX, centerY, radiusX, radiusY);
                long now = Players.Now();
                s.Reply(CS_VISIBLE_OBJECTS, w =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(cities.Count + monsterPositions.Count + fieldPositions.Count + held.Count + ruins.Count);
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
                    foreach (int position in fieldPositions)
                    {
                        int level;
                        w.WriteInt32(position);
                        w.WriteInt64(FIELD_ID_BASE + position);
                        w.WriteInt32(TYPE_RESOURCE);
                        WriteField(w, me, null, ResourceFieldAt(X(position), Y(position), out level), now);
                    }
                    foreach (WorldObject o in held)
                    {
                        w.WriteInt32(o.position);
                        w.WriteInt64(o.id);
                        w.WriteInt32(o.type);
                        WriteObject(w, me, o, now);
                    }
                    foreach (int position in ruins)
                    {
                        Ruins.Write(w, position, now);
                    }
                });
            }
        }

        // the object's data as its class's ReadFromNet reads it
        public static void WriteObject(ProtocolStream w, Player me, WorldObject o, long now)
        {
            Player owner = Players.FindPlayer(o.ownerId);
            if (o.type == TYPE_RESOURCE)
            {
                WriteField(w, me, o, o.key, now);
            }
            else if (o.type == Kingdom.TYPE_NPC_CITY)
            {
                Kingdom.WriteNpcCity(w, o);
            }
            else if (o.type == TYPE_FORTRESS || o.type == TYPE_CAMP)
            {
                // WorldFortress/WorldCamp: NPCs alive, max, no cure; WorldBaseGarrison: owner, name, level, its timer,
                // troops (none), grid members (none)
                w.WriteInt32(0);
                w.WriteInt32(0);
                w.WriteInt32(0);
                WritePlayerInfo(w, owner, owner != null && owner.cities.Count > 0 ? owner.cities[0] : null);
                w.WriteString16(o.key);
                w.WriteByte((byte)o.level);
                w.WriteInt32(o.timer != null ? 1 : 0);
                if (o.timer != null)
                {
                    Login.WriteBuildingTimer(w, o.timer, now);
                }
                w.WriteInt32(0);
                w.WriteInt32(0);
            }
            else
            {
                // WorldUnionBaseBuilding: its alliance, level, Worldbuilding row, city (none), troops alive and max, no
                // rebirth, built, troops (none); a defence tower adds its range
                Union union = Alliance.Find(o.unionId);
                w.WriteInt64(o.unionId);
                w.WriteString16(union != null ? union.name : "");
                w.WriteString16(union != null ? union.shortName : "");
                w.WriteString16(union != null ? union.flagIcon : "");
                w.WriteByte((byte)o.level);
                w.WriteString16(o.key);
                w.WriteString16("");
                w.WriteInt32(0);
                w.WriteInt32(0);
                w.WriteInt32(0);
                w.WriteInt32(0);
                w.WriteInt32(0);
                if (o.type == 11)
                {
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                }
            }
        }

        // WorldResourceField.ReadFromNet: covered, troops (Gathering's), whose, monster (none), its row, protected, garrisoned,
        // being given up (its timer), collections (none)
        static void WriteField(ProtocolStream w, Player me, WorldObject o, string key, long now)
        {
            Player owner = o != null ? Players.FindPlayer(o.ownerId) : null;
            byte belong = 0;
            if (owner != null)
            {
                belong = (byte)(owner.id == me.id ? 1 : owner.unionId != 0 && owner.unionId == me.unionId ? 2 : 3);
            }
            w.WriteByte(0);
            Gathering.WriteTroops(w, o, now);
            w.WriteByte(belong);
            w.WriteByte(0);
            w.WriteString16(key);
            w.WriteByte(0);
            w.WriteByte(0);
            bool abandoning = o != null && o.abandonEnd > 0;
            w.WriteByte((byte)(abandoning ? 1 : 0));
            if (abandoning)
            {
                Login.WriteBuildingTimer(w, new TimerState("abandon", o.abandonEnd - ABANDON_SECONDS, ABANDON_SECONDS), now);
            }
            w.WriteInt32(0);
        }

        /// <summary>
        /// 227: the tile (1-D position). Reply: 0, then TileDetailInfo: its owner (a city's player, a held object's
        /// player), whether it can be given up (1) or its giving up cancelled (2), no monster, its protection, no
        /// defender, no collections, no training, its durability.
        /// </summary>
        public static void OnTileDetail(Session s, ProtocolStream r)
        {
            int position = r.ReadInt32();
            lock (Players.sync)
            {
                Player me = s.player;
                Player owner;
                City city = CityAt(position, out owner);
                WorldObject o = city == null ? ObjectAt(position) : null;
                if (o != null)
                {
                    owner = Players.FindPlayer(o.ownerId);
                }
                byte ope = 0;
                if (o != null && o.type == TYPE_RESOURCE && o.ownerId == me.id)
                {
                    ope = (byte)(o.abandonEnd > 0 ? 2 : 1);
                }
                City ownerCity = city != null ? city : owner != null && owner.cities.Count > 0 ? owner.cities[0] : null;
                s.Reply(CS_TILE_DETAIL, w =>
                {
                    w.WriteByte(0);
                    w.WriteByte((byte)(owner != null ? 1 : 0));
                    if (owner != null)
                    {
                        WritePlayerInfo(w, owner, ownerCity);
                    }
                    w.WriteByte(ope);
                    w.WriteByte(0);
                    w.WriteByte(0);
                    w.WriteString16("");
                    w.WriteByte(0);
                    w.WriteInt32(0);
                    w.WriteInt32(0);
                    w.WriteInt32(city != null ? 1000 : 0);
                    w.WriteInt32(city != null ? 1000 : 0);
                });
            }
        }

        /// <summary>
        /// 228: the tile, 0 = give up (the player's field goes back to the map after ABANDON_SECONDS), 1 = cancel that
        /// (only the player's own field). Answered with the tile's state in 10's reply.
        /// </summary>
        public static void OnAbandonTile(Session s, ProtocolStream r)
        {
            int position = r.ReadInt32();
            byte type = r.ReadByte();
            lock (Players.sync)
            {
                WorldObject o = ObjectAt(position);
                bool mine = o != null && o.type == TYPE_RESOURCE && o.ownerId == s.player.id;
                if (mine)
                {
                    o.abandonEnd = type == 0 ? Players.Now() + ABANDON_SECONDS : 0;
                }
            }
            SendVisibleObjects(s, X(position), Y(position), 0, 0);
        }

        /// <summary>
        /// 180: the tile to move the player's city to. It must be on the map and free (no city, held object, monster
        /// or field of the map). Reply: 0, the old and the new position; 1 when the tile is taken, 2 off the map.
        /// </summary>
        public static void OnMoveCity(Session s, ProtocolStream r)
        {
            MoveCity(s, r.ReadInt32());
        }

        /// <summary>
        /// Moves the player's city to the position if the tile is free and answers 180 as above; gives the result.
        /// </summary>
        public static byte MoveCity(Session s, int position)
        {
            lock (Players.sync)
            {
                int x = X(position);
                int y = Y(position);
                int level;
                Player owner;
                byte result = 0;
                if (position < 0 || position >= GameRules.worldCalcWidth * GameRules.worldCalcWidth || s.player.cities.Count == 0)
                {
                    result = 2;
                }
                else if (CityAt(position, out owner) != null || ObjectAt(position) != null || MonsterAt(x, y, out level) != null
                    || ResourceFieldAt(x, y, out level) != null)
                {
                    result = 1;
                }
                City city = s.player.cities[0];
                int old = city.position;
                if (result == 0)
                {
                    city.position = position;
                }
                s.Reply(CS_MOVE_CITY, w =>
                {
                    w.WriteByte(result);
                    if (result == 0)
                    {
                        w.WriteInt32(old);
                        w.WriteInt32(position);
                    }
                });
                return result;
            }
        }

        /// <summary>
        /// 230: no fields. Reply: 0, the player's cities (name, x, y, durability, max), then its fields (Resourcefield
        /// row, x, y, durability, max) (LTManorManager.ReadPlayerInfo, ReadManorInfo).
        /// </summary>
        public static void OnManors(Session s, ProtocolStream r)
        {
            lock (Players.sync)
            {
                Player me = s.player;
                List<WorldObject> fields = MyFields(me);
                s.Reply(CS_MANORS, w =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(me.cities.Count);
                    foreach (City city in me.cities)
                    {
                        w.WriteString16(me.name ?? "");
                        w.WriteInt32(X(city.position));
                        w.WriteInt32(Y(city.position));
                        w.WriteInt32(CITY_DURABILITY);
                        w.WriteInt32(CITY_DURABILITY);
                    }
                    w.WriteInt32(fields.Count);
                    foreach (WorldObject o in fields)
                    {
                        w.WriteString16(o.key);
                        w.WriteInt32(X(o.position));
                        w.WriteInt32(Y(o.position));
                        w.WriteInt32(100 * o.level);
                        w.WriteInt32(100 * o.level);
                    }
                });
            }
        }

        /// <summary>
        /// 229: a region (0: the whole map, the only one). Reply: 0, one row per region: its type, then the food, metal,
        /// oil and alloy that the player's fields there hold.
        /// </summary>
        public static void OnManorOutput(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            lock (Players.sync)
            {
                Dictionary<string, long> held = new Dictionary<string, long> { { "food", 0 }, { "metal", 0 }, { "oil", 0 }, { "alloy", 0 } };
                foreach (WorldObject o in MyFields(s.player))
                {
                    string kind = o.key.Substring(0, o.key.IndexOf("_lv"));
                    held[kind] += FIELD_RESERVE_PER_LEVEL * o.level;
                }
                s.Reply(CS_MANOR_OUTPUT, w =>
                {
                    w.WriteByte(0);
                    w.WriteInt32(1);
                    w.WriteByte(0);
                    w.WriteInt64(held["food"]);
                    w.WriteInt64(held["metal"]);
                    w.WriteInt64(held["oil"]);
                    w.WriteInt64(held["alloy"]);
                });
            }
        }

        public static List<WorldObject> MyFields(Player me)
        {
            List<WorldObject> fields = new List<WorldObject>();
            foreach (WorldObject o in objects.ToArray())
            {
                if (o.type == TYPE_RESOURCE && o.ownerId == me.id && ObjectAt(o.position) == o)
                {
                    fields.Add(o);
                }
            }
            return fields;
        }

        /// <summary>
        /// 64: 0 = upgrade, 1 = remove, 3 = cancel the removal of the player's fortress or camp on the tile (a timer of
        /// GARRISON_SECONDS; the level rises or the object goes when it ends). Reply: 0, or 1 when it can't be done.
        /// </summary>
        public static void OnGarrisonLevelUpOrDiscard(Session s, ProtocolStream r)
        {
            byte type = r.ReadByte();
            int position = r.ReadInt32();
            lock (Players.sync)
            {
                WorldObject o = ObjectAt(position);
                bool ok = o != null && (o.type == TYPE_FORTRESS || o.type == TYPE_CAMP) && o.ownerId == s.player.id;
                long now = Players.Now();
                if (ok && type == 0 && o.timer == null && o.level < 5)
                {
                    o.timer = new TimerState("LEVEL", now, GARRISON_SECONDS);
                }
                else if (ok && type == 1 && o.timer == null)
                {
                    o.timer = new TimerState("REMOVE", now, GARRISON_SECONDS);
                }
                else if (ok && type == 3 && o.timer != null && o.timer.type == "REMOVE")
                {
                    o.timer = null;
                }
                else
                {
                    ok = false;
                }
                s.Reply(CS_GARRISON_LEVEL_UP_OR_DISCARD, w => w.WriteByte((byte)(ok ? 0 : 1)));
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
                Gathering.PushTiles(s, me);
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
            WritePlayerInfo(w, p, city);
            w.WriteString16(p != null ? p.nationalFlag : "");
            w.WriteInt32(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte(0);
            w.WriteByte((byte)(city.fireState != 0 ? 1 : 0));
        }

        // PlayerInfo.ReadFromNet (nobody: id 0)
        public static void WritePlayerInfo(ProtocolStream w, Player p, City city)
        {
            if (p == null)
            {
                w.WriteInt64(0);
                w.WriteInt32(0);
                w.WriteInt64(0);
                w.WriteString16("");
                w.WriteInt32(0);
                w.WriteInt32(0);
                w.WriteByte(0);
                w.WriteByte(0);
                w.WriteString16("");
                w.WriteString16("");
                w.WriteString16("");
                w.WriteInt32(0);
                w.WriteString16("");
                return;
            }
            Union union = p.unionId != 0 ? Alliance.Find(p.unionId) : null;
            w.WriteInt64(p.id);
            w.WriteInt32(city != null ? city.id : 0);
            w.WriteInt64(p.unionId);
            w.WriteString16(p.name ?? "");
            w.WriteInt32(p.level);
            w.WriteInt32(city != null ? city.position : 0);
            Players.WriteHead(w, p);
            w.WriteString16(union != null ? union.name : "");
            w.WriteString16(union != null ? union.shortName : "");
            w.WriteString16(union != null ? union.flagIcon : "");
            w.WriteInt32((int)p.fightingForce);
            w.WriteString16("");
        }
    }
}
