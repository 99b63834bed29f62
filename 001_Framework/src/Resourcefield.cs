/*
 * Serializable DataBase record for a resource field: name and type strings, integer level, exp,
 * territorial value, monsternum and freetime, with durable value, totals, fields, monsters, drops
 * and modules held as string lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Resourcefield : DataBase
{
       public string name;
       public string type;
       public int level;
       public int exp;
       public int territorialvalue;
       public List<string> durablevalue;
       public List<string> total;
       public List<string> field;
       public string description;
   	   public string icon;
   	   public int monsternum;
       public List<string> monster;
       public List<string> droplist;
       public List<string> moduleList;
       public int freetime;
}
