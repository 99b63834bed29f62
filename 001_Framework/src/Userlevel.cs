/*
 * Serializable DataBase record per level: experience, stamina, skill points and fightpoint
 * integers, plus levelreward and equip string lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Userlevel : DataBase
{
       public int level;
       public int experience;
       public int stamina;
       public int skillpoints;
       public List<string> levelreward;
       public List<string> equip;
       public int fightpoint;
}
