/*
 * Binds one garrison list cell's widgets and fills them for a troop. Awake allocates four slots
 * for each kind of soldier widget, and BindOnAwake stores each keyed DataBind into its field or
 * slot. BindModule wires the retreat button, and FillSoldiers writes one slot per troop in list
 * order. The adapter sets garrisonInfo before filling, and the retreat handler reads it when
 * clicked.
 */
using Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewGarrisonTroopsMapper : ListViewCell
{
    public GameObject panelAdd;

    public GameObject panelMy;

    public GameObject panelThey;

    public GameObject panelEmpty;

    public MyImage[] soldierIcons;

    public MyImage[] soldierQualities;

    public MyImage[] soldierAttackRanges;

    public MyImage[] soldierAttackType;

    public Text[] soldierNames;

    public Text[] soldierCounts;

    public MyImage avatar;

    public Text playerName;

    public Text coordinate;

    public Button retreatButton;

    /// <summary>
    /// Null for the header cell; the adapter sets it for troop cells, and the retreat handler reads
    /// it.
    /// </summary>
    public WorldTroop garrisonInfo;

    public Text clickTips;

    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        string key;
        // Keys are matched exactly, including case (Panel_empty versus panel_add). Slots follow a
        // fixed order: top 0, mid 1, bottom 2, sky 3. Numbered keys 1 to 4 map to slots 0 to 3, so
        // slot i of every array describes the same soldier row. Unknown keys are ignored.
        switch (key = dataBind.key)
        {
            case "text_clickGarrison":
                this.clickTips = dataBind.GetComponent<Text>();
                return;
            case "panel_add":
                this.panelAdd = dataBind.gameObject;
                return;
            case "panel_my":
                this.panelMy = dataBind.gameObject;
                return;
            case "panel_they":
                this.panelThey = dataBind.gameObject;
                return;
            case "Panel_empty":
                this.panelEmpty = dataBind.gameObject;
                return;
            case "player_head":
                this.avatar = dataBind.GetComponent<MyImage>();
                return;
            case "player_name":
                this.playerName = dataBind.GetComponent<Text>();
                return;
            case "num_coordinate":
                this.coordinate = dataBind.GetComponent<Text>();
                return;
            case "soldier_icon_top":
                this.soldierIcons[0] = dataBind.GetComponent<MyImage>();
                return;
            case "soldier_icon_mid":
                this.soldierIcons[1] = dataBind.GetComponent<MyImage>();
                return;
            case "soldier_icon_bottom":
                this.soldierIcons[2] = dataBind.GetComponent<MyImage>();
                return;
            case "soldier_icon_sky":
                this.soldierIcons[3] = dataBind.GetComponent<MyImage>();
                return;
            case "nameBg1":
                this.soldierQualities[0] = dataBind.GetComponent<MyImage>();
                return;
            case "nameBg2":
                this.soldierQualities[1] = dataBind.GetComponent<MyImage>();
                return;
            case "nameBg3":
                this.soldierQualities[2] = dataBind.GetComponent<MyImage>();
                return;
            case "nameBg4":
                this.soldierQualities[3] = dataBind.GetComponent<MyImage>();
                return;
            case "attackRange_1":
                this.soldierAttackRanges[0] = dataBind.GetComponent<MyImage>();
                return;
            case "attackRange_2":
                this.soldierAttackRanges[1] = dataBind.GetComponent<MyImage>();
                return;
            case "attackRange_3":
                this.soldierAttackRanges[2] = dataBind.GetComponent<MyImage>();
                return;
            case "attackRange_4":
                this.soldierAttackRanges[3] = dataBind.GetComponent<MyImage>();
                return;
            case "soldier_name_top":
                this.soldierNames[0] = dataBind.GetComponent<Text>();
                return;
            case "soldier_name_mid":
                this.soldierNames[1] = dataBind.GetComponent<Text>();
                return;
            case "soldier_name_bottom":
                this.soldierNames[2] = dataBind.GetComponent<Text>();
                return;
            case "soldier_name_sky":
                this.soldierNames[3] = dataBind.GetComponent<Text>();
                return;
            case "number_soldier_1":
                this.soldierCounts[0] = dataBind.GetComponent<Text>();
                return;
            case "number_soldier_2":
                this.soldierCounts[1] = dataBind.GetComponent<Text>();
                return;
            case "number_soldier_3":
                this.soldierCounts[2] = dataBind.GetComponent<Text>();
                return;
            case "number_soldier_4":
                this.soldierCounts[3] = dataBind.GetComponent<Text>();
                return;
            case "icon_soldiertag1":
                this.soldierAttackType[0] = dataBind.GetComponent<MyImage>();
                return;
            case "icon_soldiertag2":
                this.soldierAttackType[1] = dataBind.GetComponent<MyImage>();
                return;
            case "icon_soldiertag3":
                this.soldierAttackType[2] = dataBind.GetComponent<MyImage>();
                return;
            case "icon_soldiertag4":
                this.soldierAttackType[3] = dataBind.GetComponent<MyImage>();
                return;
            default:
                return;
        }

    }

    public override void Awake()
    {
        // The arrays are created before base.Awake, so any binding triggered from it finds its
        // slots. Fixing them at four limits a cell to four soldier rows.
        this.soldierIcons = new MyImage[4];
        this.soldierNames = new Text[4];
        this.soldierCounts = new Text[4];
        this.soldierQualities = new MyImage[4];
        this.soldierAttackRanges = new MyImage[4];
        this.soldierAttackType = new MyImage[4];
        base.Awake();
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        string key = dataBind.key;
        if (key != null && key == "btn_retreat")
        {
            this.retreatButton = dataBind.GetComponent<Button>();
            // The handler reads garrisonInfo at click time, so a reused cell retreats whichever
            // troop it currently shows. It only records the selection in ANetModulesDataAtlas.
            this.retreatButton.onClick.AddListener(delegate
            {
                ANetModulesDataAtlas.retreatTroops = this.garrisonInfo;
                ANetModulesDataAtlas.selectedTroopID = this.garrisonInfo.dataBaseId;
            });
            return;
        }
    }

    public void FillSoldiers(List<Troop> troops)
    {
        // Troop i fills slot i, so more than four troops would index past the arrays. Slots beyond
        // the troop count are left as they were.
        for (int i = 0; i < troops.Count; i++)
        {
            this.FillSoldier(troops[i], i);
        }
    }

    private void FillSoldier(Troop troop, int index)
    {
        // The icon is switched on for each filled slot; this method never hides a slot.
        this.soldierIcons[index].gameObject.SetActive(true);
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);
        // army.css holds "key:value" strings, and each is split on ':' into part 0 and part 1. So
        // "a:b" gives key a and value b, and "a:b:c" also gives value b. An entry without a colon
        // throws, and a repeated key makes ToDictionary throw.
        Dictionary<string, string> dictionary = army.css.ToDictionary((string x) => x.Split(new char[]
        {
            ':'
        })[0], (string w) => w.Split(new char[]
        {
            ':'
        })[1]);
        // A css without an iconId2 entry throws KeyNotFoundException here.
        ZaldeVexTools.SetImageSprite(this.soldierIcons[index], dictionary["iconId2"]);
        this.soldierNames[index].text = RedAlertTools.GetStringContentSafe(army.armyName);
        this.soldierCounts[index].text = troop.count.ToString();
        // The quality background is hidden for every troop, and this method does not set the
        // attack range or attack type images.
        this.soldierQualities[index].gameObject.SetActive(false);
    }
}
