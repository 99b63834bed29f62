// Part of the game's server stand-in: the country flag on the city's flagpole (the Banner building).
// Request 188 (ViewCountryFlagLogic.ChangeFlag: Int32 city id, String16 flag id), answered by its Byte result (0 changed).
using NetLibrary.src;

namespace GameServer
{
    public static class CountryFlag
    {
        public const int CS_CHANGE_FLAG = 188;

        // The flags a player may fly (the client's Flag rows).
        public static string[] flags = { "tercel", "CN", "US", "FR" };

        /// <summary>
        /// Flies another flag on a city with a built flagpole, for GameRules.FlagPrice gold.
        /// </summary>
        public static void OnChangeCountryFlag(Session s, ProtocolStream r)
        {
            int cityId = r.ReadInt32();
            string flag = r.ReadString16();
            Player p = s.player;
            City city = null;
            foreach (City c in p.cities)
            {
                if (c.id == cityId)
                {
                    city = c;
                }
            }
            bool hasBanner = false;
            if (city != null)
            {
                foreach (Building b in city.buildings)
                {
                    if (b.buildingID == "Banner" && b.level >= 1)
                    {
                        hasBanner = true;
                    }
                }
            }
            bool ok = hasBanner && System.Array.IndexOf(flags, flag) >= 0 && flag != p.nationalFlag && p.money >= GameRules.FlagPrice;
            if (ok)
            {
                p.money -= GameRules.FlagPrice;
                p.nationalFlag = flag;
                Program.Log("player " + p.id + " flies the flag " + flag);
                if (GameRules.FlagPrice > 0)
                {
                    CityRequests.PushCity(s, city, Players.Now());
                }
            }
            s.Reply(CS_CHANGE_FLAG, (w) => w.WriteByte((byte)(ok ? 0 : 1)));
        }
    }
}
