/*
 * Builds the HUD list of skills and draws each cell. Initialize collects Tech entries from tree 2
 * with skill type 0, marks each one learned when the player's role skill dictionary holds it, and
 * sorts the list. FillItemData draws one cell: icon, name, an energy bar animated from its last
 * drawn value, a lock or countdown panel, and a click handler. A click writes the selection into
 * static state on ViewHUDSkillLogic and has it redraw the detail panel. Initialize must fill
 * skillList before any cell is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using XLua;
using Framework;

using UnityEngine.EventSystems;

[Hotfix(HotfixFlag.Stateless)]
public class ViewHUDSkillCellAdapter : ListDataAdapter
{

    /// <summary>
    /// Ordered skills behind the list; FillItemData indexes it directly by cell index.
    /// </summary>
    public List<InnerSkillInfo> skillList = new List<InnerSkillInfo>();

    /// <summary>
    /// Static, so every adapter instance shares it: the cell whose highlight is on, so the next
    /// click can switch it off.
    /// </summary>
    public static ViewHUDSkillCellMapper preSelect = null;
    /// <summary>
    /// Last fill proportion drawn for each tech id, so a redrawn cell tweens from its previous
    /// value.
    /// </summary>
    private Dictionary<string, float> powerHistory = new Dictionary<string, float>();

    public static void ClearData()
    {

    }

    public override void Initialize()
    {
        skillList.Clear();
        var techs = ADataAtlasManager.GetDataWithType<Tech>();
        RoleSkill roleSkill;
        foreach (var item in techs)
        {
            if (item.Value.techTreeID == 2 && item.Value.skillType == 0)
            {
                if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.TryGetValue(item.Key, out roleSkill))
                {
                    skillList.Add(new InnerSkillInfo(roleSkill, item.Value, true));
                }
                else
                {
                    // TryGetValue has left roleSkill at its default here, so unlearned entries
                    // carry no role skill data.
                    skillList.Add(new InnerSkillInfo(roleSkill, item.Value, false));
                }
            }
        }
        // Learned skills get a 1000 offset and unlearned ones 2000, so learned come first and each
        // group is in ascending number order. For example, learned number 5 gives 1005, which
        // sorts before unlearned number 3 at 2003. This order holds only while numbers differ by
        // less than 1000.
        skillList.Sort((a, b) => ((a.isLearned ? 1000 : 2000) + a.tech.number) - ((b.isLearned ? 1000 : 2000) + b.tech.number));
    }

    public override int GetCount()
    {
        return skillList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {

        var HUDSkillCell = item.GetComponent<ViewHUDSkillCellMapper>();
        // A cell missing its icon or name is left untouched.
        if(HUDSkillCell.icon == null || HUDSkillCell.name == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        Iconlist iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(skillList[cellindex].tech.iconId);
        HUDSkillCell.icon.sprite = AResource.LoadSpriteFromPrefab(iconData.foldername, iconData.uID);
        Stringcontent nameData = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(skillList[cellindex].tech.name);
        HUDSkillCell.name.text = nameData.content;
        HUDSkillCell.panelSelect.SetActive(false);

        CityInfo city = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        // Free energy in the city's pool divided by the skill's cost; the tiny addend keeps a zero
        // cost from dividing by zero. For example, 50 free and a cost of 200 give 0.25, and the
        // clamp below makes any affordable skill show a full bar.
        float canUseProportion = (city.freePower/*能量池中剩余能量*/ / (skillList[cellindex].tech.power + 1e-06f))/*技能消耗能量占比*/;
        canUseProportion = Mathf.Min(canUseProportion, 1f);
        float powerProportion;
        // An id not seen yet leaves powerProportion at 0, so the first draw animates up from
        // empty.
        powerHistory.TryGetValue(skillList[cellindex].tech.id, out powerProportion);
        HUDSkillCell.CD.fillAmount = powerProportion;
        DOTween.To(() => HUDSkillCell.CD.fillAmount, x => HUDSkillCell.CD.fillAmount = x, canUseProportion, 0.3f);
        if (powerHistory.ContainsKey(skillList[cellindex].tech.id))
        {
            powerHistory[skillList[cellindex].tech.id] = canUseProportion;
        }
        else
        {
            powerHistory.Add(skillList[cellindex].tech.id, canUseProportion);
        }

        if (skillList[cellindex].isLearned)
        {
            HUDSkillCell.panelLock.SetActive(false);
            // A learned skill in any state other than normal expects a timer registered under its
            // skill ID, and that timer drives the countdown text.
            if (skillList[cellindex].roleSkill.skillState != SkillState.normal)
            {
                Timer skillTimer = TimerManager.timerMapper[skillList[cellindex].roleSkill.skillID];
                HUDSkillCell.panelTimer.SetActive(true);
                DoEveryFrameHandler action = (elapsedSeconds, totalSeconds) =>
                {
                    HUDSkillCell.timer.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
                };
                skillTimer.doEveryFrame += action;
                // Unsubscribes when the cell is destroyed, so the timer stops writing into a dead
                // cell.
                HUDSkillCell.onDestroyAction += () => skillTimer.doEveryFrame -= action;
            }
            else
            {
                HUDSkillCell.panelTimer.SetActive(false);
            }
        }
        else
        {
            HUDSkillCell.panelLock.SetActive(true);
            HUDSkillCell.panelTimer.SetActive(false);
        }

        // Copy of the index for the click closure.
        var temp = cellindex;
        // Clears earlier listeners so filling the same item again does not stack click handlers.
        HUDSkillCell.cellBtn.onClick.RemoveAllListeners();
        HUDSkillCell.cellBtn.onClick.AddListener(() =>
        {
            if (preSelect != null)
            {
                preSelect.panelSelect.SetActive(false);
            }
            HUDSkillCell.panelSelect.SetActive(true);
            preSelect = HUDSkillCell;

            // Detaches the detail panel's countdown from the previously selected skill before the
            // selection changes. Without this, the old timer would keep overwriting the CD text.
            ViewHUDSkillLogic.RemoveTimerDoEverySecondHandler();
            ViewHUDSkillLogic.selectedSkillID = skillList[temp].tech.id;
            ViewHUDSkillLogic.SetHudSkillInfo();
        });

    }

}

/// <summary>
/// Pairs a skill's tech config with the player's role skill record and whether it is learned; the
/// constructor leaves rank unset.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
public class InnerSkillInfo
{
    public RoleSkill roleSkill;
    public Tech tech;
    public bool isLearned;
    public int rank;

    public InnerSkillInfo(RoleSkill roleSkill, Tech tech, bool isLearned)
    {
        this.roleSkill = roleSkill;
        this.tech = tech;
        this.isLearned = isLearned;
    }

}
