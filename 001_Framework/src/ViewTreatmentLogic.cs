using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The treatment dialog ("TreatmentVIew") of the Hospital (injured people, armyType 1) and the Repairer (damaged vehicles):
/// the list of injured soldiers (ViewTreatmentItemAdapter) with a slider each, and the total picked.
/// </summary>
public class ViewTreatmentLogic : UIViewDataBind
{
    public static ViewTreatmentLogic instance;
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
        if (!ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return 0;
        }
        foreach (var army in cityInfo.roloArmyDic)
        {
            foreach (KeyValuePair<ZaldeVexConst.ArmyState, RoleArmy> pair in army.Value)
            {
                if (pair.Value.state != ZaldeVexConst.ArmyState.injured || pair.Value.count <= 0)
                {
                    continue;
                }
                Army armyInfo = ADataAtlasManager.GetDataWithTypeById<Army>(pair.Value.ID);
                if (armyInfo == null)
                {
                    continue;
                }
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
            if (SelectNumList[i] != null && SelectNumList[i].slider != null)
            {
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
            instance.RefreshDataBind("num_select");
        }
    }

    public static void RefreshView()
    {
        if (instance != null)
        {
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
        SelectNumList.Clear();
        instance = null;
    }
}
