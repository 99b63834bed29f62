// Part of the game's server stand-in: a player's game settings (request 128, ViewGameSettingLogic.SendGameSettingToServer)
// and the phone verification (313 NET_WEBSITE_SIGN_PERWRD sends a code, 314 NET_WEBSITE_WEIXIN_SIGN checks it;
// ViewCertificationLogic). The client reads no answer to any of them: the server only keeps what they carry.
using System;
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A player's game settings as the client sends them.
    /// </summary>
    public class GameSettings
    {
        public int soundeffect = 1;
        public int music = 1;
        public string language = "";
        public int displayBuildName = 1;
        // push notification id -> on
        public Dictionary<string, bool> notifications = new Dictionary<string, bool>();
    }

    /// <summary>
    /// A verification of a player's phone (or other account): statetype 1 = code sent, 2 = verified.
    /// </summary>
    public class VerificationState
    {
        public string bindType;
        public string account;
        public byte statetype;
        public string code;
        public long sentAt;
    }

    public static class AccountRequests
    {
        public const int GameSettingId = 128;
        public const int SignId = 313;
        public const int CheckCodeId = 314;
        // A code may be sent again after this, and is good for as long.
        public const long codeSeconds = 60;

        static Random random = new Random();

        /// <summary>
        /// 128: Int32 soundeffect, Int32 music, String16 language, Int32 displayBuildName, Int32 count, String16 "id|0 or 1" each.
        /// </summary>
        public static void OnGameSetting(Session s, ProtocolStream r)
        {
            if (s.player == null)
            {
                return;
            }
            GameSettings settings = s.player.settings;
            settings.soundeffect = r.ReadInt32();
            settings.music = r.ReadInt32();
            settings.language = r.ReadString16();
            settings.displayBuildName = r.ReadInt32();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string[] pair = r.ReadString16().Split('|');
                if (pair.Length == 2)
                {
                    settings.notifications[pair[0]] = pair[1] == "1";
                }
            }
            Program.Log("settings of player " + s.player.id + ": sound " + settings.soundeffect + ", music " + settings.music
                + ", language " + settings.language + ", building names " + settings.displayBuildName + ", notifications " + settings.notifications.Count);
        }

        /// <summary>
        /// A mobile number: 11 digits, the first a 1.
        /// </summary>
        public static bool IsPhoneNumber(string number)
        {
            if (number == null || number.Length != 11 || number[0] != '1')
            {
                return false;
            }
            foreach (char c in number)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 313: String16 type ("phone"), String16 account. Sends a code to a well-formed number (here: logs it);
        /// a malformed number, a verified one, or a second send within codeSeconds is refused.
        /// </summary>
        public static void OnSign(Session s, ProtocolStream r)
        {
            string type = r.ReadString16();
            string account = r.ReadString16();
            if (s.player == null)
            {
                return;
            }
            VerificationState state;
            s.player.verifications.TryGetValue(type, out state);
            long now = Players.Now();
            if (type == "phone" && !IsPhoneNumber(account))
            {
                Program.Log("verification of player " + s.player.id + ": '" + account + "' is no phone number: refused");
                return;
            }
            if (state != null && (state.statetype == 2 || (state.statetype == 1 && now - state.sentAt < codeSeconds)))
            {
                Program.Log("verification of player " + s.player.id + ": " + type + " already " + (state.statetype == 2 ? "verified" : "sent") + ": refused");
                return;
            }
            state = new VerificationState();
            state.bindType = type;
            state.account = account;
            state.statetype = 1;
            state.code = random.Next(100000, 1000000).ToString();
            state.sentAt = now;
            s.player.verifications[type] = state;
            Program.Log("verification code for player " + s.player.id + " to " + type + " " + account + ": " + state.code);
        }

        /// <summary>
        /// 314: String16 type, String16 account, String16 code: the code sent to that account, in time, verifies it.
        /// </summary>
        public static void OnCheckCode(Session s, ProtocolStream r)
        {
            string type = r.ReadString16();
            string account = r.ReadString16();
            string code = r.ReadString16();
            if (s.player == null)
            {
                return;
            }
            VerificationState state;
            if (!s.player.verifications.TryGetValue(type, out state) || state.statetype != 1 || state.account != account
                || state.code != code || Players.Now() - state.sentAt > codeSeconds)
            {
                Program.Log("verification of player " + s.player.id + ": code '" + code + "' for " + type + " " + account + " is wrong: refused");
                return;
            }
            state.statetype = 2;
            Program.Log("verification of player " + s.player.id + ": " + type + " " + account + " verified");
        }
    }
}
