/*
 * Config row of a city buff: name, tip, icon and two string lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Citybuff : DataBase
{
       public string buffName;
       public string buffTip;
       public string buffIcon;
       public List<string> normalList;
       public List<string> shopList;
}
