/*
 * Serializable DataBase record for a tech entry with tree and branch ids, name, description,
 * preceding tech list, limitation and datatype lists, and integer maxPoints, skillType, number,
 * power and cdTime.
 */
using System.Collections.Generic;
[System.Serializable]
public class Tech : DataBase
{
       public string remarks;
       public int techTreeID;
       public int branchID;
       public string name;
       public string description;
       public List<string> precedingTechList;
       public int maxPoints;
       public List<string> limitation;
       public string iconId;
       public List<string> datatype;
       public int skillType;
       public int number;
       public int power;
       public int cdTime;
}
