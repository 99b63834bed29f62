/*
 * Serializable DataBase record with normalList and shopList string lists, shaped like
 * Troopsitemshop.
 */
using System.Collections.Generic;
[System.Serializable]
public class Viptimeshop : DataBase 
{
       public List<string> normalList;
       public List<string> shopList;
}
