/*
 * Serializable DataBase record holding a reward list, a vip value and a multiple.
 */
using System.Collections.Generic;
[System.Serializable]
public class Checkreward : DataBase
{
       public List<string> reward;
       public int vip;
       public int multiple;
}
