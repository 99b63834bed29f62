// Part of the game's server stand-in: scouting. A drone (ViewConfirmExpeditionLogic.ExpeditionSpyOn: request 16 of
// expedition type Expedition_SpyOn, handed here by Marches.OnOccupy) flies from the player's city to a resource field or
// another player's city; it costs scoutFactor food for each level of the field or of the city's player, spent at once.
// When it arrives the player gets the scout report: a mail of reportType 4 whose text is the client's SpyReport (JSON):
// spyType 2 (a resource point: its owner, its reserve, the troops on it: none stay on the map's fields here) or 0 (a
// player's city: its durability, its resources and its soldiers); the scouted player gets a mail of spyType 4 (scouted by).
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    public static class Scouting
    {
        // ViewConfirmExpeditionLogic.ExpeditionType.Expedition_SpyOn
        public const byte EXPEDITION_SPY_ON = 4;
        public const byte REPORT_SPY = 4;
        public const byte SPY_CITY = 0;
        public const byte SPY_RESOURCE_POINT = 2;
        public const byte SPY_SCOUTED_BY = 4;

        // the drones on their way (their timers live until they arrive)
        static List<Timer> flights = new List<Timer>();

        /// <summary>
        /// 16 of type EXPEDITION_SPY_ON (under Players.sync): the target must be a field of the map or another player's
        /// city, and the city must hold the food; the drone takes as long as a march to get there.
        /// </summary>
        public static void Spy(Session s, Player p, int target)
        {
            int level;
            string field = World.ResourceFieldAt(World.X(target), World.Y(target), out level);
            Player aim = Players.players.Find(o => o != p && o.cities.Exists(c => c.position == target));
            if (aim != null)
            {
                level = aim.level;
            }
            City city = p.cities[0];
            long cost = (long)GameRules.scoutFactor * level;
            long food;
            city.resources.TryGetValue("food", out food);
            if ((field == null && aim == null) || food < cost)
            {
                Program.Log("scouting of " + target + " by " + p.id + " refused: " + (food < cost ? "too little food" : "no field or city"));
                return;
            }
            city.resources["food"] = food - cost;
            Research.PushCity(s, p, city, Players.Now());
            double dx = World.X(city.position) - World.X(target);
            double dy = World.Y(city.position) - World.Y(target);
            long seconds = Math.Max(1L, (long)Math.Ceiling(Math.Sqrt(dx * dx + dy * dy) * Marches.secondsPerTile));
            Timer timer = null;
            timer = new Timer(o =>
            {
                lock (Players.sync)
                {
                    flights.Remove(timer);
                    if (aim != null)
                    {
                        ReportCity(p, aim, target);
                    }
                    else
                    {
                        Report(p, target, field, level);
                    }
                }
            }, null, Timeout.Infinite, Timeout.Infinite);
            flights.Add(timer);
            timer.Change(seconds * 1000, Timeout.Infinite);
        }

        // the drone is over the field: the report of what it holds
        static void Report(Player p, int target, string field, int level)
        {
            WorldObject held = World.ObjectAt(target);
            Player owner = held != null && held.type == World.TYPE_RESOURCE ? Players.FindPlayer(held.ownerId) : null;
            string kind = field.Substring(0, field.IndexOf("_lv"));
            Mail(p, SPY_RESOURCE_POINT, owner, owner != null ? owner.name : "resourcefield_" + kind, level, target,
                "\"SPY_RESOURCE_BASE_VALUE|" + kind + "|" + World.FIELD_RESERVE_PER_LEVEL * level + "|0\",\"SPY_CITY_ARMY_R|0\"");
            Program.Log("scout report of " + target + " for " + p.id);
        }

        // the drone is over a player's city: its durability, resources and soldiers; that player learns who scouted it
        static void ReportCity(Player p, Player aim, int target)
        {
            City city = aim.cities.Find(c => c.position == target);
            if (city == null)
            {
                return;
            }
            string resources = "";
            foreach (string kind in new string[] { "food", "oil", "metal", "alloy" })
            {
                long amount;
                city.resources.TryGetValue(kind, out amount);
                resources += "|" + kind + "|" + amount + "|0";
            }
            int soldiers = 0;
            foreach (CardState card in aim.cards)
            {
                soldiers += card.count;
            }
            Mail(p, SPY_CITY, aim, aim.name, aim.level, target, "\"SPY_CITY_DEFENCE_VALUE|" + World.CITY_DURABILITY + "|" + World.CITY_DURABILITY
                + "\",\"SPY_CITY_RESOURCE" + resources + "\",\"SPY_CITY_ARMY_R|" + soldiers + "\"");
            Mail(aim, SPY_SCOUTED_BY, p, p.name, p.level, p.cities[0].position, "");
            Program.Log("scout report of the city at " + target + " for " + p.id);
        }

        // a scout report to a player: its kind, whom it is about (a player, or none: uid 0 and the name given), the content lines
        static void Mail(Player to, byte spyType, Player who, string name, int level, int position, string content)
        {
            Union union = who != null && who.unionId != 0 ? Alliance.Find(who.unionId) : null;
            string info = "{\"uid\":" + (who != null ? who.id : 0) + ",\"name\":" + Quote(name) + ",\"level\":" + level + ",\"position\":"
                + position + ",\"cityId\":0,\"unionId\":" + (union != null ? union.id : 0) + ",\"unionName\":" + Quote(union != null ? union.name : "")
                + ",\"unionShortName\":" + Quote(union != null ? union.shortName : "") + ",\"icon\":{\"iconId\":" + (who != null ? who.iconId : 0)
                + ",\"iconName\":\"\",\"iconType\":0}}";
            Chat.Mail(to, REPORT_SPY, "", "{\"spyType\":" + spyType + ",\"spyResult\":1,\"aimRole\":{\"type\":0,\"info\":" + info
                + "},\"time\":\"" + Players.Now() + "\",\"position\":" + position + ",\"content\":[" + content + "]}");
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
