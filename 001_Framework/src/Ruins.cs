/*
 * Serializable DataBase record with RuinsName, Prefab and ServerName strings, integer Type and
 * maxPoint, and Checkpoin, numberweight, Reward and modulelist string lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Ruins : DataBase
{
       public string RuinsName;
       public int Type;
       public List<string> Checkpoin;
       public List<string> numberweight;
       public List<string> Reward;
       public string Prefab;
       public List<string> modulelist;
       public string ServerName;
       public int maxPoint;
}
