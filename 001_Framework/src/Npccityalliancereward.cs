/*
 * Data-table row mapping a rank type to its rank name, battle reward list and description.
 */
using System.Collections.Generic;
using Framework;

public class Npccityalliancereward : DataBase
{
    public string id;                       //军衔类型
    public string alliancepost;             //军衔名称
    public List<string> battlereward;       //出征奖励
    public string rewardcontent;            //描述
}
