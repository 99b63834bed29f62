// Part of the game's server stand-in: the player's attacks on the map's monsters (the user info's attackMonstCount of
// attackMonstLimit, sent at the login). Each march on a monster uses one (with none left it does not go); one comes back
// every recoverSeconds (attackMonstTimer) up to the limit; 231 (ViewExpeditionDetailLogic.BuyAttackMonsterCount) buys one
// for GameRules.buyAttackMonsterPrice gold, attackMonstBuyLimit times.
using NetLibrary.src;

namespace GameServer
{
    public static class MonsterAttacks
    {
        public const int CS_BUY_ATTACK_MONSTER = 231;
        public const long recoverSeconds = 600;
        const string timerType = "ATTACK_MONSTER";

        /// <summary>
        /// The attacks that have come back by now.
        /// </summary>
        public static void Recover(Player p, long now)
        {
            while (p.attackMonstTimer != null && now >= p.attackMonstTimer.start + p.attackMonstTimer.last)
            {
                p.attackMonstCount++;
                long next = p.attackMonstTimer.start + p.attackMonstTimer.last;
                p.attackMonstTimer = p.attackMonstCount < p.attackMonstLimit ? new TimerState(timerType, next, recoverSeconds) : null;
            }
        }

        /// <summary>
        /// A march to the target: on a monster it uses one attack; answers whether it may go.
        /// </summary>
        public static bool Use(Player p, int target)
        {
            int level;
            if (World.MonsterAt(World.X(target), World.Y(target), out level) == null)
            {
                return true;
            }
            long now = Players.Now();
            Recover(p, now);
            if (p.attackMonstCount <= 0)
            {
                return false;
            }
            p.attackMonstCount--;
            if (p.attackMonstTimer == null)
            {
                p.attackMonstTimer = new TimerState(timerType, now, recoverSeconds);
            }
            return true;
        }

        /// <summary>
        /// 231: no fields. Reply: Byte 0 bought (the city and its gold are pushed), 1 not gold enough, 2 no buys left.
        /// </summary>
        public static void OnBuy(Session s, ProtocolStream r)
        {
            Player p = s.player;
            long now = Players.Now();
            Recover(p, now);
            byte result = 0;
            if (p.attackMonstBuyLimit <= 0)
            {
                result = 2;
            }
            else if (p.money < GameRules.buyAttackMonsterPrice)
            {
                result = 1;
            }
            if (result == 0)
            {
                p.money -= GameRules.buyAttackMonsterPrice;
                p.attackMonstBuyLimit--;
                p.attackMonstCount++;
                if (p.attackMonstCount >= p.attackMonstLimit)
                {
                    p.attackMonstTimer = null;
                }
            }
            Program.Log("buy a monster attack: " + result);
            s.Reply(CS_BUY_ATTACK_MONSTER, w => w.WriteByte(result));
            if (result == 0)
            {
                CityRequests.PushCity(s, p.cities[0], now);
            }
        }
    }
}
