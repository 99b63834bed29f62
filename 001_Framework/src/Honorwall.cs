/*
 * Serializable DataBase record with four string lists for honors, links, rewards and stages, plus
 * wall name and rank.
 */
using System.Collections.Generic;
[System.Serializable]
public class Honorwall : DataBase
{
       public List<string> honorName;
       public List<string> honorLink;
       public List<string> rewardNum;
       public List<string> stageType;
       public string honorwallname;
       public int rank;
}
