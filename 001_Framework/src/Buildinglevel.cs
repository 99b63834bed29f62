/*
 * Serializable DataBase record for one building level: the building id, costs, required buildings
 * and items, parameters, an army id, attack force, power and time.
 */
using System.Collections.Generic;
[System.Serializable]
public class Buildinglevel : DataBase
{
       public string buildingID;
       public string description;
       public List<string> buildCostlist;
       public List<string> needBuildingIDList;
       public List<string> needitem;
       public List<string> paramList;
       public List<string> nextLevelTextList;
       public string armyID;
       public int attackForce;
       public int power;
       public int time;
}
