/*
 * Holds the UI parts of one row in a list of army units and wires that row's fire button. Each
 * part is stored in a field chosen by its DataBind key. ViewTreatmentItemAdapter later sets ID and
 * num for the row and drives its slider and input field. Pressing the fire button copies this
 * row's army and num into ViewTreatmentLogic.instance as the current selection.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewTreatmentCellMapper : ListViewCell
{
    public MyImage icon;

    public MyImage armyType;

    public Text soldier_name;

    /// <summary>
    /// Three slots, filled at indexes 0 to 2 from the keys soldier_level1 to soldier_level3; a slot
    /// with no matching key stays null.
    /// </summary>
    public GameObject[] level = new GameObject[3];

    public InputField number;

    public Text maxNumber;

    public MyImage levelBg;
    public MyImage textBg;

    public Slider slider;

    public Button add;

    public Button reduce;

    /// <summary>
    /// Set by the adapter to the entry's full unit count; read when the fire button is clicked.
    /// </summary>
    public int num;

    /// <summary>
    /// Army id, looked up through ADataAtlasManager when the fire button is clicked.
    /// </summary>
    public string ID;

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

    public override void BindModule(DataBind dataBind, Button button)
    {
        string key;
        // Only a button whose key is btn_fired gets a listener here; any other button passed in is
        // left unwired.
        if (((key = dataBind.key) != null)&&(key=="btn_fired"))
        {
            button.onClick.AddListener(() =>
            {

                // The lambda reads ID and num at click time, so it uses the values FillItemData
                // last wrote, not those present at bind time.
                ViewTreatmentLogic.instance.selectArmy = ADataAtlasManager.GetDataWithTypeById<Army>(ID);
                ViewTreatmentLogic.instance.selectArmyCount = num;
            });
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        // A key not listed here changes no field; add and reduce store their buttons, but nothing
        // in this class attaches listeners to them.
        switch (dataBind.key)
        {
            case "icon_soldiertag":
                armyType = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_icon":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_name":
                soldier_name = dataBind.GetComponent<Text>();
                break;
            case "soldier_num":
                number = dataBind.GetComponent<InputField>();
                break;
            case "soldier_levelBg":
                levelBg = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_level1":
                level[0] = dataBind.gameObject;
                break;
            case "soldier_level2":
                level[1] = dataBind.gameObject;
                break;
            case "soldier_level3":
                level[2] = dataBind.gameObject;
                break;
            case "select_slider":
                slider = dataBind.GetComponent<Slider>();
                break;
            case "btn_add":
                add = dataBind.GetComponent<Button>();
                break;
            case "btn_reduce":
                reduce = dataBind.GetComponent<Button>();
                break;
            case "soldier_num_all":
                maxNumber = dataBind.GetComponent<Text>();
                break;
            case "nameBg":
                textBg = dataBind.GetComponent<MyImage>();
                break;
        }
    }
}
