/*
 * Serializable DataBase record with a name and a list of buff strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Governmentpost : DataBase
{
       public string name;
       public List<string> buff;
}
