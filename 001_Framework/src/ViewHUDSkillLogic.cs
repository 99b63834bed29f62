/*
 * Drives the HUD skill detail panel. Bind gathers UI references by data-bind key and puts a fresh
 * ViewHUDSkillCellAdapter on the skill list. Static instance and selectedSkillID let list cells
 * and network handlers reach the panel. SetHudSkillInfo fills the panel for the selected skill and
 * hooks SetTimer onto that skill's timer while it is effecting or cooling down, so
 * RemoveTimerDoEverySecondHandler must run before the selection changes. UseSkill sends an operate
 * request; the reply is read in two stages, first the result byte and then, on OK, a refresh and a
 * tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using XLua;
using LitJson;
using Framework;
[Hotfix(HotfixFlag.Stateless)]
public class ViewHUDSkillLogic : UIViewDataBind
{
    //---------------------------------------------- objects in Dialog ----------------------------------------------
    public static ViewHUDSkillLogic instance;
    public GameObject panelSkillInfo;
    public Text skillCDTime;
    public Text skillCDText;
    public Text skillName;
    public Text skillDesc;
    public MyImage skillIcon;
    public Button btnUse;
    public Text powerCost;
    /// <summary>
    /// An empty string means no selection; RemoveTimerDoEverySecondHandler checks for it.
    /// </summary>
    public static string selectedSkillID = "";

    //---------------------------------------------- objects in Dialog ----------------------------------------------

    public new void Awake()
    {
        // Static methods reach the panel's widgets through instance, so the last view to wake is
        // the one they update.
        instance = this;
        base.Awake();
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "Btn_use":
                btnUse = button;
                break;
            default:
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Any adapter already on the list is destroyed and replaced with a new one on each
            // bind. The new one starts with an empty fill history and no stored skills.
            case "skill_list":
                var skillListView = dataBind.GetComponentInChildren<ListView>();
                var skillAdapter = skillListView.gameObject.GetComponent<ViewHUDSkillCellAdapter>();
                if (skillAdapter != null)
                    UnityEngine.Object.Destroy(skillAdapter);
                skillListView.Adapter = skillListView.gameObject.AddComponent<ViewHUDSkillCellAdapter>();
                break;
            case "panel_skillinfo":
                panelSkillInfo = dataBind.gameObject;
                break;
            case "CD_text":
                skillCDText = dataBind.GetComponent<Text>();
                break;
            case "CD_time":
                skillCDTime = dataBind.GetComponent<Text>();
                break;
            case "skill_cell_name":
                skillName = dataBind.GetComponent<Text>();
                break;
            case "skill_icon":
                skillIcon = dataBind.GetComponent<MyImage>();
                break;
            case "skill_info":
                skillDesc = dataBind.GetComponent<Text>();
                break;
            // This key supplies the text that shows the skill's energy cost.
            case "price_fastBuild":
                powerCost = dataBind.GetComponent<Text>();
                break;
            default:
                break;
        }
        // Binding needs no waiting, so the enumerator ends at once.
        yield break;
    }
    static public void RemoveTimerDoEverySecondHandler()
    {
        // Nothing to unsubscribe when no skill is selected or no timer is registered for it.
        if (selectedSkillID != "" && TimerManager.timerMapper.ContainsKey(selectedSkillID))
        {
            Timer timer = TimerManager.timerMapper[selectedSkillID];
            if (timer != null)
                timer.doEveryFrame -= SetTimer;
        }
    }
    static public void SetHudSkillInfo()
    {
        RoleSkill roleSkill;
        // An unlearned skill leaves roleSkill at its default, which makes CanLaunch return false.
        ANetModulesDataAtlas.roleSkillInfo.TryGetRoleSkillWithSkillID(selectedSkillID, out roleSkill);
        Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(selectedSkillID);
        CityInfo city = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        instance.panelSkillInfo.SetActive(true);
        instance.skillIcon.sprite = ZaldeVexTools.GetSpriteWithIconListId(tech.iconId);
        instance.skillName.text = ZaldeVexTools.GetStringContentFormat(tech.name);
        instance.skillDesc.text = ZaldeVexTools.GetStringContentFormat(tech.description);
        instance.powerCost.text = tech.power.ToString();
        // Cost shows yellow when the city's free energy covers it, red otherwise. For example, 100
        // free and a cost of 100 show yellow.
        if (city.freePower >= tech.power)
        {
            instance.powerCost.color = new Color(241f / 255f, 1f, 0f);
        }
        else
        {
            instance.powerCost.color = Color.red;
        }

        // The use button is both greyed and disabled, so it looks inactive and ignores clicks.
        if (CanLaunch(roleSkill))
        {
            ZaldeVexTools.MakeButtonNormal(instance.btnUse);
            instance.btnUse.enabled = true;
        }
        else
        {
            ZaldeVexTools.MakeButtonGrey(instance.btnUse);
            instance.btnUse.enabled = false;
        }
        if (IsLearned(selectedSkillID))
        {
            if (roleSkill.skillState == SkillState.effecting)
            {
                instance.skillCDText.text = ZaldeVexTools.GetStringContentFormat("effectingTime") + ":";
            }
            else
            {
                instance.skillCDText.text = ZaldeVexTools.GetStringContentFormat("CDingTime") + ":";
            }
            // In normal state the label shows the full cooldown length; otherwise SetTimer keeps
            // it at the time remaining.
            if (roleSkill.skillState == SkillState.normal)
            {
                instance.skillCDTime.text = RATime.SecondsAsFormattedString(tech.cdTime);
            }
            else
            {
                // This subscription stays until RemoveTimerDoEverySecondHandler removes it.
                // Calling SetHudSkillInfo again without removing it adds SetTimer a second time.
                Timer timer = TimerManager.timerMapper[selectedSkillID];
                if (timer != null)
                    timer.doEveryFrame += SetTimer;
            }
        }
        else
        {
            // Unlearned skills show the cooldown label with the full cooldown length.
            instance.skillCDText.text = ZaldeVexTools.GetStringContentFormat("CDingTime") + ":";
            instance.skillCDTime.text = RATime.SecondsAsFormattedString(tech.cdTime);
        }

    }

    static private bool IsLearned(string skillId)
    {
        RoleSkill roleSkill;
        // A skill counts as learned when the role skill info holds a record for its ID.
        return ANetModulesDataAtlas.roleSkillInfo.TryGetRoleSkillWithSkillID(skillId, out roleSkill);
    }
    /// <summary>
    /// True only when the skill is learned, in normal state, and the city's free energy is at least
    /// its cost.
    /// </summary>
    static public bool CanLaunch(RoleSkill roleSkill)
    {
        if (roleSkill == null)
        {
            return false;
        }

        Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(roleSkill.skillID);
        return IsLearned(roleSkill.skillID) && roleSkill.skillState == SkillState.normal && ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].freePower >= tech.power;
    }

    public void OnDestroy()
    {
    }
    /// <summary>
    /// Remaining seconds are truncated. For example, 60 total and 12.7 elapsed give 47.3, shown as
    /// 47.
    /// </summary>
    static void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        if (instance != null)
        {
            instance.skillCDTime.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
        }
    }
    /// <summary>
    /// Rebinds first, then detaches the old timer handler, then redraws, so the countdown is
    /// subscribed once.
    /// </summary>
    public void RefreashDialog()
    {
        instance.RefreshDataBind();
        RemoveTimerDoEverySecondHandler();
        SetHudSkillInfo();
    }

    public static void UseSkill()
    {
        // Writes the operate-request code followed by the selected skill ID; the completion
        // callback only logs.
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32((int)GameMsg.Req_SkillOperate);
            writer.WriteString16(selectedSkillID);
        }, () =>
        {
            ADebug.Log("UseSkill request has benn send");
        });
    }
    /// <summary>
    /// Holds the result byte between the read stage and the event stage.
    /// </summary>
    static byte skillUseResult;
    [Net((int)eSocket.Game, 0, (int)GameMsg.Req_SkillOperate)]
    public static void UseSkillHandler(NetStream reader)
    {
        ADebug.Log("UseSkillHandler");
        skillUseResult = reader.ReadByte();
    }
    [Net((int)eSocket.Game, 1, (int)GameMsg.Req_SkillOperate)]
    public static void UseSkillHandlerDoEvent()
    {
        // Only an OK result has any effect; every other result is ignored.
        switch (skillUseResult)
        {
            case (int)ERROR.OK:
                instance.RefreashDialog();
                Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(selectedSkillID);
                string skillName = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(tech.name).content;
                View view = ADataAtlasManager.GetDataWithTypeById<View>("Specialeffects_props");
                GameObject tipView = AUIManager.ShowTip(view.path + view.uID).gameObject;
                // Puts the skill name into the tip's first Text component, counting inactive ones
                // too.
                tipView.GetComponentsInChildren<Text>(true)[0].text = string.Format(ZaldeVexTools.GetStringContentFormat("AfterUseSkillTips"), skillName);
                break;
            default:
                break;
        }
    }
}
