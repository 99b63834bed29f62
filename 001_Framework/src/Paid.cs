/*
 * Data-table row for a paid entry: name, description, price, type, coins, granted item and count,
 * icon and rank.
 */
using Framework;
using LitJson;

public class Paid : DataBase
{
    public string id;
    public string name;
    public string description;
    public int price;
    public int paidtype;
    public int goodcoins;
    public string itemid;
    public int itemnumber;
    public string icon;
    public int rank;
}
