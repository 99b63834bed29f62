/*
 * Supplies the activity center list. Initialize takes the shared activity summaries sorted by
 * state. FillItemData fills one cell per activity with name, description, icon, state tag and
 * reward marker, plus a live countdown for activities that have not ended. Each countdown adds
 * handlers to a shared timer and records their removal in onDestroyAction, which runs when cell 0
 * is filled again and in OnDestroy. A cell's detail button stores the selected activity in static
 * fields and requests its details.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewActivityCenterAdapter : ListDataAdapter
{
    List<ActivitySummaryInfo> activityList = new List<ActivitySummaryInfo>();
    /// <summary>
    /// Collects one unsubscribe step for each countdown hooked since the last reset.
    /// </summary>
    private Action onDestroyAction;
    public static int activityId;
    public static ActivitySummaryInfo activityInfo;

    private string finalUrl;
    public override void Initialize()
    {
        finalUrl = ViewRechargeShopLogicNew.ImageUrl;
        // The shared list itself is sorted in place, so other readers of it see the new order too.
        activityList = ANetModulesDataAtlas.activityInfo.activitySummaryInfoList;

        activityList.Sort((ActivitySummaryInfo a, ActivitySummaryInfo b) =>
        {
            // Ascending by the state's numeric value; List.Sort is unstable, so activities with
            // equal state may change order.
            return (int)a.activityState - (int)b.activityState;
        });
    }

    public override int GetCount()
    {
        return activityList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        // Filling cell 0 marks a new pass: handlers from the previous pass are removed before new
        // ones are added.
        if (cellindex == 0 && onDestroyAction != null)
        {
            onDestroyAction();
            onDestroyAction = null;
        }
        ViewActivityCenterCellMapper cellMapper = item.GetComponent<ViewActivityCenterCellMapper>();
        if (cellMapper == null || cellMapper.icon == null || cellMapper.cellName == null || cellMapper.desc == null || cellMapper.timer == null)
        {
            ADebug.Log("some component is miss");
            return;
        }

        if (activityList == null || cellindex >= activityList.Count)
        {
            return;
        }

        ActivitySummaryInfo info = activityList[cellindex];
        cellMapper.cellName.text = info.name;
        cellMapper.desc.text = info.desc;

        GameObject spinnerSun = item.transform.FindChild("SpinnerSun").gameObject;
        if (spinnerSun != null)
            spinnerSun.SetActive(true);

        ImageVersionShort imageVersion;

        // The version map is keyed by the full iconId here, with no prefix stripped.
        if (ANetModulesDataAtlas.imageVersionMapper.TryGetValue(info.iconId, out imageVersion))
        {
            string resIfno = imageVersion.imageFullName.Split('.')[0];
            Sprite sprite = AResource.Load<Sprite>("default/Game/Activity/" + resIfno);
            if (sprite != null)
            {
                // The spinner stays on only while a network download is pending; every other path
                // hides it.
                if (spinnerSun != null)
                    spinnerSun.SetActive(false);
                cellMapper.icon.sprite = sprite;
            }
            else
            {
                cellMapper.icon.SetNetImage(finalUrl, resIfno, () =>
                {
                    if (spinnerSun != null)
                        spinnerSun.SetActive(false);
                });
            }
        }
        else
        {
            if (spinnerSun != null)
                spinnerSun.SetActive(false);
            Sprite sprite = AResource.Load<Sprite>("default/Game/Activity/" + info.iconId);
            if (sprite != null)
            {
                cellMapper.icon.sprite = sprite;
            }
        }


        if (cellMapper.panelHaveReward != null)
            cellMapper.panelHaveReward.SetActive(info.rewardCount > 0);

        for (int i = 0; i < 3; i++)
        {
            if ((cellMapper.tagArray != null) && (cellMapper.tagArray.Length > i) && (cellMapper.tagArray[i] != null))
                cellMapper.tagArray[i].SetActive(i == (int)info.activityState);
        }

        if (cellMapper.panelTimer != null)
        {
            // Hidden by default; shown only for activities not ended whose timer type is
            // registered.
            cellMapper.panelTimer.SetActive(false);
            if (info.activityState != ActivityState.end)
            {
                Timer timer;
                if (TimerManager.timerMapper.TryGetValue(info.timer.type, out timer))
                {
                    cellMapper.panelTimer.SetActive(true);

                    DoEveryFrameHandler doEveryFrameHandler = (float elapsedSeconds, float totalSeconds) =>
                    {
                        if (info == null || null == cellMapper || null == cellMapper.timerDesc)
                            return;

                        // Prepare shows the time until start and running the time until end; any
                        // other state leaves the text unchanged.
                        if (info.activityState == ActivityState.prepare)
                        {
                            cellMapper.timerDesc.text = ZaldeVexTools.GetStringContentFormat("activestart", RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)));
                        }
                        else if (info.activityState == ActivityState.running)
                        {
                            cellMapper.timerDesc.text = ZaldeVexTools.GetStringContentFormat("over", RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)));
                        }
                    };
                    DoTimerDone doTimerDone = () =>
                    {
                        // When a countdown finishes, the whole center dialog is rebuilt if it is
                        // open.
                        if (ViewActivityCenterLogic.instance != null)
                            ViewActivityCenterLogic.instance.RefreshDialog();
                    };

                    timer.doEveryFrame += doEveryFrameHandler;
                    timer.doTimerDone += doTimerDone;

                    onDestroyAction += () =>
                    {
                        timer.doEveryFrame -= doEveryFrameHandler;
                        timer.doTimerDone -= doTimerDone;
                    };
                }
            }
        }

        if (cellMapper.panelProcess != null)
            cellMapper.panelProcess.SetActive(!string.IsNullOrEmpty(info.process));

        int temp = cellindex;
        cellMapper.btnGetDetail.onClick.RemoveAllListeners();
        cellMapper.btnGetDetail.onClick.AddListener(() =>
        {
            // Re-checks the index at click time, since the list may have changed after the cell
            // was filled.
            if (this.activityList == null || temp >= this.activityList.Count || null == this.activityList[temp])
                return;

            ViewActivityCenterAdapter.activityInfo = this.activityList[temp];
            ViewActivityCenterAdapter.activityId = ViewActivityCenterAdapter.activityInfo.id;

            ViewActivityCenterLogic.activityType = ViewActivityCenterAdapter.activityInfo.type;

            // The static fields are set before the request, so they already name the chosen
            // activity.
            ViewActivityCenterLogic.GetActivityDetailInfo(ViewActivityCenterAdapter.activityId);
        });
    }
    public void OnDestroy()
    {
        if (this.onDestroyAction != null)
        {
            // Detaches every countdown handler still hooked, then clears pending web requests
            // under the DownFromNet key.
            this.onDestroyAction();
        }
        Singleton<WebHttpManager>.Instance.ClearRequest("DownFromNet");
    }
}
