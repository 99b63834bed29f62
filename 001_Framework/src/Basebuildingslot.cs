/*
 * Serializable DataBase record with a slot position, build limitations and a path list.
 */
using System.Collections.Generic;
[System.Serializable]
public class Basebuildingslot : DataBase
{
       public int position;
       public List<string> buildLimitation;
       public List<string> pathList;
}
