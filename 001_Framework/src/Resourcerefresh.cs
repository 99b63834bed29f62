/*
 * Serializable DataBase record with integer center, range, Count and timing values plus
 * needDistribution and needProbavility string lists; Count is capitalized, unlike count in
 * Monsterrefresh.
 */
using System.Collections.Generic;
[System.Serializable]
public class Resourcerefresh : DataBase
{
       public int centerX;
       public int centerY;
       public int rangeX;
       public int rangeY;
       public int Count;
       public List<string> needDistribution;
       public List<string> needProbavility;
       public int refreshTime;
       public int survivalTime;
       public int deathRefresh;
}
