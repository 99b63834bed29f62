/*
 * Serializable DataBase record with nine separately named string lists, dropList1 to dropList9;
 * code reading them must address each field by name, since they are not one indexable collection.
 */
using System.Collections.Generic;
[System.Serializable]
public class Lottery : DataBase
{
       public List<string> dropList1;
       public List<string> dropList2;
       public List<string> dropList3;
       public List<string> dropList4;
       public List<string> dropList5;
       public List<string> dropList6;
       public List<string> dropList7;
       public List<string> dropList8;
       public List<string> dropList9;
}
