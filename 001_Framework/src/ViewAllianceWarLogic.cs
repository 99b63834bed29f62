/*
 * Shows the alliance's battles in a list view and keeps the countdown texts of the shown cells
 * current. OnEnable subscribes to the battle-info update event and requests the list, each update
 * re-fills the list, and OnDisable unsubscribes. The static per-frame timer callbacks reach the
 * open view through the static instance. They find the cell whose battle id equals the timer's
 * database id and write the remaining seconds into its march or gathering text.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 联盟战争界面：UnionInfo.battleInfoList 的列表，每格的集结/行军倒计时由 GameTimerManager 每帧刷新
/// </summary>
public class ViewAllianceWarLogic : UIViewDataBind
{
    private static ViewAllianceWarLogic instance;

    public static ViewAllianceWarLogic Instance
    {
        get { return instance; }
    }

    private ListView listViewInstance;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UnionInfo.OnUserUnionBattleInfoUpdate += OnBattleInfoUpdate;
        UnionInfo.SendGetUnionBattleInfoListMessage();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnUserUnionBattleInfoUpdate -= OnBattleInfoUpdate;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "war_list":
                listViewInstance = dataBind.GetComponentInChildren<ListView>();
                // The adapter is added only when none is set, so binding the key again does not
                // stack a second adapter on the list object.
                if (listViewInstance.Adapter == null)
                {
                    listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewAllianceWarAdapter>();
                }
                break;
        }
        yield break;
    }

    void OnBattleInfoUpdate()
    {
        if (listViewInstance != null)
        {
            listViewInstance.RefreshData(null);
        }
    }

    static AllianceWarCellMapper FindCell(GameTimer timer)
    {
        // Returns null when the view is closed, the list is not bound yet, or no cell shows a
        // battle with the timer's id; both callers then skip the update.
        if (instance == null || instance.listViewInstance == null)
        {
            return null;
        }
        AllianceWarCellMapper[] cells = instance.listViewInstance.GetComponentsInChildren<AllianceWarCellMapper>();
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].battleInfo != null && cells[i].battleInfo.GetBattleID() == timer.databaseId)
            {
                return cells[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 进攻方：集结中显示集结倒计时，出发后显示行军倒计时
    /// </summary>
    public static bool UpdateJiJieEveryFrame(GameTimer timer)
    {
        AllianceWarCellMapper cell = FindCell(timer);
        if (cell != null)
        {
            // Battle state 0 picks the march text, and any other state picks the gathering text.
            UnityEngine.UI.Text text = cell.battleInfo.state == 0 ? cell.MarchTime : cell.jiJieTime;
            if (text != null)
            {
                text.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
            }
        }
        // Both callbacks return false whether or not a cell was found.
        return false;
    }

    /// <summary>
    /// 防守方：敌人的行军倒计时
    /// </summary>
    public static bool UpdateJiJieEveryFrameDefense(GameTimer timer)
    {
        AllianceWarCellMapper cell = FindCell(timer);
        if (cell != null && cell.MarchTimeDefense != null)
        {
            cell.MarchTimeDefense.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        return false;
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
