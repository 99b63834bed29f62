/*
 * Drives the fortress resource detail view for the resource named by
 * ViewFortressInfoAdapter.resourceId. SendCityResourceInfoMessage asks the server for city
 * resource info. The reply handler stores a result byte, and the event handler opens the fortress
 * dialog when that byte is 0. StartBegin caches the matching entry from the city resource table,
 * and Bind writes its production figures, icon, name and building list into keyed UI elements.
 * BindModule wires the add-resource buttons to a tab index. resourceId must be set before
 * StartBegin runs, since it is the lookup key.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 要塞信息的各个条目，只要item没有按钮逻辑，将相关的逻辑都放到这里，真正的按钮的监听事件请搜下[ViewFortressInfo]
/// </summary>
public class ViewFortressInfoLogic : UIViewDataBind
{
    /// <summary>
    /// Points at the live view between OnSpawn and OnDeSpawn.
    /// </summary>
    public static ViewFortressInfoLogic instance;

    private InnerResouceInfo innerResouceInfo;
    /// <summary>
    /// Carries the reply's result byte from CityResourceInfoHandler to
    /// CityResourceInfoHandlerDoEvent, so the reading handler must run before the event handler.
    /// </summary>
    private static byte cityResourceInfoResult;

    /// <summary>
    /// Each add button sets ViewResPropsMainLogic.toggleIndex to a value from 0 to 3 for food,
    /// metal, oil and alloy. The setting is added to actionInModuleBegin, so it happens when that
    /// action runs rather than at bind time.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_addfood":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 0;
                    };
                    break;
                }
            case "btn_addmetal":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 1;
                    };
                    break;
                }
            case "btn_addoil":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 2;
                    };
                    // Oil is offered only from CityCenter level 10 and alloy only from level 15.
                    // At level 12 the oil button stays and the alloy button is hidden.
                    if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 10)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    break;
                }
            case "btn_addalloy":
                {
                    actionInModuleBegin += () =>
                    {
                        ViewResPropsMainLogic.toggleIndex = 3;
                    };
                    if (ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") < 15)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Because this is an iterator, the switch runs on the first MoveNext and the sequence then
    /// ends without yielding any value.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "add_ability_num":
                {
                    dataBind.Text.text = innerResouceInfo.skillProduction.ToString();
                    break;
                }
            case "add_ability_progressFill":
                {
                    // Each bar scales on x by its source's share of buffProduction. A
                    // skillProduction of 30 with a buffProduction of 120 gives 30/120.001, about
                    // 0.25. The added 0.001 keeps the divisor nonzero when buffProduction is 0.
                    dataBind.transform.localScale = new Vector3(innerResouceInfo.skillProduction / (innerResouceInfo.buffProduction + 0.001f), 1, 1);
                    break;
                }
            case "add_prop_num":
                {
                    dataBind.Text.text = innerResouceInfo.itemProduction.ToString();
                    break;
                }
            case "add_prop_progressFill":
                {
                    dataBind.transform.localScale = new Vector3(innerResouceInfo.itemProduction / (innerResouceInfo.buffProduction + 0.001f), 1, 1);
                    break;
                }
            case "add_tech_num":
                {
                    dataBind.Text.text = innerResouceInfo.techProduction.ToString();
                    break;
                }
            case "add_tech_progressFill":
                {
                    dataBind.transform.localScale = new Vector3(innerResouceInfo.techProduction / (innerResouceInfo.buffProduction + 0.001f), 1, 1);
                    break;
                }
            case "add_vip_num":
                {
                    dataBind.Text.text = innerResouceInfo.vipProduction.ToString();
                    break;
                }
            case "add_vip_progressFill":
                {
                    dataBind.transform.localScale = new Vector3(innerResouceInfo.vipProduction / (innerResouceInfo.buffProduction + 0.001f), 1, 1);
                    break;
                }
            case "add_other_progressFill":
                {
                    dataBind.transform.localScale = new Vector3(innerResouceInfo.unionProduction / (innerResouceInfo.buffProduction + 0.001f), 1, 1);
                    break;
                }
            case "add_other_num":
                {
                    dataBind.Text.text = innerResouceInfo.unionProduction.ToString();
                    break;
                }
            case "res_amount":
                {
                    dataBind.Text.text = innerResouceInfo.receiptProduction.ToString();
                    break;
                }
            case "res_amount_add":
                {
                    dataBind.Text.text = innerResouceInfo.buffProduction.ToString();
                    break;
                }
            case "res_amount_basic":
                {
                    dataBind.Text.text = innerResouceInfo.baseProduction.ToString();
                    break;
                }
            case "res_build_list":
                {
                    // The adapter is added only when the ListView's object lacks one, so rebinding
                    // does not stack adapters.
                    var itemListView = dataBind.GetComponentInChildren<ListView>();
                    if (itemListView.gameObject.GetComponent<ViewFortressInfoAdapter>() == null)
                    {
                        itemListView.Adapter = itemListView.gameObject.AddComponent<ViewFortressInfoAdapter>();
                    }
                    break;
                }
            case "res_icon":
                {
                    // Icon entries are keyed by resourceId plus "big", so "food" looks up
                    // "foodbig".
                    var iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ViewFortressInfoAdapter.resourceId + "big");
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconData.foldername, iconData.uID);
                    break;
                }
            case "res_name":
                {
                    var stringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(ViewFortressInfoAdapter.resourceId);
                    dataBind.Text.text = stringContent.content;
                    break;
                }
        }
        yield break;
    }

    public override void StartBegin()
    {
        // Caches the cityResourceInfoMapper entry keyed by resourceId. Every Bind case that reads
        // production values depends on this having run.
        innerResouceInfo = ANetModulesDataAtlas.cityResourceInfo.cityResourceInfoMapper[ViewFortressInfoAdapter.resourceId];
    }

    public static void SendCityResourceInfoMessage()
    {
        // The first callback writes 70, the same number as the third argument of both handler Net
        // attributes, and then the current city ID. The second callback only logs.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(70);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
        }, () =>
        {
            ADebug.Log("City Resource Info Message has been send");
        });
    }

    #region 响应发送的message

    [Net(0, 0, 70)]
    public static void CityResourceInfoHandler(NetStream reader)
    {
        ADebug.Log("[CityResourceInfo responsed]");
        cityResourceInfoResult = ((HighPerformanceNetStream)reader).ReadByte();
    }

    [Net(0, 1, 70)]
    public static void CityResourceInfoHandlerDoEvent()
    {
        // Only result 0 opens the fortress dialog, and any other byte does nothing.
        switch (cityResourceInfoResult)
        {
            case 0:
                var view = ADataAtlasManager.GetDataWithTypeById<View>("fortress");
                // The dialog path is the view's path joined directly with its uID.
                Dialog dialog = AUIManager.OpenDialog(view.path + view.uID,null,null);
                dialog.SetDialogState("default");
                break;
        }
    }

    #endregion

    public override void OnSpawn()
    {
        // instance is set before base.OnSpawn and cleared after base.OnDeSpawn, so it stays valid
        // through the base class's spawn and despawn work.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
