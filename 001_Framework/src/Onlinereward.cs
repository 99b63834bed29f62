/*
 * Serializable DataBase record with integer Time, Reward strings and an integer nextid.
 */
using System.Collections.Generic;
[System.Serializable]
public class Onlinereward : DataBase
{
       public int Time;
       public List<string> Reward;
       public int nextid;
}
