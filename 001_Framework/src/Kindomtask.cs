/*
 * Data-table row for a task: display text, completion conditions, rewards, type, ordering and
 * entry type. getIconId resolves its icon row.
 */
using System.Collections.Generic;
using Framework;

public class Kindomtask : DataBase
{
    public string id;                       //ID
    public string iconId;                   //图片Id
    public string TaskName;                 //名称
    public string TaskDescription;          //任务描述
    public List<string> CompleteConditon;   //完成条件
    public List<string> RewardList;         //奖励
    public int TaskType;                    //任务类型
    public int Process;                     //排序
    public int ModuleType;                  //入口类型

    public Iconlist getIconId()
    {
        // Looks up the Iconlist row whose id equals the stored iconId string.
        return ADataAtlasManager.GetDataWithTypeById<Iconlist>(this.iconId);
    }
}
