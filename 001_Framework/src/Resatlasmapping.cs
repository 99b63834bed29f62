/*
 * Serializable DataBase record listing respath strings with a preLoad flag.
 */
using System.Collections.Generic;
[System.Serializable]
public class Resatlasmapping : DataBase
{
       public List<string> respath;
       public bool preLoad;
}
