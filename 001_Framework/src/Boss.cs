/*
 * Plain data record derived from DataBase that describes one boss. Its fields hold identifiers,
 * display data, stamina and power figures, the refresh cooldown, and the reward and entry
 * settings, as strings, ints and string lists, each annotated with its meaning.
 */
using System.Collections.Generic;
using Framework;
using LitJson;
using Framework;

public class Boss : DataBase
{
    public string id;                     //编号
    public string name;                   //BOSS名称
    public int level;                     //等级
    public List<string> monster;          //对应怪物（魅义对应Monsters  猩红对应monster）
    public string droplist;               //掉落列表
    public List<string> moduleList;       //功能模块（单个参数表示功能ID，组合参数表示功能位置）
    public string animation;              //动画显示
    public int rank;                      //排名显示
    public string icon;                   //boss头像
    public int fightingcapacity;          //战力推荐
    public int physicalStrength;          //体力消耗
    public string rewardtype;             //奖励类型
    public int reduDeathRate;             //随机减伤
    public int refreshCd;                 //刷新CD
    public string killType;               //击杀类型
    public int size;                      //Npc大小
    public string porecondition;          //入口显示条件
}
