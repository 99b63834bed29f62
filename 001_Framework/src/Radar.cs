/*
 * Serializable DataBase record with two string lists, marchfunction and scoutfunction.
 */
using System.Collections.Generic;
[System.Serializable]
public class Radar : DataBase
{
       public List<string> marchfunction;
       public List<string> scoutfunction;
}
