/*
 * Serializable DataBase record pairing a points value with a reward string list and an icon.
 */
using System.Collections.Generic;
[System.Serializable]
public class Activereward : DataBase
{
       public int points;
       public List<string> reward;
       public string icon;
}
