/*
 * Shows the player's union help requests in a list view and keeps that list in step with
 * UnionInfo.UserUnion. Three static flags decide when a refresh runs. OnEnable subscribes to the
 * help events and starts a timer coroutine that sets needRefresh every 3 seconds. OnHelpListUpdate
 * then rebuilds the list unless the help-all button has set lockRefresh; an incoming help request
 * sets forceRefresh, which overrides the lock. Each refresh compares the shown cells and the
 * stored helperInfoList snapshot with the current list: it removes entries that are gone, adds new
 * ones, and saves a fresh snapshot. StartEnd and OnHelpListUpdate use the widgets that Bind and
 * BindModule store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;


public class ViewUnionHelpMessagesLogic : UIViewDataBind
{

    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so it refers to the view that was
    /// activated most recently.
    /// </summary>
    public static ViewUnionHelpMessagesLogic Instance { get { return instance; } }
    private static ViewUnionHelpMessagesLogic instance;

    public ListView listViewInstance;

    public GameObject notification;

    public Button helpallButton;

    /// <summary>
    /// Snapshot of the helper list as it was last shown; OnHelpListUpdate checks each current entry
    /// against it to decide what to add.
    /// </summary>
    public List<UnionHelperInfo> helperInfoList;

    /// <summary>
    /// Set to true by the 3-second timer; a refresh runs only if it is set and lockRefresh is
    /// false, or if forceRefresh is set.
    /// </summary>
    public static bool needRefresh = false;
    /// <summary>
    /// Set on an incoming help request; it triggers a refresh even while lockRefresh is set.
    /// </summary>
    public static bool forceRefresh = false;
    /// <summary>
    /// Set by the help-all click; it blocks timer-driven refreshes until OnHelpRequestReceived
    /// clears it.
    /// </summary>
    public static bool lockRefresh = false;

    private ViewUnionHelpMessagesLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        // Taken before any update so that the first diff has a baseline.
        helperInfoList = UnionInfo.UserUnion.GetUnionHelperList();
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UnionInfo.OnHelpInfoDataUpdate += OnHelpUpdate;
        UnionInfo.OnHelpRequestReceived += OnHelpRequestReceived;
        StartCoroutine(RefreshDaemon());
    }

    IEnumerator RefreshDaemon()
    {
        while (true)
        {
            // Every 3 seconds the flag is raised and a refresh is tried; the refresh itself still
            // respects lockRefresh.
            yield return new WaitForSeconds(3f);
            needRefresh = true;
            OnHelpListUpdate();
        }
    }

    IEnumerator ForceRefreshDaemon()
    {
        while (true)
        {
            yield return null;
            if (forceRefresh && needRefresh)
            {
                OnHelpListUpdate();
                forceRefresh = false;
                needRefresh = false;
            }
        }
    }
    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnHelpInfoDataUpdate -= OnHelpUpdate;
        UnionInfo.OnHelpRequestReceived -= OnHelpRequestReceived;
        StopCoroutine(RefreshDaemon());
    }

    public override void StartEnd()
    {
        // Counts only requests made by other players, because the player's own requests are not
        // ones the help-all button can act on.
        int count = 0;
        for (int i = 0; i < helperInfoList.Count; i++)
        {
            UnionHelperInfo helperInfo = helperInfoList[i];
            if (helperInfo.joyId != ANetModulesDataAtlas.userInfo.joyId)
            {
                count++;
            }
        }

        // Empty list: show the notice and hide help-all. A non-empty list made only of the
        // player's own requests (count 0) hides both. Otherwise help-all is shown.
        if (helperInfoList.Count == 0)
        {
            notification.gameObject.SetActive(true);
            helpallButton.gameObject.SetActive(false);
        }
        else if (count == 0)
        {
            notification.gameObject.SetActive(false);
            helpallButton.gameObject.SetActive(false);
        }
        else
        {
            notification.gameObject.SetActive(false);
            helpallButton.gameObject.SetActive(true);
        }
    }

    #region IViewBinding

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "help_list":
                listViewInstance = dataBind.GetComponentInChildren<ListView>();
                // The adapter is added only if none exists, so a second bind does not attach a
                // second adapter.
                if (listViewInstance.Adapter == null)
                {
                    listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUnionHelpMessagesAdapter>();
                }
                break;

            case "panel_text":
                notification = dataBind.gameObject;
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_helpAll":
                helpallButton = button;
                helpallButton.onClick.AddListener(() =>
                {
                    // Stops periodic refreshes after the help-all click, so the list is not
                    // rebuilt until a help request arrives.
                    lockRefresh = true;
                });
                break;
        }
    }

    #endregion

    public void OnHelpListUpdate(List<UnionHelperInfo> helpList = null)
    {
        // Example: needRefresh true, lockRefresh true, forceRefresh false gives false && ... so
        // the call does nothing. With forceRefresh true it always runs.
        if (forceRefresh || (needRefresh && !lockRefresh))
        {
            // Both flags are cleared before the rebuild, so the next refresh needs a fresh timer
            // tick or a new request.
            forceRefresh = false;
            needRefresh = false;
            int count = 0;
            int myCount = 0;
            List<UnionHelperInfo> curList = UnionInfo.UserUnion.GetUnionHelperList();
            if (curList.Count == 0)
            {
                notification.gameObject.SetActive(true);
                helpallButton.gameObject.SetActive(false);
                // The list view's parent is hidden along with the list, so only the notice remains
                // visible.
                listViewInstance.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < curList.Count; i++)
                {
                    UnionHelperInfo helperInfo = curList[i];
                    if (helperInfo.joyId != ANetModulesDataAtlas.userInfo.joyId)
                    {
                        count++;
                    }
                    else
                    {
                        myCount++;
                    }
                }
                notification.gameObject.SetActive(false);
                listViewInstance.transform.parent.gameObject.SetActive(true);
                // The help-all button is shown only when at least one entry belongs to another
                // player.
                if (count == 0)
                {
                    helpallButton.gameObject.SetActive(false);
                }
                else
                {
                    helpallButton.gameObject.SetActive(true);
                }
                int index;
                // Walks the children from last to first so that RemoveAtIndex does not shift the
                // indices still to be visited; for example, with 3 children, removing index 2
                // leaves indices 0 and 1 unchanged.
                for (int i = listViewInstance.transform.childCount - 1; i >= 0; i--)
                {
                    ViewUnionHelpMessageCell child = listViewInstance.transform.GetChild(i).GetComponent<ViewUnionHelpMessageCell>();
                    // Cells whose info ContainsItem does not find in the current list are removed.
                    if (!UnionUtility.ContainsItem(curList, child.unionHelperInfo, out index))
                    {
                        listViewInstance.RemoveAtIndex(i);
                    }
                }
                for (int i = 0; i < curList.Count; i++)
                {
                    // Entries that are in the current list but not in the previous snapshot are
                    // appended as new items.
                    if (!UnionUtility.ContainsItem(helperInfoList, curList[i], out index))
                    {
                        listViewInstance.AddNewItem(curList[i]);
                    }
                }
                listViewInstance.RecalculateSize();
                // The snapshot is replaced so that the next diff compares against what is now
                // shown.
                helperInfoList = UnionInfo.UserUnion.GetUnionHelperList();
            }
        }
    }

    void OnUnionUpdate()
    {
        OnHelpListUpdate();
    }

    void OnHelpUpdate()
    {
        OnHelpListUpdate();
    }

    void OnHelpRequestReceived()
    {
        ADebug.Log("收到消息了！");
        // Clearing the lock and forcing the refresh makes the list update at once, even after a
        // help-all click.
        forceRefresh = true;
        lockRefresh = false;
        OnHelpListUpdate();
    }

    /// <summary>
    /// 实例化后回调用于初始化
    /// </summary>
    public override void OnSpawn()
    {
        // The instance is set again when the view is spawned, because OnDeSpawn clears it.
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// 物体销毁前回调用于最后的清理
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
