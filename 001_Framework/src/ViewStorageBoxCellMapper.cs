/*
 * Holds references for one list row of four storage slots and relays clicks on them. Each array is
 * indexed by slot 0 to 3 and filled from binding keys whose trailing digit 1 to 4 selects the
 * slot. Star objects form a 4 by 5 grid. Buttons bound in BindModule call the matching entry of
 * materialClickCell or equipClickCell at click time, and an adapter such as
 * ViewStorageBoxEquipAdapter assigns those entries while filling the row. The static instance
 * points at the row most recently started or spawned and is cleared when a row despawns.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewStorageBoxCellMapper : ListViewCell
{
    /// <summary>
    /// Slot backgrounds, which the equipment adapter sets from the item quality's bottom icon.
    /// </summary>
    public MyImage[] cellBG = new MyImage[4];
    public MyImage[] cellIcon = new MyImage[4];
    /// <summary>
    /// Count badge background and count text for each slot.
    /// </summary>
    public MyImage[] cellNumBG = new MyImage[4];
    public Text[] cellNum = new Text[4];
    /// <summary>
    /// Per-slot panels the adapter toggles: for equipment it shows panelEquiped and hides
    /// panelComposed.
    /// </summary>
    public GameObject[] panelComposed = new GameObject[4];
    public GameObject[] panelEquiped = new GameObject[4];
    /// <summary>
    /// tagComposed receives the tag_putOn keys and tagEquiped receives the tag_composed keys; the
    /// adapter shows tagEquiped only for equipped items.
    /// </summary>
    public GameObject[] tagComposed = new GameObject[4];
    public GameObject[] tagEquiped = new GameObject[4];
    /// <summary>
    /// btnCell is written both by btn_cell keys in BindOnAwake and by btn_Synthesis keys in
    /// BindModule, so each slot keeps whichever button binds last.
    /// </summary>
    public Button[] btnCell = new Button[4];
    public Button[] equipBtnCell = new Button[4];
    /// <summary>
    /// panelCell wraps a whole slot, and the adapter hides it for slots past the end of the list.
    /// </summary>
    public GameObject[] panelCell = new GameObject[4];
    public GameObject[] panelstar = new GameObject[4];
    /// <summary>
    /// Only the outer array exists at construction; Awake creates the four inner arrays of five
    /// before any star binding writes into them.
    /// </summary>
    public GameObject[][] stars = new GameObject[4][];

    /// <summary>
    /// Per-slot callbacks that the button listeners read when clicked; a null entry makes that
    /// click do nothing.
    /// </summary>
    public System.Action[] materialClickCell = new System.Action[4];
    public System.Action[] equipClickCell = new System.Action[4];

    /// <summary>
    /// This field is shared by all rows, so it refers to whichever row last ran StartBegin or
    /// OnSpawn.
    /// </summary>
    public static ViewStorageBoxCellMapper instance = null;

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

    /// <summary>
    /// Stores the component or GameObject of each recognized key into its slot and ignores unknown
    /// keys; a key whose object lacks the component leaves null in that slot.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Suffix 1 to 4 maps to index 0 to 3, e.g. cell_bg3 fills cellBG[2].
            case "cell_bg1":
                cellBG[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                cellBG[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                cellBG[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg4":
                cellBG[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon1":
                cellIcon[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon2":
                cellIcon[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon3":
                cellIcon[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon4":
                cellIcon[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_numBg1":
                cellNumBG[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_numBg2":
                cellNumBG[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_numBg3":
                cellNumBG[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_numBg4":
                cellNumBG[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_num1":
                cellNum[0] = dataBind.GetComponent<Text>();
                break;
            case "cell_num2":
                cellNum[1] = dataBind.GetComponent<Text>();
                break;
            case "cell_num3":
                cellNum[2] = dataBind.GetComponent<Text>();
                break;
            case "cell_num4":
                cellNum[3] = dataBind.GetComponent<Text>();
                break;
            case "panel_material1":
                panelComposed[0] = dataBind.gameObject;
                break;
            case "panel_material2":
                panelComposed[1] = dataBind.gameObject;
                break;
            case "panel_material3":
                panelComposed[2] = dataBind.gameObject;
                break;
            case "panel_material4":
                panelComposed[3] = dataBind.gameObject;
                break;
            case "panel_equ1":
                panelEquiped[0] = dataBind.gameObject;
                break;
            case "panel_equ2":
                panelEquiped[1] = dataBind.gameObject;
                break;
            case "panel_equ3":
                panelEquiped[2] = dataBind.gameObject;
                break;
            case "panel_equ4":
                panelEquiped[3] = dataBind.gameObject;
                break;
            #region drop tag
            // The tag_putOn keys fill tagComposed.
            case "tag_putOn1":
                tagComposed[0] = dataBind.gameObject;
                break;
            case "tag_putOn2":
                tagComposed[1] = dataBind.gameObject;
                break;
            case "tag_putOn3":
                tagComposed[2] = dataBind.gameObject;
                break;
            case "tag_putOn4":
                tagComposed[3] = dataBind.gameObject;
                break;
            // The tag_composed keys fill tagEquiped.
            case "tag_composed1":
                tagEquiped[0] = dataBind.gameObject;
                break;
            case "tag_composed2":
                tagEquiped[1] = dataBind.gameObject;
                break;
            case "tag_composed3":
                tagEquiped[2] = dataBind.gameObject;
                break;
            case "tag_composed4":
                tagEquiped[3] = dataBind.gameObject;
                break;
            #endregion
            case "btn_cell1":
                btnCell[0] = dataBind.GetComponent<Button>();
                break;
            case "btn_cell2":
                btnCell[1] = dataBind.GetComponent<Button>();
                break;
            case "btn_cell3":
                btnCell[2] = dataBind.GetComponent<Button>();
                break;
            case "btn_cell4":
                btnCell[3] = dataBind.GetComponent<Button>();
                break;
            case "panel_cell1":
                panelCell[0] = dataBind.gameObject;
                break;
            case "panel_cell2":
                panelCell[1] = dataBind.gameObject;
                break;
            case "panel_cell3":
                panelCell[2] = dataBind.gameObject;
                break;
            case "panel_cell4":
                panelCell[3] = dataBind.gameObject;
                break;
            #region panel_Star
            // Two digits: the first picks the slot and the second picks the star, e.g.
            // panel_star23 goes to stars[1][2]. This relies on the inner arrays made in Awake.
            case "panel_star11":
                stars[0][0] = dataBind.gameObject;
                break;
            case "panel_star12":
                stars[0][1] = dataBind.gameObject;
                break;
            case "panel_star13":
                stars[0][2] = dataBind.gameObject;
                break;
            case "panel_star14":
                stars[0][3] = dataBind.gameObject;
                break;
            case "panel_star15":
                stars[0][4] = dataBind.gameObject;
                break;
            case "panel_star21":
                stars[1][0] = dataBind.gameObject;
                break;
            case "panel_star22":
                stars[1][1] = dataBind.gameObject;
                break;
            case "panel_star23":
                stars[1][2] = dataBind.gameObject;
                break;
            case "panel_star24":
                stars[1][3] = dataBind.gameObject;
                break;
            case "panel_star25":
                stars[1][4] = dataBind.gameObject;
                break;
            case "panel_star31":
                stars[2][0] = dataBind.gameObject;
                break;
            case "panel_star32":
                stars[2][1] = dataBind.gameObject;
                break;
            case "panel_star33":
                stars[2][2] = dataBind.gameObject;
                break;
            case "panel_star34":
                stars[2][3] = dataBind.gameObject;
                break;
            case "panel_star35":
                stars[2][4] = dataBind.gameObject;
                break;
            case "panel_star41":
                stars[3][0] = dataBind.gameObject;
                break;
            case "panel_star42":
                stars[3][1] = dataBind.gameObject;
                break;
            case "panel_star43":
                stars[3][2] = dataBind.gameObject;
                break;
            case "panel_star44":
                stars[3][3] = dataBind.gameObject;
                break;
            case "panel_star45":
                stars[3][4] = dataBind.gameObject;
                break;
            // Star backgrounds use an underscore and a single slot digit.
            case "panel_starbg_1":
                panelstar[0] = dataBind.gameObject;
                break;
            case "panel_starbg_2":
                panelstar[1] = dataBind.gameObject;
                break;
            case "panel_starbg_3":
                panelstar[2] = dataBind.gameObject;
                break;
            case "panel_starbg_4":
                panelstar[3] = dataBind.gameObject;
                break;
                #endregion
        }
    }
    /// <summary>
    /// Keeps the button for its slot and adds one listener that forwards to the callback array, so
    /// refilling the row with new data needs no new listeners.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_Synthesis1":
                btnCell[0] = button;
                // The listener reads materialClickCell[0] when clicked, not when added, so setting
                // the action later changes what this button does.
                button.onClick.AddListener(delegate
                {
                    if (materialClickCell[0] != null)
                    {
                        materialClickCell[0]();
                    }
                });
                break;
            case "btn_Synthesis2":
                btnCell[1] = button;
                button.onClick.AddListener(delegate
                {
                    if (materialClickCell[1] != null)
                    {
                        materialClickCell[1]();
                    }
                });
                break;
            case "btn_Synthesis3":
                btnCell[2] = button;
                button.onClick.AddListener(delegate
                {
                    if (materialClickCell[2] != null)
                    {
                        materialClickCell[2]();
                    }
                });
                break;
            case "btn_Synthesis4":
                btnCell[3] = button;
                button.onClick.AddListener(delegate
                {
                    if (materialClickCell[3] != null)
                    {
                        materialClickCell[3]();
                    }
                });
                break;
            // Equip buttons follow the same pattern with equipBtnCell and equipClickCell; the
            // equipment adapter sets the callback to record the selected item.
            case "btn_equip1":
                equipBtnCell[0] = button;
                button.onClick.AddListener(delegate
                {
                    if (equipClickCell[0] != null)
                    {
                        equipClickCell[0]();
                    }
                });
                break;
            case "btn_equip2":
                equipBtnCell[1] = button;
                button.onClick.AddListener(delegate
                {
                    if (equipClickCell[1] != null)
                    {
                        equipClickCell[1]();
                    }
                });
                break;
            case "btn_equip3":
                equipBtnCell[2] = button;
                button.onClick.AddListener(delegate
                {
                    if (equipClickCell[2] != null)
                    {
                        equipClickCell[2]();
                    }
                });
                break;
            case "btn_equip4":
                equipBtnCell[3] = button;
                button.onClick.AddListener(delegate
                {
                    if (equipClickCell[3] != null)
                    {
                        equipClickCell[3]();
                    }
                });
                break;
        }
    }
    /// <summary>
    /// The four rows of five star slots are allocated before base.Awake runs, so any star binding
    /// from then on writes into an existing row instead of throwing on a null one.
    /// </summary>
    public override void Awake()
    {
        for (int i = 0; i < 4; i++)
        {
            stars[i] = new GameObject[5];
        }
        base.Awake();
    }
    public override void StartBegin()
    {
        instance = this;
    }
    public override void OnSpawn()
    {
        // instance is set before base.OnSpawn and cleared only after base.OnDeSpawn, so it is
        // non-null during both base calls.
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
