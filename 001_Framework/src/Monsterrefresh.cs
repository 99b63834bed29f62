/*
 * Serializable DataBase record of integer center, range, count, rank and timing values; activity
 * is its only bool, and needDistribution stays a list of raw strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Monsterrefresh : DataBase
{
       public int centerX;
       public int centerY;
       public int rangeX;
       public int rangeY;
       public int count;
       public List<string> needDistribution;
       public int refreshTime;
       public int survivalTime;
       public int deathRefresh;
       public bool activity;
       public int rank;
       public string type;
}
