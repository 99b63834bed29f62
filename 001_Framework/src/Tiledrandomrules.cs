/*
 * Serializable DataBase record of a layer rule: layer names, priority, integer x, y, width and
 * height, a count, cover and subExclude string lists, lockScope flag, randType and a paramsValue
 * string.
 */
using System.Collections.Generic;
[System.Serializable]
public class Tiledrandomrules : DataBase
{
       public string layername;
       public string belongLayer;
       public int priorityValue;
       public int x;
       public int y;
       public int width;
       public int height;
       public int count;
       public List<string> cover;
       public List<string> subExclude;
       public bool lockScope;
       public int randType;
       public string paramsValue;
}
