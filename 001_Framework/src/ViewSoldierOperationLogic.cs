/*
 * Runs the soldier operation dialog for the static selectedArmy. StartBegin adds up the army's
 * defending and upgrading soldiers in the current city and looks up any running upgrade timer.
 * BindModule uses that state to set the fire, skill, promote and prop speed-up buttons. Two static
 * senders issue command 164 to speed up an upgrade with a prop or with gold. Handlers registered
 * through NetAttribute read the replies, and a successful fire refreshes this and other open
 * views. The static instance is set on spawn and start and cleared on despawn, and
 * ArmyFireHandlerDoEvent checks it before refreshing.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewSoldierOperationLogic : UIViewDataBind
{
    public static ViewSoldierOperationLogic instance;
    public static Army selectedArmy = null;
    public static bool isShowFireBtn = true;
    public static int skillIndex = 0;
    /// <summary>
    /// Sum of defending and upgrading soldiers set by StartBegin; the fire and promote buttons and
    /// RefreshDialog all decide by it.
    /// </summary>
    public int soldierCount = 0;
    private Text timerText;
    private Text priceAccelerate;

    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_fired":
                // A false flag hides the button whatever the soldier count.
                if (!(isShowFireBtn))
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);

                    // With no soldiers the button is disabled as well as greyed.
                    if (soldierCount <= 0)
                    {
                        button.enabled = false;
                        ZaldeVexTools.MakeButtonGrey(button);
                    }
                    else ZaldeVexTools.MakeButtonNormal(button);
                }
                break;
            case "btn_skill1":
                // The count check keeps the index valid when drawing; armies with fewer skills
                // hide the button.
                if (selectedArmy.skill.Count >= 1)
                {
                    dataBind.gameObject.SetActive(true);
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[0]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                // The delegate looks up selectedArmy when actionInModuleBegin runs, so it follows
                // the army selected at that time.
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[0]);
                };

                break;

            case "btn_skill2":

                if (selectedArmy.skill.Count >= 2)
                {
                    dataBind.gameObject.SetActive(true);
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[1]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[1]);
                };
                break;

            case "btn_skill3":
                if (selectedArmy.skill.Count >= 3)
                {
                    dataBind.gameObject.SetActive(true);
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[2]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[2]);
                };
                break;
            case "btn_promoted":
                // Promotion looks available only when soldiers exist and GetPromotedArmy returns
                // an army; a null result greys the button.
                Army promotedArmy = ViewSoldierUpgradeLogic.GetPromotedArmy(selectedArmy);
                if(soldierCount > 0 && promotedArmy != null)
                {
                    ZaldeVexTools.MakeButtonNormal(button);
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(button);
                }
                break;
            case "btn_speedup_tool":
                // Greyed when ViewAccelerateWithPropsAdapter reports no usable acceleration prop.
                if(ViewAccelerateWithPropsAdapter.IsContainValidAccProps())
                {
                    ZaldeVexTools.MakeButtonNormal(button);
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(button);
                }
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;
        soldierCount = 0;
        // Cleared so that a timer found for an earlier army is not kept; TryGetValue leaves it
        // null when no entry exists.
        timer = null;
        if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic.ContainsKey(selectedArmy.id))
        {
            foreach (var item in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic[selectedArmy.id])
            {
                if (item.Key == ZaldeVexConst.ArmyState.defend)
                {
                    // Unlike the info view, counts from both states are added together.
                    soldierCount += item.Value.count;
                }
                else if(item.Key == ZaldeVexConst.ArmyState.upgrading)
                {
                    soldierCount += item.Value.count;
                    // The key joins the prefix and the army id, so army id "a1" gives
                    // "SOLDIERUPGRADEa1".
                    TimerManager.timerMapper.TryGetValue("SOLDIERUPGRADE" + selectedArmy.id, out timer);
                }
            }
        }
    }

    /// <summary>
    /// Remaining time is total minus elapsed, cut to whole seconds: total 120 and elapsed 30.5 give
    /// 89. The same value feeds the countdown text and the price from ZaldeVexTools.TimeChgMoney.
    /// </summary>
    public void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
        priceAccelerate.text = ZaldeVexTools.TimeChgMoney((int)(totalSeconds - elapsedSeconds)).ToString();
    }

    /// <summary>
    /// Detaches SetTimer before the base teardown, so the timer stops calling into a destroyed
    /// view.
    /// </summary>
    public override void Destroy()
    {
        if (timer != null)
        {
            timer.doEveryFrame -= SetTimer;
        }
        base.Destroy();
    }

    #region dataHandle

    /// <summary>
    /// Expects a live instance; it does not check for null itself.
    /// </summary>
    public static void RefreshDialog()
    {
        if(instance.timer != null)
        {
            // Unsubscribed before StartBegin replaces the timer field; otherwise the old timer
            // would keep calling SetTimer.
            instance.timer.doEveryFrame -= instance.SetTimer;
        }
        instance.StartBegin();
        // A recount of zero closes the dialog instead of rebinding.
        if (instance.soldierCount <= 0)
        {
            AUIManager.CloseDialog("soldierOperationView");
        }
        else
        {
            instance.RefreshDataBind();
        }
    }

    //士兵升级加速
    public static void SoldierUpgradeSpeedUpUseProp()
    {
        // Payload order: 164, mode 0 for a prop, army id, item id, use count. The item and count
        // come from the acceleration prop views, so those must be set first; the second callback
        // only logs.
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(164);
            writer.WriteInt32(0);
            writer.WriteString16(selectedArmy.id);
            writer.WriteString16(ViewAccelerateWithPropsAdapter.selectedItem.id);
            writer.WriteInt32(ViewAccelerateWithPropsLogic.instance.useCount);
        }, delegate ()
        {
            ADebug.Log("SoldierUpgradeSpeedUpUseProp message has been send");
        });
    }

    //士兵升级加速
    public static void SoldierUpgradeSpeedUpUseGold()
    {
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            // Mode 1 pays with gold, so no item id or count follows the army id.
            writer.WriteInt32(164);
            writer.WriteInt32(1);
            writer.WriteString16(selectedArmy.id);
        }, delegate ()
        {
            ADebug.Log("SoldierUpgradeSpeedUpUseGold message has been send");
        });
    }

    /// <summary>
    /// Shared by the two fire handlers: the reader-taking one stores the byte, and the one without
    /// a reader acts on it.
    /// </summary>
    private static byte fireArmyResult;
    [NetAttribute(NetInData.Cmd.king, 0, 21)]
    public static void ArmyFireHandler(NetStream reader)
    {
        ADebug.Log("ArmyFire has been responsed!");
        fireArmyResult = reader.ReadByte();
    }

    [NetAttribute(NetInData.Cmd.king, 1, 21)]
    public static void ArmyFireHandlerDoEvent()
    {
        switch (fireArmyResult)
        {
            // Only result 0 refreshes views; any other value is ignored.
            case 0:
                // Checked because RefreshDialog dereferences instance without a guard.
                if (instance != null)
                    RefreshDialog();
                if (ViewSoldierProductLogic.instance != null)
                    ViewSoldierProductLogic.instance.RefreshDialogWithoutStartBegin();
                ViewSelectNumberLogic.CloseSelectNumberDialog();
                ViewTreatmentLogic.RefreshView();
                break;
        }
    }

    [NetAttribute(NetInData.Cmd.king, 0, 164)]
    public static void SoldierUpgradeSpeedUpHandler(NetStream reader)
    {
        ADebug.Log("SoldierUpgradeSpeedUpHandler has been responsed!");
        // The reply byte is read and discarded.
        reader.ReadByte();
    }
    #endregion dataHandle

    #region UI事件重写
    public override void OnSpawn()
    {
        // Set before the base call, so anything it triggers already sees this view as instance.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared so static handlers stop refreshing a view that has been despawned.
        instance = null;
    }
    #endregion

    /// <summary>
    /// Upgrade timer looked up in StartBegin; null unless the army has soldiers upgrading and a
    /// matching timer entry exists.
    /// </summary>
    private Timer timer = null;
}
