/*
 * Serializable DataBase record of integer type, time, num and awardType, an expression string and
 * award strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class RandomEvent : DataBase
{
       public int type;
       public int time;
       public int num;
       public string expression;
       public int awardType;
       public List<string> award;
}
