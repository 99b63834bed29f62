/*
 * Serializable DataBase record with monster strings, integer DieProbability and bufflist strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Ruinscheckpoin : DataBase
{
       public List<string> monster;
       public int DieProbability;
       public List<string> bufflist;
}
