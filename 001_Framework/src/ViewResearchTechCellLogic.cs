/*
 * Drives one cell of the research tech tree. Start reads the tech id from the parent
 * TechTreeVertex and loads its Tech record, and the Bind coroutine for each DataBind key waits
 * until that id is set before filling the icon, name, level and research markers. If this cell's
 * tech is the one the current building is researching, study_time hooks SetTimer onto the
 * building's research timer, and Destroy or RefreashDialog unhook it under the same condition.
 * RefreashDialog rebuilds the cell by running Start, StartBegin and RefreshDataBind in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using UnityEngine.EventSystems;
using Talritec.UI;

public class ViewResearchTechCellLogic :UIViewDataBind
{
    /// <summary>
    /// Shared by all cells: StartBegin and OnSpawn set it and OnDeSpawn clears it, so it holds
    /// whichever cell ran those last.
    /// </summary>
    public static ViewResearchTechCellLogic instance;
    Tech tech;
    /// <summary>
    /// Empty until Start runs, and each Bind branch polls it to know that tech has been loaded.
    /// </summary>
    private string techID = "";
    private Text researchTimer;
    Framework.Timer timerY;
    public override void BindModule(DataBind dataBind,Button button)
    {
        switch (dataBind.key)
        {
            case "cell_btn":
                // The handler is added to the static instance, and when it runs it stores this
                // cell's tech as the tree's current selection.
                instance.actionInModuleBegin += delegate { ViewTechOrSkillTreeLogic.currentSelectedTech = tech; };
                break;
            default:
                break;
        }
    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "cell_bg":
                MyImage bgBtn = dataBind.GetComponent<MyImage>();
                // Yields once per step until Start has filled techID, because tech is null before
                // then.
                while (techID == "")
                    yield return 0.0f;
                Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(tech.iconId);
                bgBtn.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
                if(ViewTechOrSkillTreeLogic.instance.TryLimitForTech(techID))
                {
                    bgBtn.material = null;
                }
                break;
            case "cell_name":
                while (techID == "")
                    yield return 0.0f;
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
                break;
            case "cell_level":
                while (techID == "")
                    yield return 0.0f;
                Text level = dataBind.GetComponent<Text>();
                // Shows points over maxPoints, e.g. 3/10. A tech missing from techDic counts as 0
                // points.
                if (ANetModulesDataAtlas.techDic.ContainsKey(techID))
                    level.text = $"{ANetModulesDataAtlas.techDic[techID].ToString()}/{tech.maxPoints.ToString()}";
                else
                    level.text = $"0/{tech.maxPoints.ToString()}";
                // Grey (127,127,127) when TryLimitForTech fails, bright green otherwise.
                if (!ViewTechOrSkillTreeLogic.instance.TryLimitForTech(techID))
                {
                    level.color = new Color(127.0f / 255.0f, 127.0f / 255.0f, 127.0f / 255.0f);
                }
                else
                {
                    level.color = new Color(6.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
                }
                break;
            case "cell_forbid":
                break;
            case "cell_studying":
                while (techID == "")
                    yield return 0.0f;
                // Visible only while the building's research component is in state 1 and is
                // researching this cell's tech.
                if (ANetModulesDataAtlas.currentBuilding.componentDic["research"].state == 1 && ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).techID == techID)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "study_time":
                while (techID == "")
                    yield return 0.0f;
                researchTimer = dataBind.GetComponent<Text>();
                if (ANetModulesDataAtlas.currentBuilding.componentDic["research"].state == 1 && ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).techID == techID)
                {
                    // The timer is keyed by the building's dataBaseId plus "RESEARCH", the same
                    // key the level-up adapter uses. If no such timer exists, the text is left
                    // untouched.
                    if (Framework.TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "RESEARCH", out timerY))
                    {
                        timerY.doEveryFrame += SetTimer;
                    }
                }
                break;
            default:
                break;
        }
    }
    public override void StartBegin()
    {
        instance = this;
    }
    public void Start()
    {
        techID = transform.parent.GetComponent<TechTreeVertex>().techID;
        tech = ADataAtlasManager.GetDataWithTypeById<Tech>(techID);
    }
    public override void Destroy()
    {
        if (ANetModulesDataAtlas.currentBuilding.componentDic["research"].state == 1 && ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).techID == techID)
        {
            if (timerY != null)
            {
                timerY.doEveryFrame -= SetTimer;
            }
        }
    }
    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        // Shows the remaining whole seconds: with total 120 and elapsed 45.5, (int)74.5 gives 74.
        researchTimer.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }
    public void RefreashDialog()
    {
        // Unhooks first, so that the rebind below, which may subscribe again, leaves only one
        // SetTimer handler.
        if (ANetModulesDataAtlas.currentBuilding.componentDic["research"].state == 1 && ((global::Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).techID == techID)
        {
            if (timerY != null)
            {
                timerY.doEveryFrame -= SetTimer;
            }
        }
        // Start reloads techID and tech. techID is not cleared, so the Bind coroutines go on
        // without waiting.
        Start();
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
