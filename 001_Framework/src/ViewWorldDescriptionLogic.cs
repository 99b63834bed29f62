/*
 * Fills a world-map info panel for the object held in ANetModulesDataAtlas.currentWorldObject.
 * Bind runs once per bound key. It captures Text, image, list and button references and writes the
 * values known at bind time, such as tile coordinates, remaining output and hourly gathering
 * speed. StartEnd then picks an explanation ID, and FillData writes titles, texts and icons into
 * the references that Bind captured. The static Update methods take a GameTimer and refresh
 * collected amounts and countdowns through the static instance, which is set on Awake and OnSpawn
 * and cleared on OnDeSpawn.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewWorldDescriptionLogic : UIViewDataBind
{

    /// <summary>
    /// Static handle read by the timer callbacks and the troops-changed handler; it is null after
    /// OnDeSpawn, and those callers then do nothing.
    /// </summary>
    private static ViewWorldDescriptionLogic instance;

    private Text gatheringSpeed;
    private Text gatheringAddSpeed;
    private Text gatheringRemain;
    private Text gatheringCount;
    private Text gatheringCountRate;
    private Text buffTime;
    private Text skillTime;
    private ListView listViewInstance;


    private Text headTitle1;
    private Text headTitle2;
    private Text title1;
    private Text title2;
    private Text text1;
    private Text text2;

    private MyImage image1;
    private MyImage image2;

    private Button addButton;

    /// <summary>
    /// Private constructor, so other code reaches the view only through Instance.
    /// </summary>
    private ViewWorldDescriptionLogic()
    {
    }

    public static ViewWorldDescriptionLogic Instance
    {
        get
        {
            return instance;
        }
    }




    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // The handler is added here and removed in OnDisable, so each enable adds exactly one
        // handler and a disabled view gets no troop refreshes.
        ANotifications.OnOutsideTroopsChangedHandler += OnOutsideTroopsChanged;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnOutsideTroopsChangedHandler -= OnOutsideTroopsChanged;
    }

    public override void StartBegin()
    {
        // Closes the dialog named "modulesDialogWorld" before this panel's data is bound.
        AUIManager.CloseDialog("modulesDialogWorld");

        if (ANetModulesDataAtlas.currentWorldObject as WorldResourceField != null)
        {

            WorldResourceField resourceObject = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
            string resourceType = resourceObject.resourceFieldType;
            int resLevel = resourceObject.level;
            var dic = ADataAtlasManager.GetDataWithType<Resourcefield>();
            foreach (var item in dic)
            {
                Resourcefield resourceObjectLv = item.Value;
                if (resourceObjectLv.type == resourceType && resourceObjectLv.level == resLevel)
                {
                    break;
                }
            }
        }


    }


    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title_info":
                headTitle1 = dataBind.GetComponent<Text>();
                break;
            case "build_1":
                image1 = dataBind.GetComponent<MyImage>();
                break;
            case "build_2":
                image2 = dataBind.GetComponent<MyImage>();
                break;
            case "title_name_lv":
                headTitle2 = dataBind.GetComponent<Text>();
                break;
            case "Coordinate_numb":
                {
                    // The tile position is truncated to integers, so a tile at (12, 34) shows
                    // "(12,34)".
                    Vector2 WorldPostion = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                    dataBind.Text.text = string.Format("({0},{1})", ((int)WorldPostion.x).ToString(), ((int)WorldPostion.y).ToString());
                    break;
                }
            case "Total_numb":
                // The reference is kept even when the object is not a resource field; in that case
                // the text is left as it was.
                gatheringRemain = dataBind.GetComponent<Text>();
                if (ANetModulesDataAtlas.currentWorldObject as WorldResourceField != null)
                {
                    WorldResourceField resourceObject = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                    dataBind.Text.text = resourceObject.GetOutPut().ToString();
                }
                break;
            case "Gathering_speedup_numb":
                {
                    gatheringSpeed = dataBind.GetComponent<Text>();
                    WorldBaseObject worldObject = ANetModulesDataAtlas.currentWorldObject;
                    if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
                    {
                        WorldResourceField resourceObject = (WorldResourceField)worldObject;
                        float speed = resourceObject.GetCollectSpeed();
                        // The collect speed is multiplied by 3600 and truncated, so a speed of 0.5
                        // shows "h/1800".
                        gatheringSpeed.text = string.Format("h/{0}",((int)(speed * 60*60)));
                    }
                    break;
                }
            case "Gathering_speedup_numadd":
                {
                    gatheringAddSpeed = dataBind.GetComponent<Text>();
                    WorldBaseObject worldObject = ANetModulesDataAtlas.currentWorldObject;
                    if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
                    {
                        WorldResourceField resourceObject = (WorldResourceField)worldObject;
                        // The bonus is the hourly amount times GetCollectBuffFactor: 1800 with a
                        // factor of 0.2 shows "h/360+". A factor of zero or less hides the text
                        // instead.
                        int speed =(int)(resourceObject.GetCollectSpeed()*60*60);
                        float factor = resourceObject.GetCollectBuffFactor();
                        if(factor > 0)
                        {
                            gatheringAddSpeed.gameObject.SetActive(true);
                            gatheringAddSpeed.text = string.Format("h/{0}+", (int)(speed * factor));
                        }
                        else
                        {
                            gatheringAddSpeed.gameObject.SetActive(false);
                        }
                       
                    }
                    break;
                }
            case "Colledted_numb":
                gatheringCount = dataBind.GetComponent<Text>();
                break;
            case "Colledted_numb2":
                gatheringCountRate = dataBind.GetComponent<Text>();
                break;
            case "Gathering_bufftime_numb":
                buffTime = dataBind.GetComponent<Text>();
                break;
            case "skilladd_bufftime_numb":
                skillTime = dataBind.GetComponent<Text>();
                break;
            case "Soldier_List":
                // Looks for a child named "Grid". The adapter is added only when none is present,
                // so binding this key again does not stack adapter components.
                listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                var comList = listViewInstance.GetComponent<ViewCollectionTroopAdapter>();
                if (comList == null)
                {
                    listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewCollectionTroopAdapter>();
                }
                break;
            case "title_1":
                title1 = dataBind.GetComponent<Text>();
                break;
            case "title_2":
                title2 = dataBind.GetComponent<Text>();
                break;
            case "text_1":
                text1 = dataBind.GetComponent<Text>();
                break;
            case "text_2":
                text2 = dataBind.GetComponent<Text>();
                break;
            case "Buff_btn":
                {

                    addButton = dataBind.GetComponent<Button>();
                    // Clears earlier listeners so that each rebind leaves exactly one click
                    // handler.
                    addButton.onClick.RemoveAllListeners();
                    addButton.onClick.AddListener(() =>
                    {
                        // Sets the static buff id before opening the dialog. The dialog path is
                        // the View entry's path followed by its uID.
                        ViewCityBuffPropAdapter.citybuffId = "RESOURCE_COLLECTION";
                        View tmpView = ADataAtlasManager.GetDataWithTypeById<View>("CityBuffPropView");
                        Dialog tmpDialog = AUIManager.OpenDialog(tmpView.path + tmpView.uID, null, null);
                    });
                    break;
                }
        }

        // Yields once after the single key has been handled.
        yield return 0;
    }

    /// <summary>
    /// Resource fields use their resourceFieldType as the explanation ID. They show the gathering
    /// panel when the field is occupied by self and the teaching panel in every other state. Other
    /// objects supply their ID through GetWorldExplainID. FillData writes into Text and image
    /// fields set by Bind, so those keys must be bound before this runs.
    /// </summary>
    public override void StartEnd()
    {
         WorldBaseObject worldObject = ANetModulesDataAtlas.currentWorldObject;
         string worldExplainID = "";
         if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
         {
             // The cast relies on the objectType check above to guarantee a WorldResourceField.
             WorldResourceField resourceObject = (WorldResourceField)ANetModulesDataAtlas.currentWorldObject;
             worldExplainID = resourceObject.resourceFieldType;
             WorldResourceField.ResourceFieldState resourceObjectState = resourceObject.GetState();
             if (resourceObjectState == WorldResourceField.ResourceFieldState.ResourceField_OccupySelf)
             {
                 ZaldeVexTools.FindDeepChild(transform, "Panel_gathering").gameObject.SetActive(true);
                 ZaldeVexTools.FindDeepChild(transform, "Panel_teaching").gameObject.SetActive(false);
             }
             else
             {
                 ZaldeVexTools.FindDeepChild(transform, "Panel_gathering").gameObject.SetActive(false);
                 ZaldeVexTools.FindDeepChild(transform, "Panel_teaching").gameObject.SetActive(true);
             }
             
         }
         else
         {
             worldExplainID = worldObject.GetWorldExplainID();
             
         }
         FillData(worldExplainID);

    }

    /// <summary>
    /// Looks up the Worldexplain row by ID and localizes its title and text keys. The "lv_s" string
    /// is used as a format with the level as its argument. headTitle1 joins "Explain", a space and
    /// the name, while headTitle2 joins the level string and the name with no separator. Both
    /// images get the same icon.
    /// </summary>
    void FillData(string worldExplainID)
    {
        Worldexplain tempWorldExplain = ADataAtlasManager.GetDataWithTypeById<Worldexplain>(worldExplainID);
        string strLevel = RedAlertTools.GetStringContentSafe("lv_s");
        int resLevel = ANetModulesDataAtlas.currentWorldObject.GetLevel();
        strLevel = string.Format(strLevel, resLevel);

        string resname = ANetModulesDataAtlas.currentWorldObject.GetName();
        string explain = RedAlertTools.GetStringContentSafe("Explain");
        headTitle1.text = explain + " " + resname;
        headTitle2.text = strLevel + resname;

        title1.text = RedAlertTools.GetStringContentSafe(tempWorldExplain.title1);
        title2.text = RedAlertTools.GetStringContentSafe(tempWorldExplain.title2);

        text1.text = RedAlertTools.GetStringContentSafe(tempWorldExplain.text1);
        text2.text = RedAlertTools.GetStringContentSafe(tempWorldExplain.text2);

        SoldierHelper.SetIcon(image1,tempWorldExplain.image);
        SoldierHelper.SetIcon(image2, tempWorldExplain.image);
    }

    /// <summary>
    /// Acts only for a resource field with at least one collecting garrison entry. The collected
    /// count is divided by GetCollectionRate, and its gap from GetEffect is shown as a signed
    /// amount. For example, count 1000 and rate 2 give 500; an effect of 0.8 shows "-100" in red,
    /// 1.2 shows "+100" in green, and exactly 1 shows "+0" in green. Returns false in every case.
    /// </summary>
    public static bool UpdateGatheringInfoEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            WorldBaseObject worldObject = ANetModulesDataAtlas.currentWorldObject;
            // The cast below is guarded by this type check.
            if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
            {
                WorldResourceField resourceObject = (WorldResourceField)worldObject;
                if (resourceObject.GetGarrisonInfoCollect().Count > 0)
                {
                    int outPut = resourceObject.GetOutPut();
                    float count = resourceObject.GetCollectCount();
                    count /= resourceObject.GetCollectionRate();
                    float factor = resourceObject.GetEffect();
                    Instance.gatheringCount.text = ((int)count).ToString();
                    if (factor < 1)
                    {
                        Instance.gatheringCountRate.text = "-" +(int)(count * (1 - factor));
                        Instance.gatheringCountRate.color = new Color(253f / 255, 37f / 255, 37f / 255);
                    }
                    else
                    {
                        Instance.gatheringCountRate.text = "+" + (int)(count * (factor - 1));
                        Instance.gatheringCountRate.color = new Color(0, 131f / 255, 6f / 255);
                    }
                    
                }
            }
        }
        return false;
    }

    /// <summary>
    /// For union resource fields with a collecting garrison, writes the truncated collected count
    /// into both the count text and the rate text without changing colour. Returns false in every
    /// case.
    /// </summary>
    public static bool UpdateUnionGatheringInfoEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            WorldBaseObject worldObject = ANetModulesDataAtlas.currentWorldObject;
            if (worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE)
            {
                WorldUnionResourceField resourceObject = (WorldUnionResourceField)worldObject;
                if (resourceObject.GetGarrisonInfoCollect().Count > 0)
                {
                    int outPut = resourceObject.GetOutPut();
                    int count = (int)resourceObject.GetCollectCount();
                    int factor = outPut - count;
                    Instance.gatheringCount.text = count.ToString();
                    Instance.gatheringCountRate.text = count.ToString();

                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the timer's remaining seconds, truncated to an int and formatted by RATime. Returns
    /// false in every case.
    /// </summary>
    public static bool UpdateBuffEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            Instance.buffTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        return false;
    }

    /// <summary>
    /// Same steps as UpdateBuffEveryFrame, applied to the skill countdown text.
    /// </summary>
    public static bool UpdateSkillEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            Instance.skillTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        return false;
    }

    /// <summary>
    /// Works through Instance rather than this, so it acts on whichever view Instance currently
    /// points to, and it does nothing once Instance has been cleared.
    /// </summary>
    private void OnOutsideTroopsChanged()
    {
        if (Instance != null)
        {
            Instance.RefreshDataBind();
        }
    }

    /// <summary>
    /// Returns the list found under "Grid" when "Soldier_List" was bound; it is null before that.
    /// </summary>
    public ListView GetListViewInstance()
    {
        return listViewInstance;
    }

    public override void OnSpawn()
    {
        // Reassigned on every spawn because OnDeSpawn clears it.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

    



}
