/*
 * Serializable DataBase record with a conditions string beside three string lists, operationIf,
 * operationElse and operationFinally, plus name, icon, description and sound strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Module : DataBase
{
       public string moduleName;
       public string iconID;
       public string description;
       public string conditions;
       public List<string> operationIf;
       public List<string> operationElse;
       public List<string> operationFinally;
       public string soundID;
}
