/*
 * Drives the fortress build/upgrade dialog. StartBegin hides the HUD and world-map UI and
 * registers close handlers that bring them back. It then reads the selected world object's level,
 * counting a garrison cell as level 0, and loads the upgrade cost and the current city's
 * resources. Bind fills each bound widget by key, and its building and resource cases set the five
 * isRequire flags. BindModule and StartEnd read those flags, together with the building state, to
 * grey or enable the war, upgrade and delete buttons, so the flags only mean something once those
 * Bind cases have run. A static Instance exposes the live view between spawn and despawn, and
 * UpdateLabelTime writes the countdown into the label captured during binding.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;


public class ViewFortressLevelUpLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null whenever no view is
    /// spawned.
    /// </summary>
    private static ViewFortressLevelUpLogic instance;

    /// <summary>
    /// Computed in PrepareBasicInfo from the configured per-city-center-level limit plus a global
    /// bonus.
    /// </summary>
    public int maxBuildCount;
    /// <summary>
    /// Number of fortress objects currently on the world map, as counted in PrepareBasicInfo.
    /// </summary>
    public int haveBuiltCount;
    private MyImage fortressImage;
    private Button upgradeButton;
    private Button deleteButton;
    /// <summary>
    /// Captured in Bind under "time_num_delete". UpdateLabelTime writes to it, so that key must be
    /// bound before any timer update arrives.
    /// </summary>
    public  Text deleteTime;
    /// <summary>
    /// Stays -1 until StartBegin reads the selected object's level. Every Bind case branches on it,
    /// with 5 treated as the maximum.
    /// </summary>
    public int currentLevel = -1;
    /// <summary>
    /// Expected to hold "food", "oil", "metal" and "alloy" keys, which Bind indexes directly
    /// whenever currentLevel is below 5. UserResourceDic is indexed with the same keys.
    /// </summary>
    public Dictionary<string, long> costdic = new Dictionary<string, long>();
    public Dictionary<string, long> UserResourceDic = new Dictionary<string, long>();
    /// <summary>
    /// The flags start true, so a requirement whose Bind case never ran counts as met when the
    /// buttons are evaluated.
    /// </summary>
    private bool isRequire1OK = true;
    private bool isRequire2OK = true;
    private bool isRequire3OK = true;
    private bool isRequire4OK = true;
    private bool isRequire5OK = true;

    private ViewFortressLevelUpLogic()
    {

    }

    public static ViewFortressLevelUpLogic Instance
    {
        get { return instance; }
    }

    public override void Awake()
    {
        // Assigned before base.Awake, so code run from the base class can already reach this view
        // through Instance.
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        Framework.AUIManager.CloseDialog("modulesDialogWorld");
        
        ViewHUDLogic HUDLogic = ViewHUDLogic.Instance;

        // openedHideHUDDialogDic records the open dialogs that hide the HUD. The key is added only
        // once, so reopening while it is registered does not call MoveOut a second time.
        if (!ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("fortification_require"))
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Add("fortification_require", 1);
            ViewHUDLogic.Instance.MoveOut();
            AWorldMapLogic.instance.SetAllUIVisible(false);
        }
        

        // On the start of closing, the HUD returns only if no other HUD-hiding dialog is still
        // registered.
        GetComponent<Framework.Dialog>().AddBeginClose(delegate(Framework.Dialog d)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("fortification_require");
            if(ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                ViewHUDLogic.Instance.MoveIn();
            }
        });

        // Removes the key again. Dictionary.Remove on a missing key just returns false, so running
        // after the begin-close handler does no harm. The map UI and camera are restored only when
        // the registry is empty.
        GetComponent<Framework.Dialog>().AddClosed(delegate(Framework.Dialog d)
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Remove("fortification_require");
            if(ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
            {
                if (CameraGestureEvent.Instance.needRestore)
                {
                    // Tweens the camera back to the saved point over 0.3 seconds and shows the map
                    // UI only when the tween completes. needRestore is cleared at once, so a later
                    // close does not start another tween.
                    Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f).SetEase(Ease.InOutSine).OnComplete(delegate() 
                    {
                        AWorldMapLogic.instance.SetAllUIVisible(true);
                        HUDLogic.SetDistanceLabelVisibility(true);
                    });
                    CameraGestureEvent.Instance.needRestore = false;

                }
                else
                {
                    AWorldMapLogic.instance.SetAllUIVisible(true);
                    HUDLogic.SetDistanceLabelVisibility(true);
                }

                ATiledMap.Instance.CancelHighlight();
            }
        });

        // Hidden while the dialog is open and shown again by the Closed handler.
        HUDLogic.SetDistanceLabelVisibility(false);

        currentLevel = ANetModulesDataAtlas.currentWorldObject.GetLevel();

        // A garrison cell counts as an unbuilt fortress, so costs and times are those for reaching
        // level 1, and StartEnd shows the build prompt instead of the upgrade prompt.
        if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_GARRISON)
        {
            currentLevel = 0;
        }

        costdic = WorldFortress.getLevelupDetail(currentLevel);
        // Indexes cityDic directly, so the current city id must be present.
        UserResourceDic = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic;
        PrepareBasicInfo();
    }

    /// <summary>
    /// Entries of maxBuildCount are split on ':'; the second field is a city center level and the
    /// third a count. The first entry whose level is at or above the city center level wins. For
    /// example, with entries "x:5:1" and "x:10:2" and a city center at level 7, 7 &lt;= 5 fails and
    /// 7 &lt;= 10 matches, giving 2. If no entry matches, the value stays 1. Each entry needs three
    /// fields with numeric second and third parts, or int.Parse or the index throws.
    /// </summary>
    private void PrepareBasicInfo()
    {
        List<WorldBaseObject> fortressList = AWorldMapLogic.instance.GetWOrldObjectByType(WorldObjectType.MAP_CELL_TYPE_FORTRESS);
        haveBuiltCount = fortressList.Count;

        maxBuildCount = 1;
        Worldbuilding t = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("fortress");
        List<string> maxBuildCountTempList = t.maxBuildCount;
        foreach (string e in maxBuildCountTempList)
        {
            string[] tempStringList = e.Split(new char[] { ':' });
            CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
            if (cityInfo.GetCityCenter().level <= int.Parse(tempStringList[1]))
            {
                maxBuildCount = int.Parse(tempStringList[2]);
                break;
            }
        }
        // The account-wide bonus is added after the table lookup, whichever entry matched.
        maxBuildCount = maxBuildCount + ANetModulesDataAtlas.fortressCountPlus;
    }


    /// <summary>
    /// 绑定数据
    /// </summary>
    /// <param name="dataBind"></param>
    /// <returns></returns>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
                //当前已建数量/可建数量
            case ("fortification_buildnum"):
                {
                    // Built count is tinted and followed by the limit, for example "2/3".
                    dataBind.Text.text = string.Format("<color=#00ffffff>{0}</color>/{1}", haveBuiltCount, maxBuildCount);
                }
                break;

            case ("fortification_icon"):
                {
                    fortressImage = dataBind.GetComponent<MyImage>();
                    // The icon level is clamped to 1..5, so an unbuilt fortress (0) or an unset
                    // level (-1) shows the "fortress1" icon.
                    int tempLevel = currentLevel;
                    tempLevel = Mathf.Max(1, tempLevel);
                    tempLevel = Mathf.Min(5, tempLevel);
                   
                    string id = "fortress" + tempLevel.ToString();
                    Worldbuildinglevel tempWorldblevel = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(id);
                    ADebug.Assert(tempWorldblevel != null, "策划未填表");

                    Iconlist tempIconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(tempWorldblevel.buildingIconID);
                    ADebug.Assert(tempIconlist != null, "策划未填表");
                    fortressImage.sprite = AResource.LoadSpriteFromPrefab(tempIconlist.foldername, tempIconlist.uID);

                }
                break;

                //当前等级/5
            case ("buid_lvl"):
                {
                    // An unbuilt fortress (level 0) or an unset level has no level label.
                    if (currentLevel < 1)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                        dataBind.Text.text = string.Format("{0}/{1}", currentLevel, 5);

                    }
                }
                break;

                //当前支付信息
            case ("requirelayout"):
                {
                    // The requirement layout and "text_Maxed" are complementary: the layout shows
                    // below level 5, the maxed text at 5 or above.
                    if (currentLevel >= 5)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else {
                        dataBind.gameObject.SetActive(true);
                    }
                }
                break;

            case ("text_Maxed"):
                {
                    //当前支付已达上限
                    if (currentLevel >= 5)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

                //需求建筑
            case ("require_num1"):
                {
                    if (currentLevel < 5)
                    {
                        dataBind.gameObject.SetActive(true);
                        // The "lv3" string is used as a format template that receives each
                        // required building's level.
                        Stringcontent tempString = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("lv3");
                        List<string> tempList = WorldFortress.GetLevelUpNeedBuildingIDList(currentLevel);
                        string requireContent = "";

                        // Builds "description levelText;" for each required building id, then
                        // removes the final ';' by position. The list is therefore expected to
                        // hold at least one id.
                        for (int i = 0; i < tempList.Count; ++i)
                        {
                            var id = tempList[i];
                            Buildinglevel bl = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(id);
                            Stringcontent s1 = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(bl.description);
                            ADebug.Assert(s1 != null, "策划未填表！");
                            requireContent += (s1.content + " ");
                            requireContent += string.Format(tempString.content, ZaldeVexTools.GetBuildingLevelFromFixedID(id));
                            requireContent += ";";
                        }

                        requireContent = requireContent.Remove(requireContent.Length - 1, 1);
                        isRequire1OK = true;

                        // Compares each required level with every owned building of the same
                        // building id. Any owned instance below the required level turns the whole
                        // text red, clears isRequire1OK and ends the outer loop through its
                        // condition. The inner break only leaves the foreach.
                        for (int i = 0; i < tempList.Count && isRequire1OK; ++i)
                        {
                            var id = tempList[i];
                            int level = ZaldeVexTools.GetBuildingLevelFromFixedID(id);
                            string buildingId = ZaldeVexTools.GetBuildingIDFromFixedID(id);

                            foreach (long j in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Keys)
                            {
                                BuildingInfo buildingInfo = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[j];
                                if (buildingId == buildingInfo.buildingID)
                                {
                                    int tempLevel = buildingInfo.level;
                                    if (level > tempLevel)
                                    {
                                        requireContent = "<color=red>" + requireContent + "</color>";
                                        isRequire1OK = false;
                                        break;
                                    }
                                }
                            }
                        }

                        dataBind.Text.text = requireContent;
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }                  
                }
                break;

            case ("require_num2"):
                {
                    if (currentLevel < 5)
                    {
                        // A cost equal to the stored amount counts as affordable, so a cost of 500
                        // with 500 food stays uncoloured. Only a cost greater than the stored
                        // amount is shown in red and clears the flag. The oil, metal and alloy
                        // cases below follow the same rule.
                        long cost = costdic["food"];
                        long userRes = UserResourceDic["food"];
                        if (cost > userRes)
                        {
                            isRequire2OK = false;
                            dataBind.Text.text = "<color=red>" + cost.ToString() + "</color>";
                        }
                        else
                        {
                            isRequire2OK = true;
                            dataBind.Text.text = cost.ToString();
                        }
                    }
                    else
                    {
                        // At max level the cost is never looked up, so costdic may lack keys then.
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case ("require_num3"):
                {
                    if (currentLevel < 5)
                    {
                        long cost = costdic["oil"];
                        long userRes = UserResourceDic["oil"];
                        if (cost > userRes)
                        {
                            isRequire3OK = false;
                            dataBind.Text.text = "<color=red>" + cost.ToString() + "</color>";
                        }
                        else
                        {
                            isRequire3OK = true;
                            dataBind.Text.text = cost.ToString();
                        }
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case ("require_num4"):
                {
                    if (currentLevel < 5)
                    {
                        long cost = costdic["metal"];
                        long userRes = UserResourceDic["metal"];
                        if (cost > userRes)
                        {
                            isRequire4OK = false;

                            dataBind.Text.text = "<color=red>" + cost.ToString() + "</color>";
                        }
                        else
                        {
                            isRequire4OK = true;
                            dataBind.Text.text = cost.ToString();
                        }
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case ("require_num5"):
                {
                    if (currentLevel < 5)
                    {
                        long cost = costdic["alloy"];
                        long userRes = UserResourceDic["alloy"];
                        if (cost > userRes)
                        {
                            isRequire5OK = false;
                            dataBind.Text.text = "<color=red>" + cost.ToString() + "</color>";
                        }
                        else
                        {
                            isRequire5OK = true;
                            dataBind.Text.text = cost.ToString();
                        }
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

                //建造，升级时间，拆除
            case ("time_num_build"):
                {
                    // Uses the same GetLevelUpTime(currentLevel) value as "time_num_upgrade" but
                    // stays visible at max level.
                    int time = WorldFortress.GetLevelUpTime(currentLevel);
                    dataBind.Text.text = RATime.SecondsAsFormattedString(time);
                }
                break; 

            case ("time_num_upgrade"):
                {
                    if (currentLevel < 5)
                    {
                        int time = WorldFortress.GetLevelUpTime(currentLevel);
                        dataBind.Text.text = RATime.SecondsAsFormattedString(time);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case ("time_num_delete"):
                // Only captures the label; its text is filled later by UpdateLabelTime.
                deleteTime = dataBind.GetComponent<Text>();
                break;

            default:
                {

                }
                break;
        }
        // Yields nothing, so each binding finishes in one step.
        yield break;
    }



    /// <summary>
    /// Stores the upgrade and delete buttons for StartEnd. The war button is greyed unless all five
    /// requirement flags are true at the moment it is bound.
    /// </summary>
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        string key = dataBind.key;
        switch (key)
        {
            case ("Btn_lvUp"):
                upgradeButton = button;
                break;

            case ("btn_delete"):
                deleteButton = button;
                break;

            case ("Btn_war"):
                if (isRequire1OK && isRequire2OK && isRequire3OK && isRequire4OK && isRequire5OK)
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


    public override void StartEnd()
    {
        // The "info" label's current text serves as the format template and is overwritten with
        // the formatted result.
        Text prompt = ZaldeVexTools.FindDeepChild(transform, "info").GetComponent<Text>();
        // Only exactly level 5 hides the time and requirement texts, while the button checks below
        // use >= 5.
        if (currentLevel == 5)
        {
            ZaldeVexTools.FindDeepChild(transform, "Panel_upgrade").FindChild("need_time").gameObject.SetActive(false);
            ZaldeVexTools.FindDeepChild(transform, "lvup_requre_txt").gameObject.SetActive(false);
        }

        if (currentLevel < 1)
        {
            string str = RedAlertTools.GetStringContentSafe("txt_fortification_make");
            // For an unbuilt fortress the prompt names the level to be built, so a garrison at 0
            // shows 1.
            prompt.text = string.Format(str, currentLevel + 1);
        }
        else
        {
            WorldBaseObject.WorldBuildingState state = ANetModulesDataAtlas.currentWorldObject.GetBuildingState();
            // Upgrading is allowed only if every requirement is met and the fortress is not
            // already constructing or upgrading.
            if (isRequire1OK && isRequire2OK && isRequire3OK && isRequire4OK&& isRequire5OK)
            {
                if (state == WorldBaseObject.WorldBuildingState.LevelUp || state == WorldBaseObject.WorldBuildingState.Construction)
                {
                    ZaldeVexTools.MakeButtonGrey(upgradeButton);
                    
                }
                else
                {
                    ZaldeVexTools.MakeButtonNormal(upgradeButton);
                }
                
            }
            else
            {
                ZaldeVexTools.MakeButtonGrey(upgradeButton);
               
            }

            // Demolishing is blocked while construction or an upgrade is in progress, regardless
            // of the requirements.
            if (state == WorldBaseObject.WorldBuildingState.LevelUp || state == WorldBaseObject.WorldBuildingState.Construction)
            {
                ZaldeVexTools.MakeButtonGrey(deleteButton);
            }
            else
            {
                ZaldeVexTools.MakeButtonNormal(deleteButton);
            }


            // Runs last, so at max level the upgrade button is greyed even when the checks above
            // enabled it.
            if (currentLevel >= 5)
            {
                ZaldeVexTools.MakeButtonGrey(upgradeButton);
            }

            prompt.text = string.Format(prompt.text, currentLevel);
            
        }
    }

    public void UpdateLabelTime(GameTimer timer)
    {
        int leftSeconds = 0;

        // A null timer shows zero seconds. Otherwise the remaining seconds are truncated to an int
        // before formatting.
        if (timer != null)
        {
            leftSeconds = (int)timer.leftSeconds;
        }

        deleteTime.text = RATime.SecondsAsFormattedString(leftSeconds);
    }

    public override void OnSpawn()
    {
        // Pooled views are reused, so the instance reference is restored on each spawn, not only
        // in Awake.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn so that Instance does not keep pointing at a pooled,
        // inactive view.
        instance = null;
    }

}
