/*
 * Serializable DataBase record for one tech level: buff and research cost string lists, research
 * time, attack force, techID string and techLimit strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Techupgrade : DataBase
{
      public string remarks;
      public int level;
      public List<string> buffList;
      public List<string> researchCostList;
      public int researchTime;
      public string techID;
      public int attackForce;
      public List<string> techLimit;
}
