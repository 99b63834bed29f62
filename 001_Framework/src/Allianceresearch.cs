/*
 * Serializable DataBase record with a resource string list, resExp and persContr values.
 */
using System.Collections.Generic;
[System.Serializable]
public class Allianceresearch : DataBase
{
       public List<string> resources;
       public int resExp;
       public int persContr;
}
