/*
 * Data-table row for an equipment set: set id, member item list, effect name and effect
 * description.
 */
using System.Collections.Generic;
using Framework;
using LitJson;

public class Setequip : DataBase
{
    public string id;
    public string setequip_id;              //套装ID
    public List<string> setequip_content;   //套装，对应item
    public string setequip_name;            //效果名称
    public string setequip_des;             //套装效果
}
