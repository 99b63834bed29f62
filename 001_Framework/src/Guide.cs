/*
 * Serializable DataBase record for one guide step: trigger, message and skip condition are plain
 * strings, while order, operation type, weak, CG and state are integers.
 */
using System.Collections.Generic;
[System.Serializable]
public class Guide : DataBase
{
       public string guideTrigger;
       public List<string> moduleID;
       public string message;
       public string description;
       public string spawns;
       public string skipCondition;
       public int guideOrder;
       public int operateType;
       public int weak;
       public int CG;
       public int state;
}
