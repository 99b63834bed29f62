/*
 * Serializable DataBase record with a monster's name, level and exp; troops, skills, level ranks
 * and modules are string lists, while droplist is one plain string rather than a list.
 */
using System.Collections.Generic;
[System.Serializable]
public class Monster : DataBase
{
       public string remarks;
       public string name;
       public int level;
       public int exp;
       public List<string> troops;
       public List<string> monsterskill;
       public List<string> monsterLevelRank;
       public string droplist;
       public List<string> moduleList;
       public string animation;
			 public string icon;
}
