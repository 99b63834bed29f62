/*
 * Config row with two string lists besides the inherited id.
 */
using System.Collections.Generic;
[System.Serializable]
public class Cityres : DataBase
{
       public List<string> normalList;
       public List<string> shopList;
}
