/// <summary>
/// Serializable DataBase record for one shop entry: itemid is a string, while prices, status,
/// labels, weekday, purchase limits, rank, VIP level and sort are all integers.
/// </summary>
[System.Serializable]
public class Shop : DataBase
{
       public string itemid;
       public int labelType;
       public int goodsStatus;
       public int salesLabels;
       public int normalPrice;
       public int saleSprice;
       public int salesWeekDay;
       public int personLimitNum;
       public int serverLimitNum;
       public int rank;
       public int vipLevel;
       public int sort;
}
