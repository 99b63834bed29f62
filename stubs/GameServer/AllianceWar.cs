// Part of the game's server stand-in: alliance war, the rallies of an alliance's members on another player's city.
// A rally is a march request of the rally type (16 with expedition type 6, Expedition_Mass, and the gathering's seconds as
// its first parameter; Marches.OnOccupy hands it here): the leader's troop group gathers in its city for that time, then
// marches on the target (Marches.Launch). Request 319 (UnionInfo.SendGetUnionBattleInfoListMessage) is answered with the
// rallies of the player's alliance and those against it (UnionInfo.ReadUnionBattleInfoHander, UnionBattleInfo.ReadFromNet).
using System;
using System.Collections.Generic;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A rally: its leader and troop group, the target city's position and player, its start (Unix seconds) and gathering time.
    /// </summary>
    public class RallyState
    {
        public long id;
        public long leaderId;
        public byte troopId;
        public int target;
        public long targetId;
        public long startTime;
        public long seconds;
        public Timer endTimer;
    }

    public static class AllianceWar
    {
        public const int CS_UNION_BATTLE_INFOS = 319;
        public const byte EXPEDITION_MASS = 6;

        // The gathering times a rally may take (ViewAllianceAggregationLogic's buttons), and the troops a rally holds.
        public static long[] rallySeconds = { 300, 600, 1800, 3600 };
        public static int rallyTroops = 5;

        public static List<RallyState> rallies = new List<RallyState>();
        static long nextId = 1;

        /// <summary>
        /// A member of an alliance rallies on the city of a player of another alliance (or of none) for one of the
        /// gathering times; a leader leads one rally at a time.
        /// </summary>
        public static bool StartRally(Session s, Player p, TroopGroupState troop, int target, string secondsText)
        {
            long seconds;
            long.TryParse(secondsText, out seconds);
            Player targetPlayer = CityOwner(target);
            if (p.unionId == 0 || Array.IndexOf(rallySeconds, seconds) < 0 || targetPlayer == null
                || (targetPlayer.unionId != 0 && targetPlayer.unionId == p.unionId) || rallies.Exists(x => x.leaderId == p.id))
            {
                Program.Log("rally of player " + p.id + " on " + target + " refused");
                return false;
            }
            RallyState rally = new RallyState();
            rally.id = nextId++;
            rally.leaderId = p.id;
            rally.troopId = troop.troopId;
            rally.target = target;
            rally.targetId = targetPlayer.id;
            rally.startTime = Players.Now();
            rally.seconds = seconds;
            rallies.Add(rally);
            rally.endTimer = new Timer(o => SetOut(s, p, rally), null, seconds * 1000, Timeout.Infinite);
            troop.state = 1;
            Troops.PushTroop(s, p, troop);
            Program.Log("player " + p.id + " rallies on " + target + " for " + seconds + " s");
            return true;
        }

        // The gathering is over: the leader's troop group marches on the target.
        static void SetOut(Session s, Player p, RallyState rally)
        {
            lock (Players.sync)
            {
                if (!rallies.Remove(rally))
                {
                    return;
                }
                rally.endTimer.Dispose();
                TroopGroupState troop = p.troops.Find(t => t.troopId == rally.troopId);
                Marches.Launch(s, p, troop, rally.target);
            }
        }

        static Player CityOwner(int position)
        {
            foreach (Player player in Players.players)
            {
                if (player.cities.Count > 0 && player.cities[0].position == position)
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// 319: Byte 0, then the rallies that the player's alliance leads or that aim at one of its members.
        /// </summary>
        public static void OnBattleInfos(Session s, ProtocolStream r)
        {
            Player p = s.player;
            List<RallyState> list = new List<RallyState>();
            foreach (RallyState rally in rallies)
            {
                Player leader = Players.FindPlayer(rally.leaderId);
                Player target = Players.FindPlayer(rally.targetId);
                if (p.unionId != 0 && (leader.unionId == p.unionId || target.unionId == p.unionId))
                {
                    list.Add(rally);
                }
            }
            long now = Players.Now();
            s.Reply(CS_UNION_BATTLE_INFOS, (w) =>
            {
                w.WriteByte(0);
                w.WriteInt32(list.Count);
                foreach (RallyState rally in list)
                {
                    WriteRally(w, rally, now);
                }
            });
        }

        // UnionBattleInfo.ReadFromNet: type (1 a rally), state (1 gathering), troops it holds, its timer, the target
        // (UnionTargetMember: 0 a player, PlayerInfo), then its troops: the leader's, gathered in his city (ArmyGridMember
        // type 1, WorldTroop.ReadFromNet: id, PlayerTroop, timer "MAP_MASS").
        static void WriteRally(ProtocolStream w, RallyState rally, long now)
        {
            Player leader = Players.FindPlayer(rally.leaderId);
            Player target = Players.FindPlayer(rally.targetId);
            w.WriteByte(1);
            w.WriteByte(1);
            w.WriteInt32(rallyTroops);
            w.WriteInt32(1);
            WriteTimer(w, rally, now);
            w.WriteByte(0);
            World.WritePlayerInfo(w, target, target.cities[0]);
            w.WriteInt32(1);
            w.WriteInt32(1);
            w.WriteInt32(1);
            w.WriteInt64(rally.id);
            MarchState march = new MarchState();
            march.troopId = rally.troopId;
            Marches.WritePlayerTroop(w, leader, march);
            WriteTimer(w, rally, now);
        }

        static void WriteTimer(ProtocolStream w, RallyState rally, long now)
        {
            w.WriteString16("MAP_MASS");
            w.WriteInt64(rally.startTime);
            w.WriteInt64(rally.seconds);
            w.WriteInt64(now);
        }
    }
}
