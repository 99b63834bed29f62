/*
 * Serializable DataBase record for one building type, with three constant building ids for
 * lookups. Level data, parameters, icons, datatypes and next-level texts are kept as string lists,
 * next to scalar type, place and maxLevel fields.
 */
using System.Collections.Generic;
[System.Serializable]
public class Building : DataBase
{
       // building ids that the guide checks by name
       public const string researchCenter = "TechCenter";
       /// <summary>
       /// These ids are compared as strings, so each must equal its config row's id exactly.
       /// </summary>
       public const string workShop = "EquipLab";
       public const string laborUnion = "WelfareCenter";

       public int buildingType;
       public string buildingName;
       public string buildingDescription;
       public string buildSketch;
       public string buildingIconID;
       public int buildingPlace;
       public int maxLevel;
       public List<string> maxBuildCount;
       public List<string> levelDataList;
       public List<string> paramNameList;
       public List<string> paramDesList;
       public List<string> paramIcon;
       public List<string> datatype;
       public int nextLevelType;
       public List<string> nextLevelText;
}
