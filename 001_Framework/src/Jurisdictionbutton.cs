/*
 * Serializable DataBase record linking button and interface name to jurisdiction strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Jurisdictionbutton : DataBase
{
       public string button;
       public string interfacename;
       public List<string> jurisdiction;
}
