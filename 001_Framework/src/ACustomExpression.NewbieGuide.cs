/*
 * Exposes the new-player guide and task-guide steps, plus a set of yes/no conditions, as
 * script-callable functions that all take an object array and return an object. Almost every
 * function first passes its own name and a null-filled string array to
 * ProtoExpression.CheckArgCount; the array's length is the number of arguments the script is
 * expected to supply. The arguments are then unpacked and forwarded to the BGuide or TaskGuide
 * singletons or to ViewTaskLogic. Action functions return a boxed 0, while condition functions
 * return a boxed bool. The conditions read shared client state held in ANetModulesDataAtlas, plus
 * BGuide's list of guides that have already happened.
 */
using System;
using System.Linq;
using UnityEngine;
using Framework;
using DG.Tweening;

public static partial class ACustomExpression
{

    /// <summary>
    /// 新手引导。免费建造
    /// </summary>
    public static object GuideFreeBuilding(object[] args)
    {
        // The one-element array declares a single expected argument. The id is read with 'as
        // string', so a number or other non-string value reaches BGuide as null instead of
        // throwing here.
        ProtoExpression.CheckArgCount("GuideFreeBuilding", args, new string[1]);

        string theId = args[0] as string;
        BGuide.Instance.GuideFreeBuilding(theId);
        // Action entry points give back a boxed 0 as their result. The condition functions further
        // down return boxed booleans instead.
        return 0;
    }

    /// <summary>
    /// 新手引导,免费招募
    /// </summary>
    public static object GuideTraining(object[] args)
    {
        // Uses the same one-id pattern as GuideFreeBuilding. A value that is not already a string
        // is forwarded as null.
        ProtoExpression.CheckArgCount("GuideTraining", args, new string[1]);
        string theId = args[0] as string;
        BGuide.Instance.GuideTraining(theId);
        return 0;
    }

    /// <summary>
    /// 新手引导,加速招募
    /// </summary>
    public static object GuideTrainingAcc(object[] args)
    {
        // One id is expected and is cast with 'as string' before being handed to the BGuide
        // acceleration step.
        ProtoExpression.CheckArgCount("GuideTrainingAcc", args, new string[1]);
        string theId = args[0] as string;
        BGuide.Instance.GuideTrainingAcc(theId);
        return 0;
    }

    /// <summary>
    /// 新手引导，领取部队训练完成
    /// </summary>
    public static object GuideArmyCollect(object[] args)
    {
        // One id is expected. A non-string script value arrives at BGuide as null.
        ProtoExpression.CheckArgCount("GuideArmyCollect", args, new string[1]);
        string theId = args[0] as string;
        BGuide.Instance.GuideArmyCollect(theId);
        return 0;
    }

    /// <summary>
    /// 新手引导，免费升级玩家的主城
    /// </summary>
    public static object GuideBuildingLevelup(object[] args)
    {
        // One building id is expected and is forwarded unchanged to the BGuide level-up step.
        ProtoExpression.CheckArgCount("GuideBuildingLevelup", args, new string[1]);
        string theId = args[0] as string;
        BGuide.Instance.GuideBuildingLevelup(theId);
        return 0;
    }

    /// <summary>
    /// 新手引导，前往世界
    /// </summary>
    public static object GuideGotoWorld(object[] args)
    {
        // An empty array declares that the script passes no arguments. Nothing is read from args.
        ProtoExpression.CheckArgCount("GuideGotoWorld", args, new string[0]);
        BGuide.Instance.GuideGotoWorld();
        return 0;
    }

