/*
 * Keeps the static list of union tasks and the count of claimable prizes, both filled by network
 * handlers, and sends task requests to the server. Each message number has two handlers: the one
 * taking a NetStream parses the data, then the parameterless one with flag 1 raises the matching
 * event. Parsing a task also registers or removes its countdown in GameTimerManager under the task
 * ID.
 */
using Framework;
using System;
using System.Collections.Generic;

public partial class UnionTask
{
    public static List<UnionTask> unionTasks = new List<UnionTask>();

    public static int availablePrizeCount = 0;

    public static System.Action OnUnionTaskUpdate;

    public static System.Action OnUnionTaskAvailablePrizeCountUpdate;

    #region instance property

    public string id;     //任务ID

    public int targetType; //任务类型

    public int currentCount; //完成值

    public List<int> gotStates = new List<int>(); //领取状态

    public int readyState; //准备领取状态

    public BuildingTimer timer; //完成倒计时

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        this.id = reader.ReadString16();

        this.targetType = reader.ReadInt32();

        this.currentCount = reader.ReadInt32();

        this.gotStates.Clear();

        int statesCount = reader.ReadInt32();
        for (int i = 0; i < statesCount; i++)
        {
            int state = reader.ReadInt32();
            this.gotStates.Add(state);
        }

        this.readyState = reader.ReadInt32();

        // Any nonzero Int32 means a timer block follows. Zero means no timer follows, and any
        // timer entry for this task ID is removed.
        bool hasTimer = reader.ReadInt32() == 0 ? false : true;

        if (hasTimer)
        {
            this.timer = new BuildingTimer();
            this.timer.ReadFromNet(reader);
            GameTimerManager.Add(this.id, this.timer, GameTimerType.UnionTaskTimer, null);
        }
        else
        {
            GameTimerManager.Remove(GameTimerType.UnionTaskTimer, this.id);
        }
    }

    #endregion

    #region net method

    /// <summary>
    /// Writes 172, then type1. type2 and progress are appended only when type1 is 2, so any other
    /// type sends just two Int32 values.
    /// </summary>
    public static void SendUnionTaskMessage(int type1, string type2 = "", int progress = 0)
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(172);
            writer.WriteInt32(type1);

            if (type1 == 2)
            {
                writer.WriteString16(type2);
                writer.WriteInt32(progress);
            }

        },
        () =>
        {
            ADebug.Log("SendUnionTaskMessage has been send");
        });
    }

    [Net(1, 0, 10079)]
    public static void ReadAvailablePrizeCount(NetStream reader)
    {
        // Only stores the value; listeners are notified by the paired parameterless handler.
        availablePrizeCount = reader.ReadInt32();
    }

    [Net(1, 1, 10079)]
    public static void ReadAvailablePrizeCount()
    {
        if (OnUnionTaskAvailablePrizeCountUpdate != null)
        {
            OnUnionTaskAvailablePrizeCountUpdate();
        }
    }
    #endregion

    #region callback

    /// <summary>
    /// Merges by task ID. A task whose ID is already in unionTasks replaces that entry in place,
    /// and any other task is appended. Tasks missing from this message stay in the list unchanged.
    /// </summary>
    [Net(1, 0, 10075)]
    public static void UnionTaskUpdate(NetStream reader)
    {
        int count = reader.ReadInt32();

        for (int i = 0; i < count; i++)
        {
            UnionTask task = new UnionTask();
            task.ReadFromNet(reader);

            int index;
            if (UnionUtility.ContainsItem(unionTasks, task, out index))
            {
                unionTasks[index] = task;
            }
            else
            {
                unionTasks.Add(task);
            }

        }

    }

    [Net(1, 1, 10075)]
    public static void UnionTaskUpdate()
    {
        if (OnUnionTaskUpdate != null)
        {
            OnUnionTaskUpdate();
        }
    }

    #endregion
}
