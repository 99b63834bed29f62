/*
 * Serializable DataBase record holding an item string list and integer rank.
 */
using System.Collections.Generic;
[System.Serializable]
public class Lotterypool : DataBase
{
       public List<string> itemlist;
       public int rank;
}
