/*
 * Plain data holders for battle and spy reports, with no parsing logic of their own. A FightReport
 * ties two People sides, a list of Rounds and several text lists together; each Rounds groups
 * start and end SkillInfo lists with FightInfos entries, and both name combatants through the
 * shared Attacker type. SpyReport reuses FightReport.People for its target. FightReport leaves its
 * collections and sides null until assigned, while SpyReport creates its target and content list
 * up front.
 */
using System.Collections.Generic;
using Framework;

public class FightReport
{
    public byte result;

    public byte type;

    public string title;

    public string time;

    public List<string> fightResult1;//战报第一句文字表示

    public List<string> fightResult2;//战报第二句文字表示

    public List<string> troopsEff1;
    public List<string> troopsEff2;

    public List<string> armyInfo1;//兵团信息
    public List<string> armyInfo2;//兵团信息

    /// <summary>
    /// Reuses the per-round SkillInfo type for skills fired before the first round.
    /// </summary>
    public List<Rounds.SkillInfo> starts;//战斗开始释放技能

    public string peopleSide; // 1 ：世界地图单人 2：部署地图单人 4：世界地图集结

    public bool mass;

    public string noBattleTip;

    public int position; //坐标
    public People people1;
    public People people2;

    public List<Rounds> rounds; //回合
    public List<string> earnings; //获得

    public class People
    {
        public Info info;
        public byte type;

        public class Info
        {
            public int cityId;
            public Icon icon;
            public int level;
            public string name;
            public int position;
            public long uid;
            public long unionId;
            public string unionName;
            public string unionShortName;
        }

        public class Icon
        {
            public byte iconId;
            public string iconName;
            public byte iconType;
        }
    }

    public class Rounds
    {
        //内信回合信息
        public int round;

        public List<SkillInfo> starts;

        public List<SkillInfo> ends;

        public List<FightInfos> fightInfos;

        public class FightInfos
        {
            //每次交锋
            public Attacker attacker;
            /// <summary>
            /// Defender shares the Attacker type with attacker, so both sides carry the same
            /// position and fields.
            /// </summary>
            public Attacker defender;
            public int dam;
            public int ln;
            public List<SkillInfo> skills;
            public string art;
            public int die;
            public int aDie;
        }

        public class Attacker
        {
            public P p;

            public string k, s;

            public class P
            {
                public int row;
                public int col;
            }
        }

        public class SkillInfo
        {
            //技能释放信息
            public string si;
            public Attacker caster;
            /// <summary>
            /// A single caster can hit several targets, each described by the same Attacker type.
            /// </summary>
            public List<Attacker> targets;
            public bool more;
        }
    }
}

public class SpyReport
{
    public byte spyType;
    public byte spyResult;
    /// <summary>
    /// Created eagerly so callers can set its type without a null check; its info stays null until
    /// assigned.
    /// </summary>
    public FightReport.People aimRole = new FightReport.People();
    
    public string time;
    public int position;
    
    public List<string> content = new List<string>();

}
