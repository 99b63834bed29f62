// Server stand-in: events and rewards — redeeming a code (C2S_MESSAGE.REDEEM_CODE).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Events
    {
        public const int CS_REDEEM_CODE = 308;

        // The codes that can be redeemed: code -> items it gives (item id, count). Each player can redeem a code once.
        public static Dictionary<string, string[][]> codes = new Dictionary<string, string[][]>
        {
            { "WELCOME2026", new string[][] { new string[] { "food_1000", "2" } } },
            { "METALGIFT", new string[][] { new string[] { "metal_1000", "1" } } },
        };

        /// <summary>
        /// Reads what ViewCodeInputLogic.SendCode writes: Byte type (1 code input, 2 official account), String16 code.
        /// The client has no reply handler for 308: a good code's items come as SC_ITEMS; anything else is only logged.
        /// </summary>
        public static void OnRedeemCode(Session s, ProtocolStream r)
        {
            byte type = r.ReadByte();
            string code = r.ReadString16().Trim();
            Player p = s.player;
            string[][] reward;
            if (code.Length == 0 || !codes.TryGetValue(code, out reward))
            {
                Log.Write("redeem code: unknown code '" + code + "' (type " + type + ")");
                return;
            }
            if (p.redeemedCodes.Contains(code))
            {
                Log.Write("redeem code: '" + code + "' already redeemed by " + p.name);
                return;
            }
            p.redeemedCodes.Add(code);
            List<ItemState> got = new List<ItemState>();
            foreach (string[] pair in reward)
            {
                got.Add(Items.Give(p, pair[0], long.Parse(pair[1])));
            }
            Items.PushItems(s, got);
        }
    }
}
