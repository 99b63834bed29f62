/*
 * Serializable DataBase record describing one item with text fields, integer type, level and limit
 * fields, and a useLimitation string list; buffList and resType are single strings, not lists.
 */
using System.Collections.Generic;
[System.Serializable]
public class Item : DataBase
{
       public string remarks;
       public string itemName;
       public int itemType;
       public string itemDescription;
       public int itemLevel;
       public string effectAfterUse;
       public string iconId;
       public List<string> useLimitation;
       public int pileMax;
       public int useType;
       public int numberSign;
       public int holdTime;
       public int bindType;
       public string buffList;
       /// <summary>
       /// goldPrice is stored as a string, so any arithmetic on it needs parsing first.
       /// </summary>
       public string goldPrice;
       public int synthesis;
       public int materialType;
       public string upgradeMaterialID;
       public string resType;
       public int giftpoints;
}
