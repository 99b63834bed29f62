// Part of the game's server stand-in: a player's game settings (request 128, ViewGameSettingLogic.SendGameSettingToServer)
// and the phone verification (313 NET_WEBSITE_SIGN_PERWRD sends a code, 314 NET_WEBSITE_WEIXIN_SIGN checks it;
// ViewCertificationLogic), each answered by the verification's state (VerificationNet). The client reads no answer to 128;
// the settings and the verifications come with the login.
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
        /// In the login, mirrors GameSetting.ReadFormNet: Int32 soundeffect, Int32 music, String16 language,
        /// Int32 displayBuildName, Int32 count, String16 "id|0 or 1" each.
        /// </summary>
        public static void WriteGameSettings(ProtocolStream w, GameSettings settings)
        {
            w.WriteInt32(settings.soundeffect);
            w.WriteInt32(settings.music);
            w.WriteString16(settings.language);
            w.WriteInt32(settings.displayBuildName);
            w.WriteInt32(settings.notifications.Count);
            foreach (KeyValuePair<string, bool> pair in settings.notifications)
            {
                w.WriteString16(pair.Key + (pair.Value ? "|1" : "|0"));
            }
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
                ReplyVerification(s, SignId, type, state, now);
                return;
            }
            if (state != null && (state.statetype == 2 || (state.statetype == 1 && now - state.sentAt < codeSeconds)))
            {
                Program.Log("verification of player " + s.player.id + ": " + type + " already " + (state.statetype == 2 ? "verified" : "sent") + ": refused");
                ReplyVerification(s, SignId, type, state, now);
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
            ReplyVerification(s, SignId, type, state, now);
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
                ReplyVerification(s, CheckCodeId, type, state, Players.Now());
                return;
            }
            state.statetype = 2;
            Program.Log("verification of player " + s.player.id + ": " + type + " " + account + " verified");
            ReplyVerification(s, CheckCodeId, type, state, Players.Now());
        }

        /// <summary>
        /// The answer to 313 and 314: the verification (WriteVerification).
        /// </summary>
        static void ReplyVerification(Session s, int id, string type, VerificationState state, long now)
        {
            s.Reply(id, (w) => WriteVerification(w, type, state, now));
        }

        /// <summary>
        /// In the login: Int32 count, then each of the player's verifications (WriteVerification).
        /// </summary>
        public static void WriteVerifications(ProtocolStream w, Player p, long now)
        {
            w.WriteInt32(p.verifications.Count);
            foreach (KeyValuePair<string, VerificationState> pair in p.verifications)
            {
                WriteVerification(w, pair.Key, pair.Value, now);
            }
        }

        /// <summary>
        /// Mirrors Verification.ReadFromNet: String16 type, String16 account, Byte statetype (0 none), then the timer
        /// (Login.WriteBuildingTimer) of the code's time while it is sent.
        /// </summary>
        static void WriteVerification(ProtocolStream w, string type, VerificationState state, long now)
        {
            w.WriteString16(type);
            w.WriteString16(state == null ? "" : state.account);
            w.WriteByte(state == null ? (byte)0 : state.statetype);
            bool sent = state != null && state.statetype == 1;
            Login.WriteBuildingTimer(w, new TimerState("VerificationTimer", sent ? state.sentAt : now, sent ? codeSeconds : 0), now);
        }
    }
}