    /// <summary>
    /// 新手引导，回城
    /// </summary>
    public static object GuideGotoCity(object[] args)
    {
        // Takes no arguments and only triggers the BGuide step.
        ProtoExpression.CheckArgCount("GuideGotoCity", args, new string[0]);
        BGuide.Instance.GuideGotoCity();
        return 0;
    }

    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideChangeName(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideChangeName", args, new string[0]);
        BGuide.Instance.GuideChangeName();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideRepairFence(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideRepairFence", args, new string[0]);
        BGuide.Instance.GuideRepairFence();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideUnlockArmy(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideUnlockArmy", args, new string[1]);
        // ToString is used here instead of 'as string'. A numeric id such as 3 therefore arrives
        // as "3", but a null argument throws NullReferenceException before BGuide is reached.
        string str = args[0].ToString();
        BGuide.Instance.GuideUnlockArmy(str);
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideChangeAvatar(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideChangeAvatar", args, new string[0]);
        BGuide.Instance.GuideChangeAvatar();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideEquipment(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideEquipment", args, new string[0]);
        BGuide.Instance.GuideEquipment();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideTechResearch(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideTechResearch", args, new string[0]);
        // This zero-argument entry point has nothing of its own to forward, so both BGuide
        // parameters are given null.
        BGuide.Instance.GuideTechResearch(null, null);
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideReadFightReport(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideReadFightReport", args, new string[0]);
        BGuide.Instance.GuideReadFightReport();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideActiveVip(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideActiveVip", args, new string[0]);
        BGuide.Instance.GuideActiveVip();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideBuildingQueue(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideBuildingQueue", args, new string[0]);
        BGuide.Instance.GuideBuildingQueue();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideProductMaterial(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideProductMaterial", args, new string[0]);
        BGuide.Instance.GuideProductMaterial();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideLearnSkill(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideLearnSkill", args, new string[0]);
        // Takes no arguments and passes null as the single BGuide parameter.
        BGuide.Instance.GuideLearnSkill(null);
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideExchangeResources(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideExchangeResources", args, new string[0]);
        BGuide.Instance.GuideExchangeResources();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideBlackMarket(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideBlackMarket", args, new string[0]);
        BGuide.Instance.GuideBlackMarket();
        return 0;
    }
    /// <summary>
    /// 新手引导,指向某个浮动城
    /// </summary>
    public static object GuideUnlockBaseland(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideUnlockBaseland", args, new string[1]);
        // The id goes through ToString, so both string and numeric script values are accepted.
        var id = args[0].ToString();
        BGuide.Instance.GuideUnlockBaseland(id);
        return 0;
    }
    /// <summary>
    /// 新手引导,引导主线任务点击领取奖励
    /// </summary>
    public static object GuideGetMainTaskReward(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideGetMainTaskReward", args, new string[0]);
        BGuide.Instance.GuideGetMainTaskReward();
        return 0;
    }
    /// <summary>
    /// 新手引导,敌袭警报
    /// </summary>
    public static object GuideRadarWarningDialog(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideRadarWarningDialog", args, new string[4]);
        // The first three arguments must already be strings, or they arrive as null. The fourth
        // goes through ToString, so a number such as 2 is passed as "2", while a null fourth
        // argument throws.
        BGuide.Instance.GuideRadarWarningDialog(args[0] as string, args[1] as string, args[2] as string, args[3].ToString());
        return 0;
    }
    /// <summary>
    /// 新手引导,检查雷达
    /// </summary>
    public static object GuideCheckRadar(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideCheckRadar", args, new string[0]);
        BGuide.Instance.GuideCheckRadar();
        return 0;
    }
    /// <summary>
    /// 新手引导,创建联盟
    /// </summary>
    public static object GuideFoundAlliance(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideFoundAlliance", args, new string[0]);
        BGuide.Instance.GuideFoundAlliance();
        return 0;
    }
    /// <summary>
    /// 新手引导,玩家与敌兵对话
    /// </summary>
    public static object GuideChat(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideChat", args, new string[0]);
        BGuide.Instance.GuideChat();
        return 0;
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public static object GuideGetWorldObj(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideGetWorldObj", args, new string[2]);
        // Both arguments are converted with ToString, so either may be numeric, but neither may be
        // null.
        BGuide.Instance.GuideGetWorldObj(args[0].ToString(), args[1].ToString());
        return 0;
    }
    /// <summary>
    /// 新手引导，点击打开背包
    /// </summary>
    public static object GuideOpenBackpack(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideOpenBackpack", args, new string[0]);
        // Takes no arguments and passes null as the only BGuide parameter.
        BGuide.Instance.GuideOpenBackpack(null);
        return 0;
    }
    /// <summary>
    /// 新手CG1  首次进城
    /// </summary>
    public static object GuideCG1(object[] args)
    {
        // The CG steps below take no arguments and only start the matching BGuide sequence.
        ProtoExpression.CheckArgCount("GuideCG1", args, new string[0]);
        BGuide.Instance.GuideCG1();
        return 0;
    }
    /// <summary>
    /// 新手CG2
    /// </summary>
    public static object GuideCG2(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideCG2", args, new string[0]);
        BGuide.Instance.GuideCG2();
        return 0;
    }

    /// <summary>
    /// 新手CG3
    /// </summary>
    public static object GuideCG3(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideCG3", args, new string[0]);
        BGuide.Instance.GuideCG3();
        return 0;
    }
    /// <summary>
    /// 新手CG4
    /// </summary>
    public static object GuideCG4(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideCG4", args, new string[0]);
        BGuide.Instance.GuideCG4();
        return 0;
    }

    /// <summary>
    /// 条件,是否是主线任务,<0:任务Id></0:任务Id>
    /// </summary>
    public static object IsMainTaskValid(object[] args)
    {
        ProtoExpression.CheckArgCount("IsMainTaskValid", args, new string[1]);
        // ToString lets the task id be written as a number in the script.
        string taskId = args[0].ToString();

        // With no main mission loaded, the condition is false. Otherwise it is true only when the
        // mission id equals the argument text exactly, using ordinal string equality.
        if (ANetModulesDataAtlas.missionList.mainMission != null)
            return (ANetModulesDataAtlas.missionList.mainMission.missonId == taskId);

        return false;
    }
    /// <summary>
    /// 条件,是否有防守部队
    /// </summary>
    public static object HaveDefendArmy(object[] args)
    {
        ProtoExpression.CheckArgCount("HaveDefenceArmy", args, new string[0]);

        // Looks up the city the player is currently in. Each value of roloArmyDic is itself a
        // dictionary keyed by army state.
        CityInfo ci = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (var armygroup in ci.roloArmyDic)
        {
            var armyDic = armygroup.Value;
            foreach (var army in armyDic)
            {
                // Returns true at the first defend-state entry whose count is above zero. Entries
                // with a count of 0 or less are skipped, and an empty dictionary gives false.
                if (army.Key == ZaldeVexConst.ArmyState.defend && army.Value.count > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// [条件],建筑是否可建造
    /// </summary>
    public static object CanBuild(object[] args)
    {
        ProtoExpression.CheckArgCount("CanBuild", args, new string[1]);
        var id = args[0].ToString();
        // Runs before any of the counts and level data below are read.
        ViewBuildingItemsAdapter.CalculateBuildingCount();

        var buildInfo = ADataAtlasManager.GetDataWithTypeById<Building>(id);
        int maxCount = 0; //最大允许建造数量，需要根据主城等级查看

        // The allowed-count table is indexed by CityCenter level minus one, clamped to its last
        // entry. For example, level 5 with three entries gives min(4, 2) = 2, so maxBuildCount[2]
        // is used.
        var cityLv = Framework.ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") - 1;
        cityLv = Math.Min(cityLv, buildInfo.maxBuildCount.Count - 1);

        // When cityLv is negative, maxCount stays 0 and the result below is false. This happens at
        // CityCenter level 0 or with an empty maxBuildCount list.
        if (cityLv >= 0)
            maxCount = int.Parse(buildInfo.maxBuildCount[cityLv]);

        int currentCount = 0;
        // A building id with no entry counts as zero built.
        if (!ANetModulesDataAtlas.buildingNumDic.TryGetValue(id, out currentCount))
            currentCount = 0;

        //插入建筑，读取0级信息，看该建筑是否有前置建筑、前置科技
        var levelData = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildInfo.levelDataList[0]);
        // The && chain short-circuits. The prerequisite-building lookup and the power/build-queue
        // check run only when currentCount < maxCount, e.g. 1 < 2, and both use the first entry of
        // needBuildingIDList from level 0's data.
        var result = currentCount < maxCount && ViewBuildingLogic.TrySearchForPreBuilding(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(levelData.needBuildingIDList[0]).buildingID, int.Parse(Framework.ZaldeVexTools.Convert(levelData.needBuildingIDList[0]))) && ViewBuildingItemsAdapter.IsPowerAndBuildQueueReady(levelData);
        return result;
    }

    /// <summary>
    /// [条件] , 是否某个引导已完成
    /// </summary>
    public static object IsGuideDone(object[] args)
    {
        ProtoExpression.CheckArgCount("IsGuideDone", args, new string[1]);
        string guideId = args[0].ToString();
        // True once the guide id is present in BGuide's happendList.
        if (BGuide.Instance.happendList.Contains(guideId))
            return true;

        return false;
    }

    /// <summary>
    /// [条件],一个城是否已解锁
    /// </summary>
    public static object IsBaselandUnlock(object[] args)
    {
        ProtoExpression.CheckArgCount("IsBaselandUnlock", args, new string[1]);
        var id = args[0].ToString();
        // Checks only the current city's unlocked list, so a baseland unlocked in another city
        // reports false.
        return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].unlockBaselandList.Contains(id);
    }

    /// <summary>
    /// [临时],建造几个建筑
    /// </summary>
    public static object BuildSomeBuildingsStupidDesigner(object[] args)
    {
        ProtoExpression.CheckArgCount("BuildSomeBuildingsStupidDesigner", args, new string[2]);
        var buildingId = args[0].ToString();
        // The count is unboxed with (int), so the script must pass a boxed int. A long, float or
        // string value throws InvalidCastException.
        int num = (int)args[1];
        ViewTaskLogic.BuildSomeBuildings(buildingId, num);
        return 0;
    }
    /// <summary>
    /// 镜头移动到某个建筑
    /// </summary>
    public static object TaskGotoBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGotoBuilding", args, new string[1]);
        // The building id must be a string or it arrives as null. The second argument to
        // MoveCamera is fixed to true for this task path.
        ViewTaskLogic.MoveCamera(args[0] as string, true);
        return 0;
    }

    /// <summary>
    /// 建筑    空地 为空
    /// </summary>
    public static object TaskFindSlotAndBuild(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskFindSlotAndBuild", args, new string[1]);
        string buildingId = args[0] as string;
        // Always passes true as the second argument to FindSlotAndBuild.
        ViewTaskLogic.FindSlotAndBuild(buildingId, true);
        return 0;
    }
    /// <summary>
    /// 新手教程建筑
    /// </summary>
    public static object TaskGuideTest(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideTest", args, new string[0]);

        // Ignores the arguments and always guides toward the "FoodFact" building.
        TaskGuide.Instance.GuideBuilding("FoodFact");
        return 0;
    }
    /// <summary>
    /// 新手教程建筑
    /// </summary>
    public static object TaskGuideBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideBuilding", args, new string[1]);
        // The building id is taken with 'as string' and forwarded to the task guide.
        TaskGuide.Instance.GuideBuilding(args[0] as string);
        return 0;
    }

    /// <summary>
    /// 新手教程招募
    /// </summary>
    public static object TaskGuideTraining(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideTraining", args, new string[1]);
        // One id is expected; a non-string value arrives as null.
        TaskGuide.Instance.GuideTraining(args[0] as string);
        return 0;
    }

    /// <summary>
    /// 新手教程学习技能
    /// </summary>
    public static object TaskGuideLearnSkill(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideLearnSkill", args, new string[1]);
        // ToString accepts numeric skill ids.
        var id = args[0].ToString();
        TaskGuide.Instance.GuideLearnSkill(id);
        return 0;
    }

    /// <summary>
    /// 新手教程建筑升级
    /// </summary>
    public static object TaskGuideBuildingLevelup(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideBuildingLevelup", args, new string[1]);
        // One building id is expected, read with 'as string'.
        TaskGuide.Instance.GuideBuildingLevelup(args[0] as string);
        return 0;
    }

    /// <summary>
    /// 新手教程打开背包
    /// </summary>
    public static object TaskGuideOpenBackpack(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideOpenBackpack", args, new string[1]);
        // The single argument is forwarded as a string, or as null if it is not one.
        TaskGuide.Instance.GuideOpenBackpack(args[0] as string);
        return 0;
    }
    /// <summary>
    /// 新手教程城墙修复
    /// </summary>
    /// <returns>The guide repair.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideRepair(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideRepair", args, new string[1]);
        // The building to repair is taken with 'as string'.
        string buildingId = args[0] as string;
        TaskGuide.Instance.GuideRepair(buildingId);
        return 0;
    }
    /// <summary>
    /// 新手教程激活VIP
    /// </summary>
    /// <returns>The guide active vip.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideActiveVip(object[] args)
    {
        // Takes no arguments.
        ProtoExpression.CheckArgCount("TaskGuideActiveVip", args, new string[0]);
        TaskGuide.Instance.GuideActiveVip();
        return 0;
    }

    /// <summary>
    /// 新手教程签到7天
    /// </summary>
    /// <returns>The sign 7 days.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskSign7Days(object[] args)
    {
        // Takes no arguments and hands the seven-day sign-in step to TaskGuide.
        ProtoExpression.CheckArgCount("TaskGuideSign7Days", args, new string[0]);
        TaskGuide.Instance.GuideSign7Days();
        return 0;
    }
    /// <summary>
    /// 新手教程签到30天
    /// </summary>
    /// <returns>The sign 30 days.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskSign30Days(object[] args)
    {
        // Takes no arguments and hands the thirty-day sign-in step to TaskGuide.
        ProtoExpression.CheckArgCount("TaskGuideSign30Days", args, new string[0]);
        TaskGuide.Instance.GuideSign30Days();
        return 0;
    }
    /// <summary>
    /// 刷新大转盘
    /// </summary>
    /// <returns>The turn lucky table.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskTurnLuckyTable(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskTurnLuckyTable", args, new string[0]);
        // Takes no arguments and forwards directly to TaskGuide.
        TaskGuide.Instance.TurnLuckyTable();
        return 0;
    }

    /// <summary>
    /// 领取在线奖励
    /// </summary>
    /// <returns>The get online reward.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGetOnlineReward(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGetOnlineReward", args, new string[0]);
        TaskGuide.Instance.GetOnlineReward();
        return 0;
    }
    /// <summary>
    /// 新手教程科技研究
    /// </summary>
    /// <returns>The guide tech research.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideTechResearch(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideTechResearch", args, new string[2]);
        // Both ids pass through ToString and are forwarded in the same order: tech first, then
        // building.
        var techId = args[0].ToString();
        var buildingId = args[1].ToString();
        TaskGuide.Instance.GuideTechResearch(techId, buildingId);
        return 0;
    }

    /// <summary>
    /// 新手教程，提升资源产量---建筑队列
    /// </summary>
    /// <returns>The resource output full.</returns>
    /// <param name="args">Arguments.</param>
    public static object ImproveResourceOutputFull(object[] args)
    {
        ProtoExpression.CheckArgCount("ImproveResourceOutputFull", args, new string[2]);
        var resource = args[0].ToString();
        // The resource name comes first and the building id second, matching TaskGuide's parameter
        // order.
        var bindingBuildingID = args[1].ToString();
        TaskGuide.Instance.ImproveResourceOutputFull(resource, bindingBuildingID);
        return 0;
    }
    /// <summary>
    /// 新手教程，提升资源产量---升级建筑
    /// </summary>
    /// <returns>The resource output part.</returns>
    /// <param name="args">Arguments.</param>
    public static object ImproveResourceOutputPart(object[] args)
    {
        ProtoExpression.CheckArgCount("ImproveResourceOutputPart", args, new string[1]);
        // One resource argument, converted with ToString.
        var resource = args[0].ToString();
        TaskGuide.Instance.ImproveResourceOutputPart(resource);
        return 0;
    }
    /// <summary>
    /// 新手教程，分流建筑队列
    /// </summary>
    /// <returns>The guide building queue.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideBuildingQueue(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideBuildingQueue", args, new string[0]);
        // Takes no arguments.
        TaskGuide.Instance.GuideBuildingQueue();
        return 0;
    }
    /// <summary>
    /// 新手教程，生产材料
    /// </summary>
    /// <returns>The guide product material.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideProductMaterial(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideProductMaterial", args, new string[0]);
        TaskGuide.Instance.GuideProductMaterial();
        return 0;
    }
    /// <summary>
    /// 新手教程，装备强化
    /// </summary>
    /// <returns>The guide equipment.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideEquipment(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideEquipment", args, new string[0]);
        TaskGuide.Instance.GuideEquipment();
        return 0;
    }

    /// <summary>
    /// 新手教程，解锁浮动城
    /// </summary>
    /// <returns>The guide unlock baseland.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideUnlockBaseland(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideUnlockBaseland", args, new string[1]);
        // ToString accepts a numeric baseland id.
        var baselandId = args[0].ToString();
        TaskGuide.Instance.GuideUnlockBaseland(baselandId);
        return 0;
    }

    /// <summary>
    /// 新手任务，完成物资交换引导
    /// </summary>
    /// <returns>The guide black market.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideBlackMarket(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideBlackMarket", args, new string[0]);
        TaskGuide.Instance.GuideBlackMarket();
        return 0;
    }

    /// <summary>
    /// 新手任务，演示放弃领地
    /// </summary>
    /// <returns>The guide abandon land.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideAbandonLand(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideAbandonLand", args, new string[1]);
        // The land type id must be a string or it becomes null.
        string landTypeId = args[0] as string;
        TaskGuide.Instance.GuideAbandonLand(landTypeId);
        return 0;
    }

    /// <summary>
    /// 新手任务，扩张领地
    /// </summary>
    /// <returns>The guide expand land.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideExpandLand(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideExpandLand", args, new string[2]);
        // Both arguments are cast with 'as string' and forwarded in order.
        string type = args[0] as string;
        string baseTarget = args[1] as string;
        TaskGuide.Instance.GuideExpandLand(type, baseTarget);
        return 0;
    }
    /// <summary>
    /// 新手任务，占领领地
    /// </summary>
    public static object TaskGuideOccupyLand(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideOccupyLand", args, new string[3]);
        string type = args[0] as string;
        // The middle argument is unboxed with (int), so it must be a boxed int. The outer two are
        // read as strings.
        int basePos = (int)args[1];
        string worldTarget = args[2] as string;
        TaskGuide.Instance.GuideOccupyLand(type, basePos, worldTarget);
        return 0;
    }
    /// <summary>
    /// 新手任务，占领领地，增加提示窗口
    /// </summary>
    public static object TaskGuideOccupyLandWithDialog(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideOccupyLandWithDialog", args, new string[7]);
        string type = args[0] as string;
        int basePos = (int)args[1];
        // Seven arguments are expected. Only the second is an int; the other six are strings
        // handed straight through to TaskGuide.
        TaskGuide.Instance.GuideOccupyLandWithDialog(type, basePos, args[2] as string, args[3] as string, args[4] as string, args[5] as string, args[6] as string);
        return 0;
    }
    /// <summary>
    /// 新手任务训练部队到上限
    /// </summary>
    /// <returns>The guide world train.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideWorldTrain(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideWorldTrain", args, new string[1]);
        // One building id, read with 'as string'.
        string buildId = args[0] as string;
        TaskGuide.Instance.GuideWorldTrain(buildId);
        return 0;
    }
    /// <summary>
    /// 新手任务收集食物到上限
    /// </summary>
    public static object TaskGuideWorldCollection(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideWorldCollection", args, new string[1]);
        // One building id, read with 'as string'.
        string buildId = args[0] as string;
        TaskGuide.Instance.GuideWorldCollection(buildId);
        return 0;
    }
    /// <summary>
    /// 新手任务扫荡高地
    /// </summary>
    public static object TaskGuideWorldSweep(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideWorldSweep", args, new string[1]);
        // One building id, read with 'as string'.
        string buildId = args[0] as string;
        TaskGuide.Instance.GuideWorldSweep(buildId);
        return 0;
    }
    /// <summary>
    /// 新手任务，士兵升级技能
    /// </summary>
    public static object TaskGuideArmySkillLevelUp(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideArmySkillLevelUp", args, new string[1]);
        // One skill id, read with 'as string'.
        string skill_id = args[0] as string;
        TaskGuide.Instance.GuideArmySkillLevelUp(skill_id);
        return 0;
    }
    /// <summary>
    /// 新手任务，兵种升级
    /// </summary>
    public static object TaskGuideArmyLevelUp(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideArmyLevelUp", args, new string[1]);
        // One type id, read with 'as string'.
        string typeID = args[0] as string;
        TaskGuide.Instance.GuideArmyLevelUp(typeID);
        return 0;
    }
    /// <summary>
    /// 新手任务，解锁兵种
    /// </summary>
    public static object TaskGuideActiveArmy(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideActiveArmy", args, new string[1]);
        // One type id, read with 'as string'.
        string typeID = args[0] as string;
        TaskGuide.Instance.GuideActiveArmy(typeID);
        return 0;
    }
    /// <summary>
    /// 新手任务，从兵营训练士兵
    /// </summary>
    public static object TaskGuideConscription(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideConscription", args, new string[5]);

        // The first argument must be a boxed int. It is then narrowed to byte, which in the
        // default unchecked context keeps only the low 8 bits, so 300 would become 44.
        int enterType = (int)args[0];
        TaskGuide.Instance.GuideConscription((byte)enterType, args[1] as string, args[2] as string, args[3] as string, args[4] as string);
        return 0;
    }
    /// <summary>
    /// 新手任务，从兵营训练士兵,满员
    /// </summary>
    public static object TaskGuideConscription2Limit(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideConscription2Limit", args, new string[1]);
        // The army number must be a boxed int.
        int armyNum = (int)args[0];
        TaskGuide.Instance.GuideConscription2Limit(armyNum);
        return 0;
    }
    /// <summary>
    /// 新手任务，分解士兵
    /// </summary>
    /// <returns>The guide decompose army.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideDecomposeArmy(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideDecomposeArmy", args, new string[0]);
        TaskGuide.Instance.GuideDecomposeArmy();
        return 0;
    }

