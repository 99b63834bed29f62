/*
 * Serializable DataBase record pairing integer rewardtype with a rewardlist of strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Randomreward : DataBase
{
       public int rewardtype;
       public List<string> rewardlist;
}
