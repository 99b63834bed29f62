/*
 * Holds the script-callable functions of a UI expression system: Init reflects over every public
 * static method of this partial class and registers each with ProtoExpression under its own method
 * name as a ProtoExpressionFunction. Each function takes the raw argument array and returns a
 * boxed result: a bool for queries, or 0 or false for actions. Queries mostly read static state
 * kept by view-logic classes, and several of them clear that state as they read it. Actions
 * forward to view logic, managers or the socket layer. The mail functions pick their target list
 * by checking which mail view is live and which tab toggle is on. Init must run before any
 * expression names these functions.
 */
using Framework;
using System;
using UnityEngine.UI;
public static partial class ACustomExpression
{
    #region CityView
    /// <summary>
    /// Reports whether the scene manager is currently in the world view. The result is the scene
    /// manager's isInWorld flag, boxed as an object. The argument array is passed only to
    /// CheckArgCount and is never read.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsInWorld(object[] args)
    {
        ProtoExpression.CheckArgCount("IsInWorld", args);
        return ASceneManager.Instance.isInWorld;
    }
    #endregion

    #region Building -> Production lab tree view
    /// <summary>
    /// Returns isCurrentEquipHave and has a side effect: when the flag is true, it also sets the
    /// storage box to a state that is not material-or-equip. The false passed to ProtoAttribute is
    /// what Init reads as IsDiffResultInSameFrame. No argument check is made here, and args is
    /// ignored.
    /// </summary>
    [ProtoAttribute(false)]
    public static object PositionEquiped(object[] args)
    {
        // The storage box flag is written only on a true result. A false result leaves
        // isShowMaterialOrEquip as it was.
        if (ViewUserInfoLogic.isCurrentEquipHave)
        {
            ViewStorageBoxLogic.isShowMaterialOrEquip = false;
        }
        return ViewUserInfoLogic.isCurrentEquipHave;
    }
    /// <summary>
    /// Same pattern as PositionEquiped, but keyed on isCurrentEquipReady. A true result also forces
    /// isShowMaterialOrEquip to false.
    /// </summary>
    [ProtoAttribute(false)]
    public static object HaveEquip(object[] args)
    {
        if (ViewUserInfoLogic.isCurrentEquipReady)
        {
            ViewStorageBoxLogic.isShowMaterialOrEquip = false;
        }
        return ViewUserInfoLogic.isCurrentEquipReady;
    }

    /// <summary>
    /// Starts equipment making through ViewEquMakeLogic. The constant 0 is returned only because
    /// every registered function must return an object.
    /// </summary>
    [ProtoAttribute(false)]
    public static object EquMake(object[] args)
    {
        ProtoExpression.CheckArgCount("EquMake", args);
        ViewEquMakeLogic.EquMake();

        return 0;
    }

    /// <summary>
    /// Starts an equipment refit through ViewEquRefitLogic and returns the constant 0.
    /// </summary>
    [ProtoAttribute(false)]
    public static object EquRefit(object[] args)
    {
        ProtoExpression.CheckArgCount("EquRefit", args);
        ViewEquRefitLogic.EquRefit();

        return 0;
    }

