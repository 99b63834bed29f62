/*
 * Fills the research panel of the current building. StartBegin fetches the building's "research"
 * component, its Tech record and the timer stored under dataBaseId + "RESEARCH". Bind uses these
 * to fill the name, description, countdown and progress slider, and the one effect panel that
 * matches the tech branch. State 1 is the only state in which the progress range, countdown and
 * effect panel are set up. SetTimer is driven by the timer every frame and Destroy detaches it.
 * StartBegin must run before Bind, which reads researchComponent and timerY without null checks.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ViewCollageLogic : UIViewDataBind
{
    //研究区域
    public static ViewCollageLogic instance;
    public Slider researchProgress;
    private Text researchTimer;
    /// <summary>
    /// The Tech record for researchComponent.techID. Checked for null before the text and effect
    /// panels use it.
    /// </summary>
    private Tech tech;
    private Research researchComponent;
    /// <summary>
    /// Stays null when the mapper holds no timer for this building's research key.
    /// </summary>
    private Timer timerY;
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "study_progressBar":
                researchProgress = dataBind.GetComponent<Slider>();//研究进度条
                if (researchComponent.state == 1)
                {
                    researchProgress.minValue = 0;
                    // The slider spans 0 to the timer's last value, and SetTimer feeds elapsed
                    // seconds into it.
                    researchProgress.maxValue = timerY.last;
                }
                break;
            case "text_study_name":
                if (tech!=null)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
                }
                break;
            case "text_study_info":
                if (tech != null)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.description);
                }
                break;
            case "text_study_time":
                // Yields 10f to the coroutine runner once before the timer text is bound.
                yield return 10f;
                researchTimer = dataBind.GetComponent<Text>();//研究时间
                if (researchComponent.state == 1)
                {
                    Timer _researchTimer = timerY;
                    // Initial text is the int-truncated last value minus one: last 300.0 shows 299
                    // s until the first SetTimer call overwrites it.
                    researchTimer.text = RATime.SecondsAsFormattedString((int)_researchTimer.last - 1);
                    // timerY and _researchTimer are the same object. Removing before adding keeps
                    // exactly one subscription if this key is bound again, and removing a handler
                    // that is not attached does nothing.
                    timerY.doEveryFrame -= SetTimer;
                    _researchTimer.doEveryFrame += SetTimer;
                }
                break;
            case "Panel_res_effect":
                if (tech != null && tech.branchID == (int)Research.TechBranch.TECH_INDUSTRY)
                {
                    // state is true when not researching and the panel gets !state, so the panel
                    // is shown exactly when state == 1 and the branch matches. The three panels
                    // below follow the same rule for their own branches.
                    bool state = researchComponent.state != 1;
                    dataBind.gameObject.SetActive(!state);
                }
                else
                    dataBind.gameObject.SetActive(false);
                break;
            case "Panel_city_effect":
                if (tech != null && tech.branchID == (int)Research.TechBranch.TECH_ECONOMY)
                {
                    bool state = researchComponent.state != 1;
                    dataBind.gameObject.SetActive(!state);
                }
                else
                    dataBind.gameObject.SetActive(false);
                break;
            case "Panel_def_effect":
                if (tech != null && tech.branchID == (int)Research.TechBranch.TECH_DEFENSE)
                {
                    bool state = researchComponent.state != 1;
                    dataBind.gameObject.SetActive(!state);
                }
                else
                    dataBind.gameObject.SetActive(false);
                break;
            case "Panel_war_effect":
                if (tech != null && tech.branchID == (int)Research.TechBranch.TECH_ATTACK)
                {
                    bool state = researchComponent.state != 1;
                    dataBind.gameObject.SetActive(!state);
                }
                else
                    dataBind.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    public override void StartBegin()
    {
        instance = this;
        researchComponent = (Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"];

        tech = ADataAtlasManager.GetDataWithTypeById<Tech>(researchComponent.techID);
        // TryGetValue writes timerY either way, setting it to null when no research timer exists
        // for this building.
        if (TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "RESEARCH", out timerY))
        {

        }

    }
    /// <summary>
    /// Detaches the per-frame handler so a closed view no longer receives timer callbacks.
    /// </summary>
    public override void Destroy()
    {
        if (timerY!= null)
        {
            timerY.doEveryFrame -= SetTimer;
        }
    }
    /// <summary>
    /// Remaining seconds are total minus elapsed, truncated: total 120 and elapsed 30.5 show 89 s.
    /// The slider takes the raw elapsed value.
    /// </summary>
    void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        researchTimer.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));

        researchProgress.value = elapsedSeconds;

    }
    void RefreashDialog()
    {
        Dialog dialog = gameObject.GetComponent<Dialog>();
        dialog.tabName = "free";
        dialog.ChangeViewState();

        if (timerY != null)
        {
            timerY.doEveryFrame -= SetTimer;
        }

        StartBegin();
        RefreshDataBind();
    }
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
