/*
 * Keeps reference counts for configured UI dialogs and the sub-resources they use. It chooses
 * whether each instance comes from ObjectRecycler or a plain instantiate, and unloads assets whose
 * count has dropped to zero. Awake builds the name lookups and two LRU_K lists whose OnNodeRemove
 * event calls UnLoadDialog. InstantiateDialog raises the counts and pushes names into those lists,
 * and DestoryDialog lowers them. The scene hooks unload dialogs by DialogCacheType flags, then
 * preload the flags the next scene needs. Every name in a dialog's subResData must exist in
 * subResources, because the counting loops use the lookup result directly.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
// 管理窗口缓存操作
[System.Serializable]
public class SubResourceItem
{
    public string itemName;
    public string resourcePath;
    [HideInInspector]
    public bool Cacheable = false; //窗口手动处理此标志以在卸载时释放某个子资源；
    [HideInInspector]
    public int remain = 0;
    public GameObject prefab;
}

[System.Serializable]
public class DialogItem
{
    public string description;
    public string dialogName;
    public string resoucePath;
    public DialogCacheType cacheType;
    public int preloadCount; //预加载对象池
    public GameObject prefab; 
    /// <summary>
    /// Each subResName here must match an itemName in DialogManager.subResources.
    /// </summary>
    public SubResData[] subResData;
    public SubResourceItem[] subResItems;

    [HideInInspector]
    public int remain = 0;
}

public class DialogManager : MonoBehaviour
{
    //cache config
    public string HitNormalPercent;
    public string HitRecyleablePrecent;
    /// <summary>
    /// Both capacities are read only in Awake when the LRU lists are built, so changing them later
    /// has no effect.
    /// </summary>
    public int queueCapcity = 8;
    public int lruCapcity = 10;

    public DialogItem[]     dialogs;
    public SubResourceItem[] subResources;

    public LRU_K<string> lru_2_normal;
    public LRU_K<string> lru_2_recyleable;

    /// <summary>
    /// Names instantiated since the last unload pass; UnLoadDialogWithCacheType only looks at names
    /// in this set.
    /// </summary>
    private HashSet<string> loadedDialog = new HashSet<string>();

    /// <summary>
    /// dialogname - dialogItem
    /// </summary>
    private Dictionary<string, DialogItem> dialogMap = new Dictionary<string, DialogItem>();

    private Dictionary<string, SubResourceItem> subResouceMap = new Dictionary<string, SubResourceItem>();

    private static DialogManager instance;
    public static DialogManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Returns null for a null or empty name and for a name with no configured DialogItem.
    /// </summary>
    public DialogItem GetDialog(string dialogName)
    {
        DialogItem result = null;
        if (dialogName == null || dialogName.Length == 0)
            return result;

        dialogMap.TryGetValue(dialogName, out result);
        return result;
    }

    public SubResourceItem GetSubResouceItem(string subResName)
    {
        SubResourceItem result = null;
        if (subResName == null || subResName.Length == 0)
            return result;
        subResouceMap.TryGetValue(subResName, out result);
        return result;
    }

    void Awake()
    {
        // Destroys the older component, not its GameObject, so Instance refers only to the newest
        // manager.
        if (instance != null && instance != this)
        {
            Destroy(instance);
        }
        instance = this;

        // The lookups must exist before anything calls GetDialog or GetSubResouceItem.
        RemapDialogs();

        // Removal from an LRU calls UnLoadDialog, but that method returns early while remain is
        // positive, so open dialogs keep their assets.
        lru_2_normal = new LRU_K<string>(queueCapcity, lruCapcity, 2);
        lru_2_normal.OnNodeRemove += UnLoadDialog;

        lru_2_recyleable = new LRU_K<string>(queueCapcity, lruCapcity, 2);
        lru_2_recyleable.OnNodeRemove += UnLoadDialog;
    }

    private void RemapDialogs()
    {
        foreach (SubResourceItem res in subResources)
        {
            if (res != null && res.itemName != null && res.itemName.Length > 0)
            {
                // A repeated itemName throws here, while a repeated dialogName below is only
                // logged and the later entry replaces the earlier one.
                subResouceMap.Add(res.itemName, res);
            }
        }

        foreach (DialogItem item in dialogs)
        {
            if (item != null && item.dialogName != null && item.dialogName.Length > 0)
            {
                if (dialogMap.ContainsKey(item.dialogName))
                {
                    Debug.LogError(item.dialogName + " , Allready Exist!");
                }
                dialogMap[item.dialogName] = item;

                if (item.cacheType != DialogCacheType.AutoCache)
                {
                    //根据存储模式，只有这些子资源会被回收并释放
                    for(int i= 0; i < item.subResData.Length; i++)
                    {
                        GetSubResouceItem(item.subResData[i].subResName).Cacheable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 返回可用窗口
    /// </summary>
    public GameObject InstantiateDialog(Framework.Dialog dialogPrefab)
    {
        if (dialogPrefab == null)
            return null;

        string dialogName = dialogPrefab.dialogName;

        DialogItem dialogItem = GetDialog(dialogName);
        if (dialogItem == null)
        {
            return Tools.InActiveInstantiate(dialogPrefab.gameObject);
        }
        // Remembered so the prefab is visible on the item; UnLoadDialog clears it again.
        dialogItem.prefab = dialogPrefab.gameObject;

        // Each instance raises the dialog count and every listed sub-resource count by one;
        // DestoryDialog lowers the same counters.
        ++dialogItem.remain; // count this dialog.

        for (int i = 0; i < dialogItem.subResData.Length; i++)
        {
            string res_name = dialogItem.subResData[i].subResName;
            GetSubResouceItem(res_name).remain++;
        }

        if (!loadedDialog.Contains(dialogName))
        {
            loadedDialog.Add(dialogName);
        }

        // AutoCache goes to the normal list, AlwaysCache to neither list, and any other type to
        // the recyclable list.
        if (dialogItem.cacheType == DialogCacheType.AutoCache)
        {
            lru_2_normal.Push(dialogName);
        }
        else if(dialogItem.cacheType != DialogCacheType.AlwaysCache)
        {
            lru_2_recyleable.Push(dialogName);
        }
	        //为保证所有窗口都支持缓存
	        OnLRUChanged();

        // The pool is used only for non-AutoCache dialogs while OptimizeManager.useObjectRecycler
        // is on.
        if (dialogItem.cacheType == DialogCacheType.AutoCache||!OptimizeManager.useObjectRecycler)
        {
            return Tools.InActiveInstantiate(dialogPrefab.gameObject);
        }
        else
        {
            return ObjectRecycler.Instance.InstantiatePrefab(dialogPrefab.gameObject, false);
        }
    }

    public void DestoryDialog(Framework.Dialog dialogObject)
    {
        string dialogName = dialogObject.dialogName;

        DialogItem dialogItem = GetDialog(dialogName);

        //处理回收站；
        ObjectRecycler.Instance.Deactivate(dialogObject.gameObject, true);

        if (dialogItem == null)
            return;

        // Counts change only for names still in loadedDialog; any other close is logged as an
        // error and leaves the counts alone.
        if (loadedDialog.Contains(dialogName))
        {
            --dialogItem.remain; // count this dialog.

            for (int i = 0; i < dialogItem.subResData.Length; i++)
            {
                GetSubResouceItem(dialogItem.subResData[i].subResName).remain--;
            }

            //需要处理卸载逻辑是在switch city时的事
        }
        else
        {
            ADebug.LogError("Dialog closed without loaded! : " + dialogItem.dialogName);
        }
    }


    public GameObject InstantiateListCell(GameObject cellPrefab)
    {
        // The lookup uses the prefab's GameObject name, so a cell is pooled only if that name
        // equals a sub-resource itemName.
        string prefabName = cellPrefab.name;

        SubResourceItem subResource = GetSubResouceItem(prefabName);
        if (subResource != null && subResource.Cacheable && OptimizeManager.useObjectRecycler)
        {
            return ObjectRecycler.Instance.InstantiatePrefab(cellPrefab, false);
        }
        else
        {
            return Tools.InActiveInstantiate(cellPrefab);
        }
    }

    public void UnLoadDialog(string dialogName)
    {
        DialogItem dialogItem = GetDialog(dialogName);
        // This early return is what keeps LRU removal and scene unloads from releasing a dialog
        // that is still open.
        if (dialogItem.remain > 0)
            return;

        dialogItem.remain = 0;
        dialogItem.prefab = null;

        // AResource.UnLoad drops the path from its cache and passes the prefab to
        // ObjectRecycler.UnLoadPrefab.
        AResource.UnLoad(dialogItem.resoucePath);
        ADebug.Log(string.Format("卸载窗口资源：{0} 名称：{1}",dialogItem.dialogName,dialogItem.description));

        for (int i = 0; i < dialogItem.subResData.Length; i++)
        {
            SubResourceItem sub = GetSubResouceItem(dialogItem.subResData[i].subResName);
            // A sub-resource shared by several dialogs is released only when no open dialog still
            // counts it.
            if (sub.remain == 0)
            {
                sub.prefab = null;
                AResource.UnLoad(sub.resourcePath);
                ADebug.Log(string.Format("卸载窗口子资源：{0} 名称：{1}", sub.resourcePath, sub.itemName));
            }
        }
    }

    void OnLRUChanged()
    {
        // Outside the editor, no LRU strings are built.
        if(Tools.IsEditor())
        {
            HitNormalPercent = lru_2_normal.ToString();
            HitRecyleablePrecent = lru_2_recyleable.ToString();
        }

    }

    /// <summary>
    /// 根据窗口自身引用次数处理卸载；并清空LRU 收掉队列
    /// 未给队列操作开辟接口，后续全清
    /// </summary>
    /// <param name="unloadType"></param>
    public void UnLoadDialogWithCacheType(DialogCacheType unloadType)
    {
        // Names are collected here and removed after the loop, because changing a HashSet while
        // enumerating it throws.
        List<string> dialogs = new List<string>();
        foreach (string key in loadedDialog)
        {
            DialogItem dialogItem = GetDialog(key);

            if (dialogItem.remain > 0)
                continue;

            // AlwaysCache dialogs are never unloaded by this method.
            if (dialogItem.cacheType == DialogCacheType.AlwaysCache)
                continue;

            // AutoCache dialogs with no open instance are unloaded on every call, whatever flags
            // unloadType holds.
            if (dialogItem.cacheType == DialogCacheType.AutoCache)
            {
                dialogs.Add(key);
                lru_2_normal.Remove(key);
                UnLoadDialog(key);
                continue;
            }

            // This is a flags test. For example, OnSwitchToCity passes CommonCacheInWorld |
            // CacheInUserUsing, so a dialog holding either flag is unloaded, while one with only
            // CacheInCity is kept.
            if ((dialogItem.cacheType & unloadType) > 0)
            {
                dialogs.Add(key);
                lru_2_recyleable.Remove(key);
                UnLoadDialog(key);
            }
        }

        for (int i = 0; i < dialogs.Count; i++)
        {
            loadedDialog.Remove(dialogs[i]);
        }

        // After the per-path unloads, Unity frees assets that nothing references any more.
        AResource.UnloadUnusedAssets();
    }

    public void PreLoadDialogResource(DialogCacheType preloadCacheType)
    {
        for (int i = 0; i < dialogs.Length; i++)
        {
            DialogItem dialogItem = dialogs[i];
            // A dialog is preloaded when its cacheType shares at least one flag with the argument
            // and its preloadCount is positive.
            if (dialogItem != null && (dialogItem.cacheType & preloadCacheType) > 0 && dialogItem.preloadCount > 0)
            {
                // AResource.Load caches the prefab under resoucePath, the same key UnLoadDialog
                // later passes to AResource.UnLoad.
                Framework.Dialog objPrefab = AResource.Load<Framework.Dialog>(dialogItem.resoucePath);
                if (objPrefab != null)
                {
                    if(Tools.IsEditor())
                        dialogItem.prefab = objPrefab.gameObject;

                    // Creates preloadCount pooled copies before any dialog asks for one.
                    ObjectRecycler.Instance.PreInstantiateObject(objPrefab.gameObject, dialogItem.preloadCount);

                    //预加载项
                    for (int j = 0; j < dialogItem.subResData.Length; j++)
                    {
                        SubResData subData = dialogItem.subResData[j];
                        SubResourceItem subItem = GetSubResouceItem(subData.subResName);
                        // Sub-resources use the preloadCount on their own SubResData entry, not
                        // the dialog's count.
                        if (subData.preloadCount > 0)
                        {
                            GameObject subPrefab = AResource.Load<GameObject>(subItem.resourcePath);
                            if (subPrefab != null)
                            {
                                ObjectRecycler.Instance.PreInstantiateObject(subPrefab, subData.preloadCount);
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnLoading()
    {
		//卸载之前的资源
	   UnLoadDialogWithCacheType(DialogCacheType.CacheInWorld);
	   // Dialogs cached for the world are released first; the city-related flags are preloaded
	   // afterwards.
	   PreLoadDialogResource(DialogCacheType.CacheInCity | DialogCacheType.CacheInUserUsing | DialogCacheType.CommonCacheInCity);
    }

    //第二项需求，用户第一次进入此场景不需要回收上一场景，第二次进入切换城市则不需要自动进入此流程，因此场景内触发
    public void OnSwitchToWorld()
    {
		// City and user-using dialogs are released before the world dialogs are preloaded.
		UnLoadDialogWithCacheType(DialogCacheType.CommonCacheInCity | DialogCacheType.CacheInUserUsing);

        PreLoadDialogResource(DialogCacheType.CacheInWorld);
    }

    public void OnSwitchToCity()
    {
        UnLoadDialogWithCacheType(DialogCacheType.CommonCacheInWorld | DialogCacheType.CacheInUserUsing);

        PreLoadDialogResource(DialogCacheType.CacheInCity);
    }


}
