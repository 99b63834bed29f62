/*
 * Serializable DataBase record with a count, a member string list, an expend value and a
 * clientneed string.
 */
using System.Collections.Generic;
[System.Serializable]
public class Alliance : DataBase
{
       public int num;
       public List<string> members;
       public int expend;
       public string clientneed;
}
