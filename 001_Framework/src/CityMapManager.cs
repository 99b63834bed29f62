/*
 * Lays out the current city from ANetModulesDataAtlas on the map through the AHostDataBuffer
 * singleton, and keeps it in step with later data. Initalize clears the buffer and sets up slots,
 * lock lands and the tech mapper. It then runs RefreshAllBuilding, DisplayArmy and the
 * social-center bubble, and only then calls onComplete. Static fields expose the live instance,
 * its scroll rect, the map root and UI flags shared with other screens. Chests for the case event
 * are kept in a list and removed last-placed first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主城地图：按 ANetModulesDataAtlas 当前城市的数据在槽位上摆出建筑（ButtonBuilding，经 AHostDataBuffer），
/// 显示未解锁的地块、驻守的部队、随机事件的宝箱、社交中心的气泡；记录玩家点中的槽位（建造界面用），
/// 对话框关闭时把地图移回原处。
/// 场景里：本物体（带 UIDepth）下有 CityScrollRect，其 content 下有 slotLayer（槽位，名为"序号_槽位id"，带 Button/MyImage）、
/// lockLayer（地块，名为"序号_地块id"）、pathLayer（部队行走的路点，第 n 个为路点 n）、armyLayer（按兵种 id 命名的驻守部队）、
/// boxLayer（宝箱出现的点）与 onlineReward（在线奖励的位置）。
/// </summary>
public class CityMapManager : MonoBehaviour
{
    public static CityMapManager instance;
    public static CityScrollRect myScrollRect;
    // 主城地图的根物体（切到世界地图时隐藏）
    public static GameObject cityMap;

    // 玩家点中的空槽位：id、物体、可建的建筑
    public static string currentSlotID;
    public static GameObject currentSlotGameObject;
    public static List<string> currentSlotLimitation;

    // 正在显示任务完成的奖励；期间升级的提示等奖励关闭后再显示
    public static bool isCompleteTask = false;
    public static bool isUserLevelUp = false;
    // 社交中心的气泡倒计时已到
    public static bool canShowFacebookBubble = false;

    public Transform slotLayer;
    public Transform lockLayer;
    public Transform pathLayer;
    public Transform armyLayer;
    public Transform boxLayer;
    public Transform onlineReward;
    // 空槽位上的特效
    public GameObject buildAreadEffect;
    // 随机事件的宝箱
    public GameObject boxPrefab;
    // 地图移动的时间
    public float moveTime = 0.3f;

    private List<GameObject> boxes = new List<GameObject>();

    void Awake()
    {
        // The last map to wake takes over these statics.
        instance = this;
        cityMap = gameObject;
        // Passing true includes inactive children, so the scroll rect is found even while hidden.
        myScrollRect = GetComponentInChildren<CityScrollRect>(true);
        // This is removed again in OnDestroy, so a destroyed map stops receiving level-up events.
        ANotifications.onUserLevelUp += OnUserLevelUp;
    }

    void OnDestroy()
    {
        ANotifications.onUserLevelUp -= OnUserLevelUp;
        // If another map has already replaced this one as instance, its statics are left alone.
        if (instance == this)
        {
            instance = null;
            myScrollRect = null;
            cityMap = null;
        }
    }

    /// <summary>
    /// 摆出当前城市：槽位、地块、全部建筑、驻守部队
    /// </summary>
    public void Initalize(Action onComplete)
    {
        AHostDataBuffer buffer = Singleton<AHostDataBuffer>.Instance;
        // Building objects are removed first and the buffer is cleared second, so the rebuild
        // starts from an empty map.
        buffer.RemoveAllBuilding();
        buffer.Clear();
        buffer.InitalizeSlot(slotLayer);
        // lockLayer is optional; without it, no lock lands are set up.
        if (lockLayer != null)
        {
            buffer.InitalizeLock(lockLayer);
        }
        buffer.InitalizeTechUpgradeMapper();
        // This runs after the slot setup above. It returns early if the current city is missing
        // from cityDic.
        RefreshAllBuilding();
        DisplayArmy();
        RefreshSocialCenterPickTarget();
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// 按当前城市的数据刷新全部建筑：新的建出来，已有的更新状态，没有了的拆掉
    /// </summary>
    public static void RefreshAllBuilding()
    {
        CityInfo cityInfo;
        if (instance == null || !ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return;
        }
        AHostDataBuffer buffer = Singleton<AHostDataBuffer>.Instance;

        // Ids are collected first and removed in a second loop, so the Keys enumeration is not
        // disturbed if removing changes the dictionary.
        List<long> removedList = new List<long>();
        foreach (long dataBaseId in buffer.BuildingDataDic.Keys)
        {
            if (!cityInfo.buildingDataDic.ContainsKey(dataBaseId))
            {
                removedList.Add(dataBaseId);
            }
        }
        for (int i = 0; i < removedList.Count; i++)
        {
            ButtonBuilding.RemoveBuildingInfo(removedList[i]);
        }

        foreach (BuildingInfo info in cityInfo.buildingDataDic.Values)
        {
            BuildingInfo oldInfo;
            // There are three cases. A new BuildingInfo for a building already on the map takes
            // over the old object's transform. A building with no entry, or whose object is gone,
            // is created. The same info object already placed only refreshes its state.
            if (buffer.BuildingDataDic.TryGetValue(info.dataBaseId, out oldInfo) && oldInfo != info && oldInfo.buildTR != null)
            {
                // This is called with the new info before it inherits buildTR and replaces the
                // buffer entry.
                ButtonBuilding.BuildingCompnentStateChange(info);
                info.buildTR = oldInfo.buildTR;
                buffer.BuildingDataDic[info.dataBaseId] = info;
                ButtonBuilding.BuildingStateChange(info.dataBaseId, info.buildTR.gameObject);
            }
            else if (oldInfo == null || oldInfo.buildTR == null)
            {
                // The entry is stored before CreateBuilding, so the buffer already holds the info
                // when the object is built.
                buffer.BuildingDataDic[info.dataBaseId] = info;
                buffer.CreateBuilding(info.dataBaseId, info);
            }
            else
            {
                ButtonBuilding.BuildingStateChange(info.dataBaseId, info.buildTR.gameObject);
            }
        }

        // Slot effects and lock lands are refreshed once, after every building is settled.
        buffer.LoadSlotEffect();
        buffer.RefreshLock();
    }

    /// <summary>
    /// 对话框关闭：把地图移回打开前的位置
    /// </summary>
    public static void MoveBackFromDialog(Dialog dialog)
    {
        // The map moves only when the scroll rect has marked a move-back as needed.
        if (myScrollRect != null && myScrollRect.isNeedMoveBack)
        {
            myScrollRect.MoveBack(null);
        }
    }

    #region 部队

    /// <summary>
    /// 城里驻守的部队：armyLayer 下按兵种 id 命名的部队，有驻守的兵时显示
    /// </summary>
    public void DisplayArmy()
    {
        CityInfo cityInfo;
        if (armyLayer == null || !ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return;
        }
        for (int i = 0; i < armyLayer.childCount; i++)
        {
            Transform army = armyLayer.GetChild(i);
            Dictionary<ZaldeVexConst.ArmyState, RoleArmy> armies;
            RoleArmy defend;
            // A child shows only when its name is an army id in roloArmyDic with a defend entry
            // whose count is above 0. A defend count of 0 hides it.
            bool hasArmy = cityInfo.roloArmyDic.TryGetValue(army.name, out armies)
                && armies.TryGetValue(ZaldeVexConst.ArmyState.defend, out defend) && defend.count > 0;
            army.gameObject.SetActive(hasArmy);
        }
    }

    #endregion

    #region 宝箱（随机事件 event.case）

    /// <summary>
    /// 放一个宝箱（已有的个数达到事件数时不再放），点击领取奖励；isDrop：从天而降
    /// </summary>
    public void CreateNewBox(bool isDrop)
    {
        int caseCount;
        // If the case event is not in EventsMap, caseCount stays 0 and no box is placed.
        ASceneEventManager.EventsMap.TryGetValue(ASceneEventManager.CASE_CONST, out caseCount);
        if (boxPrefab == null || boxLayer == null || boxes.Count >= caseCount)
        {
            return;
        }
        // Points are reused in turn: with 3 points, the fourth box goes on point 0 again. With no
        // points, the box sits on boxLayer itself.
        Transform point = boxLayer.childCount > 0 ? boxLayer.GetChild(boxes.Count % boxLayer.childCount) : boxLayer;
        GameObject box = Instantiate(boxPrefab);
        box.transform.SetParent(point, false);
        box.transform.localPosition = Vector3.zero;
        Button button = box.GetComponentInChildren<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                // Every box sends the same reward request. Which box then disappears is decided by
                // DeleteLastBox, not by the box clicked.
                ASceneEventManager.SendGetEventsReward(ASceneEventManager.CASE_CONST, 0);
            });
        }
        if (isDrop)
        {
            // The box starts at zero scale and grows to full size over moveTime, overshooting with
            // OutBack.
            box.transform.localScale = Vector3.zero;
            box.transform.DOScale(Vector3.one, moveTime).SetEase(Ease.OutBack);
        }
        boxes.Add(box);
    }

    /// <summary>
    /// 领取后去掉最后放的宝箱
    /// </summary>
    public void DeleteLastBox()
    {
        if (boxes.Count == 0)
        {
            return;
        }
        // The box is taken from the end of the list, so the last box placed goes first.
        GameObject box = boxes[boxes.Count - 1];
        boxes.RemoveAt(boxes.Count - 1);
        // The object may already be destroyed; Unity's null check then skips Destroy.
        if (box != null)
        {
            Destroy(box);
        }
    }

    #endregion

    #region 社交中心气泡、升级提示

    /// <summary>
    /// 社交中心（NewsService）头顶的气泡：倒计时已到且开启了 Facebook 邀请时显示，点击打开绑定/好友界面
    /// </summary>
    public static void RefreshSocialCenterPickTarget()
    {
        if (instance == null)
        {
            return;
        }
        // Returns quietly when the social center is not on the map.
        ButtonBuilding socialCenter = ButtonBuilding.FindBB("NewsService");
        if (socialCenter == null)
        {
            return;
        }
        if (canShowFacebookBubble && GameSwitch.IsBtnOpen("FBInvite"))
        {
            // The pick is spawned once and reused while the bubble stays on.
            if (socialCenter.targetPick == null)
            {
                socialCenter.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, socialCenter.transform, 100,
                    ADataAtlasManager.GetDataWithTypeById<Iconlist>("facebookBubble"));
            }
            // Listeners are cleared so a click runs the bubble action instead of the building's
            // normal one. The else branch restores the normal handler.
            socialCenter.onClick.RemoveAllListeners();
            ButtonBuilding.ButtonAddEvent(socialCenter, () =>
            {
                // The flag is cleared before the method runs again, so that run takes the else
                // branch and one click removes the bubble.
                canShowFacebookBubble = false;
                ACustomExpression.ClickFacebookBubble();
                RefreshSocialCenterPickTarget();
            });
        }
        else if (socialCenter.targetPick != null)
        {
            // Cleanup runs only when a pick exists, so repeated calls with the bubble off do
            // nothing.
            Destroy(socialCenter.targetPick.gameObject);
            socialCenter.targetPick = null;
            socialCenter.onClick.RemoveAllListeners();
            ButtonBuilding.NormalButtonEvent(socialCenter);
        }
    }

    /// <summary>
    /// 玩家升级：正在显示任务奖励时等奖励关闭（ViewRewardListLogic）后再显示
    /// </summary>
    void OnUserLevelUp()
    {
        if (isCompleteTask)
        {
            // isUserLevelUp stays true until OpenUserLevelUpShow runs and resets it.
            isUserLevelUp = true;
        }
        else
        {
            OpenUserLevelUpShow();
        }
    }

    /// <summary>
    /// 打开玩家升级的界面（View 表 userLevelUp）
    /// </summary>
    public static void OpenUserLevelUpShow()
    {
        // The flag is cleared first, so a pending level-up is not shown a second time.
        isUserLevelUp = false;
        View view = ADataAtlasManager.GetDataWithTypeById<View>("userLevelUp");
        if (view != null)
        {
            // The dialog path is the View row's path followed by its uID.
            AUIManager.OpenDialog(view.path + view.uID);
        }
    }

    #endregion
}