    /// <summary>
    /// 新手任务，设置阵型
    /// </summary>
    /// <returns>The guide army formation.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideArmyFormation(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideArmyFormation", args, new string[2]);
        // The script supplies the army number first and the soldier id second. The two are read
        // out of order here so they match GuideArmyFormation's order, with the number narrowed to
        // byte.
        string soldierId = args[1] as string;
        int armyNum = (int)args[0];
        TaskGuide.Instance.GuideArmyFormation((byte)armyNum, soldierId);
        return 0;
    }

    /// <summary>
    ///激活兵种被动技能 
    /// </summary>
    /// <returns>The guide active army skill.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideActiveArmySkill(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideActiveArmySkill", args, new string[4]);
        // Follows the same dialog-style argument layout as GuideRadarWarningDialog: three strings
        // and a fourth value converted with ToString.
        TaskGuide.Instance.GuideActiveArmySkill(args[0] as string, args[1] as string, args[2] as string, args[3].ToString());
        return 0;
    }

    /// <summary>
    ///任务对话框
    /// </summary>
    /// <returns>The task dialog.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskDialog(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskDialog", args, new string[4]);
        // Expects three strings and a fourth value converted with ToString. A null fourth argument
        // throws.
        TaskGuide.Instance.TaskDialog(args[0] as string, args[1] as string, args[2] as string, args[3].ToString());
        return 0;
    }

    /// <summary>
    ///任务对话框 与奖励框
    /// </summary>
    /// <returns>The task reward dialog.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskRewardDialog(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskRewardDialog", args, new string[4]);
        // Uses the same four-argument layout as TaskDialog, forwarded to the reward variant.
        TaskGuide.Instance.TaskRewardDialog(args[0] as string, args[1] as string, args[2] as string, args[3].ToString());
        return 0;
    }

    /// <summary>
    /// 新手任务，装备兵种技能
    /// </summary>
    /// <returns>The guide equip army skill.</returns>
    /// <param name="args">Arguments.</param>
    public static object TaskGuideEquipArmySkill(object[] args)
    {
        ProtoExpression.CheckArgCount("TaskGuideEquipArmySkill", args, new string[1]);
        // One skill id, read with 'as string'.
        string soldierSkillId = args[0] as string;
        TaskGuide.Instance.GuideEquipArmySkill(soldierSkillId);
        return 0;
    }


    /// <summary>
    /// 引导 ，设置AGC
    /// </summary>
    public static object NewSettingCG(object[] args)
    {
        ProtoExpression.CheckArgCount("NewSettingCG", args, new string[0]);
        // The CG entry points from here on mostly take no arguments and only start the matching
        // BGuide sequence.
        BGuide.Instance.SettingCG();
        return 0;
    }
    /// <summary>
    /// 引导 ，世界面板开始CG
    /// </summary>
    public static object NewWorldCG1(object[] args)
    {
        ProtoExpression.CheckArgCount("NewWorldCG1", args, new string[0]);
        BGuide.Instance.WorldCG1();
        return 0;
    }
    /// <summary>
    /// 引导 ，世界面板开始CG
    /// </summary>
    public static object NewWorldCG2(object[] args)
    {
        ProtoExpression.CheckArgCount("NewWorldCG2", args, new string[0]);
        BGuide.Instance.WorldCG2();
        return 0;
    }
    /// <summary>
    /// 引导 ，敌兵来袭介绍CG
    /// </summary>
    public static object NewWorldCG3(object[] args)
    {
        ProtoExpression.CheckArgCount("NewWorldCG3", args, new string[0]);
        BGuide.Instance.WorldCG3();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗面板开始CG
    /// </summary>
    public static object WorldWarCG(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG", args, new string[1]);
        // The only battle CG that takes an argument; the type is converted with ToString.
        var type = args[0].ToString();
        BGuide.Instance.WorldWarCG(type);
        return 0;
    }
    /// <summary>
    /// 引导 ，第一场战斗CG
    /// </summary>
    public static object WorldWarCG1(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG1", args, new string[0]);
        BGuide.Instance.WorldWarCG1();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG2
    /// </summary>
    public static object WorldWarCG2(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG2", args, new string[0]);
        BGuide.Instance.WorldWarCG2();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG3
    /// </summary>
    public static object WorldWarCG3(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG3", args, new string[0]);
        BGuide.Instance.WorldWarCG3();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG4
    /// </summary>
    public static object WorldWarCG4(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG4", args, new string[0]);
        BGuide.Instance.WorldWarCG4();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG5
    /// </summary>
    public static object WorldWarCG5(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG5", args, new string[0]);
        BGuide.Instance.WorldWarCG5();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG6
    /// </summary>
    public static object WorldWarCG6(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG6", args, new string[0]);
        BGuide.Instance.WorldWarCG6();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG7
    /// </summary>
    public static object WorldWarCG7(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG7", args, new string[0]);
        BGuide.Instance.WorldWarCG7();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG8
    /// </summary>
    public static object WorldWarCG8(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG8", args, new string[0]);
        BGuide.Instance.WorldWarCG8();
        return 0;
    }
    /// <summary>
    /// 引导 ，战斗CG9
    /// </summary>
    public static object WorldWarCG9(object[] args)
    {
        ProtoExpression.CheckArgCount("WorldWarCG9", args, new string[0]);
        BGuide.Instance.WorldWarCG9();
        return 0;
    }
    /// <summary>
    /// 战斗结束切回世界地图
    /// </summary>
    public static object CGSwitchToWorld(object[] args)
    {
        ProtoExpression.CheckArgCount("CGSwitchToWorld", args, new string[0]);
        // Takes no arguments; it forwards the switch to BGuide.
        BGuide.Instance.CGSwitchToWorld();
        return 0;
    }
    /// <summary>
    /// 进入战场，并播放
    /// </summary>
    /// <returns>The switch to war.</returns>
    /// <param name="args">Arguments.</param>
    public static object CGSwitchToWar(object[] args)
    {
        ProtoExpression.CheckArgCount("CGSwitchToWar", args, new string[0]);
        // Takes no arguments; it forwards the switch to BGuide.
        BGuide.Instance.CGSwitchToWar();
        return 0;
    }
    /// <summary>
    /// 显示战斗结算界面，
    /// </summary>
    /// <returns>The fight reward.</returns>
    /// <param name="args">Arguments.</param>
    public static object CGShowFightReward(object[] args)
    {
        ProtoExpression.CheckArgCount("CGShowFightReward", args, new string[0]);
        // Takes no arguments.
        BGuide.Instance.CGShowFightReward();
        return 0;
    }

    /// <summary>
    ///镜头定位某个建筑，
    /// </summary>
    /// <returns>The guide task building.</returns>
    /// <param name="args">Arguments.</param>
    public static object GuideTaskBuilding(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideTaskBuilding", args, new string[1]);
        // ToString accepts a numeric building id.
        string id = args[0].ToString();
        BGuide.Instance.GuideTaskBuilding(id);
        return 0;
    }

    /// <summary>
    ///切换主城界面
    /// </summary>
    /// <returns>The goto castle.</returns>
    /// <param name="args">Arguments.</param>
    public static object CGGotoCastle(object[] args)
    {
        ProtoExpression.CheckArgCount("CGGotoCastle", args, new string[1]);
        // ToString accepts a numeric castle id.
        var id = args[0].ToString();
        BGuide.Instance.CGGotoCastle(id);
        return 0;
    }

    /// <summary>
    /// 世界界面偏移几格
    /// </summary>
    public static object CGSetFocus(object[] args)
    {
        ProtoExpression.CheckArgCount("CGSetFocus", args, new string[1]);
        // Unboxing with (float) requires a boxed float. A script value stored as int or double
        // throws InvalidCastException.
        float focus = (float)args[0];
        BGuide.Instance.CGSetFocus(focus);
        return 0;
    }


    /// <summary>
    /// 引导 ，迁移主城
    /// </summary>
    public static object CGTransferCastle(object[] args)
    {
        ProtoExpression.CheckArgCount("CGTransferCastle", args, new string[1]);
        // The hero id goes through ToString before being passed to BGuide.
        string heroId = args[0].ToString();
        BGuide.Instance.CGTransferCastle(heroId);
        return 0;
    }
    /// <summary>
    /// 引导 ，攻击敌方主城（无操作）
    /// </summary>
    public static object CGAttackEnemyCastle(object[] args)
    {
        ProtoExpression.CheckArgCount("CGAttackEnemyCastle", args, new string[1]);
        string heroId = args[0].ToString();
        return 0;
    }
    /// <summary>
    /// 新手引导开始一些任务
    /// </summary>
    public static object GuideStartSomeTask(object[] args)
    {
        ProtoExpression.CheckArgCount("GuideStartSomeTask", args, new string[0]);
        // Takes no arguments.
        BGuide.Instance.GuideStartSomeTask();
        return 0;
    }

    /// <summary>
    /// 筛选年会商的限时商品
    /// </summary>
    public static object IsShopTimeValid(object[] args)
    {
        ProtoExpression.CheckArgCount("IsShopTimeValid", args, new string[2]);
        // Keeps only the part after the first 'T', so "xT10:00:00" yields "10:00:00". A value with
        // no 'T' gives a one-element array, and index 1 throws IndexOutOfRangeException.
        var startTime = args[0].ToString().Split('T')[1];
        var endTime = args[1].ToString().Split('T')[1];
        long startSec = ZaldeVexTools.ToSecondsLong(startTime);
        long endSec = ZaldeVexTools.ToSecondsLong(endTime);
        // Both ends are inclusive. A serverLiveTime equal to startSec or endSec counts as valid.
        if (Global.serverLiveTime >= startSec && Global.serverLiveTime <= endSec)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// 筛选年会商已售完
    /// </summary>
    public static object IsShopItemSoldOut(object[] args)
    {
        ProtoExpression.CheckArgCount("IsShopItemSoldOut", args, new string[1]);
        var bannerID = args[0].ToString();
        int limitNum = 0;
        int currentBuyNum = 0;
        //拿到限售总数
        ChargesShopData chargesShop = ANetModulesDataAtlas.chargesShopData;
        // Scans every row block and every banner in it. It does not stop at the first match, so if
        // an id appears more than once, the last match's limit wins.
        for (int i = 0; i < chargesShop.rowBlockList.Count; i++)
        {
            RowBlock rowBlock = chargesShop.rowBlockList[i];
            for (int j = 0; j < rowBlock.bannerList.Count; j++)
            {
                if (rowBlock.bannerList[j].bannerId == bannerID)
                {
                    limitNum = rowBlock.bannerList[j].limitNum;
                }
            }
        }
        //当前购买数量
        ANetModulesDataAtlas.chargesShopLimitInfo.BannerLimitMapper.TryGetValue(bannerID, out currentBuyNum);
        // If no banner matched, limitNum stays 0 and any non-negative buy count reports sold out.
        // With a limit of 3, buying 3 gives true and buying 2 gives false.
        return currentBuyNum >= limitNum;
    }

    /// <summary>
    /// 充值好礼全部领取完，显示-领下一个档次按钮
    /// </summary>
    public static object IsChargeRewardAllOver(object[] args)
    {
        ProtoExpression.CheckArgCount("IsChargeRewardAllOver", args, new string[0]);
        bool result = false;

        // With no charge-reward activity loaded, the result stays false.
        if (ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo != null)
        {
            var list = ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.chargeRewardInnerInfos;
            // An empty list also gives false, so "all over" needs at least one entry.
            result = list.Count > 0;
            for (int i = 0; i < list.Count; i++)
            {
                ChargeRewardInnerInfo data = list[i];
                // The first entry not yet in the received state makes the result false and ends
                // the scan. With three entries where the second is unclaimed, the loop stops at
                // index 1.
                if (data.rewardState != RewardState.received)
                {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 判断，当前渠道ID是否在列表内
    /// </summary>
    public static object IsChannelIDIn(object[] args)
    {
        // No CheckArgCount call here, so any number of arguments is accepted, and zero arguments
        // gives false.
        var prefix = "channel";
        bool result = false;
        for (int i = 0; i < args.Length; i++)
        {
            // Each argument is compared with "channel" plus the SDK channel id, e.g. "channel12"
            // for id 12. The loop keeps going after a match, which does not change the result.
            if (prefix + SDKMsg.instance.ChannelId == args[i].ToString())
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// 当前VIP等级是否在指定区间内
    /// </summary>
    public static object CheckVipLevel(object[] args)
    {
        ProtoExpression.CheckArgCount("GetVipLevel", args, new string[2]);
        // Both bounds must be boxed ints. The check is inclusive: with min 3 and max 5, VIP level
        // 5 passes and level 6 fails.
        int min = (int)args[0];
        int max = (int)args[1];

        int curLevel = ANetModulesDataAtlas.vipInfo.level;
        // Reads the VIP level from the shared vipInfo each time the condition is evaluated.
        return (curLevel >= min && curLevel <= max);
    }

    /// <summary>
    /// 当前玩家等级是否在指定区间内
    /// </summary>
    public static object CheckUserLevel(object[] args)
    {
        ProtoExpression.CheckArgCount("CheckUserLevel", args, new string[2]);
        // Both bounds must be boxed ints, or the unboxing throws InvalidCastException.
        int min = (int)args[0];
        int max = (int)args[1];
        int curLevel = ANetModulesDataAtlas.userInfo.userLevel;

        // Inclusive on both ends. With min 10 and max 10, only user level 10 passes.
        return (curLevel >= min && curLevel <= max);
    }
}
