/*
 * Serializable DataBase record with VIP level, exp, name, description and an effects string list.
 */
using System.Collections.Generic;
[System.Serializable]
public class Viplevel : DataBase 
{
       public int vipLevel;
       public int exp;
       public string name;
       public string description;
       public List<string> effects;
}
