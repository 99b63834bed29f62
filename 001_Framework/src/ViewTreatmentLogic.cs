/*
 * Drives the treatment dialog of the Hospital or the Repairer, chosen by
 * ANetModulesDataAtlas.currentBuilding.buildingID. The cell mappers in the static SelectNumList
 * carry the sliders. checkSelect rebinds the picked total, cost and time, all derived from Picked.
 * SendCure checks the picked soldiers against the city's resources before sending CS_CURE. The
 * reply runs in two steps: CureHandler stores the result byte, then CureHandlerDoEvent closes the
 * dialog or shows a tip. OnDeSpawn empties SelectNumList so that cells of a closed dialog are not
 * summed the next time it opens.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The treatment dialog ("TreatmentVIew") of the Hospital (injured people, armyType 1) and the Repairer (damaged vehicles):
/// the list of injured soldiers (ViewTreatmentItemAdapter) with a slider each, the total picked, what healing them costs and
/// how long it takes, and the heal (btn_treatment at the Hospital, btn_repair at the Repairer).
/// </summary>
public class ViewTreatmentLogic : UIViewDataBind
{
    public static ViewTreatmentLogic instance;
    //the heal request
    public const int CS_CURE = 260;
    /// <summary>
    /// Carries the reply byte from CureHandler to CureHandlerDoEvent, so the handler must run
    /// first. 0 means accepted.
    /// </summary>
    private static byte cureResult;
    //the cells of the list, to sum what the player picked
    public static List<ViewTreatmentCellMapper> SelectNumList = new List<ViewTreatmentCellMapper>();

    //the soldier whose fire button was pressed, and how many of it are injured
    public Army selectArmy;
    public int selectArmyCount;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "soldier_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                listView.Adapter = listView.gameObject.AddComponentSafe<ViewTreatmentItemAdapter>();
                break;
            case "num_injured":
                dataBind.Text.text = armySum(ANetModulesDataAtlas.currentBuilding.buildingID).ToString();
                break;
            case "num_select":
                dataBind.Text.text = SelectedSum().ToString();
                break;
            case "treatment_cost":
                List<string> costs = new List<string>();
                // Each resource becomes one "key amount" pair, joined with commas. For example,
                // keys k1 with 120 and k2 with 80 give "k1 120, k2 80".
                foreach (KeyValuePair<string, long> cost in CureCost(Picked()))
                {
                    costs.Add(cost.Key + " " + cost.Value);
                }
                dataBind.Text.text = string.Join(", ", costs.ToArray());
                break;
            case "treatment_time":
                dataBind.Text.text = RATime.SecondsAsFormattedString(CureTime(Picked()));
                break;
            case "btn_all":
                dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<Button>().onClick.AddListener(SelectAll);
                break;
            case "btn_treatment":
            case "btn_repair":
                // Both buttons send through SendCure. Only the button matching the current
                // building stays visible: btn_treatment at "Hospital", btn_repair at "Repairer".
                dataBind.gameObject.SetActive(ANetModulesDataAtlas.currentBuilding.buildingID == (dataBind.key == "btn_treatment" ? "Hospital" : "Repairer"));
                dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<Button>().onClick.AddListener(SendCure);
                break;
        }
        yield break;
    }

    /// <summary>
    /// The number of injured soldiers that the building (Hospital or Repairer) can treat.
    /// </summary>
    public static int armySum(string buildingID)
    {
        int sum = 0;
        CityInfo cityInfo;
        // Without info for the current city, the count is 0.
        if (!ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return 0;
        }
        foreach (var army in cityInfo.roloArmyDic)
        {
            foreach (KeyValuePair<ZaldeVexConst.ArmyState, RoleArmy> pair in army.Value)
            {
                // Only entries in the injured state with a positive count are summed.
                if (pair.Value.state != ZaldeVexConst.ArmyState.injured || pair.Value.count <= 0)
                {
                    continue;
                }
                Army armyInfo = ADataAtlasManager.GetDataWithTypeById<Army>(pair.Value.ID);
                if (armyInfo == null)
                {
                    continue;
                }
                // armyType 1 counts at the Hospital and any other type at the Repairer; any other
                // building id counts nothing.
                if ((buildingID == "Hospital" && armyInfo.armyType == 1) || (buildingID == "Repairer" && armyInfo.armyType != 1))
                {
                    sum += pair.Value.count;
                }
            }
        }
        return sum;
    }

    private static int SelectedSum()
    {
        int sum = 0;
        for (int i = 0; i < SelectNumList.Count; i++)
        {
            // Null cells or sliders add nothing.
            if (SelectNumList[i] != null && SelectNumList[i].slider != null)
            {
                // Slider values are truncated to int, so 3.7 counts as 3.
                sum += (int)SelectNumList[i].slider.value;
            }
        }
        return sum;
    }

    /// <summary>
    /// Shows the total picked on the sliders.
    /// </summary>
    public static void checkSelect()
    {
        if (instance != null)
        {
            // Only these three bindings depend on the sliders; the injured count does not.
            instance.RefreshDataBind("num_select");
            instance.RefreshDataBind("treatment_cost");
            instance.RefreshDataBind("treatment_time");
        }
    }

    /// <summary>
    /// The soldiers picked on the sliders: army id -> how many.
    /// </summary>
    public static Dictionary<string, int> Picked()
    {
        Dictionary<string, int> picked = new Dictionary<string, int>();
        for (int i = 0; i < SelectNumList.Count; i++)
        {
            int count = (int)SelectNumList[i].slider.value;
            // Zero-count sliders are left out, so an empty dictionary means nothing is picked. Two
            // cells with the same ID keep the later count.
            if (count > 0)
            {
                picked[SelectNumList[i].ID] = count;
            }
        }
        return picked;
    }

    /// <summary>
    /// What healing them costs: each soldier's conscription cost (Army.traincost) x GameConfig.cureResourceRate, rounded up.
    /// </summary>
    public static Dictionary<string, long> CureCost(Dictionary<string, int> picked)
    {
        Dictionary<string, long> costs = new Dictionary<string, long>();
        foreach (KeyValuePair<string, int> pair in picked)
        {
            Army army = ADataAtlasManager.GetDataWithTypeById<Army>(pair.Key);
            for (int i = 0; i < army.traincost.Count; i++)
            {
                // Each traincost entry is "resource:amount", and the amount is parsed as an int.
                string[] cost = army.traincost[i].Split(':');
                long sum;
                costs.TryGetValue(cost[0], out sum);
                // Each army's term is rounded up on its own, then summed per resource. For
                // example, amount 45 with 3 picked and a rate of 0.5 gives 67.5, rounded up to 68.
                costs[cost[0]] = sum + Mathf.CeilToInt(int.Parse(cost[1]) * pair.Value * GameConfig.cureResourceRate);
            }
        }
        return costs;
    }

    /// <summary>
    /// How long healing them takes: their conscription time (Cards.consTime) x GameConfig.cureTimeRate, rounded up.
    /// </summary>
    public static int CureTime(Dictionary<string, int> picked)
    {
        float seconds = 0;
        foreach (KeyValuePair<string, int> pair in picked)
        {
            Cards card;
            // Armies missing from userArmys add no time.
            if (ANetModulesDataAtlas.userArmys.TryGetValue(pair.Key, out card))
            {
                seconds += pair.Value * card.consTime;
            }
        }
        // Rounds up once, on the total. For example, 3 soldiers at 25 seconds with a rate of 0.3
        // give 22.5, so 23 seconds.
        return Mathf.CeilToInt(seconds * GameConfig.cureTimeRate);
    }

    static void SelectAll()
    {
        for (int i = 0; i < SelectNumList.Count; i++)
        {
            // Sets each slider to the most it allows.
            SelectNumList[i].slider.value = SelectNumList[i].slider.maxValue;
        }
    }

    /// <summary>
    /// Heals the picked soldiers (request CS_CURE); refused here with nothing picked or too few resources.
    /// </summary>
    public static void SendCure()
    {
        Dictionary<string, int> picked = Picked();
        // With nothing picked, CureCost is empty and the tip stays treatment_none. Otherwise any
        // resource below its cost refuses the heal with treatment_lack.
        string refused = picked.Count == 0 ? "treatment_none" : null;
        Dictionary<string, long> resources = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic;
        foreach (KeyValuePair<string, long> cost in CureCost(picked))
        {
            long have;
            // A resource the city doesn't have counts as 0.
            resources.TryGetValue(cost.Key, out have);
            if (have < cost.Value)
            {
                refused = "treatment_lack";
            }
        }
        if (refused != null)
        {
            ShowTip(refused);
            return;
        }
        ANetManager.SocketGameSend((writer) =>
        {
            // Layout: Int32 id, Int32 city id, Int64 building database id, Int32 count, then per
            // army a String16 id and an Int32 number.
            writer.WriteInt32(CS_CURE);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            writer.WriteInt32(picked.Count);
            foreach (KeyValuePair<string, int> pair in picked)
            {
                writer.WriteString16(pair.Key);
                writer.WriteInt32(pair.Value);
            }
        }, () =>
        {
            // The second callback only logs that the send happened.
            ADebug.Log("Cure message has been sent");
        });
    }

    static void ShowTip(string stringId)
    {
        AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
        // The text is set after the tip opens, on the tip view's shared instance.
        ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat(stringId);
    }

    [Net(0, 0, CS_CURE)]
    public static void CureHandler(NetStream reader)
    {
        cureResult = reader.ReadByte();
    }

    [Net(0, 1, CS_CURE)]
    public static void CureHandlerDoEvent()
    {
        if (cureResult == 0)
        {
            // Any nonzero result keeps the dialog open and shows treatment_refused.
            AUIManager.CloseDialog("TreatmentVIew");
        }
        else
        {
            ShowTip("treatment_refused");
        }
    }

    public static void RefreshView()
    {
        if (instance != null)
        {
            // Rebuilds the whole dialog; does nothing while it is closed.
            instance.StartBegin();
            instance.RefreshDataBind();
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Emptied on despawn so the next opening starts with no cells.
        SelectNumList.Clear();
        instance = null;
    }
}
