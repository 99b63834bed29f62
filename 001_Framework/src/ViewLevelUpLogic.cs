/*
 * Drives the building level-up dialog and the city network requests around it: upgrade, build,
 * repair, cancel, remove and instant-gold actions. When the dialog starts, Init reads the selected
 * building from ANetModulesDataAtlas.currentBuilding, loads its current and next level rows and
 * works out the buffed upgrade time, and Bind then fills each data-bound widget from those fields.
 * Player actions go through NormalUpgrade, NormalRepair or Upgrade. These either open a resource
 * or protection prompt or send a packet whose first Int32 is the command code. Replies arrive in
 * two halves: a Message handler stores the result bytes in static fields, and the matching Event
 * handler then acts on them. Static state such as instance, levelUpState and levelUpNeedMoney
 * links these static entry points to whichever dialog is open.
 */
using DG.Tweening;
using Facebook.Unity;
using Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 描述 : View界面逻辑脚本
/// </summary>
public class ViewLevelUpLogic : UIViewDataBind
{
    public LevelUpOrBuild dialogType = LevelUpOrBuild.level_up;
    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn. refreshList, refreshTime and
    /// LevelUpAfterBuyQueue check it before touching the dialog.
    /// </summary>
    public static ViewLevelUpLogic instance;
    /// <summary>
    /// Static configuration row of the selected building, looked up by its buildingID in Init. Bind
    /// reads its name, nextLevelText entries, datatype flags and id from it.
    /// </summary>
    Building building;
    /// <summary>
    /// Live record of the selected building (level, ids), taken from
    /// ANetModulesDataAtlas.currentBuilding in Init.
    /// </summary>
    public BuildingInfo buildInfo;
    /// <summary>
    /// Level rows for the current and next level. Init takes them from building.levelDataList at
    /// indexes level-1 and level, so for a level 3 building they are entries 2 and 3. For a
    /// NuclearReactor both are entry 0.
    /// </summary>
    public Buildinglevel currentBuildLevel;
    public Buildinglevel nextBuildLevel;
    /// <summary>
    /// Copied from building.nextLevelType. Bind uses 1 for the unlocked-soldier cells, 2 for up to
    /// four numeric parameter rows and 3 for the text panel.
    /// </summary>
    int nextLevelInfoType;
    public long QueueBuildingId; //正要升级的建筑ID
    /// <summary>
    /// Soldiers shown in up to three unlock cells. The info, cell and badge bindings check its
    /// Count before indexing, so an empty list hides all three cells.
    /// </summary>
    List<Army> armyList = new List<Army>();
    public static string needItemId;
    /// <summary>
    /// Upgrade duration in whole seconds after buffs. It is computed in Init and shown by the
    /// duration and gold-price bindings.
    /// </summary>
    public int levelUpTime;

    public static bool isPowerEnough;
    /// <summary>
    /// Reply values stored by the Message handlers and read afterwards by the matching Event
    /// handlers. They always hold the last reply read, so each Event handler depends on its Message
    /// handler having run first for the same reply.
    /// </summary>
    private static int cancelResult;
    private static int upResult;
    private static int failReason;

    /// <summary>
    /// 按队列刷新剩余时间
    /// </summary>
    /// <param name="timer"></param>
    public static void refreshList(GameTimer timer)
    {
        // The timer list is rebuilt only when both this dialog and its list adapter are alive, so
        // timers that fire after the dialog closes do nothing.
        if (instance != null && ViewLevelUpListAdapter.instance != null)
        {
            ViewLevelUpListAdapter.instance.Initialize();
            ViewLevelUpListAdapter.instance.listview.RefreshData(null);
        }
    }

