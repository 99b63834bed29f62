/*
 * Config row whose itemWeight list holds the pool's weight entries.
 */
using System.Collections.Generic;
[System.Serializable]
public class Droppool : DataBase
{
       public List<string> itemWeight;
}
