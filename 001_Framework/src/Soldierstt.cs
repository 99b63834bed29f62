/*
 * Serializable DataBase record with tech tree and branch ids, branch and army names, description,
 * precedingTech as one string, limitation and skillID string lists, and maxPoints and ranknum
 * integers.
 */
using System.Collections.Generic;
[System.Serializable]
public class Soldierstt : DataBase
{
       public int techTreeID;
       public int branchID;
       public string branchname;
       public string armyName;
       public string armydes;
       public string precedingTech;
       public int maxPoints;
       public List<string> limitation;
       public string iconId;
       public List<string> skillID;
       public int ranknum;
}
