/*
 * Serializable DataBase record with an unlock flag, condition, price and contained slots.
 */
using System.Collections.Generic;
[System.Serializable]
public class Baseland : DataBase
{
       public bool initUnlock;
       public int unlockCondition;
       public int unlockPrice;
       public List<string> containSlots;
}
