/*
 * Serializable DataBase record with tree name, branch list strings, title and info ids; iconId
 * here is an integer.
 */
using System.Collections.Generic;
[System.Serializable]
public class Techtree : DataBase
{
       public string techTreeName;
       public List<string> branchList;
       public int iconType;
       public int iconId;
       public string titleId;
       public string infoId; 
}
