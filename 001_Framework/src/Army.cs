/*
 * Serializable DataBase record for one army: its name, description, type and rank. Each stat
 * (range, durable, defense, firepower, damage, speed and the others) and each cost (training,
 * level-up and rank-up) is kept as an unparsed string list.
 */
using System.Collections.Generic;
[System.Serializable]
public class Army : DataBase
{
       public string armyName;
       public string armyDescription;
       public int armyType;
       public int rank;
       public List<string> range;
       public List<string> durable;
       public List<string> defense;
       public List<string> firepower;
       public List<string> tacticpower;
       public List<string> damage;
       public List<string> speed;
       public List<string> css;
       public List<string> skill;
       public List<string> traincost;
       public List<string> levelupcost;
       public List<string> rankupcost;
       public List<string> extend;
}
