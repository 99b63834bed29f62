/*
 * Serializable DataBase record for one building level: buildingID string, cost, needed building
 * and parameter string lists, integer attackForce, power, time, freetime, type, urbandefense and
 * monsterCD, icon, model and audio id strings, and a monster string list.
 */
using System.Collections.Generic;
[System.Serializable]
public class Worldbuildinglevel : DataBase 
{
       public string buildingID;
       public string description;
       public List<string> buildCostList;
       public List<string> needBuildingIDList;
       public List<string> paramList;
       public int attackForce;
       public int power;
       public int time;
       public string buildingIconID;
       public string buildingmodelID;
       public string buildingAudioID;
       public int freetime;
       public int type;
       public int urbandefense;
       public int monsterCD;
       public List<string> monster;
}
