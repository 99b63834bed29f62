/*
 * Serializable DataBase record holding only a list of jurisdiction strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Alliancemembers : DataBase
{
       public List<string> jurisdiction;
}
