/*
 * Serializable DataBase record for a world building: type, name, description, module and level
 * data lists, maxLevel, isUpgrade as an int rather than a bool, initial level, parameter names,
 * component name and integer xuhao, nextLevelType, size and physical.
 */
using System.Collections.Generic;
[System.Serializable]
public class Worldbuilding : DataBase 
{
       public int buildingType;
       public string buildingName;
       public string buildingDescription;
       public List<string> moduleList;
       public int maxLevel;
       public int isUpgrade;
       /// <summary>
       /// maxBuildCount is a string list, not one integer count.
       /// </summary>
       public List<string> maxBuildCount;
       public List<string> levelDataList;
       public int initializeLevel;
       public List<string> paramNameList;
       public string buildingComponent;
  			public int xuhao;
    		public int nextLevelType;
       public int  size;
       public int  physical;
}