    /// <summary>
    /// Expects one argument named missionId. It returns true only when the mission list holds that
    /// ID and the mission's awardState equals 1.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsMissionComplete(object[] args)
    {
        ProtoExpression.CheckArgCount("IsMissionComplete", args, new string[] { "missionId" });
        // The `as` cast gives null for any argument that is not a string, for example a boxed int,
        // and that null is then passed to the lookup.
        string missionId = args[0] as string;

        MissionInfo missionInfo = null;
        // The bool returned by TryGetMissionInfoWithID is discarded. The null test that follows is
        // what decides the result.
        ANetModulesDataAtlas.missionList.TryGetMissionInfoWithID(missionId, out missionInfo);

        if (missionInfo != null)
        {
            // Only awardState 1 gives true. Any other state, such as 0 or 2, gives false, and so
            // does a mission that is not found.
            if (missionInfo.awardState == 1)
            {
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// A read-and-clear query. It returns the current isPowerLack value and then resets the flag.
    /// If the flag is true, the first call returns true and every later call returns false until
    /// view logic sets the flag again.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsPowerLack(object[] args)
    {        
        bool ret = ViewLevelUpLogic.isPowerLack;
        ViewLevelUpLogic.isPowerLack = false;
        return ret;
    }

    /// <summary>
    /// Read-and-clear, like IsPowerLack, but for ViewLevelUpLogic.isResourceLack. Each time the
    /// flag is set, it is observed as true only once.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsResourceLack(object[] args)
    {
        bool ret = ViewLevelUpLogic.isResourceLack;
        ViewLevelUpLogic.isResourceLack = false;
        return ret;
    }
    #endregion

    #region Push 
    /// <summary>
    /// Read-and-clear on AChatManager.IsHasBattleReport. The function returns the pending state and
    /// resets it, so two calls in a row give true, then false.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsHasBattleReporter(object[] args)
    {
        bool isNeedGetReport = AChatManager.IsHasBattleReport;
        AChatManager.IsHasBattleReport = false;
        return isNeedGetReport;
    }
    /// <summary>
    /// Scans the chat message list of AChatManager.ReportInfo for a monster battle report. Unlike
    /// IsHasBattleReporter, it clears nothing, so repeated calls give the same answer while the
    /// list is unchanged.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsHasMonsterBattleReport(object[] args)
    {
        bool isNeedGetReport = false;
                
        foreach (var report in AChatManager.ReportInfo.chatMsgs)
        {
            // Only messages with reportType 5 have their text parsed. Messages of every other type
            // are skipped without being deserialized.
            if (report.reportType == 5)
            {
                // LitJson throws on malformed JSON, so one bad msgText on a type-5 message
                // propagates an exception out of this function instead of returning false.
                var item = LitJson.JsonMapper.ToObject<BattleReport>(report.msgText);
                if (item.isMonster)
                {
                    // The first monster report found ends the scan. An empty message list, or one
                    // with no type-5 monster report, gives false.
                    isNeedGetReport = true;
                    break;
                }
            }
        }        
        return isNeedGetReport;
    }
    #endregion
    #region Tool
    /// <summary>
    /// Takes any number of item IDs and returns true only if the user owns every one. The check
    /// stops at the first missing ID. With no arguments the loop never runs and the result is true.
    /// For ["a","b"] where only "a" is owned, the second lookup fails and the result is false.
    /// </summary>
    [ProtoAttribute(false)]
    public static object IsHasItem(object[] args)
    {
        bool isHave = true;
        GameItem item = null;
        string itemId = string.Empty;
        int length = args.Length;
        for (int i = 0; i < length; i++)
        {
            // An argument that is not a string becomes null through the `as` cast and is looked up
            // as is.
            itemId = args[i] as string;
            if (!ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(itemId, out item))
            {
                isHave = false;
                break;
            }
        }

        return isHave;
    }
    #endregion
    #region MonthCard
    /// <summary>
    /// Asks ViewMonthCardInfoLogic to fetch month card info and returns 0 at once, without waiting
    /// for a reply.
    /// </summary>
    [ProtoAttribute(false)]
    public static object GetMonthInfo(object[] args)
    {
        ProtoExpression.CheckArgCount("GetMonthInfo", args);

        ViewMonthCardInfoLogic.GetMonthInfo();

        return 0;
    }
    
    /// <summary>
    /// Expects one argument, the month card type. The argument is forwarded to
    /// ViewMonthCardInfoLogic.ReceiveMonthCardReward.
    /// </summary>
    [ProtoAttribute(false)]
    public static object ReceiveMonthCardReward(object[] args)
    {
        ProtoExpression.CheckArgCount("GetMonthInfo", args, new string[] { "monthCardTyppe" });

        // Unboxing with (int) needs the argument to be a boxed Int32. A boxed long or a string
        // such as "1" throws InvalidCastException here.
        int monthCardType = (int)args[0];
        ViewMonthCardInfoLogic.ReceiveMonthCardReward(monthCardType);

        return 0;
    }

    /// <summary>
    /// Same argument contract as ReceiveMonthCardReward, but the type is forwarded to BuyMonthCard.
    /// </summary>
    [ProtoAttribute(false)]
    public static object BuyMonthCard(object[] args)
    {
        ProtoExpression.CheckArgCount("GetMonthInfo", args, new string[] { "monthCardTyppe" });

        int monthCardType = (int)args[0];
        ViewMonthCardInfoLogic.BuyMonthCard(monthCardType);

        return 0;
    }
    #endregion

    /// <summary>
    /// Registers the functions with ProtoExpression. It must run before any expression calls one of
    /// them by name.
    /// </summary>
    public static void Init()
    {
        // GetMethods() with no binding flags returns public members only. Static methods of base
        // types are left out without FlattenHierarchy, so every method that passes the IsStatic
        // test belongs to this class, whichever partial file declares it.
        System.Reflection.MethodInfo[] methodInfos = typeof(ACustomExpression).GetMethods();
        foreach (var m in methodInfos)
        {
            // Init is skipped by name so that it does not register itself. Instance methods
            // inherited from object fail IsStatic and are skipped too.
            if (m.IsStatic && m.Name != "Init")//init will not be registered
            {
                bool isDiffResult = false;
                // Only the first ProtoAttribute is read. Passing false for inherit limits the
                // lookup to the method itself.
                object[] customAttributes = m.GetCustomAttributes(typeof(ProtoAttribute), false);
                if (customAttributes.Length > 0)
                {
                    // A method without the attribute, such as most of those below the Store
                    // region, is registered with isDiffResult false.
                    isDiffResult = (customAttributes[0] as ProtoAttribute).IsDiffResultInSameFrame;
                }
                // The registered name is the C# method name, so renaming a method changes the name
                // that expressions must use. CreateDelegate throws ArgumentException for any
                // public static method whose signature does not match ProtoExpressionFunction.
                ProtoExpression.RegisterFunction(m.Name, isDiffResult, (ProtoExpressionFunction)Delegate.CreateDelegate(typeof(ProtoExpressionFunction), m));
            }
        }
    }

    #region Store

    /// <summary>
    /// Returns true when the storage box's currently selected equipment is in the Equiped state.
    /// </summary>
    public static object IsEquiped(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsEquiped", args, names); //args should have no element.
        // selectedEquipment must have been set before this call. A null selection throws
        // NullReferenceException when equipState is read.
        if (ViewStorageBoxEquipAdapter.selectedEquipment.equipState == ZaldeVexConst.EquipState.Equiped)
        {
            return true;
        }
        else
            return false;
    }

    public static object Synthesis(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("Synthesis", args, names); //args should have no element.
        // Sends the synthesis request for whatever ViewEquSynthesis currently holds, and returns
        // 0.
        ViewEquSynthesis.SendSynthesisMessage();

        return 0;
    }
    
    #endregion

    #region universal buy and use logic
    public static object ExecuteTrading(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteTrading", args, names); //args should have no element.
        // The trade view's instance is used without a null check, so this function is only valid
        // while ViewBusinessResouceLogic is live.
        ViewBusinessResouceLogic.instance.SendTradeResouceMessage();
        return 0;
    }

    /// <summary>
    /// The code path depends on which view is open. The checks run in a fixed order: the backpack
    /// view, then the use-props view, then the expedition-acceleration view, and otherwise a plain
    /// use. Only the first live view in that order is acted on.
    /// </summary>
    public static object ExecuteBuy(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteBuy", args, names); //args should have no element.
        if (ViewBackpackLogic.instance != null)
        {
            // In the backpack view this is a gold-shop purchase. It uses the shop item's id, not
            // its itemid, together with the chosen buyCount.
            ViewBackpackLogic.BuyGoldShopItem(ViewGeneraBuyLogic.selectedShopItem.id,
                ViewGeneraBuyLogic.buyCount);
        }
        else if(ViewUsePropsLogic.Instance != null)
        {
            // For propType 1 or 2, the use is aimed at the selected troop. For propType 3 to 11
            // inclusive, the target argument is -1. Any other value, for example 12 or 0, sends
            // nothing, and the function still returns 0.
            if (ANetModulesDataAtlas.propType == 1 || ANetModulesDataAtlas.propType == 2)
            {
                ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraBuyLogic.selectedShopItem.itemid, ViewGeneraBuyLogic.buyCount, 1, (long)ANetModulesDataAtlas.selectedTroopID);
            }
            else if (ANetModulesDataAtlas.propType >= 3 && ANetModulesDataAtlas.propType <= 11)
            {
                ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraBuyLogic.selectedShopItem.itemid, ViewGeneraBuyLogic.buyCount, 1, -1);
            }
        }
        else if(ViewAccelerateExpeditionLogic.Instance != null)
        {
            // Expedition acceleration always sends a count of 1, whatever buyCount holds, and
            // targets the selected troop.
            ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraBuyLogic.selectedShopItem.itemid, 1, 1, (long)ANetModulesDataAtlas.selectedTroopID);
        }
        else
        {           
            // The fallback sends the same message as BuyAndUseRes: the selected item's itemid, the
            // chosen count, 1, and -1.
            ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraBuyLogic.selectedShopItem.itemid, ViewGeneraBuyLogic.buyCount, 1, -1);
        }

