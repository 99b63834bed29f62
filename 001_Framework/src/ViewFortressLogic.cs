/*
 * Resource overview panel driven by bound keys. BindModule does not act right away: it adds
 * delegates to actionInModuleBegin that later set static selections read by other views, either a
 * tab index for the resource-props view or a resource id for the fortress info adapter. The
 * add-oil and add-alloy buttons are hidden until the city center reaches levels 10 and 15. Bind
 * writes each resource's production when the city resource mapper holds that resource, writes food
 * consumption, and switches paired available/unavailable widgets at the same two thresholds.
 * Several keys have empty cases and leave their widgets as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;
using UnityEngine.Events;


public class ViewFortressLogic : UIViewDataBind
{
    /// <summary>
    /// Each case only appends a delegate to actionInModuleBegin, so the static value is set only
    /// when that action fires, not when the button is bound.
    /// </summary>
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case ("btn_addfood"):
                actionInModuleBegin += delegate() {
                    // The tab indices follow a fixed mapping: 0 food, 1 metal, 2 oil, 3 alloy.
                    ViewResPropsMainLogic.toggleIndex = 0;
                };
                break;

            case ("btn_addmetal"):
                actionInModuleBegin += delegate() {
                    ViewResPropsMainLogic.toggleIndex = 1;
                };
                break;

            case ("btn_addoil"):
                actionInModuleBegin += delegate() {
                    ViewResPropsMainLogic.toggleIndex = 2;
                };
                // The oil add button is hidden below city center level 10, although its delegate
                // is still registered.
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 10)
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            case ("btn_addalloy"):
                 actionInModuleBegin += delegate() {
                    ViewResPropsMainLogic.toggleIndex = 3;
                 };

                // The alloy add button uses a higher threshold of 15.
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 15)
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            // Stores a resource id string that the fortress info adapter reads when the module
            // begins.
            case ("btn_food"):
                actionInModuleBegin += delegate() {
                    ViewFortressInfoAdapter.resourceId = "food";
                };
                break;

            case ("btn_metal"):
                actionInModuleBegin += delegate() {
                    ViewFortressInfoAdapter.resourceId = "metal";
                };
                break;

            case ("btn_oil"):
                actionInModuleBegin += delegate() {
                    ViewFortressInfoAdapter.resourceId = "oil";
                };
                break;

            case ("btn_alloy"):
                actionInModuleBegin += delegate() {
                    ViewFortressInfoAdapter.resourceId = "alloy";
                };
                break;
        }
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    /// <param name="dataBind"></param>
    /// <returns></returns>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {

        switch(dataBind.key)
        {
          

            case ("alloy_num"):     //合金总量
                {

                }
                break;

            case ("amount_alloy"):  //合金产量
                // Production is written only when the mapper has the resource; otherwise the
                // widget keeps its current text.
                if (ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper.ContainsKey("alloy"))
                {
                    InnerResouceInfo info = ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper["alloy"];
                    dataBind.Text.text = info.receiptProduction.ToString();
                }             
                break;

            case ("amount_food"):   //食物产量
                 if (ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper.ContainsKey("food"))
                 {
                     InnerResouceInfo info = ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper["food"];
                     dataBind.Text.text = info.receiptProduction.ToString();
                 }       
                break;

            case ("amount_metal"):  //钛金属产量
                 if (ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper.ContainsKey("metal"))
                 {
                     InnerResouceInfo info = ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper["metal"];
                     dataBind.Text.text = info.receiptProduction.ToString();
                 }       
                break;

            case ("amount_oil"):    //石油产量
                 if (ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper.ContainsKey("oil"))
                 {
                     InnerResouceInfo info = ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper["oil"];
                     dataBind.Text.text = info.receiptProduction.ToString();
                 }       
                break;

            case ("amount_power"):  //能源总量
                break;

            case ("consume_food"):  //粮食消耗速度
                // Written without a key check, so cityResourceInfo must already be loaded.
                dataBind.Text.text = ANetModulesDataAtlas.cityResourceInfo.foodConsuming.ToString() ;
                break;

            case ("food_available"):
                {

                }
                break;

            case ("food_num"):
                {
                }
                break;

            case ("gold_num"):
                {
                }
                break;

            case ("iron_available"):
                {
                }
                break;

            case ("metal_num"):
                {

                }
                break;

            case ("oil_available"):
                // "oil_available" and "oil_unavailable" are complements at city center level 10,
                // so exactly one of the pair is shown.
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 10)
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;

            case ("oil_num"):
                {

                }
                break;

            case ("oil_unavailable"):
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 10)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;

            case ("titanium_available"):
                // The titanium pair switches at 15, the same threshold as the alloy add button.
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 15)
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;

            case ("titanium_unavailable"):
                if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 15)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;


            default:
                {

                }
                break;
        }
        // Yields nothing, so each binding completes in one step.
        yield break;
    }

    public override void StartBegin()
    {
        
    }

}
