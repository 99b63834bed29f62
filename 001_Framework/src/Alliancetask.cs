/*
 * Serializable DataBase record for an alliance task: name, description, icon, type, stars,
 * condition and reward string lists, and a help text.
 */
using System.Collections.Generic;
[System.Serializable]
public class Alliancetask : DataBase
{
       public string taskname;
       public string taskdesc;
       public string taskicon;
       public int tasktype;
       public int star;
       public List<string> taskcondition;
       public List<string> taskreward;
       public string alliancetaskhelp;
}