    /// <summary>
    /// 刷新倒计时
    /// </summary>
    /// <param name="timer"></param>
    public static bool refreshTime(GameTimer timer)
    {
        // A null timer asks for a full view refresh instead of a single countdown update, and the
        // method then returns true.
        if (timer == null)
        {
            instance.RefreshView();
            return true;
        }

        // Each countdown cell in the adapter is checked against the firing timer; no match leaves
        // every label unchanged.
        if (instance != null && ViewLevelUpListAdapter.instance != null && ViewLevelUpListAdapter.instance.times != null)
        {
            foreach (ViewLevelUpListCellMapper cell in ViewLevelUpListAdapter.instance.times)
            {
                // Cells are matched by comparing the cell's numeric id, as text, with the timer's
                // databaseId string; for example, a cell id of 1024 matches databaseId "1024".
                if (cell.id.ToString() == timer.databaseId)
                {
                    // If the building is gone from the buffer or has no running timers, the method
                    // returns true at once without updating the label.
                    if (!AHostDataBuffer.Instance.BuildingDataDic.ContainsKey(cell.id) || AHostDataBuffer.Instance.BuildingDataDic[cell.id].TimerArray.Length == 0)
                    {
                        return true;
                    }

                    // leftSeconds is truncated to whole seconds before formatting.
                    cell.buildingTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
                }
            }
        }

        // False is also returned when no cell matches or when the dialog or adapter is not alive.
        return false;
    }
    /// <summary>
    /// Cleared both in Init and in Destroy.
    /// </summary>
    public static string OtherBuildingState = "";
    /// <summary>
    /// Building id that the camera moves to in the close callback registered by TurnToPreBuilding.
    /// </summary>
    public static string TurnToBuildingID = "";
    public static string preBuildingID = "";
    /// <summary>
    /// 判断升级所需建筑等级满足
    /// </summary>
    /// <param name="buildingID">建筑ID</param>
    /// <param name="level">等级</param>
    /// <returns></returns>
    public static bool TrySearchForPreBuilding(string buildingID, int level)
    {
        // Linear scan of every owned building. The first one with the same buildingID at or above
        // the level wins, so among several buildings of one type only one needs to qualify. An
        // empty buffer gives false.
        foreach (var buildingInfo in AHostDataBuffer.Instance.BuildingDataDic)
        {
            if (buildingInfo.Value.buildingID == buildingID && buildingInfo.Value.level >= level)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 转向前置建筑
    /// </summary>
    public static bool isTurnToPreBuild = false;
    /// <summary>
    /// Does nothing unless the level-up dialog is open. The camera move is registered as a close
    /// callback before the dialog is closed, so it runs as part of dismissing the dialog and not
    /// before.
    /// </summary>
    public static void TurnToPreBuilding()
    {
        Dialog levelUpDialog;
        if (AUIManager.openedDialogs.TryGetValue("levelUpDialog", out levelUpDialog))
        {
            levelUpDialog.AddClosed((d) =>
            {
                ViewTaskLogic.MoveCamera(TurnToBuildingID, false);
            });
            // isTurnToPreBuild is true only for the duration of the CloseDialog call and is back
            // to false as soon as it returns.
            isTurnToPreBuild = true;
            AUIManager.CloseDialog("levelUpDialog");
            isTurnToPreBuild = false;
            CityMapManager.myScrollRect.isNeedMoveBack = false;
        }
    }

    /// <summary>
    /// 转向发电厂建筑
    /// </summary>
    public static void TurnToPowerPlant()
    {
        Dialog levelUpDialog;
        // The close callback is attached to whichever dialog is found first, the level-up dialog
        // and otherwise the build view. If neither is open, nothing happens.
        if (AUIManager.openedDialogs.TryGetValue("levelUpDialog", out levelUpDialog) || AUIManager.openedDialogs.TryGetValue("buildView", out levelUpDialog))
        {
            levelUpDialog.AddClosed((d) =>
            {
                // Called first, ahead of the power plant count lookup in
                // ANetModulesDataAtlas.buildingNumDic.
                ViewBuildingItemsAdapter.CalculateBuildingCount();
                string buildingID = "PowerPlant";
                Transform target = null; //目标滑动位置
                long targetBuildingDatabaseID = 0;
                var basebuildingslot = ZaldeVexTools.GetBuildableSlotWithBuildingID(buildingID);
                GameObject slotGameObject = null;

                int nextPowerPlantNum = 0; //下一个需要建造发电厂
                // If PowerPlant has no entry, the count stays 0.
                ANetModulesDataAtlas.buildingNumDic.TryGetValue(buildingID, out nextPowerPlantNum);
                int buildingIndex = 0;

                //发电厂可建造数量根据指挥中心等级而定
                int dackLevel = 0; //指挥中心等级
                // Takes the level of the first CityCenter found. With none, the level stays 0 and
                // the cap below is 0, so the existing-plant branch runs.
                foreach (var pair in AHostDataBuffer.Instance.BuildingDataDic)
                {
                    if (pair.Value.buildingID == "CityCenter")
                    {
                        dackLevel = pair.Value.level;
                        break;
                    }
                }
                // Cap by CityCenter level: 1-4 gives 2, 5-7 gives 3, 8-9 gives 4, 10-14 gives 5,
                // and 15 and up gives 6. For example, level 6 with 2 plants built gives a cap of
                // 3, so a new plant can still be placed.
                int maxPowerPlantNum = 0;
                if (dackLevel > 0 && dackLevel <= 4)
                {
                    maxPowerPlantNum = 2;
                }
                else if (dackLevel > 4 && dackLevel <= 7)
                {
                    maxPowerPlantNum = 3;
                }
                else if (dackLevel > 7 && dackLevel <= 9)
                {
                    maxPowerPlantNum = 4;
                }
                else if (dackLevel > 9 && dackLevel <= 14)
                {
                    maxPowerPlantNum = 5;
                }
                else if (dackLevel > 14)
                {
                    maxPowerPlantNum = 6;
                }

                //当还未达到最大可建造数量，直接建造
                if (basebuildingslot != null && nextPowerPlantNum < maxPowerPlantNum)
                {
                    slotGameObject = AHostDataBuffer.Instance.GetSlotGO(basebuildingslot.id); //获取slot位置
                    target = slotGameObject.transform;
                    ADebug.Assert(target != null, "Not found GameObject by areaId = {0}", buildingID);
                    Transform mapRoot = CityMapManager.myScrollRect.content.transform;
                    Vector3 mapCurrentPos = mapRoot.position;
                    // Shifting the content by the slot's world offset puts the slot at world x and
                    // y zero. For example, content at (100, 50) and a slot at (30, -20) move the
                    // content to (70, 70).
                    mapCurrentPos.x = mapCurrentPos.x - target.position.x;
                    mapCurrentPos.y = mapCurrentPos.y - target.position.y;
                    // Stops scroll inertia first, so leftover velocity does not move the content
                    // while the tween runs.
                    CityMapManager.myScrollRect.StopMovement();
                    mapRoot.DOMove(mapCurrentPos, 0.5f).SetEase(Ease.OutSine);
                    // The build view opens only after a 0.5 second wait, the same length as the
                    // move tween.
                    DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                    {
                        // These three CityMapManager fields describe the target slot.
                        // SendBuildingMessage later reads currentSlotID from them.
                        CityMapManager.currentSlotLimitation = basebuildingslot.buildLimitation;
                        CityMapManager.currentSlotGameObject = slotGameObject;
                        CityMapManager.currentSlotID = basebuildingslot.id;
                        //宣告动态加载 BUILDING 列表
                        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/buildView", AUIManager.instance.uiCamera.gameObject);
                        ListView listview = dialog.GetComponentInChildren<ListView>();
                        TickScrollRect buildScrollRect = dialog.GetComponentInChildren<TickScrollRect>();
                        buildScrollRect.velocity = new Vector2(0, 0.5f);
                        ListViewAdapter listAdapter = listview.Adapter;
                        // Finds the PowerPlant row in the build list. If it is missing,
                        // buildingIndex stays 0 and the first row is selected.
                        for (int i = 0; i < ViewBuildingItemsAdapter.buildingList.Count; i++)
                        {
                            if (ViewBuildingItemsAdapter.buildingList[i].id == buildingID)
                            {
                                buildingIndex = i;
                                break;
                            }
                        }
                        listAdapter.SelectItemWithIndex(buildingIndex);
                        // Scrolls only when the row is not already the first one.
                        if (buildingIndex != 0)
                        {
                            listview.GotoIndex(buildingIndex);
                        }
                    }).Play();
                }
                else //超过最大建造数量
                {
                    //根据建筑ID找到建筑info
                    foreach (var item in AHostDataBuffer.Instance.BuildingDataDic.Values)
                    {
                        if (item.buildingID == buildingID && CanUpgrad(item))
                        {
                            target = item.buildTR; //获取建筑位置
                            targetBuildingDatabaseID = item.dataBaseId;
                            break;
                        }
                    }
                    if (target != null)
                    {
                        CityMapManager.myScrollRect.StopMovement();
                        ButtonBuilding.DisplayModuleList(targetBuildingDatabaseID);
                    }
                    else
                    {
                        // When no plant qualifies, a guide dialogue is shown instead of moving the
                        // map.
                        AGuide.Dialogue2("generalTips_talk", "guide_name_kali", "no_power_building");
                    }
                }
            });
            // Both dialogs are closed, so the callback fires whichever of them it was attached to.
            isTurnToPreBuild = true;
            AUIManager.CloseDialog("levelUpDialog");
            AUIManager.CloseDialog("buildView");
            isTurnToPreBuild = false;
            CityMapManager.myScrollRect.isNeedMoveBack = false;
        }
    }

    /// <summary>
    /// Checks whether a building below its max level has its first level-up prerequisite met. It
    /// loads the level row at index level, which is the next level given that Init treats level-1
    /// as current. It turns needBuildingIDList[0] into a required level with ZaldeVexTools.Convert,
    /// and loads that same id as a Buildinglevel to learn which building type it refers to. Only
    /// this first prerequisite is checked. At max level, or when that row lookup returns null, the
    /// result is false.
    /// </summary>
    public static bool CanUpgrad(BuildingInfo buildingInfo)
    {
        var building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingInfo.buildingID);
        if (buildingInfo.level < building.maxLevel)
        {
            var currentBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildingInfo.level]);
            int needPreBuildingLevel = int.Parse(ZaldeVexTools.Convert(currentBuildLevel.needBuildingIDList[0]));
            Buildinglevel needBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(currentBuildLevel.needBuildingIDList[0]);
            // If the referenced row belongs to a CityCenter and the required level parses as 5, an
            // owned CityCenter at level 5 or higher makes this true.
            if (needBuildLevel != null && TrySearchForPreBuilding(needBuildLevel.buildingID, needPreBuildingLevel))
            { return true; }
            else
            { return false; }
        }
        return false;

    }
    #region 发送及接收协议事件

    #region 0-25:取消升级
    /// <summary>
    /// 取消升级
    /// </summary>
    public static void SendCancelUpMessage()
    {
        // Each request in these regions writes the command code as its first Int32, matching the
        // number in the region name, then its fields. The second callback only logs once the
        // request has been sent.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(25);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
        }, () =>
        {
            ADebug.Log("Cancel LevelUp message request has been sent");
        });
    }

    [NetAttribute(ModulesType.Module_City, NetAttributeType.Message, NetCommand.CancelBuildingLevelUp)]
    public static void RecieveCancelUpMessage(NetStream reader)
    {
    }

    [NetAttribute(ModulesType.Module_City, NetAttributeType.Event, NetCommand.CancelBuildingLevelUp)]
    public static void RecieveCancelUpMessageEvent()
    {
        AUIManager.CloseDialog("levelUpDialog");
        AUIManager.CloseDialog("secondConfirmation_normal");
        AUIManager.CloseDialog("detailDialog");
        ADebug.Log("Cancel LevelUp message request has been recieve");
    }
    #endregion

    #region 0-24:取消建造
    /// <summary>
    /// 取消建造
    /// </summary>
    public static void SendCancelBuildMessage()
    {
        // Same layout as the cancel-upgrade request, with command 24.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(24);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
        }, () =>
        {
            ADebug.Log("Cancel build message request has been sent");
        });
    }

    /// <summary>
    /// Unlike the other replies, this one acts directly in the Message handler and reads no result
    /// byte.
    /// </summary>
    [NetAttribute(ModulesType.Module_City, NetAttributeType.Message, NetCommand.CancelBuildingConstruction)]
    public static void RecieveCancelBuildMessage(NetStream reader)
    {
        AUIManager.CloseDialog("detailDialog");
        ADebug.Log("Cancel build message request has been recieve");
    }
    #endregion

    #region 0-4:建筑升级
    /// <summary>
    /// 升级请求
    /// </summary>
    public static void SendLevelUpMessage(int i)
    {
        // Layout: command 4, then a constant 0 where the other requests put the city id, then the
        // building database id, then the mode i (0, 1 or 2 from the callers here).
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(4);
            ((HighPerformanceNetStream)writer).WriteInt32(0);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            ((HighPerformanceNetStream)writer).WriteInt32(i);
        }, () =>
        {
            ADebug.Log("LevelUp {0} message request has been sent", i);
        });
    }

    /// <summary>
    /// Sends the level-up request with mode i except in one case: a level 7 CityCenter under a
    /// first-time protection buff, when the stored levelUpNeedMoney fits the player's money. In
    /// that case a cancel-protection module is opened instead, chosen by levelUpState (1 or 2), and
    /// with levelUpState 0 nothing is sent at all.
    /// </summary>
    public static void Upgrade(int i)
    {
        if (ANetModulesDataAtlas.currentBuilding.buildingID == "CityCenter" && ANetModulesDataAtlas.currentBuilding.level == 7
            && ANetModulesDataAtlas.isInProtectionBuffOn
            && ANetModulesDataAtlas.isFirstTimeInProtection && levelUpNeedMoney <= ANetModulesDataAtlas.userInfo.money)
        {
            if (levelUpState == 1)
            {
                DoModule("cancel_protection1");
            }
            else if (levelUpState == 2)
            {
                DoModule("cancel_protection");
            }
        }
        else
        {
            SendLevelUpMessage(i);
        }
    }

    /// <summary>
    /// levelUpState is set to 1 by btn_fastUp and to 2 by btn_training. It is reset to 0 on a
    /// successful reply and in Destroy, and LevelUpAfterBuyQueue replays it. levelUpNeedMoney is
    /// the last cost computed by NormalUpgrade; Upgrade reads it without recomputing.
    /// </summary>
    public static int levelUpState = 0;
    public static int levelUpNeedMoney = 0;
    /// <summary>
    /// Mode 0 is sent when the upgrade needs no extra payment. Any positive cost switches to mode
    /// 2: it is sent directly when another building is already upgrading, and otherwise after the
    /// player confirms in the resource-lack view. A negative cost sends nothing.
    /// </summary>
    public static void NormalUpgrade()
    {
        levelUpNeedMoney = AResourceLackCheck.calculateResourceCost();
        if (levelUpNeedMoney == 0)
        {
            Upgrade(0);
        }
        else if (levelUpNeedMoney > 0)
        {
            isResourceLack = true;
            if (ViewLevelUpListAdapter.isOneBuildingUpgrading)
            {
                Upgrade(2);
            }
            else
            {
                AUILogic.ShowResourceLackView(() =>
                {
                    Upgrade(2);
                }, "ok", levelUpNeedMoney);
            }
        }
    }

    /// <summary>
    /// Same flow as NormalUpgrade, but for repairs. calculateResourceCost is called again at each
    /// check instead of being stored, and no protection check applies.
    /// </summary>
    public static void NormalRepair()
    {
        //需要支付的成本
        if (AResourceLackCheck.calculateResourceCost() == 0)
        {
            SendRepairMessage(0);
        }
        else if (AResourceLackCheck.calculateResourceCost() > 0)
        {
            isResourceLack = true;
            if (ViewLevelUpListAdapter.isOneBuildingUpgrading)
            {
                SendRepairMessage(2);
            }
            else
            {
                AUILogic.ShowResourceLackView(() =>
                {
                    SendRepairMessage(2);
                }, "ok", AResourceLackCheck.calculateResourceCost());
            }
        }

    }

    /// <summary>
    /// Reads the result byte. A failure reason byte follows only when the result is nonzero, so
    /// after a success failReason keeps whatever value it had before.
    /// </summary>
    [NetAttribute(ModulesType.Module_City, NetAttributeType.Message, NetCommand.BuildingLevelUp)]
    public static void RecieveMessage(NetStream reader)
    {
        upResult = ((HighPerformanceNetStream)reader).ReadByte();
        if (upResult == 0)
        {

        }
        else
        {
            failReason = ((HighPerformanceNetStream)reader).ReadByte();
        }
    }

    /// <summary>
    /// Runs after the message handler. Success closes the dialog and clears levelUpState. Failure
    /// reason 2 opens the city buff view for the QUEUE_ADD buff. The guide is told the result in
    /// either case.
    /// </summary>
    [NetAttribute(ModulesType.Module_City, NetAttributeType.Event, NetCommand.BuildingLevelUp)]
    public static void RecieveMessageEvent()
    {
        if (upResult == 0)
        {
            AUIManager.CloseDialog("levelUpDialog");
            levelUpState = 0;
        }
        else
        {
            if (failReason == 2)//资源不足时弹出购买提示
            {
                // Set before the view is opened, so the value is already in place when
                // CityBuffPropView is created.
                ViewCityBuffPropAdapter.citybuffId = "QUEUE_ADD";
                View view = ADataAtlasManager.GetDataWithTypeById<View>("CityBuffPropView");
                Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
            }
        }

        BGuide.Instance.NetOperateDetect(upResult, GuideStep.step01, NetOperateType.buildingLevelup);
    }

    /// <summary>
    /// 购买队列后继续升级或建造
    /// </summary>
    public static void LevelUpAfterBuyQueue()
    {
        // Waits 1.4 seconds before retrying. The retry goes to the level-up dialog if it is open
        // and otherwise to the build view. A stored state of 0 on either does nothing.
        DOTween.Sequence().AppendInterval(1.4f).AppendCallback(() =>
        {
            if (instance != null)
            {
                if (levelUpState == 1)
                {
                    Upgrade(1);
                }
                else if (levelUpState == 2)
                {
                    Upgrade(2);
                }
            }
            else if (ViewBuildingLogic.instance != null)
            {
                if (ViewBuildingLogic.buildState == 1)
                {
                    Build(1);
                }
                else if (ViewBuildingLogic.buildState == 2)
                {
                    Build(2);
                }
            }
        }).Play();
    }
    #endregion

    #region 0-15:建筑移除
    /// <summary>
    /// 建筑移除
    /// </summary>
    public static void BuildingRemove()
    {
        SendBuildingRemoveMessage();
    }

    /// <summary>
    /// 发送移除请求
    /// </summary>
    public static void SendBuildingRemoveMessage()
    {
        // Packet layout: command 15, city id, building database id, then a constant 0.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(15);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            ((HighPerformanceNetStream)writer).WriteInt32(0);
        }, () =>
        {
            ADebug.Log("Building Remove message request has been sent");
        });
    }
    #endregion

    #region 0-83:取消建筑移除

    /// <summary>
    /// 发送取消移除请求
    /// </summary>
    public static void SendCancelBuildingRemoveMessage()
    {
        // Command 83 with the city id and the building database id. The two CancelDelBuilding
        // handlers below handle the reply.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(83);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
        }, () =>
        {
            ADebug.Log("Cancel Building Remove message request has been sent");
        });
    }

    [NetAttribute(ModulesType.Module_City, NetAttributeType.Message, NetCommand.CancelDelBuilding)]
    public static void RecieveCancelBuildingRemoveMessage(NetStream reader)
    {
        // Stores the result byte for the event handler, where 0 closes the detail dialog and any
        // other value does nothing.
        cancelResult = ((HighPerformanceNetStream)reader).ReadByte();
    }

    [NetAttribute(ModulesType.Module_City, NetAttributeType.Event, NetCommand.CancelDelBuilding)]
    public static void RecieveCancelBuildingRemoveEvent()
    {
        if (cancelResult == 0)
        {
            AUIManager.CloseDialog("detailDialog");
            ADebug.Log("Cancel Building Remove responsed");
        }
    }

    #endregion

    #region 0-3 建造请求
    /// <summary>
    /// 建造建筑
    /// </summary>
    public static void SendBuildingMessage(int i)
    {
        // Unlike the upgrade requests, this one sends string ids: the slot from
        // CityMapManager.currentSlotID and the building type from the build list selection,
        // followed by the mode i.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(3);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteString16(CityMapManager.currentSlotID);
            ((HighPerformanceNetStream)writer).WriteString16(ViewBuildingItemsAdapter.selectedBuilding.id);
            ((HighPerformanceNetStream)writer).WriteInt32(i);
        }, () =>
        {
            ADebug.Log("construct building {0} request has been sent", i);
        });
    }
    /// <summary>
    /// Only forwards to SendBuildingMessage. LevelUpAfterBuyQueue calls it with the build view's
    /// stored state.
    /// </summary>
    public static void Build(int i)
    {
        SendBuildingMessage(i);
    }
    #endregion

    #region 0-9 AccGold

    public static void SendAccGoldMessage()
    {
        // Command 9 for the current building, with a constant 1 as its last field.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(9);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            ((HighPerformanceNetStream)writer).WriteInt32(1);
        }, () =>
        {
            ADebug.Log("AccGold message request has been sent");
        });
    }
    #endregion

    #endregion

    /// <summary>
    /// Closes this dialog instance. StartEnd wires it to btn_fastRe.
    /// </summary>
    public void CloseDialog()
    {
        AUIManager.CloseDialog(dialog);
    }

    /// <summary>
    /// Only wires handlers. The level-up buttons record levelUpState for Upgrade. The add-resource
    /// and get-resource keys set ViewResPropsMainLogic.toggleIndex to 0 to 3 for food, metal, oil
    /// and alloy. The info keys pass a soldier to ViewSoldierInfoLogic.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_fastUp":
                button.onClick.AddListener(() =>
                {
                    levelUpState = 1;
                });
                break;
            case "btn_training":
                button.onClick.AddListener(() =>
                {
                    levelUpState = 2;
                });
                break;
            case "btn_addfood":
                // The btn_add keys append to actionInModuleBegin instead of adding a click
                // listener, while the btn_get keys use onClick directly.
                actionInModuleBegin += () =>
                {
                    ViewResPropsMainLogic.toggleIndex = 0;
                };
                break;
            case "btn_addmetal":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 1; };
                break;
            case "btn_addoil":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 2; };
                break;
            case "btn_addalloy":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 3; };
                break;
            case "info1":
                // The army checks run once, at bind time. If armyList is shorter then, the info
                // button gets no handler even if the list grows later.
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    actionInModuleBegin += () =>
                    {
                        ViewSoldierInfoLogic.selectedArmy = armyList[0];
                        ViewSoldierInfoLogic.isShowFireBtn = false;
                    };
                }
                break;
            case "info2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    actionInModuleBegin += () =>
                    {
                        ViewSoldierInfoLogic.selectedArmy = armyList[1];
                        ViewSoldierInfoLogic.isShowFireBtn = false;
                    };
                }
                break;
            case "info3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    actionInModuleBegin += () =>
                    {
                        ViewSoldierInfoLogic.selectedArmy = armyList[2];
                        ViewSoldierInfoLogic.isShowFireBtn = false;
                    };
                }
                break;
            case "btn_get_food":
                button.onClick.AddListener(() => { ViewResPropsMainLogic.toggleIndex = 0; });
                break;
            case "btn_get_metal":
                button.onClick.AddListener(() => { ViewResPropsMainLogic.toggleIndex = 1; });
                break;
            case "btn_get_oil":
                button.onClick.AddListener(() => { ViewResPropsMainLogic.toggleIndex = 2; });
                break;
            case "btn_get_alloy":
                button.onClick.AddListener(() => { ViewResPropsMainLogic.toggleIndex = 3; });
                break;
        }
    }

    /// <summary>
    /// Fills one data-bound widget per call, keyed by dataBind.key, from the fields Init prepared.
    /// Keys for layout-only widgets, and unknown keys, fall through with no change. It is an
    /// iterator but ends at once with yield break.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            //标题
            case "title":
                dataBind.Text.text = "界面标题";
                break;

            //建筑名称
            case "build_name":
                dataBind.Text.text = building.buildingName.GetStringContentSafe();
                break;

            //建筑现有等级
            case "build_level":
                dataBind.Text.text = buildInfo.level.ToString();
                break;

            //升级显示内容
            case "nextLevel_text":
                dataBind.Text.text = "nextLevel".GetStringContentSafe();
                break;

            //下一级等级
            case "nextLevel_num":

                break;

            //升级附加描述背景
            case "profile_textPanel":
                // nextLevelInfoType picks the layout: 3 shows this text panel, 2 shows the numeric
                // rows below, and 1 shows the soldier cells.
                if (nextLevelInfoType == 3)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //升级附加数字背景
            case "profile_numPanel":
                if (nextLevelInfoType == 2)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //升级附加描述图标
            case "profile_iconPanel":

                break;

            //升级附加描述
            case "profile_text":
                // Takes the first nextLevelText entry. For Radar, that text is replaced by the
                // next level's armyID string.
                if (building.nextLevelText.Count >= 1)
                {
                    dataBind.Text.text = building.nextLevelText[0].GetStringContentFormat();
                }

                if (building.id == "Radar")
                {
                    dataBind.Text.text = nextBuildLevel.armyID.GetStringContentFormat();
                }
                break;

            //升级附加条目Panel
            case "panel_object1":
                // Each numeric row n appears only with layout 2 and at least n nextLevelText
                // entries. The same count guards its name and values, so datatype and both
                // paramLists must have at least as many entries.
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 1)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //升级附加条目1
            case "name_object1":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 1)
                {
                    dataBind.Text.text = building.nextLevelText[0].GetStringContentFormat();
                }
                break;

            //升级附加条目1现在的数值
            case "leftnum_object1":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 1)
                {
                    // datatype "2" marks a fractional value shown as a percent. Other types show
                    // the raw paramList string.
                    if (building.datatype[0] == "2")
                    {
                        dataBind.Text.text = (float.Parse(currentBuildLevel.paramList[0])).FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = currentBuildLevel.paramList[0];
                    }
                }
                break;

            //升级附加条目1增加的数
            case "rightnum_object1":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 1)
                {
                    // The row shows the change from the current to the next level. Params "120"
                    // and "150" with a non-percent type give "+30". A drop to "100" gives "-20",
                    // because only non-negative gaps get a plus sign.
                    float gap = (float.Parse(nextBuildLevel.paramList[0]) - float.Parse(currentBuildLevel.paramList[0]));
                    if (building.datatype[0] == "2")
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + gap.FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + ((int)gap).ToString();
                    }
                }
                break;

            //升级附加条目Panel
            case "panel_object2":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 2)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //升级附加条目2
            case "name_object2":

                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 2)
                {
                    dataBind.Text.text = building.nextLevelText[1].GetStringContentFormat();
                }
                break;

            //升级附加条目2现在的数值
            case "leftnum_object2":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 2)
                {
                    if (building.datatype[1] == "2")
                    {
                        dataBind.Text.text = (float.Parse(currentBuildLevel.paramList[1])).FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = currentBuildLevel.paramList[1];
                    }
                }
                break;

            //升级附加条目2增加的数
            case "rightnum_object2":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 2)
                {
                    float gap = (float.Parse(nextBuildLevel.paramList[1]) - float.Parse(currentBuildLevel.paramList[1]));
                    if (building.datatype[1] == "2")
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + gap.FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + ((int)gap).ToString();
                    }
                }
                break;

            //升级附加条目Panel
            case "panel_object3":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 3)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            case "name_object3":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 3)
                {
                    dataBind.Text.text = building.nextLevelText[2].GetStringContentFormat();
                }
                break;

            //升级附加条目3现在的数值
            case "leftnum_object3":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 3)
                {
                    if (building.datatype[2] == "2")
                    {
                        dataBind.Text.text = (float.Parse(currentBuildLevel.paramList[2])).FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = currentBuildLevel.paramList[2];
                    }
                }
                break;

            //升级附加条目3增加的数
            case "rightnum_object3":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 3)
                {
                    float gap = (float.Parse(nextBuildLevel.paramList[2]) - float.Parse(currentBuildLevel.paramList[2]));
                    if (building.datatype[2] == "2")
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + gap.FloatToPercentString(1);
                    }
                    else
                    {
                        dataBind.Text.text = (gap < 0 ? "" : "+") + ((int)gap).ToString();
                    }
                }
                break;

            //升级附加条目Panel
            case "panel_object4":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 4)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            case "name_object4":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 4)
                {
                    dataBind.Text.text = building.nextLevelText[3].GetStringContentFormat();
                }
                break;

            //升级附加条目4现在的数值
            case "leftnum_object4":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 4)
                {
                    if (building.datatype[3] == "2")
                    {
                        // Row 4 formats percents itself: 0.125 becomes (int)12.5, shown as "12%",
                        // truncated.
                        dataBind.Text.text = ((int)(float.Parse(currentBuildLevel.paramList[3]) * 100)).ToString() + "%";
                    }
                    else
                    {
                        dataBind.Text.text = currentBuildLevel.paramList[3];
                    }
                }
                break;

            //升级附加条目4增加的数
            case "rightnum_object4":
                if (nextLevelInfoType == 2 && building.nextLevelText.Count >= 4)
                {
                    // Row 4 rounds the percent gap by adding 0.5 before truncating, so a gap of
                    // 0.125 shows as "+13%". It prefixes "+" whatever the sign of gap.
                    float gap = (float.Parse(nextBuildLevel.paramList[3]) - float.Parse(currentBuildLevel.paramList[3]));
                    if (building.datatype[3] == "2")
                    {
                        dataBind.Text.text = ("+") + ((int)(gap * 100 + 0.5f)).ToString() + "%";
                    }
                    else
                    {
                        dataBind.Text.text = ("+") + ((int)gap).ToString();
                    }
                }
                break;

            //升级附加解锁
            case "icon_unlockLevel":
                if (nextLevelInfoType == 1)
                {
                    // Shows the part of the first nextLevelTextList entry before its first colon,
                    // run through GetStringContentFormat.
                    dataBind.Text.text = currentBuildLevel.nextLevelTextList[0].Split(':')[0].GetStringContentFormat();
                }
                break;

            //升级附加解锁兵种1
            case "soldier_cell_1":
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            case "cell_icon1":
                //兵种图标
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[0].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            case "qualityBorder1":
                //兵种品质框
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    // The quality border is loaded from the same icon id as the soldier icon.
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[0].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            case "attackRange1":
                //兵种类型框
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    // Range icons are looked up by the soldier id with attackRange_ in front.
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>("attackRange_" + armyList[0].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            case "icon_soldiertag1":
                //兵种战力显示
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, armyList[0].id);
                }
                break;

            case "icon_soldiertag2":
                //兵种战力显示
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, armyList[1].id);
                }
                break;

            case "icon_soldiertag3":
                //兵种战力显示
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, armyList[2].id);
                }
                break;

            case "soldier_levelBg1":
                //兵种等级显示
                if (nextLevelInfoType == 1 && armyList.Count >= 1)
                {
                    // The badge is drawn by the Army itself onto this image.
                    armyList[0].SetSoldierBadge(dataBind.MyImage);
                }
                break;

            //升级附加解锁兵种2
            case "soldier_cell_2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //兵种图标
            case "cell_icon2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[1].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种品质框
            case "qualityBorder2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[1].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种类型框
            case "attackRange2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>("attackRange_" + armyList[1].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种等级
            case "soldier_levelBg2":
                if (nextLevelInfoType == 1 && armyList.Count >= 2)
                {
                    armyList[1].SetSoldierBadge(dataBind.MyImage);
                }
                break;

            //升级附加解锁兵种3
            case "soldier_cell_3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            //兵种图标
            case "cell_icon3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[2].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种品质框
            case "qualityBorder3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(armyList[2].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种类型框
            case "attackRange3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>("attackRange_" + armyList[2].id);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;

            //兵种等级
            case "soldier_levelBg3":
                if (nextLevelInfoType == 1 && armyList.Count >= 3)
                {
                    armyList[2].SetSoldierBadge(dataBind.MyImage);
                }
                break;

            //升级时间
            case "training_duration":
                dataBind.Text.text = RATime.SecondsAsFormattedString(levelUpTime);
                break;

            //升级时间
            case "building_duration":
                dataBind.Text.text = RATime.SecondsAsFormattedString(levelUpTime);
                break;

            //瞬间升级花费
            case "price_fastUp":
                {
                    // Gold price for finishing at once, from levelUpTime and
                    // ZaldeVexTools.GetFreeBuildingTime(). It is shown in a red tone with its
                    // Shadow removed when the price exceeds the player's money, and in white
                    // otherwise. It then rebinds price_fastRe so both prices show the same value.
                    int price = AResourceLackCheck.calculateAllGoldCost(null, levelUpTime, ZaldeVexTools.GetFreeBuildingTime());
                    var text = GetDataBind("price_fastUp").Text;
                    text.text = price.ToString();
                    if (price > ANetModulesDataAtlas.userInfo.money)
                    {
                        text.color = new Color(167 / 255f, 67 / 255f, 67 / 255f);
                        Destroy(text.GetComponent<Shadow>());
                    }
                    else
                    {
                        text.color = new Color(1, 1, 1);
                    }
                    RefreshDataBind("price_fastRe");
                    break;
                }
            //马上返回花费
            case "price_fastRe":
                {
                    // Same price and colouring rule as price_fastUp.
                    int price = AResourceLackCheck.calculateAllGoldCost(null, levelUpTime, ZaldeVexTools.GetFreeBuildingTime());
                    var text = GetDataBind("price_fastRe").Text;
                    text.text = price.ToString();
                    if (price > ANetModulesDataAtlas.userInfo.money)
                    {
                        text.color = new Color(167 / 255f, 67 / 255f, 67 / 255f);
                        Destroy(text.GetComponent<Shadow>());
                    }
                    else
                    {
                        text.color = new Color(1, 1, 1);
                    }
                    break;
                }
            case "arrow_left":
                //前一个建筑箭头

                break;

            case "arrow_right":
                //后一个建筑箭头
                break;

            //底部按钮组
            case "btngroup_levelup":
                break;

            case "building_anchor":
                //建筑模型
                break;

            case "icon_list":
                // Attaches the requirement-list adapter to the ListView found under this widget.
                ListView conditionList = dataBind.GetComponentInChildren<ListView>();
                conditionList.Adapter = conditionList.gameObject.AddComponentSafe<ViewLevelUpListAdapter>();
                break;

            case "illustrate_panel":
                //建筑升级简述panel
                break;

            case "need_build_icon":
                //需求建筑图标
                break;

            case "Panel_1":
                break;

            case "Panel_2":
                break;

            case "Panel_3":
                break;

            case "Panel_4":
                break;

            case "Panel_5":
                break;

            case "Panel_6":
                break;

            case "requirement_panel":
                break;

            case "tag_alloy":
                break;

            case "tag_build":
                break;

            case "tag_food":
                break;

            case "tag_metal":
                break;

            case "tag_oil":
                break;

            case "text_need_alloynum":
                break;

            case "text_need_buildlv":
                break;

            case "text_need_foodnum":
                break;

            case "text_need_metalnum":
                break;

            case "text_need_oilnum":
                break;

            case "time_build_building":
                break;

            default:
                break;
        }
        yield break;
    }

    /// <summary>
    /// The id is ignored, so a callback that passes a string still triggers a full refresh.
    /// </summary>
    public void RefreshView(string id)
    {
        RefreshView();
    }

    /// <summary>
    /// Full refresh order: reload the data, rebind every widget, reapply the StartEnd text and
    /// button setup, then rebuild the timer list through refreshList(null).
    /// </summary>
    public void RefreshView()
    {
        Init();
        RefreshDataBind();
        StartEnd();
        refreshList(null);
    }


    /// <summary>
    /// Publishes this instance for the static handlers and subscribes RefreshView to item, resource
    /// and gold changes. Destroy removes the same three subscriptions, so the two lists must stay
    /// paired.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        ANotifications.onItemChange += RefreshView;
        ANotifications.onResouceOnceChange += RefreshView;
        ANotifications.onGoldChange += RefreshView;
        Init();
    }

    /// <summary>
    /// Loads the selected building's data and works out levelUpTime. It must run before Bind,
    /// because the bindings read the building, buildInfo and level rows it sets.
    /// </summary>
    public void Init()
    {
        AResourceLackCheck.Init();
        OtherBuildingState = "";
        building = ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID);
        buildInfo = ANetModulesDataAtlas.currentBuilding;
        // IsNuclearReactorDamage returns true, so this branch is taken for every NuclearReactor,
        // which then uses level row 0 for both current and next.
        if (IsNuclearReactorDamage() && buildInfo.buildingID == "NuclearReactor")
        {
            currentBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[0]);
            nextBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[0]);
        }
        else
        {
            currentBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildInfo.level - 1]);

            // At max level there is no next row. Init returns here, leaving nextBuildLevel,
            // nextLevelInfoType and levelUpTime as they were and skipping the close hook.
            if (buildInfo.level < building.levelDataList.Count)
            {
                nextBuildLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildInfo.level]);
            }
            else
            {
                return;
            }
        }

        nextLevelInfoType = building.nextLevelType;

        // A first city building buff of 0 counts as 1, meaning no change. For example, time 600
        // with a buff of 0.8 and a power load divisor of 1 gives 480 seconds; a divisor of 2
        // halves that to 240.
        float t = 1;
        if (ANetModulesDataAtlas.cityBuildingBuff.Count > 0)
        {
            t = ANetModulesDataAtlas.cityBuildingBuff[0];
            t = t == 0 ? 1f : t;
        }
        float result = (nextBuildLevel.time * t) / BuffAtlas.GetPowerLoadBuff(true);
        levelUpTime = (int)result;

        // A NuclearReactor gets a zero duration, so its duration labels show zero time.
        if (IsNuclearReactorDamage() && buildInfo.buildingID == "NuclearReactor")
        {
            levelUpTime = 0;
        }

        // Each call adds another begin-close hook, so repeated RefreshView calls register it
        // several times. The hook destroys any temporary building preview when the dialog starts
        // closing.
        dialog.AddBeginClose((d) =>
        {
            if (ViewBuildingItemsAdapter.selectedTempShowBuiding != null)
            {
                Destroy(ViewBuildingItemsAdapter.selectedTempShowBuiding);
            }
        });
    }

    public override void StartEnd()
    {
        // Replaces the {0} placeholder with the next level; level 5 shows 6. Once it has been
        // replaced, later calls find no placeholder and leave the text unchanged.
        GetDataBind("nextLevel_num").Text.text = GetDataBind("nextLevel_num").Text.text.Replace("{0}", (buildInfo.level + 1).ToString());
        GetDataBind("btn_fastRe").GetComponent<Button>().AddNoneRepeatListener(CloseDialog);
    }

    /// <summary>
    /// Undoes StartBegin's subscriptions and clears the shared level-up state before the base
    /// teardown.
    /// </summary>
    public override void Destroy()
    {
        levelUpState = 0;
        OtherBuildingState = "";
        ANotifications.onItemChange -= RefreshView;
        ANotifications.onResouceOnceChange -= RefreshView;
        ANotifications.onGoldChange -= RefreshView;
        base.Destroy();
    }

    /// <summary>
    /// 核弹是否损坏
    /// </summary>
    /// <returns></returns>
    public static bool IsNuclearReactorDamage()
    {
        return true;
    }

    #region 0-175:修理请求
    /// <summary>
    /// 修理请求
    /// </summary>
    public static void SendRepairMessage(int i)
    {
        // Repair request: command 175, the city id and the mode, with no building id.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(175);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt32(i);
        }, () =>
        {
            ADebug.Log("Repair {0} message request has been sent", i);
        });
    }
    #endregion

    /// <summary>
    /// 界面激活
    /// </summary>
    public override void OnSpawn()
    {
        // Setting instance before the base spawn lets static handlers reach this dialog as soon as
        // it is active. OnDeSpawn clears it after the base despawn.
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

    /// <summary>
    /// 是否由于超出电量需求而导致禁用建筑
    /// </summary>
    public static bool isPowerLack = false;
    /// <summary>
    /// 是否因资源不够导致的升级
    /// </summary>
    public static bool isResourceLack = false;
}
