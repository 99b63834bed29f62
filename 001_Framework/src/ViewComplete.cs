/*
 * Collect button floating over a city building through FollowTarget; the building is identified by
 * parsing the target GameObject's name as its database id. For the five resource buildings in a
 * collectable state, the button component is disabled and collection goes through the pointer
 * handlers. A press turns on batch charging in ATargetPickManager, and while it is on, moving onto
 * other markers collects them too. In any other case a click either sends a collect message or
 * invokes the building's noMoveEvent, throttled by a static cooldown that Update counts down.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewComplete : UIViewDataBind, IPointerDownHandler, IPointerEnterHandler
{
    private RectTransform draggingPlane;
    private string str;
    /// <summary>
    /// Static, so a click on any marker blocks clicks on every marker until Update has counted it
    /// back down to 0.
    /// </summary>
    private static float clickTime = 0f;
    private BuildingInfo buildingInfo;
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        FollowTarget followTarget = gameObject.GetComponent<FollowTarget>();
        // Bind waits, one step at a time, until the follow target has been assigned, because the
        // click handler reads its name.
        while (followTarget.target == null)
        {
            yield return 0f;
        }
        switch (dataBind.key)
        {
            case "btn_complete":
                // flag marks a collectable resource building: a production component in state 1 or
                // 2, or an electrical component in state 1 or 2 with serverState 0.
                bool flag = false;
                if (IsResourceBuild())
                {
                    if (buildingInfo.componentDic.ContainsKey("production"))
                    {
                        if (((Production)buildingInfo.componentDic["production"]).state == 1 ||
                        ((Production)buildingInfo.componentDic["production"]).state == 2)
                        {
                            flag = true;
                        }
                    }
                    else if (buildingInfo.componentDic.ContainsKey("electrical"))
                    {
                        if ((((Electrical)buildingInfo.componentDic["electrical"]).state == 1 ||
                            ((Electrical)buildingInfo.componentDic["electrical"]).state == 2) && buildingInfo.serverState == 0)
                        {
                            flag = true;
                        }
                    }
                }

                if (flag)
                {
                    // For collectable buildings the button is disabled, so the click listener
                    // below is never added and OnPointerDown/OnPointerEnter do the collecting
                    // instead.
                    if (dataBind != null)
                        dataBind.gameObject.GetComponent<Button>().enabled = false;
                }
                else
                {
                    if (dataBind != null)
                        dataBind.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            long dataBaseId;
                            // Only targets whose name parses as a long database id are handled;
                            // any other name makes the click do nothing.
                            if (long.TryParse(followTarget.target.gameObject.name, out dataBaseId))
                            {
                                // currentBuilding is set globally before the WelfareCenter check,
                                // so even that early return leaves it pointing at the clicked
                                // building.
                                ANetModulesDataAtlas.currentBuilding = AHostDataBuffer.Instance.BuildingDataDic[dataBaseId];
                                if (ANetModulesDataAtlas.currentBuilding.buildingID == "WelfareCenter")
                                {
                                    return;
                                }
                                // After a handled click the cooldown is set to 1 and Update
                                // subtracts deltaTime each frame, so further clicks are ignored
                                // for about one second: about 60 frames at 60 fps.
                                if (clickTime <= 0)
                                {
                                    if (ANetModulesDataAtlas.currentBuilding.componentDic.ContainsKey("electrical"))
                                    {
                                        if ((((Electrical)buildingInfo.componentDic["electrical"]).state == 1 ||
                                            ((Electrical)buildingInfo.componentDic["electrical"]).state == 2) && buildingInfo.serverState == 0)
                                        {
                                            ButtonBuilding.SendResourceCollectMessage(buildingInfo.dataBaseId);
                                        }
                                        else
                                        {
                                            followTarget.target.gameObject.GetComponent<ButtonBuilding>().noMoveEvent.Invoke();
                                        }
                                    }
                                    else
                                    {
                                        followTarget.target.gameObject.GetComponent<ButtonBuilding>().noMoveEvent.Invoke();
                                    }

                                    clickTime = 1;
                                }

                            }
                        });

                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Counts the shared cooldown down. Every live instance runs this, so with several markers open
    /// it drains that many times faster.
    /// </summary>
    public void Update()
    {
        if (clickTime > 0)
        {
            clickTime -= Time.deltaTime;
        }
    }
    public bool IsResourceBuild()
    {
        // Only these five building ids count as resource buildings; an unset str returns false.
        if (str == "FoodFact" || str == "Smelter" || str == "Refinery" || str == "TitaniumPlant" || str == "PowerPlant")
        {
            return true;
        }
        return false;
    }
    public override void Awake()
    {
        base.Awake();
    }
    public void Start()
    {
        // GetDataBind here requires the btn_complete binding to exist when Start runs.
        draggingPlane = transform.parent.GetComponent<RectTransform>();
        GetDataBind("btn_complete").GetComponent<Animation>().enabled = true;
        long buildingId;
        // If the target name is not a numeric id, str and buildingInfo stay null and
        // IsResourceBuild returns false for this marker.
        if (!long.TryParse(gameObject.GetComponent<FollowTarget>().target.gameObject.name, out buildingId))
        {
            return;
        }
        str = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[buildingId].buildingID;
        buildingInfo = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[buildingId];
    }
    /// <summary>
    /// A press on a resource building in a collectable state starts batch charging. A PowerPlant
    /// then collects at once; any other building invokes its noMoveEvent.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsResourceBuild())
        {
            bool flag = false;
            if (buildingInfo.componentDic.ContainsKey("production"))
            {
                if (((Production)buildingInfo.componentDic["production"]).state == 1 ||
                ((Production)buildingInfo.componentDic["production"]).state == 2)
                {
                    flag = true;
                }
            }
            else if (buildingInfo.componentDic.ContainsKey("electrical"))
            {
                if (((Electrical)buildingInfo.componentDic["electrical"]).state == 1 ||
                    ((Electrical)buildingInfo.componentDic["electrical"]).state == 2 && buildingInfo.serverState == 0)
                {
                    flag = true;
                }
            }

            if (flag)
            {
                // Batch charging is turned on here but not turned off in this class.
                ATargetPickManager.instance.isBatchCharging = true;
            }

            ButtonBuilding button = gameObject.GetComponent<FollowTarget>().target.gameObject.GetComponent<ButtonBuilding>();
            if (button != null)
            {
                if (buildingInfo.buildingID == "PowerPlant" && flag)
                {
                    ButtonBuilding.SendResourceCollectMessage(buildingInfo.dataBaseId);
                }
                else
                {
                    button.noMoveEvent.Invoke();
                }
            }
        }
    }
    /// <summary>
    /// Acts only while batch charging is on, so sliding the pointer across markers after a
    /// qualifying press collects each collectable resource building it enters: PowerPlants by
    /// message, others through noMoveEvent.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (IsResourceBuild() && ATargetPickManager.instance.isBatchCharging)
        {
            bool flag = false;
            if (buildingInfo.componentDic.ContainsKey("production"))
            {
                if (((Production)buildingInfo.componentDic["production"]).state == 1 ||
                ((Production)buildingInfo.componentDic["production"]).state == 2)
                {
                    flag = true;
                }
            }
            else if (buildingInfo.componentDic.ContainsKey("electrical"))
            {
                if (((Electrical)buildingInfo.componentDic["electrical"]).state == 1 ||
                    ((Electrical)buildingInfo.componentDic["electrical"]).state == 2)
                {
                    flag = true;
                }
            }

            if (flag)
            {
                if (buildingInfo.buildingID == "PowerPlant")
                {
                    ButtonBuilding.SendResourceCollectMessage(buildingInfo.dataBaseId);
                }
                else
                {
                    gameObject.GetComponent<FollowTarget>().target.gameObject.GetComponent<ButtonBuilding>().noMoveEvent.Invoke();
                }
            }
        }
    }

    private ViewComplete TryGoIntoProduct(Vector3 pos)
    {
        foreach (var item in ATargetPickManager.instance.picks)
        {
            ViewComplete viewComplete = item.GetComponent<ViewComplete>();
            if (item.gameObject.GetComponent<Collider>().bounds.Contains(pos) && viewComplete.IsResourceBuild())
            {
                return viewComplete;
            }
        }
        return null;
    }
}
