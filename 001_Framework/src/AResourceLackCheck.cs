/*
 * Holds one shared, static record of what an action is short of (four resource amounts plus one
 * item and its count) and prices that shortfall in gold. Callers set the static fields, with Init
 * clearing them between uses, and then call calculateResourceCost or calculateAllGoldCost, which
 * read them. calculateAllGoldCost adds a time-based cost, and when the total reaches the player's
 * money and a button is given, it makes the button open the recharge shop dialog.
 */
using UnityEngine;
using Framework;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class AResourceLackCheck 
{
    public static string buildingID = "NULL";
    public static long oilNum = 0;
    public static long foodNum = 0;
    public static long metalNum = 0;
    public static long alloyNum = 0;
    public static string needItemId = "";
    public static int needItemNum = 0;

    /// <summary>
    /// Clears every shortfall field so values left from an earlier check do not add gold to the
    /// next one.
    /// </summary>
    public static void Init()
    {
        buildingID = "NULL";
        oilNum = 0;
        foodNum = 0;
        metalNum = 0;
        alloyNum = 0;
        needItemId = "";
        needItemNum = 0;
    }

    /// <summary>
    /// Computes resource cost.
    /// </summary>
    /// <returns>金币.</returns>
    public static int calculateResourceCost()
    {
        int resourceLackTotalGold = 0;
        if (foodNum > 0)
        {
            resourceLackTotalGold += ZaldeVexTools.ResourceChgMoney("food", foodNum);
        }
        if (metalNum > 0)
        {
            resourceLackTotalGold += ZaldeVexTools.ResourceChgMoney("metal", metalNum);
        }
        if (oilNum > 0)
        {
            resourceLackTotalGold += ZaldeVexTools.ResourceChgMoney("oil", oilNum);
        }
        if (alloyNum > 0)
        {
            resourceLackTotalGold += ZaldeVexTools.ResourceChgMoney("alloy", alloyNum);
        }

        // Uses the Item record's goldPrice as the id of a Shop record, then multiplies that shop's
        // normalPrice by the count; for example, normalPrice 50 with needItemNum 3 adds 150.
        if (needItemNum > 0 && needItemId != "")
        {
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(needItemId);
            Shop shopData = ADataAtlasManager.GetDataWithTypeById<Shop>(item.goldPrice);
            int price = shopData.normalPrice;
            resourceLackTotalGold += price * needItemNum;
        }
        return resourceLackTotalGold;
    }

    /// <summary>
    /// 消耗时间，消耗资源的gold总和，如果所需gold比玩家gold数量多，跳转到充值界面
    /// </summary>
    /// <returns>The condition cost.</returns>
    /// <param name="btn">Button.</param>
    /// <param name="time">Time.</param>
    /// <param name="freeTime">Free time.</param>
    public static int calculateAllGoldCost(Button btn, long time = 0, long freeTime = 0)
    {
        int allCost = ZaldeVexTools.TimeChgMoney(time, freeTime);
        allCost += calculateResourceCost();

        // The test includes equality, so a cost of 100 against exactly 100 money still hooks the
        // button.
        if (allCost >= ANetModulesDataAtlas.userInfo.money && btn != null)
        {
            UnityAction action = (() =>
            {
                ADebug.Log("haha");
                View view = ADataAtlasManager.GetDataWithTypeById<View>("rechargeShopView");
                Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
                dialog.SetDialogState("default");
            });
            btn.onClick.RemoveListener(action);
            btn.onClick.AddListener(action);
        }
        return  allCost;
    }




}
