/*
 * Serializable DataBase record with integer level, type and techpoint and many string lists for
 * monsters, rewards, buildings, buffs, alliance positions and posts. Coordinate, viewrange and the
 * building and model ids are each a single string, so any numeric use means parsing them.
 */
using System.Collections.Generic;
[System.Serializable]
public class Npccity : DataBase
{
       public int level;
       public string name;
       public int type;
       public string cityname;
       public List<string> litemonster;
       public List<string> citymonster;
       public List<string> reward;
       public List<string> hurtreward;
       public List<string> Architecture;
       public string buildingmodelID;
       public string worldbuildingid;
       public string viewrange;
       public string buildingicon;
       public int techpoint;
       public List<string> resbuff;
       public List<string> alliancebuildingposition;
       public string coordinate;
       public List<string> post;
       public List<string> lowpost;
}
