/*
 * Shows an alliance super-mine resource field. Awake closes the personal resource dialog,
 * StartBegin reads the field from ANetModulesDataAtlas.currentWorldObject and looks up its
 * building and level data, and Bind fills the title, icon, total output and gatherer list. The
 * static UpdateUnionResourceFieldEveryFrame, driven by a GameTimer, writes the remaining amount
 * and closes the gathering dialog once the collected amount reaches the output.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 联盟超级矿逻辑系统（资源采集系统）
/// </summary>
public class ViewUnionSuperMineLogic : UIViewDataBind
{
    /// <summary>
    /// Holds the bound widgets; created once in Awake.
    /// </summary>
    public class UINode
    {
        public Text title;
        public MyImage icon;
        public Text total;
        public Text collected;
        public ListView listviewInstance;
    }

    private static ViewUnionSuperMineLogic instance;

    public static ViewUnionSuperMineLogic Instance
    {
        get { return instance; }
    }

    public ViewUnionSuperMineLogic.UINode uiNode;

    public WorldUnionResourceField worldUnionResourceField;

    public Worldbuilding worldBuilding;

    public Worldbuildinglevel worldbuildinglevel;

    public override void Awake()
    {
        // 关掉个人资源界面
        AUIManager.CloseDialog("modulesDialogWorld");

        instance = this;
        this.uiNode = new ViewUnionSuperMineLogic.UINode();
        base.Awake();
    }

    public override void StartBegin()
    {
        // The current world object is cast directly, so this view expects it to be a
        // WorldUnionResourceField.
        worldUnionResourceField = (WorldUnionResourceField)ANetModulesDataAtlas.currentWorldObject;
        worldBuilding = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(worldUnionResourceField.dataKey);
        // The level data id is the field's dataKey followed by its level number, so level 3
        // appends "3".
        worldbuildinglevel = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(worldUnionResourceField.dataKey + worldUnionResourceField.level.ToString());
    }

    //将数据与UI绑定
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                this.uiNode.title = dataBind.GetComponent<Text>();
                this.uiNode.title.text = this.worldUnionResourceField.GetName();
                break;
            case "icon":
                this.uiNode.icon = dataBind.GetComponent<MyImage>();
                Iconlist iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(this.worldbuildinglevel.buildingIconID); //获取iconList数据

                this.uiNode.icon.sprite = AResource.LoadSpriteFromPrefab(iconData.foldername, iconData.uID);
                break;
            case "left_nmb":
                this.uiNode.total = dataBind.GetComponent<Text>();
                this.uiNode.total.text = this.worldUnionResourceField.GetOutPut().ToString();
                break;
            case "gathered_nmb":
                this.uiNode.collected = dataBind.GetComponent<Text>();
                // Left empty here; the timer callback fills it.
                break;
            case "gatherInfo_list":
                this.uiNode.listviewInstance = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                ViewUnionSuperMineAdapter adapter = this.uiNode.listviewInstance.GetComponent<ViewUnionSuperMineAdapter>();
                // The adapter is added only when absent, so rebinding reuses the existing one.
                if (adapter == null)
                {
                    adapter = this.uiNode.listviewInstance.gameObject.AddComponent<ViewUnionSuperMineAdapter>();
                    this.uiNode.listviewInstance.Adapter = adapter;
                }
                break;
        }
        yield break;
    }

    //每帧刷新资源标记数量
    public static bool UpdateUnionResourceFieldEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            WorldUnionResourceField unionResourceField = Instance.worldUnionResourceField;
            int total = unionResourceField.GetOutPut();
            int collected = (int)unionResourceField.GetCollectCount();
            if (collected >= total) //采集量>=产出量 关闭资源采集面板
            {
                AUIManager.CloseDialog("gatheringMain_view");
                return true;
            }
            Instance.uiNode.collected.text = string.Format("{0}", total - collected);
        }
        return false;
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        // Clearing instance makes the timer callback skip its update while the view is despawned.
        base.OnDeSpawn();
        instance = null;
    }
}
