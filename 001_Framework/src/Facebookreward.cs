/*
 * Serializable DataBase record pairing an integer level with reward strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Facebookreward : DataBase
{
       public int level;
       public List<string> reward;
}
