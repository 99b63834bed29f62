/*
 * Serializable DataBase record with building level and item string lists plus reset count, weight
 * and rank.
 */
using System.Collections.Generic;
[System.Serializable]
public class Turntable : DataBase
{
       public List<string> buildingLevel;
       public int resetNumber;
       public int weight;
       public List<string> itemList;
       public int rank;
}
