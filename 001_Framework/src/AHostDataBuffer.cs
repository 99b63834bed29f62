/*
 * Caches the city-map scene layout as a singleton. Slot and lock areas are keyed by the text after
 * the first underscore in their child object names, and building records are keyed by database id.
 * InitalizeSlot and InitalizeLock must run before RefreshLock, LoadSlotEffect or CreateBuilding,
 * because those look up the two dictionaries. CreateBuilding instantiates the building prefab over
 * a slot and disables the slot's own button, image and collider. It also removes the slot marker
 * effect that LoadSlotEffect placed. RemoveAllBuilding undoes that per slot. A separate static map
 * indexes Techupgrade config rows by tech id and level.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AHostDataBuffer : Singleton<AHostDataBuffer>
{
    /// <summary>
    /// Used as the first argument of every error log so the messages can be traced to this class.
    /// </summary>
    private const string TAG = "AHostDataBuffer";

    /// <summary>
    /// Keyed by the part of each slot object's name after the first underscore, as filled by
    /// InitalizeSlot.
    /// </summary>
    public Dictionary<string, BuildArea> SlotDic = new Dictionary<string, BuildArea>();

    /// <summary>
    /// Keyed by baseland id taken from the lock object's name, as filled by InitalizeLock. Read
    /// only through GetLock.
    /// </summary>
    private Dictionary<string, LockArea> BaselandDic = new Dictionary<string, LockArea>();

    private string bbm;

    /// <summary>
    /// Keyed by database id. GetBuildingBySlotID, GetResearchCenterBuildingInfo and
    /// RefreshHospitalAndRepair all scan it linearly. CreateBuilding does not add to it.
    /// </summary>
    public Dictionary<long, BuildingInfo> BuildingDataDic = new Dictionary<long, BuildingInfo>();

    //等待解锁点的id，在点击解锁后会进行然后用于请求解锁该点
    public string UnlockBaselandId
    {
        get { return bbm; }
        set { bbm = value; }
    }


    /// <summary>
    /// 清理缓存的数据
    /// </summary>
    public void Clear()
    {
        // The static TechUpgradeDic and the pending baseland id are not reset here.
        SlotDic.Clear();
        BaselandDic.Clear();
        BuildingDataDic.Clear();
    }


    /// <summary>
    /// 初始化槽位
    /// </summary>
    /// <param name="slotParentTR"></param>
    public void InitalizeSlot(Transform slotParentTR)
    {
        // Rebuilding from scratch means a second call replaces the previous slots instead of
        // merging with them.
        SlotDic.Clear();
        //如果不为空，那么就添加childTR到dictionary
        for (int i = 0; slotParentTR != null && i < slotParentTR.childCount; i++)
        {
            Transform tr = slotParentTR.GetChild(i);
            // For a child named "Slot_12" the key is "12". A name without an underscore gives a
            // one-element array, so it is logged and skipped. Two children with the same key make
            // Dictionary.Add throw.
            string[] temp = tr.name.Split('_');
            if (temp == null || temp.Length < 2)
            {
                ADebug.LogError("[{0}] the slot name = {1} can't be split", TAG, tr.name);
            }
            else
            {
                string key = temp[1];
                BuildArea area = new BuildArea();
                area.HostTR = tr;
                area.SlotName = key;
                SlotDic.Add(key, area);
            }
        }
    }

    /// <summary>
    /// 添加槽位特效
    /// </summary>
    public void LoadSlotEffect()
    {
        foreach (KeyValuePair<string,BuildArea> item in SlotDic)
        {
            string slotId = item.Value.SlotName;
            // An effect is added only when the slot exists in the Basebuildingslot config, its
            // position is nonzero, and no building stands on it. The config lookup runs twice per
            // slot.
            if (ADataAtlasManager.GetDataWithTypeById<Basebuildingslot>(slotId) != null && 
                ADataAtlasManager.GetDataWithTypeById<Basebuildingslot>(slotId).position != 0 &&
                null == GetBuildingBySlotID(slotId))
            {
                //基地
                if (item.Value.HostTR.childCount == 0)
                {
                    GameObject buildAreadEffect = UnityEngine.Object.Instantiate(CityMapManager.instance.buildAreadEffect) as GameObject;
                    buildAreadEffect.transform.SetParent(item.Value.HostTR);
                    buildAreadEffect.transform.localPosition = Vector3.zero;
                    buildAreadEffect.transform.localScale = Vector3.one;
                    buildAreadEffect.transform.localEulerAngles = Vector3.zero;
                }
            }
        }
    }


    #region Slot

    /// <summary>
    /// 获取槽位
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BuildArea GetSlot(string key)
    {
        BuildArea value;
        // A missing key is logged and returns null, so callers such as GetSlotGO and
        // CreateBuilding must handle null.
        if (SlotDic.TryGetValue(key, out value))
            return value;
        ADebug.LogError("[{0}] the slot dict doesn't contain key = {1}", TAG, key);
        return null;
    }

    public GameObject GetSlotGO(string key)
    {
        BuildArea value = GetSlot(key);
        return value != null ? value.HostTR.gameObject : null;
    }

    #endregion

    #region Lock

    public void InitalizeLock(Transform lockParentTR)
    {
        BaselandDic.Clear();
        // Unlike InitalizeSlot, this does not check the name. A child name without an underscore
        // throws IndexOutOfRangeException, and a duplicate key throws on Add.
        for (int i = 0; i < lockParentTR.childCount; i++)
        {
            Transform tr = lockParentTR.GetChild(i);
            //05_BaseLand1
            string key = tr.name.Split('_')[1];
            BaselandDic.Add(key, new LockArea(key, tr));
        }
    }

    public void RefreshLock()
    {
        // Nothing is done until the lock areas exist and city data has arrived. Otherwise the
        // current-city lookup below would have no entry to read.
        if (BaselandDic.Count <= 0 || 0 == ANetModulesDataAtlas.cityDic.Count)
            return;

        foreach (KeyValuePair<string, Baseland> item in ADataAtlasManager.GetDataWithType<Baseland>())
        {
            // Baselands that start unlocked have no lock visuals to toggle, so only the others are
            // processed.
            if (!item.Value.initUnlock)
            {
                LockArea value = GetLock(item.Key);
                // An unlocked baseland hides all three lock visuals and shows every slot it
                // contains. A locked one does the opposite.
                if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].unlockBaselandList.Contains(item.Key))
                {
                    value.showLock.SetActive(false);
                    value.openable.SetActive(false);
                    value.levelInfo.SetActive(false);
                    for (int i = 0; i < item.Value.containSlots.Count; i++)
                    {
                        GetSlotGO(item.Value.containSlots[i]).SetActive(true);
                    }
                }
                else
                {
                    value.showLock.SetActive(true);
                    // The "openable" marker shows only when the CityCenter level meets the
                    // baseland's unlockCondition. For example, level 6 against a condition of 6
                    // shows it, and level 5 hides it.
                    value.openable.SetActive(ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") >= item.Value.unlockCondition);
                    value.levelInfo.SetActive(true);
                    for (int i = 0; i < item.Value.containSlots.Count; i++)
                    {
                        GetSlotGO(item.Value.containSlots[i]).SetActive(false);
                    }
                }
            }
        }
    }

    public LockArea GetLock(string key)
    {
        LockArea value;
        if (BaselandDic.TryGetValue(key, out value))
            return value;
        ADebug.LogError("[{0}] the baseland dict doesn't contain key = {1}", TAG, key);
        return null;
    }

    #endregion

    #region Building

    /// <summary>
    /// 创建建筑
    /// </summary>
    /// <param name="id"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public Transform CreateBuilding(long id, BuildingInfo info)
    {
        // 槽位检查
        Transform tr = Singleton<AHostDataBuffer>.Instance.GetBuildingBySlotID(info.slotId);
        if (tr != null)
        {
            ADebug.LogError("{0} 那块地有建筑重复了，左转找服务器！", info.slotId);
            return tr;
        }

        // 创建建筑
        BuildArea area = GetSlot(info.slotId);
        if (null == area)
            return null;

        // The empty slot's button, image and collider are turned off so clicks go to the building
        // rather than the empty plot. RemoveAllBuilding turns them back on.
        if (area.Btn != null)
            area.Btn.enabled = false;
        if (area.Img != null)
            area.Img.enabled = false;
        if (area.Col != null)
            area.Col.enabled = false;

        //建筑位置特效
        Transform buildAreadEffect = area.HostTR.FindChild("buildAreadEffect(Clone)");
        if (buildAreadEffect != null)
        {
            UnityEngine.Object.Destroy(buildAreadEffect.gameObject);
        }

        // 资源加载与位置调整
        GameObject go = AUIManager.InstantiatePrefab(area.HostTR.parent.gameObject, "default/Game/Prefabs/Building/" + info.buildingID, false);

        go.name = id.ToString();
        go.transform.localScale = area.HostTR.localScale;
        go.transform.localRotation = area.HostTR.localRotation;
        go.transform.position = area.HostTR.position + new Vector3(0, -3, 0);
        // Storing the transform on info is what lets GetBuildingBySlotID, GetBuilding and
        // RemoveAllBuilding reach this object later.
        info.buildTR = go.transform;

        // A "timerParent" child is created with the building's pose. It is made before the timer
        // setup below runs.
        GameObject TimerGO = new GameObject();
        TimerGO.transform.SetParent(go.transform, false);
        TimerGO.transform.position = go.transform.position;
        TimerGO.transform.rotation = go.transform.rotation;
        TimerGO.transform.localScale = go.transform.localScale;
        TimerGO.name = "timerParent";


        // 头顶按钮添加
        try
        {
            ButtonBuilding.BuildingStateChange(id, go);
            TimerManager.SetBuildingTimer(info);
            ATargetPickManager.instance.SpawnBuildingName(id, info.buildingID, go.transform);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }


        // 建筑物上的UI处理
        switch (info.buildingID)
        {
            case "Embassy":
                ButtonBuilding.OnUnionHelpOccured(info, UnionInfo.UserUnion.GetUnionHelperNum());
                break;
            case "NuclearReactor":
                // The reactor gets its own canvas sorted one above the city map's UIDepth order,
                // plus a raycaster so it can receive UI clicks.
                Canvas cav = go.GetComponentSafe<Canvas>();
                go.AddComponentSafe<GraphicRaycaster>();
                cav.overrideSorting = true;
                cav.sortingOrder = CityMapManager.instance.GetComponent<UIDepth>().order + 1;
                break;
            case "NewsService":
                go.GetComponent<ButtonBuilding>().enabled = GameSwitch.GetSocialCenterSwitch();
                break;
        }

        return go.transform;
    }

    public void RemoveAllBuilding()
    {
        // Each record is handled in its own try, and errors are swallowed so one bad slot does not
        // stop the rest. Records stay in BuildingDataDic after their objects are destroyed.
        ATargetPickManager.instance.RemoveAllPicks();

        foreach (KeyValuePair<long, BuildingInfo> item in BuildingDataDic)
        {
            try
            {
                BuildArea area = GetSlot(item.Value.slotId);
                area.Btn.enabled = true;
                area.Img.enabled = true;
                if (area.Col != null)
                    area.Col.enabled = true;
                if (item.Value.buildTR != null)
                    UnityEngine.Object.DestroyImmediate(item.Value.buildTR.gameObject);

            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// 通过建筑槽位ID找对应的建筑
    /// </summary>
    /// <param name="slotId"></param>
    /// <returns></returns>
    public Transform GetBuildingBySlotID(string slotId)
    {
        // Returns the first record whose slotId matches, in dictionary enumeration order.
        foreach (KeyValuePair<long, BuildingInfo> item in BuildingDataDic)
        {
            BuildingInfo info = item.Value;
            if (info != null && info.slotId == slotId)
                return info.buildTR;
        }
        return null;
    }

    /// <summary>
    /// 通过建筑ID获取对应的建筑,与工厂id不同
    /// </summary>
    /// <param name="dataBaseId"></param>
    /// <returns></returns>
    public Transform GetBuilding(long dataBaseId)
    {
        BuildingInfo tempData;
        if (Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(dataBaseId, out tempData))
            return tempData.buildTR;

        return null;
    }

    /// <summary>
    /// 本城的科技中心的建筑信息，没有科技中心时为 null
    /// </summary>
    public BuildingInfo GetResearchCenterBuildingInfo()
    {
        // Returns the first record whose buildingID equals Building.researchCenter, or null when
        // none matches.
        foreach (KeyValuePair<long, BuildingInfo> item in BuildingDataDic)
        {
            BuildingInfo info = item.Value;
            if (info != null && info.buildingID == Building.researchCenter)
                return info;
        }
        return null;
    }

    /// <summary>
    /// 刷新医院和保障所建筑的红十字
    /// </summary>
    public void RefreshHospitalAndRepair()
    {
        // For each Hospital or Repairer with a spawned object, the "ready" child is shown only
        // while ViewTreatmentLogic.armySum for that building type is above zero.
        if (Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Count > 0)
        {
            foreach (var dic in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
            {
                if (dic.Value.buildingID == "Hospital" || dic.Value.buildingID == "Repairer")
                {
                    Transform tr = GetBuilding(dic.Value.dataBaseId);
                    if (tr != null)
                    {
                        GameObject go = ZaldeVexTools.FindDeepChild(tr, "ready").gameObject;
                        if (go != null)
                            go.SetActive((ViewTreatmentLogic.armySum(dic.Value.buildingID) > 0));
                    }
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// 升级突破建筑，这里需要建筑等级和科技等级的映射关系
    /// </summary>
    public void InitalizeTechUpgradeMapper()
    {
        // Builds a techID-to-level-to-row lookup from the Techupgrade config. The map is static,
        // so it is shared by every instance and is not emptied by Clear.
        Dictionary<string, Techupgrade> techupgradeDic = ADataAtlasManager.GetDataWithType<Techupgrade>();
        foreach (KeyValuePair<string, Techupgrade> item in techupgradeDic)
        {
            if (TechUpgradeDic.ContainsKey(item.Value.techID))
            {
                // Meeting a (techID, level) pair that is already stored ends the whole method at
                // once, so no later rows are added. Repeat calls therefore stop at the first row
                // that is already present.
                if (TechUpgradeDic[item.Value.techID].ContainsKey(item.Value.level))
                    return;
                TechUpgradeDic[item.Value.techID].Add(item.Value.level, item.Value);
            }
            else
            {
                Dictionary<int, Techupgrade> levelDic = new Dictionary<int, Techupgrade>();
                levelDic.Add(item.Value.level, item.Value);
                TechUpgradeDic.Add(item.Value.techID, levelDic);
            }
        }
    }

    /// <summary>
    /// 通过科技ID和科技等级索取对应的科技信息
    /// </summary>
    /// <param name="techID"></param>
    /// <param name="techLevel"></param>
    /// <returns></returns>
    public bool GetTechUpgradeByTechIDAndTeckLevel(string techID, int techLevel, out Techupgrade techupgrade)
    {
        // techID must already be a key in the map, or the indexer throws KeyNotFoundException. A
        // missing level only returns false with techupgrade left at default.
        return TechUpgradeDic[techID].TryGetValue(techLevel, out techupgrade);
    }

    private static Dictionary<string, Dictionary<int, Techupgrade>> TechUpgradeDic = new Dictionary<string, Dictionary<int, Techupgrade>>();
}
