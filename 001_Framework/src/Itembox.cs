/*
 * Serializable DataBase record whose weight, item and number lists are kept as separate string
 * lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Itembox : DataBase
{
       public int boxtype;
       public List<string> weightlist;
       public List<string> itemlist;
       public List<string> numberlist;
       public int sort;
}
