/*
 * Runs the dialog for learning one skill. StartBegin reads
 * ViewTechOrSkillTreeLogic.currentSelectedSkill, the player's level in it, and the upgrade rows
 * for the current and next level. Bind then fills the icon, the name, the prerequisite icons, the
 * levels, a progress bar and the bonus text from those fields. The learn buttons are greyed and
 * disabled while userInfo.leftSkillPoints is zero, and pressing them plays the level-up particles.
 * Static methods send reset (47) and learn (48) requests. Each reply is handled in two steps: one
 * handler stores the result byte, then a second acts on it. On success, the dialog is refreshed or
 * closed, and the hero info points, the hero skill view and every registered tech tree are
 * redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework;
using System.Collections.Generic;
using DG.Tweening;
using Talritec.UI;

/// <summary>
/// 角色技能界面逻辑脚本
/// </summary>
public class ViewHeroSkillLearnLogic : UIViewDataBind
{
    /// <summary>
    /// Set by StartBegin and OnSpawn and cleared on despawn. The static network methods reach the
    /// dialog's skill through it, so they rely on the dialog being open.
    /// </summary>
    public static ViewHeroSkillLearnLogic instance;
    #region field

    /// <summary>
    /// Copied from ViewTechOrSkillTreeLogic.currentSelectedSkill on each StartBegin.
    /// </summary>
    public Tech skill; //用于此界面的显示的技能
    /// <summary>
    /// 当前所属等级升级所需信息
    /// </summary>
    public Techupgrade currentSkillUpgradeInfo; //当前所属等级升级所需信息
    /// <summary>
    /// 下一等级升级所需信息
    /// </summary>
    public Techupgrade nextSkillUpgradeInfo;
    /// <summary>
    /// Read from roleSkillDic, or 0 when the skill has no entry.
    /// </summary>
    public int skillLevel = 0; //用于此界面的显示的技能等级
    /// <summary>
    /// Assigned when the "upgradeComplete" key is bound; the button click handlers use it.
    /// </summary>
    private GameObject levelUpParticle;
    /// <summary>
    /// True from Awake until the first StartEnd. It makes the first progress bar draw set the scale
    /// at once, while later refreshes animate it.
    /// </summary>
    private bool isFirstOpen;

    #endregion
    #region Interface's method

    public override void Awake()
    {
        isFirstOpen = true;
        base.Awake();
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        // The enabled state set here is also reapplied in Bind, so a change in leftSkillPoints
        // shows up on every refresh.
        switch (dataBind.key)
        { 
            case "btn_learn":
                if (ANetModulesDataAtlas.userInfo.leftSkillPoints > 0)
                {
                    ZaldeVexTools.MakeButtonNormal(button);
                    button.enabled = true;
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(button);
                    button.enabled = false;
                }
                // Turns on the particle object and plays every ParticleSystem under it, including
                // inactive children, since true is passed. It relies on the "upgradeComplete"
                // binding having set levelUpParticle before the click.
                button.onClick.AddListener(delegate()
                {
                    levelUpParticle.SetActive(true);
                    ParticleSystem[] particles = levelUpParticle.GetComponentsInChildren<ParticleSystem>(true);
                    for (int index = 0; index < particles.Length;index++)
                    {
                        particles[index].Play();
                    }
                });
                break;
            case "btn_learnAll":
                if (ANetModulesDataAtlas.userInfo.leftSkillPoints > 0)
                {
                    ZaldeVexTools.MakeButtonNormal(button);
                    button.enabled = true;
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(button);
                    button.enabled = false;
                }
                button.onClick.AddListener(delegate()
                {
                    levelUpParticle.SetActive(true);
                    ParticleSystem[] particles = levelUpParticle.GetComponentsInChildren<ParticleSystem>(true);
                    for (int index = 0; index < particles.Length; index++)
                    {
                        particles[index].Play();
                    }
                });
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Repeats the BindModule enable rule so that RefreashDialog updates the button after
            // points are spent.
            case "btn_learn":
                Button learnButton = dataBind.GetComponent<Button>();
                if (ANetModulesDataAtlas.userInfo.leftSkillPoints > 0)
                {
                    ZaldeVexTools.MakeButtonNormal(learnButton);
                    learnButton.enabled = true;
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(learnButton);
                    learnButton.enabled = false;
                }
                break;
            case "btn_learnAll":
                Button learnAllButton = dataBind.GetComponent<Button>();
                if (ANetModulesDataAtlas.userInfo.leftSkillPoints > 0)
                {
                    ZaldeVexTools.MakeButtonNormal(learnAllButton);
                    learnAllButton.enabled = true;
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(learnAllButton);
                    learnAllButton.enabled = false;
                }
                break;
            case "upgradeComplete":
                levelUpParticle = dataBind.gameObject;
                break;
            case "skillIcon":
                // The icon row is found through the skill's iconId, then its folder and uID load
                // the sprite.
                Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(skill.iconId);
                dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                break;
            case "skillName":
                // Name and descriptions go through RedAlertTools.GetStringContentSafe, which
                // receives the skill's name and description fields rather than displayed text.
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.name);
                break;
            case "skillInfo1":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.description); 
                break;
            case "skillInfo2":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.description);
                break;
            case "skillInfo3":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(skill.description); 
                break;
            #region unlock panel
            case "panel_unlock1":
                // panel_unlockN is shown when the skill has fewer than N prerequisites, covering
                // unused slots. With 2 prerequisites, panels 1 and 2 are hidden and panels 3 and 4
                // are shown.
                if (1 > skill.precedingTechList.Count)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_unlock2":
                if (2 > skill.precedingTechList.Count)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_unlock3":
                if (3 > skill.precedingTechList.Count)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_unlock4":
                if (4 > skill.precedingTechList.Count)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            #endregion
            case "demandSkillIcon1":
                // Slot N is filled only when there are at least N prerequisites. The icon comes
                // from the prerequisite's Tech row, then from that row's iconId. Only the first
                // slot skips an entry equal to "ture".
                if (1 <= skill.precedingTechList.Count)
                {
                    if (skill.precedingTechList[0] != "ture")
                    {
                        Iconlist precedingIconinfo1 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[0]).iconId);
                        dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(precedingIconinfo1.foldername, precedingIconinfo1.uID);
                    }
                }
                break;
            case "demandSkillIcon2":
                if (2 <= skill.precedingTechList.Count)
                {
                    Iconlist precedingIconinfo2 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[1]).iconId);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(precedingIconinfo2.foldername, precedingIconinfo2.uID);
                }
                break;
            case "demandSkillIcon3":
                if (3 <= skill.precedingTechList.Count)
                {
                    Iconlist precedingIconinfo3 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[2]).iconId);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(precedingIconinfo3.foldername, precedingIconinfo3.uID);
                }
                break;
            case "demandSkillIcon4":
                if (4 <= skill.precedingTechList.Count)
                {
                    Iconlist precedingIconinfo4 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[3]).iconId);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(precedingIconinfo4.foldername, precedingIconinfo4.uID);
                }
                break;
            case "num_beforeLv":
                // With skillLevel 2, the before and after labels read "2" and "3".
                dataBind.Text.text = skillLevel.ToString();
                break;
            case "num_afterLv":
                dataBind.Text.text = (skillLevel + 1).ToString();
                break;
            case "progressBar_Plus": 
                if (isFirstOpen == true)
                {
                    // The x scale is level over max; for example, 2 of 5 gives 0.4. The first open
                    // sets it directly, and later binds tween to it over 0.2 seconds with DOTween.
                    dataBind.transform.localScale = new Vector3((float)skillLevel / (float)skill.maxPoints, 1f, 1f);
                }else
                {
                    dataBind.transform.DOScaleX((float)skillLevel / (float)skill.maxPoints, 0.2f);
                }
                break;
            case "num_Plus":
                string desc = "";
                // In each upgrade row, buffList[0] is a Buff ID whose buffdatatype picks the
                // format, and buffList[1] is the numeric value. When nextSkillUpgradeInfo is null,
                // only the current value is shown, with no increment.
                if (nextSkillUpgradeInfo == null)//已满级
                {
                    Buff buffInfoCurrent = ADataAtlasManager.GetDataWithTypeById<Buff>(currentSkillUpgradeInfo.buffList[0]);
                    if (buffInfoCurrent.buffdatatype == (int)eBuffdatatype.WAVE)//波动适用
                    {
                        // 此buff多为解锁时间，解锁科技id等功能
                        desc = currentSkillUpgradeInfo.buffList[1]; //直接取字符串
                    }
                    else
                    {
                        desc = ZaldeVexTools.FloatToPercentString(float.Parse(currentSkillUpgradeInfo.buffList[1]),1); // 当前升级数据，将需要的数据填充至desc
                    }
                }
                else
                {
                    // The format is chosen from the next row's buff. The increment is next minus
                    // current; for example, 0.15 and 0.1 give a green "+" part for 0.05, inside a
                    // Unity rich-text colour tag.
                    Buff buffInfoCurrent = ADataAtlasManager.GetDataWithTypeById<Buff>(nextSkillUpgradeInfo.buffList[0]);
                    if (buffInfoCurrent.buffdatatype == (int)eBuffdatatype.WAVE)//波动适用
                    {
                        //此buff多为解锁时间，解锁科技id等功能
                        desc = currentSkillUpgradeInfo.buffList[1] + "<color=#12f900ff>+" + (float.Parse(nextSkillUpgradeInfo.buffList[1]) - float.Parse(currentSkillUpgradeInfo.buffList[1])).ToString() + "</color>"; //直接取字符串
                    }
                    else
                    {
                        desc = ZaldeVexTools.FloatToPercentString(float.Parse(currentSkillUpgradeInfo.buffList[1]), 1) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(float.Parse(nextSkillUpgradeInfo.buffList[1]) - float.Parse(currentSkillUpgradeInfo.buffList[1]), 1) + "</color>"; // 当前升级数据，将需要的数据填充至desc
                    }
                }
                dataBind.Text.text = desc;
                break;
            case "text_lvlMax":
                // Shows only maxPoints, with no current level.
                dataBind.Text.text = skill.maxPoints.ToString();
                break;
        }
        yield break;
    }



    /// <summary>
    /// 手动初始化
    /// </summary>
    public override void StartBegin()
    {
        ViewHeroSkillLearnLogic.instance = this;
        this.skill = ViewTechOrSkillTreeLogic.currentSelectedSkill;
        // A stored level also loads the matching upgrade row for that level.
        if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.ContainsKey(this.skill.id))
        {
            this.skillLevel = ANetModulesDataAtlas.roleSkillInfo.roleSkillDic[this.skill.id].skillLevel;
            Framework.Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(this.skill.id, this.skillLevel, out this.currentSkillUpgradeInfo);
        }
        else
        {
            this.skillLevel = 0;
            // For an unlearned skill, a placeholder row with buffList ["1", "0"] stands in.
            // num_Plus then has a current value of 0, so the shown increment equals the next
            // level's value.
            Techupgrade init = new Techupgrade();
            init.buffList = new List<string>();
            init.buffList.Add("1");
            init.buffList.Add("0");
            this.currentSkillUpgradeInfo = init;
        }
        // The row for level + 1 goes into nextSkillUpgradeInfo, whose null check in num_Plus picks
        // the display branch.
        Framework.Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(this.skill.id, this.skillLevel + 1, out this.nextSkillUpgradeInfo);
    }

    public override void StartEnd()
    {
        // After the first start completes, later progress bar binds animate instead of jumping.
        this.isFirstOpen = false;
    }

    /// <summary>
    /// 手动摧毁
    /// </summary>
    public override void Destroy()
    {
    }

    public void RefreashDialog()
    {
        // Acts on the static instance rather than this. StartBegin reloads the skill, level and
        // upgrade rows before RefreshDataBind redraws every key from them.
        ViewHeroSkillLearnLogic.instance.StartBegin();
        ViewHeroSkillLearnLogic.instance.RefreshDataBind();
    }
    #endregion
    #region net
    /// <summary>
    /// 发送数据  
    /// </summary>
    /// <param name="type"> Integer —— 表示重置的技能树的种类 1.首田树 2.肉田系3.战线线 4.出击系;</param>
    /// <returns></returns>
    /// <description>客户端请求：
    /// 【协议】47
    /// 【说明】重置技能树
    /// 【同步/异步】异步
    ///</description>
    public static void RoleSkillReset(int type)
    {
        // The first lambda writes the payload, and the second only logs once the send has been
        // made.
        ANetManager.SocketGameSend(writer =>
        {
            // The payload is protocol 47 followed by the tree type as Int32.
            writer.WriteInt32(47); // Protocol Number
            writer.WriteInt32(type);
        }, 
        () =>
        {
            ADebug.Log("RoleSkillReset message has been send");
        });
    }

    /// <summary>
    /// 发送数据  
    /// </summary>
    /// <param name="type"> Integer——表示升级的技能的种类(1.消耗荣誉进行升级2.消耗军功币进行升级);</param>
    /// <returns></returns>
    /// <description>客户端请求：
    /// 【协议】48
    /// 【说明】升级科技/技能
    /// 【同步/异步】异步
    ///</description>
    public static void RoleSkillLearn(int type)
    {
        ANetManager.SocketGameSend(writer =>
        {
            // The payload is protocol 48, the skill ID as a 16-bit-prefixed string, and the cost
            // type as Int32. The skill is taken from the static instance.
            writer.WriteInt32(48); // Protocol Number
            writer.WriteString16(instance.skill.id);
            writer.WriteInt32(type);
        }, 
        () =>
        {
            ADebug.Log("RoleSkillLearn message has been send");
        });
    }


    /// <summary>
    /// Holds the last protocol 48 result byte, stored by RoleSkillLearnHandler and read by
    /// RoleSkillLearnHandlerDoEvent.
    /// </summary>
    static byte roleSkillLearnResult = 0;
    /// <summary>
    ///  接收数据 
    /// </summary>
    /// <param name="reader"> Byte —— 科技/技能升级结果(0成功/错误码非0); </param>
    /// <returns></returns>
    /// <description>服务器返回：
    /// 【协议】48
    /// 【说明】升级科技/技能
    /// 【同步/异步】异步
    ///</description>
    [Net(0, 0, 48)]
    public static void RoleSkillLearnHandler(NetStream reader)
    {
        ADebug.Log("[RoleSkillLearn responsed]");
        // The handler only stores the result; all UI work happens in RoleSkillLearnHandlerDoEvent.
        roleSkillLearnResult = reader.ReadByte();
    }

    [Net(0, 1, 48)]
    public static void RoleSkillLearnHandlerDoEvent()
    {
        // Only result 0 does anything; any non-zero code leaves the UI as it is.
        switch (roleSkillLearnResult)
        { 
            case 0:
                int skillLevelNow;
                // The level is read again from roleSkillDic, so the check sees whatever that
                // dictionary holds when this handler runs.
                if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.ContainsKey(instance.skill.id))
                {
                    skillLevelNow = ANetModulesDataAtlas.roleSkillInfo.roleSkillDic[instance.skill.id].skillLevel;
                }
                else
                {
                    skillLevelNow = 0;
                }
                // Once the skill reaches maxPoints, the learning dialog closes; otherwise it
                // reloads and shows the next level.
                if (skillLevelNow >= instance.skill.maxPoints)
                {
                    AUIManager.CloseDialog("heroSkill_learning");
                }
                else
                {
                    instance.RefreashDialog();
                }
                SetHeroInfoSkillPoints();
                ViewHeroSkillLogic.instance.RefreashDialog();
                // Every tech tree registered in ViewHeroSkillLogic.skillTreeMapper redraws, so
                // prerequisite states in other trees also update.
                foreach (KeyValuePair<string, ViewTechOrSkillTreeLogic> vtosc in ViewHeroSkillLogic.skillTreeMapper)
                {
                    vtosc.Value.TechTreeRefresh();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Holds the last protocol 47 result byte, stored by RoleSkillResetHandler and read by
    /// RoleSkillResetHandlerDoEvent.
    /// </summary>
    static byte roleSkillResetResult = 0;
    /// <summary>
    /// 接收数据
    /// </summary>
    /// <param name="reader"> Byte —— 重置能力树结果(0成功/错误码非0); </param>
    /// <returns></returns>
    /// <description>服务器返回：
    /// 【协议】47
    /// 【说明】重置技能树
    /// 【同步/异步】异步
    ///</description>
    [Net(0, 0, 47)]
    public static void RoleSkillResetHandler(NetStream reader)
    {
        ADebug.Log("[RoleSkillReset responsed]");
        roleSkillResetResult = reader.ReadByte();
    }

    [Net(0, 1, 47)]
    public static void RoleSkillResetHandlerDoEvent()
    {
        // A successful reset refreshes the points display, the hero skill view and all trees, but
        // does not touch this dialog.
        switch (roleSkillResetResult)
        { 
            case 0:
                SetHeroInfoSkillPoints();
                ViewHeroSkillLogic.instance.RefreashDialog();
                foreach (KeyValuePair<string, ViewTechOrSkillTreeLogic> vtosc in ViewHeroSkillLogic.skillTreeMapper)
                {
                    vtosc.Value.TechTreeRefresh();
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #region other methods

    /// <summary>
    /// Does nothing unless the "hero_info" dialog is open. When it is, it writes leftSkillPoints
    /// into that dialog's "num_tag_2" text and shows "panel_tag_2" only while points remain.
    /// </summary>
    public static void SetHeroInfoSkillPoints()
    { 
        //角色技能点
        if (AUIManager.IsDialogOpen("hero_info") == true)
        {
            ViewUserInfoLogic.instance.GetDataBind("num_tag_2").GetComponent<Text>().text = ANetModulesDataAtlas.userInfo.leftSkillPoints.ToString();
            if (ANetModulesDataAtlas.userInfo.leftSkillPoints > 0)
            {
                //计划打开Tips按钮
                ViewUserInfoLogic.instance.GetDataBind("panel_tag_2").gameObject.SetActive(true);
            }
            else
            {
                //计划关闭Tips按钮
                ViewUserInfoLogic.instance.GetDataBind("panel_tag_2").gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region unity message
    public override void OnSpawn()
    {
        // Re-registers this dialog as the static instance when it is taken from the pool, before
        // the base spawn logic runs.
        ViewHeroSkillLearnLogic.instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn; any later use of instance by the network handlers then
        // finds null.
        ViewHeroSkillLearnLogic.instance = null;
    }
    #endregion
}
