using System.Collections.Generic;

/// <summary>
/// A battle report as the mail's msgText carries it (JSON, short keys):
/// the attacker and defender, whether the enemy was a monster, whether no fight happened, and the result
/// (result: 1 attacker won, 2 defender won, 3 draw).
/// </summary>
public class BattleReport
{
    /// <summary>
    /// One side of the battle: uid (0 for a monster), n name (monster id for a monster), uN union name,
    /// i head icon id, p world position, t its troops.
    /// </summary>
    public class PlayerInfo
    {
        public long uid;
        public string n = "";
        public string uN = "";
        public byte i;
        public int p;
        public List<TroopCount> t = new List<TroopCount>();

        /// <summary>
        /// The soldiers the side brought and how many of them it lost.
        /// </summary>
        public void GetArmyCountAndChange(out int count, out int lost)
        {
            count = 0;
            lost = 0;
            for (int k = 0; k < t.Count; k++)
            {
                count += t[k].c;
                lost += t[k].d;
            }
        }
    }

    /// <summary>
    /// Troops of one army id (a): c soldiers, d of them lost.
    /// </summary>
    public class TroopCount
    {
        public string a = "";
        public int c;
        public int d;
    }

    public PlayerInfo attacker = new PlayerInfo();
    public PlayerInfo defender = new PlayerInfo();
    public bool isMonster;
    public bool isNoWar;
    public int result;

    private bool IsPlayerAttacker()
    {
        return ANetModulesDataAtlas.userInfo == null || attacker.uid == ANetModulesDataAtlas.userInfo.joyId;
    }

    /// <summary>
    /// The other side than the player.
    /// </summary>
    public PlayerInfo GetEnemy()
    {
        return IsPlayerAttacker() ? defender : attacker;
    }

    /// <summary>
    /// The result for the player: 1 victory, 2 fail, 3 draw.
    /// </summary>
    public int getResult
    {
        get
        {
            if (result == 3)
            {
                return 3;
            }
            bool attackerWon = result == 1;
            return attackerWon == IsPlayerAttacker() ? 1 : 2;
        }
    }
}
