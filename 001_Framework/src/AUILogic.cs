/*
 * Helpers shared by the UI screens. GetBuildingState picks a building by database id, else by
 * building id, else the current building, and then scans its timers. A live timer for the
 * requested work returns at once; any other live create, level or remove timer gives the busy
 * state. ShowResourceLackView stores the price in cost and fills a second-confirm dialog whose
 * button either recharges or runs the given action. ShowView opens dialogs by View table id, and
 * TryFindItem searches the bag.
 */
using System;
using Framework;
using UnityEngine;

/// <summary>
/// 各界面共用的逻辑：二次确认要花的金币、建筑正在做的工作、资源不足的确认框、按 View 表打开界面、背包里找物品
/// </summary>
public class AUILogic
{
    /// <summary>
    /// 当前二次确认要花的金币
    /// </summary>
    public static int cost;

    /// <summary>
    /// 建筑在某项工作上的状态（BuildingDisplayStateType 的值）。
    /// buildType：BUILDING_STORE 建造（CREATE 计时），BUILDING_TROOP 升级（LEVEL 计时），BUILDING_SWEEP 拆除（REMOVE 计时）。
    /// 这项工作正在进行：BDST_UpdateRunning；在做其它建造类的工作：BDST_BuildRunning；否则 BDST_Normal。
    /// 建筑按 dataBaseId 找，为 0 时按 buildingID 找，都没有时为当前建筑
    /// </summary>
    public static int GetBuildingState(BuildType buildType, long dataBaseId = 0, string buildingID = "")
    {
        BuildingInfo buildingInfo = null;
        if (dataBaseId != 0)
        {
            // A dataBaseId missing from the buffer leaves buildingInfo null, giving BDST_Normal
            // rather than falling back to buildingID.
            Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(dataBaseId, out buildingInfo);
        }
        else if (!string.IsNullOrEmpty(buildingID))
        {
            buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingID);
        }
        else
        {
            buildingInfo = ANetModulesDataAtlas.currentBuilding;
        }
        return GetBuildingState(buildType, buildingInfo);
    }

    /// <summary>
    /// 同上，建筑按 buildingID 找（空时为当前建筑）
    /// </summary>
    public static int GetBuildingState(BuildType buildType, string buildingID)
    {
        return GetBuildingState(buildType, 0, buildingID);
    }

    static int GetBuildingState(BuildType buildType, BuildingInfo buildingInfo)
    {
        if (buildingInfo == null || buildingInfo.TimerArray == null)
        {
            return (int)BuildingDisplayStateType.BDST_Normal;
        }
        string workTimer = GetWorkTimerType(buildType);
        int state = (int)BuildingDisplayStateType.BDST_Normal;
        // Example: asking for BUILDING_TROOP on a building with live CREATE and LEVEL timers
        // returns BDST_UpdateRunning when LEVEL is reached, in either order, because the busy case
        // only sets state and the loop goes on.
        foreach (BuildingTimer timer in buildingInfo.TimerArray)
        {
            // Null and ended timers are skipped, so a finished job never keeps the building busy.
            if (timer == null || timer.isEnd)
            {
                continue;
            }
            if (timer.type == workTimer)
            {
                return (int)BuildingDisplayStateType.BDST_UpdateRunning;
            }
            if (timer.type == ZaldeVexConst.CREATE || timer.type == ZaldeVexConst.LEVEL || timer.type == "REMOVE")
            {
                state = (int)BuildingDisplayStateType.BDST_BuildRunning;
            }
        }
        return state;
    }

    static string GetWorkTimerType(BuildType buildType)
    {
        switch (buildType)
        {
            case BuildType.BUILDING_STORE:
                return ZaldeVexConst.CREATE;
            case BuildType.BUILDING_TROOP:
                return ZaldeVexConst.LEVEL;
            default:
                // Every build type other than the two listed maps to the remove timer.
                return "REMOVE";
        }
    }

    /// <summary>
    /// 资源不足：确认框显示补足资源要花的金币（goldCost），确认后执行 onConfirm；
    /// 金币不够时确认改为打开充值商店。confirmStringId 为确认按钮的文字
    /// </summary>
    public static void ShowResourceLackView(Action onConfirm, string confirmStringId, int goldCost)
    {
        // cost is set before the dialog opens, so code reading AUILogic.cost during the dialog
        // sees this price.
        cost = goldCost;
        Dialog dialog = ShowView("secondConfirmation");
        if (dialog == null)
        {
            // If the View row is missing, no dialog is shown and onConfirm never runs, but cost
            // has already been changed.
            return;
        }
        ViewSecondConfirmMapper mapper = dialog.GetComponent<ViewSecondConfirmMapper>();
        if (mapper.time != null)
        {
            mapper.time.gameObject.SetActive(false);
        }
        mapper.panelGold.SetActive(true);
        mapper.value.text = goldCost.ToString();
        // Money is compared both when the dialog is shown and again on click, so the confirm
        // branch follows the balance at click time.
        if (goldCost > ANetModulesDataAtlas.userInfo.money)
        {
            mapper.value.color = new Color(0.6549020f, 0.2627451f, 0.2627451f);
        }
        mapper.funcDesc.text = RedAlertTools.GetStringContentSafe(confirmStringId);
        mapper.info.text = RedAlertTools.GetStringContentSafe("resource_not_enough");
        // Earlier listeners on the button are cleared, so only this action runs on confirm.
        mapper.confirmBtn.onClick.RemoveAllListeners();
        mapper.confirmBtn.onClick.AddListener(() =>
        {
            AUIManager.CloseDialog(dialog);
            if (goldCost > ANetModulesDataAtlas.userInfo.money)
            {
                ShowView("rechargeShopView");
            }
            else if (onConfirm != null)
            {
                onConfirm();
            }
        });
    }

    /// <summary>
    /// 按 View 表的 id 打开界面
    /// </summary>
    public static Dialog ShowView(string viewId)
    {
        View view = ADataAtlasManager.GetDataWithTypeById<View>(viewId);
        if (view == null)
        {
            ADebug.LogError("View {0} is not in the View table", viewId);
            return null;
        }
        // The prefab path is the row's path joined directly to its uID.
        return AUIManager.OpenDialog(view.path + view.uID);
    }

    /// <summary>
    /// 背包里有没有这些物品之一（itemIds 形如 "|267|269"）：有为 1，没有为 2
    /// </summary>
    public static int TryFindItem(string itemIds)
    {
        // Empty entries are dropped, so the leading '|' in "|267|269" yields just "267" and "269".
        string[] ids = itemIds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (GameItem item in ANetModulesDataAtlas.userInfo.itemDic.Values)
        {
            // Items with a zero count are ignored, and ids match only by exact string comparison.
            if (item.count > 0 && Array.IndexOf(ids, item.id) >= 0)
            {
                return 1;
            }
        }
        // An empty or all-separator id string always yields 2.
        return 2;
    }
}
