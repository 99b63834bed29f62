/*
 * Serializable DataBase record holding one list of signreward strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Weixinsignreward : DataBase 
{
       public List<string> signreward;
}