        return 0;
    }
    /// <summary>
    /// Uses the selected shop item at once with the chosen count. It passes -1 where other paths
    /// pass a troop or building ID.
    /// </summary>
    public static object BuyAndUseRes(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("BuyAndUseRes", args, names); //args should have no element.
        ViewGeneraUseLogic.SendUseItemMessage(ViewGeneraBuyLogic.selectedShopItem.itemid, ViewGeneraBuyLogic.buyCount, 1, -1);

        return 0;
    }
    
    #endregion

    /// <summary>
    /// 交易reset
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteReset(object[] args)
    {
        string[] names = new string[]
       {
        };
        ProtoExpression.CheckArgCount("ExecuteTrading", args, names); //args should have no element.
        // Sends the trade cooldown reset through the live trade view. The instance must exist,
        // because no null check is made.
        ViewBusinessResouceLogic.instance.SendResetTradeCDMessage();
        return 0;
    }

    /// <summary>
    /// 防守界面-》修复防御
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object DefenseRepair(object[] args)
    {
        string[] names = new string[]
       {
        };
        ProtoExpression.CheckArgCount("ExecuteTrading", args, names); //args should have no element.

        // calculateResourceCost is evaluated twice: once for this test and once more for the
        // amount the dialog shows. Any positive cost shows the resource-lack view. A cost of 0
        // sends the repair message straight away with a second argument of 0.
        if (AResourceLackCheck.calculateResourceCost() > 0)
        {
            // On this path, the message with a second argument of 2 is sent only if the dialog's
            // callback runs. Returning 0 therefore does not mean a repair request was sent.
            AUILogic.ShowResourceLackView(
                delegate ()
                {
                    ViewDefenseLogic.SendEnhanceDefenseMessage(1, 2);
                }, "ok", AResourceLackCheck.calculateResourceCost());
        }
        else
        {
            ViewDefenseLogic.SendEnhanceDefenseMessage(1, 0);
        }

        return 0;
    }
    /// <summary>
    /// 给当前建筑使用指定物品
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object UseItemToCurrentBuild(object[] args)
    {
        // Expects three arguments: item name, count, and the isUseGold value. The item is used on
        // the building that is current at call time. With args "skip3000", "3" and "1", the call
        // becomes SendUseItemMessage("skip3000", 3, 1, currentBuilding.dataBaseId).
        string[] names = new string[]
        {
            "itemName",
            "count",
            "isUseGold"
        };//UseItemToCurrentBuild('skip3000 3 1')
        ProtoExpression.CheckArgCount("UseItemToCurrentBuild", args, names);

        // ToString followed by int.Parse accepts either boxed ints or numeric strings for count
        // and isUseGold. Non-numeric text throws FormatException.
        ViewGeneraUseLogic.SendUseItemMessage(args[0].ToString(), int.Parse(args[1].ToString()), int.Parse(args[2].ToString()), ANetModulesDataAtlas.currentBuilding.dataBaseId);
        return 0;
    }

    public static object IsTurnTableOpen(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsTurnTableOpen", args, names); //args should have no element.
        // Only turntableState 0 counts as open. Every other state returns false.
        if (ANetModulesDataAtlas.luckytableInfo.turntableState == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static object ShuffleCards(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ShuffleCards", args, names); //args should have no element.
        // Sends the shuffle request for the lucky chest and returns 0.
        ViewLuckyChestLogic.SendShuffleMessage();
        return 0;
    }
    public static object GiveUpLuckyChest(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("GiveUpLuckyChest", args, names); //args should have no element.
        // Sends the give-up request for the lucky chest and returns 0.
        ViewLuckyChestLogic.SendGiveUpMessage();
        return 0;
    }
    public static object SudokuTurnCard(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("SudokuTurnCard", args, names); //args should have no element.
        // Sends the card-turn request for the lucky chest and returns 0.
        ViewLuckyChestLogic.SendTurnCardMessage();
        return 0;
    }

    /// <summary>
    /// 无名头顶-解除保护罩
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteCancelMask(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteCancelMask", args, names);
        // Removes the player's shield through ViewShieldindUsersLogic and returns 0.
        ViewShieldindUsersLogic.CancelShield();
        return 0;
    }
    public static object IsMe(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsMyInfo", args, names);
        // True when no other player is selected, that is when selectedJoyID is 0. Any nonzero ID
        // gives false.
        return ANetModulesDataAtlas.selectedJoyID == 0;
    }
    /// <summary>
    /// 无名头顶-点击音效
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteSwitchSound(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteSwitchSound", args, names);
        // Toggles the sound-effect setting through ViewGameSettingLogic.
        ViewGameSettingLogic.ChangeSoundEffectState();
        return 0;
    }
    /// <summary>
    /// 无名头顶-会话客服
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ConversationWithGM(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ConversationWithGM", args, names);
        // Opens the Helpshift conversation screen.
        HelpshiftManager.ShowConversation();
        return 0;
    }
    /// <summary>
    /// 无名头顶-常见问题
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object CheckFAQ(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("CheckFAQ", args, names);
        // Opens the Helpshift FAQ screen.
        HelpshiftManager.ShowFAQs();
        return 0;
    }
    /// <summary>
    /// 无名头顶-点击音乐
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteSwitchMusic(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteSwitchMusic", args, names);
        // Toggles the background music setting.
        ViewGameSettingLogic.ChangebgmState();
        return 0;
    }
    /// <summary>
    /// 无名头顶-语言切换显示
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ChoiceLanguage(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ChoiceLanguage", args, names);
        // Returns 0 as soon as the confirmation dialog is shown, before the player answers.
        // Confirming applies ViewGameSettingLogic.clickLanguage. Cancelling closes the dialog
        // named languageView.
        ACommonDialogUtils.Instance.ShowYesOrNoDialog("Switchinglanguageprompts", "ok", "cancel", delegate ()
        {
            // Steps on confirm, in order: switch the local language, store it in gameSetting as a
            // string, send the settings to the server, then quit the game.
            ALocalizeManager.Instance.SetLanguage(ViewGameSettingLogic.clickLanguage);
            ANetModulesDataAtlas.gameSetting.language = ViewGameSettingLogic.clickLanguage.ToString();
            ViewGameSettingLogic.SendGameSettingToServer();

            NativeHandle.Instance.QuitGame();
        },
        delegate ()
        {
            AUIManager.CloseDialog("languageView");
        }, "generalTips_yesORno");
        return 0;
    }
    /// <summary>
    /// 推送设置-关闭
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ClosePush(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ClosePush", args, names);
        // Turns push notifications off through ANotificationManager.
        ANotificationManager.ClosePush();
        return 0;
    }
    /// <summary>
    /// 推送设置-开启
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object OpenPush(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("OpenPush", args, names);
        // Turns push notifications on through ANotificationManager.
        ANotificationManager.OpenPush();
        return 0;
    }

    /// <summary>
    /// 更换国家
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteReplaceCountry(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteReplaceCountry", args, names);
        // Applies the flag chosen in the country flag view.
        ViewCountryFlagLogic.ChangeFlag();
        return 0;
    }
    /// <summary>
    /// 修复核电厂
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object Repair(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("Repair", args, names);
        // Starts the normal repair path of ViewLevelUpLogic and returns 0.
        ViewLevelUpLogic.NormalRepair();

        return 0;
    }
    /// <summary>
    /// 电量不足时，核电站是否受损
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsNuclearReactorDamage(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsNuclearReactorDamage", args, names);       
        // Passes on the bool from ViewLevelUpLogic unchanged.
        return ViewLevelUpLogic.IsNuclearReactorDamage();
    }
    /// <summary>
    /// 无幸运宝箱
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object Noluckychest(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("Noluckychest", args, names);
        // True while fewer than 9 items have been opened. With 8 opened the result is true; with 9
        // or more it is false.
        return ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count < 9;
    }
    /// <summary>
    /// 修复建筑
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object UsePropFixWall(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("UsePropFixWall", args, names);
        // Uses a repair prop on the defenses through ViewDefenseLogic.
        ViewDefenseLogic.UseRepairProp();
        return 0;
    }
    /// <summary>
    /// 跳转到发电站
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object BuildNoPowerJump(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("BuildNoPowerJump", args, names);
        // Moves the view to the power plant through ViewLevelUpLogic.
        ViewLevelUpLogic.TurnToPowerPlant();
        return 0;
    }
    /// <summary>
    /// 电量是否足够
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsPowerEnough(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsPowerEnough", args, names);
        return true;
    }
    /// <summary>
    /// 打开道具商店
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object OpenBackpackShop(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("OpenBackpackShop", args, names);
        // Opens the item store.
        ZaldeVexTools.ShowItemStore();
        return 0;
    }
    /// <summary>
    /// 根据dataid来检查研发中的兵种改进
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsResearchAnySoldierTech(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsResearchAnySOldierTech", args, names);        
        // Passes on the result of ViewSoldierSkillTreeLogic unchanged.
        return ViewSoldierSkillTreeLogic.IsResearchAnySoldierTech();
    }
    /// <summary>
    /// 幸运转盘领取
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object LuckyRewardRecieve(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("LuckyRewardRecieve", args, names);
        // Claims the lucky turntable reward.
        ViewLuckyTurnTabelLogic.RecieveReward();
        return 0;
    }
    /// <summary>
    /// 购买体力
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteBuyPower(object[] args) {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("ExecuteBuyPower", args, names);
        // Sends the request to buy stamina.
        ViewBuyPowerLogic.SendBuyStaminaMessage();
        return 0;
    }
    /// <summary>
    /// 建造队列功能开启
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsSpecialQueueOpened(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("IsSpecialQueueOpened", args, names);
        bool isOpened = false;
        // Looks up the current city in cityDic using currentCityId, so the current city must
        // already be present there.
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach(BuildQueueData queueData in cityInfo.buildQueueList)
        {
            // The test is an ordinal, case-sensitive string equality. The first queue entry whose
            // timerType is exactly "QUEUE" ends the loop with true. An empty queue list gives
            // false.
            if(queueData.timerType == "QUEUE")
            {
                isOpened = true;
                break;
            }
        }
        return isOpened;
    }
    /// <summary>
    /// 跳转到相应建筑
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object Move2SpecialBuilding(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("Move2Building", args, names);
        // Moves the HUD to the building it has picked, through the HUD's live instance.
        ViewHUDLogic.Instance.Move2SpecialBuilding();
        return 0;       
    }
    /// <summary>
    /// 购买特殊队列
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object BuySpecialBuildQueue(object[] args)
    {
        string[] names = new string[]
        {
        };
        ProtoExpression.CheckArgCount("BuySpecialBuildQueue", args, names);
        // Builds the packet inline. The first Int32 written is the constant 73, then the current
        // city ID. The second delegate only writes a debug log line.
        ANetManager.SocketGameSend(writer =>
        {
            writer.WriteInt32(73);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
        }, () =>
        {
            ADebug.Log("buy special build queue message has been sent");
        });
        return 0;
    }
    /// <summary>
    /// 执行聊天翻译
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object ExecuteChatTranslate(object[] args)
    {
        ProtoExpression.CheckArgCount("ExecuteChatTranslate", args);
        // The flag is set on the same clickChatInfo object before that object is handed to
        // TranslateChatText. clickChatInfo must already be set.
        ViewChatLogic.clickChatInfo.isNeedDisplayTrans = true;
        AChatManager.TranslateChatText(ViewChatLogic.clickChatInfo);
        return 0;
    }
    /// <summary>
    /// 建筑显示/隐藏
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object BuildingNameSwitch(object[] args)
    {
        ProtoExpression.CheckArgCount("BuildingNameSwitch", args);
        
        // Toggles whether building names are shown.
        ViewGameSettingLogic.ChangeBuildingNameState();

        return 0;
    }
    /// <summary>
    /// 请求红包领取记录
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object AskForRedPacketRecord(object[] args)
    {
        ProtoExpression.CheckArgCount("AskForRedPacketRecord", args);
        // Requests the claim record of the red packet whose ID is stored in
        // AChatManager.currentRPId. Like the other chat and mail functions here, it returns false
        // rather than 0.
        AChatManager.GetRedpacketInfoMsg(AChatManager.currentRPId);

        return false;
    }
    /// <summary>
    /// 发送聊天中的红包
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object SendRedPacket(object[] args)
    {
        ProtoExpression.CheckArgCount("SendRedPacket", args);
        // Sends a red packet through the live instance of the send view.
        ViewRedPacketSendLogic.instance.SendRedPacket();
        return false;
    }
    /// <summary>
    /// 聊天中抢红包
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object RobRedPacket(object[] args)
    {
        ProtoExpression.CheckArgCount("RobRedPacket", args);
        // Sends the request to grab the current red packet.
        AChatManager.SendRobRedpacketMsg();

        return false;
    }
    /// <summary>
    /// 聊天中查看战报
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object OpenFightReportInChat(object[] args)
    {
        ProtoExpression.CheckArgCount("OpenFightReportInChat", args);
        // Requests a report from the server with type 1, for a fight report. The investigation
        // variant below passes 2.
        ViewMailLogic.GetReportFromServer(1);

        return false;
    }
    /// <summary>
    /// 聊天中查看侦查
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object OpenInvestigationReportInChat(object[] args)
    {
        ProtoExpression.CheckArgCount("OpenInvestigationReportInChat", args);
        // Requests a report from the server with type 2, for an investigation report.
        ViewMailLogic.GetReportFromServer(2);

        return false;
    }
    /// <summary>
    /// 是否有道具
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsHaveItem(object[] args)
    {
        ProtoExpression.CheckArgCount("IsHaveItem", args);
        // The list starts empty. If neither mail view is live, or neither tab toggle is on, no
        // source is chosen and the loop below returns false.
        System.Collections.Generic.List<ChatInfo.Chat> reports = new System.Collections.Generic.List<ChatInfo.Chat>();
        // The source priority here is also used by BatchGet, IsHaveMail, SelectAllMail, MarkRead,
        // DeleteAllMail and the edit-state functions: the monster mail list view first, then the
        // mail view's system tab, then its fight report tab.
        if(ViewMailListViewLogic.instance != null)
        {
            reports = ViewMonsterListAdapter.SelectReportsDict;
        }        
        else
        {
            if(ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    reports = ViewSystemListAdapter.SelectReportsDict;
                }
                else if(ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    reports = ViewBattelReportAdapter.SelectReportsDict;
                }
            }
        }        
        // Returns true on the first selected report that ViewMailLogic.IsHaveItem accepts.
        foreach(var value in reports)
        {
            if (ViewMailLogic.IsHaveItem(value))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 一键领取
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object BatchGet(object[] args)
    {
        ProtoExpression.CheckArgCount("GetAllReward", args);
        // Picks the same selection source as IsHaveItem.
        System.Collections.Generic.List<ChatInfo.Chat> reports = new System.Collections.Generic.List<ChatInfo.Chat>();
        if (ViewMailListViewLogic.instance != null)
        {
            reports = ViewMonsterListAdapter.SelectReportsDict;
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    reports = ViewSystemListAdapter.SelectReportsDict;
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    reports = ViewBattelReportAdapter.SelectReportsDict;
                }
            }
        }
        int receivecount = 0;
        // Sends one reward request per selected report that has items. For example, 3 selected
        // mails with 1 holding items send one GetMailReward and show no tip.
        foreach (var value in reports)
        {
            if (ViewMailLogic.IsHaveItem(value))
            { 
                AChatManager.GetMailReward(value.msgId);
                receivecount++;
            }
        }
        // The no-reward tip appears only when nothing was requested, including when the selection
        // is empty.
        if (receivecount == 0)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("msg_no_reward_Receive");
        }
        return false;
    }
    /// <summary>
    /// 是否有邮件
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object IsHaveMail(object[] args)
    {
        ProtoExpression.CheckArgCount("IsHaveMail", args);
        
        // Returns true when the chosen selection list is empty, and false when it holds anything.
        // It also returns false when no mail view or tab is active.
        if (ViewMailListViewLogic.instance != null)
        {
            return ViewMonsterListAdapter.SelectReportsDict.Count == 0;
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    return ViewSystemListAdapter.SelectReportsDict.Count == 0;
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                     return ViewBattelReportAdapter.SelectReportsDict.Count == 0;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 全选
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object SelectAllMail(object[] args)
    {
        ProtoExpression.CheckArgCount("SelectAllMail", args);        

        if (ViewMailListViewLogic.instance != null)
        {            
            // Passes the adapter's full report list, the selection list and the view's select
            // toggle to SelectAll. The list view is refreshed only when it exists.
            ViewMailLogic.SelectAll(ViewMonsterListAdapter.instance.reports, ViewMonsterListAdapter.SelectReportsDict, ViewMailListViewLogic.instance.selectToggle);
            if(ViewMonsterListAdapter.instance.aListview != null)
            {
                ViewMonsterListAdapter.instance.aListview.RefreshData();
            }
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    ViewMailLogic.SelectAll(ViewSystemListAdapter.instance.SystemReports, ViewSystemListAdapter.SelectReportsDict, ViewMailLogic.instance.selectToggle);
                    if(ViewSystemListAdapter.instance.aListview != null)
                    {
                        ViewSystemListAdapter.instance.aListview.RefreshData();
                    }
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    ViewMailLogic.SelectAll(ViewBattelReportAdapter.instance.battleReports, ViewBattelReportAdapter.SelectReportsDict, ViewMailLogic.instance.selectToggle);
                    if (ViewBattelReportAdapter.instance.aListview != null)
                    {
                        ViewBattelReportAdapter.instance.aListview.RefreshData();
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 标记为已读
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object MarkRead(object[] args)
    {
        ProtoExpression.CheckArgCount("MarkRead", args);

        if (ViewMailListViewLogic.instance != null)
        {
            // Marks only the selected reports as read. Initialize rebuilds the adapter before
            // RefreshData redraws it, then the HUD unread count is refreshed with false. The list
            // view is not null-checked here.
            ViewMailLogic.SetRead(ViewMonsterListAdapter.SelectReportsDict);
            ViewMonsterListAdapter.instance.Initialize();
            ViewMonsterListAdapter.instance.aListview.RefreshData();
            ViewHUDLogic.RefreshMailUnreadNum(false);
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    ViewMailLogic.SetRead(ViewSystemListAdapter.SelectReportsDict);
                    ViewSystemListAdapter.instance.Initialize();
                    ViewSystemListAdapter.instance.aListview.RefreshData();
                    ViewHUDLogic.RefreshMailUnreadNum(false);
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    ViewMailLogic.SetRead(ViewBattelReportAdapter.SelectReportsDict);
                    ViewBattelReportAdapter.instance.Initialize();
                    ViewBattelReportAdapter.instance.aListview.RefreshData();
                    ViewHUDLogic.RefreshMailUnreadNum(false);
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 全部删除
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object DeleteAllMail(object[] args)
    {
        ProtoExpression.CheckArgCount("DeleteAllMail", args);

        if (ViewMailListViewLogic.instance != null)
        {
            // Deletes the selected reports, then rebuilds and redraws the matching list.
            ViewMailLogic.DeleteAll(ViewMonsterListAdapter.SelectReportsDict);
            ViewMonsterListAdapter.instance.Initialize();
            ViewMonsterListAdapter.instance.aListview.RefreshData();
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    ViewMailLogic.DeleteAll(ViewSystemListAdapter.SelectReportsDict);
                    ViewSystemListAdapter.instance.Initialize();
                    ViewSystemListAdapter.instance.aListview.RefreshData();
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    ViewMailLogic.DeleteAll(ViewBattelReportAdapter.SelectReportsDict);
                    ViewBattelReportAdapter.instance.Initialize();
                    ViewBattelReportAdapter.instance.aListview.RefreshData();
                }
            }
        }
        
        // Runs on every path, including when no mail view is live, and refreshes the unread count
        // with true.
        ViewHUDLogic.RefreshMailUnreadNum(true);
        return false;
    }
    /// <summary>
    /// 进入编辑状态，开始多选
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object OpenMailEditState(object[] args)
    {
        ProtoExpression.CheckArgCount("OpenMailEditState", args);

        // isSelectAll is reset before the selection is cleared, so batch mode always starts with
        // nothing selected.
        ViewMailLogic.isSelectAll = false;

        if (ViewMailListViewLogic.instance != null)
        {
            ViewMonsterListAdapter.SelectReportsDict.Clear();
            ViewMailListViewLogic.instance.isBatchMode = true;
            ViewMonsterListAdapter.instance.Initialize();
            ViewMonsterListAdapter.instance.aListview.RefreshData();
            ViewMailListViewLogic.instance.GetDataBind("Button_ok").gameObject.SetActive(true);
            ViewMailListViewLogic.instance.GetDataBind("btn_edit").gameObject.SetActive(false);
            // Unity's Toggle invokes onValueChanged only when isOn actually changes. Setting it
            // true and then false therefore fires a change event and leaves the toggle unchecked,
            // whatever its earlier state.
            ViewMailListViewLogic.instance.selectToggle.isOn = true;
            ViewMailListViewLogic.instance.selectToggle.isOn = false;
            ViewMailListViewLogic.instance.bottomPanel.SetActive(true);
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                // The get-items button is shown first and hidden again on the fight report tab. It
                // stays visible on the system tab, and also when neither tab toggle is on.
                DataBind getitem = ViewMailLogic.instance.GetDataBind("Btn_getitem");
                getitem.gameObject.SetActive(true);
                ViewMailLogic.instance.isBatchMode = true;
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    ViewSystemListAdapter.SelectReportsDict.Clear();
                    ViewSystemListAdapter.instance.Initialize();
                    ViewSystemListAdapter.instance.aListview.RefreshData();
                }
                else if(ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    ViewBattelReportAdapter.SelectReportsDict.Clear();
                    ViewBattelReportAdapter.instance.Initialize();
                    ViewBattelReportAdapter.instance.aListview.RefreshData();
                    getitem.gameObject.SetActive(false);
                }
                               
                ViewMailLogic.instance.GetDataBind("Button_ok").gameObject.SetActive(true);
                ViewMailLogic.instance.GetDataBind("btn_edit").gameObject.SetActive(false);
                ViewMailLogic.instance.selectToggle.isOn = true;
                ViewMailLogic.instance.selectToggle.isOn = false;
                ViewMailLogic.instance.bottomPanel.SetActive(true);
            }
        }
        return false;
    }
    /// <summary>
    /// 退出编辑状态，关闭多选
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object CloseMailEditState(object[] args)
    {
        ProtoExpression.CheckArgCount("CloseMailEditState", args);

        // Leaves batch mode: it turns off isBatchMode, rebuilds and redraws the list, shows the
        // edit button, hides the OK button, and hides the bottom panel.
        if (ViewMailListViewLogic.instance != null)
        {
            ViewMonsterListAdapter.SelectReportsDict.Clear();
            ViewMailListViewLogic.instance.isBatchMode = false;
            ViewMonsterListAdapter.instance.Initialize();
            ViewMonsterListAdapter.instance.aListview.RefreshData();
            ViewMailListViewLogic.instance.GetDataBind("btn_edit").gameObject.SetActive(true);
            ViewMailListViewLogic.instance.GetDataBind("Button_ok").gameObject.SetActive(false);
            ViewMailListViewLogic.instance.bottomPanel.SetActive(false);
        }
        else
        {
            if (ViewMailLogic.instance != null)
            {
                if (ViewMailLogic.instance.systemToggle.isOn)
                {
                    ViewSystemListAdapter.SelectReportsDict.Clear();
                    ViewMailLogic.instance.isBatchMode = false;
                    ViewSystemListAdapter.instance.Initialize();
                    ViewSystemListAdapter.instance.aListview.RefreshData();
                    ViewMailLogic.instance.GetDataBind("Button_ok").gameObject.SetActive(false);
                    ViewMailLogic.instance.GetDataBind("btn_edit").gameObject.SetActive(true);
                    ViewMailLogic.instance.bottomPanel.SetActive(false);
                }
                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                {
                    ViewMailLogic.instance.isBatchMode = false;
                    ViewBattelReportAdapter.instance.Initialize();
                    ViewBattelReportAdapter.instance.aListview.RefreshData();
                    ViewMailLogic.instance.GetDataBind("Button_ok").gameObject.SetActive(false);
                    ViewMailLogic.instance.GetDataBind("btn_edit").gameObject.SetActive(true);
                    ViewMailLogic.instance.bottomPanel.SetActive(false);
                }
            }
        }
        // These two steps run whichever branch was taken: isSelectAll is cleared and the unread
        // count is refreshed with true.
        ViewMailLogic.isSelectAll = false;
        ViewHUDLogic.RefreshMailUnreadNum(true);
        return false;
    }
    /// <summary>
    /// 此邮件附件是否已领取
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object Attachmentreceived(object[] args)
    {
        ProtoExpression.CheckArgCount("Attachmentreceived", args);
        // A currentReportId of 0 means no report is open, and the result is false. Otherwise the
        // report is read from reportsDict by that ID and checked for items.
        if (AChatManager.currentReportId != 0)
        {
            ChatInfo.Chat report = ViewMailLogic.reportsDict[AChatManager.currentReportId];            
            return ViewMailLogic.IsHaveItem(report);
        }
        return false;
    }
    /// <summary>
    /// 发送消息给GM
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object SendToGM(object[] args)
    {
        ProtoExpression.CheckArgCount("SendToGM", args);
        // Sends the message composed in the GM mail view.
        ViewGMMailLogic.SendMessageToGM();
        return 0;
    }
    /// <summary>
    /// 一键领取系统邮件
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object GetSystemReward(object[] args)
    {
        ProtoExpression.CheckArgCount("GetSystemReward", args);
        // Claims the rewards of all system mail at once, without looking at any selection.
        AChatManager.GetMailRewardAll();
        return 0;
    }
    /// <summary>
    /// 使用兑换码
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object UseCode(object[] args)
    {
        ProtoExpression.CheckArgCount("UseCode", args);
        // The code text comes from whichever input view is live, checked in order: the code input
        // view first, sent with 1, then the official accounts view, sent with 2. If neither is
        // live, nothing is sent and 0 is still returned.
        if (ViewCodeInputLogic.instance != null)
        {
            ViewCodeInputLogic.SendCode(ViewCodeInputLogic.instance.inputText.text, 1);
        }
        else if(ViewOfficialAccountsLogic.instance != null)
        {
            ViewCodeInputLogic.SendCode(ViewOfficialAccountsLogic.instance.input.text, 2);
        }
        return 0;
    }
    /// <summary>
    /// 发起联盟邀请
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object Invitenotice(object[] args)
    {
        ProtoExpression.CheckArgCount("Invitenotice", args);        
        // Sends the alliance invitation through ViewChatLogic.
        ViewChatLogic.SendUnionAlliance();
        return 0;
    }
}
