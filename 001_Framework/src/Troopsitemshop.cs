/*
 * Serializable DataBase record with two string lists, normalList and shopList.
 */
using System.Collections.Generic;
[System.Serializable]
public class Troopsitemshop : DataBase
{
       public List<string> normalList;
       public List<string> shopList;
}
