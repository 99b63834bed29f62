/*
 * View for one task row, found by DataBind key rather than by attribute binding. BindOnAwake
 * stores each keyed element in its field, with reward1 to reward6 going into slots 0 to 5 of
 * rewardArray. BindModule gives the "btn_task_nor" button a listener that calls goBtnAction, which
 * ViewTaskAdapter replaces on each fill.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新式任务cell
/// </summary>
public class ViewTaskCellMapper : ListViewCell
{


    public MyImage normalIcon;

    public MyImage gloryIcon;

    public GameObject panelNormal;

    public GameObject panelGlory;

    public Text taskText;

    public GameObject[] rewardArray;

    public Slider taskProgressBar;

    public Text taskProgressNum;

    public GameObject panelGo;

    public GameObject panelGet;

    public Button getBtn;

    public Button goBtn;

    /// <summary>
    /// Read when the button is clicked, not when the listener is bound, so reassigning it in
    /// FillItemData changes what the button does without rebinding. When it is null, a click does
    /// nothing.
    /// </summary>
    public System.Action goBtnAction;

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

    public bool isDone = false;

    public override void Awake()
    {
        // Six slots, matching the reward1 to reward6 keys and ViewTaskAdapter.maxReward. The array
        // is created before base.Awake runs.
        rewardArray = new GameObject[6];
        base.Awake();
    }
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_task_nor":
                {
                    button.onClick.AddListener(() =>
                    {
                        if (goBtnAction != null)
                        {
                            goBtnAction();
                        }
                    });
                    break;
                }

            default:
                break;
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "task_icon":
                normalIcon = dataBind.GetComponent<MyImage>();
                break;
            case "task_icon_hz":
                gloryIcon = dataBind.GetComponent<MyImage>();
                break;

            case "panel_icon_task":
                panelNormal = dataBind.gameObject;
                break;
            case "panel_icon_hz":
                panelGlory = dataBind.gameObject;
                break;

            case "task_text":
                taskText = dataBind.GetComponent<Text>();
                break;

            case "task_progressBar":
                taskProgressBar = dataBind.GetComponent<Slider>();
                break;

            case "task_num":
                taskProgressNum = dataBind.GetComponent<Text>();
                break;

            case "Panel_Btn_go":
                panelGo = dataBind.gameObject;

                // The go button is the first Button under this panel, inactive ones included. The
                // panel must contain at least one.
                goBtn = dataBind.GetComponentsInChildren<Button>(true)[0];
                break;

            case "Panel_Btn_get":
                panelGet = dataBind.gameObject;
                break;

            case "btn_get":
                getBtn = dataBind.GetComponent<Button>();
                break;

            // Each rewardN key fills slot N-1, and SetReward uses that slot order.
            case "reward1":
                rewardArray[0] = dataBind.gameObject;
                break;
            case "reward2":
                rewardArray[1] = dataBind.gameObject;
                break;
            case "reward3":
                rewardArray[2] = dataBind.gameObject;
                break;
            case "reward4":
                rewardArray[3] = dataBind.gameObject;
                break;
            case "reward5":
                rewardArray[4] = dataBind.gameObject;
                break;
            case "reward6":
                rewardArray[5] = dataBind.gameObject;
                break;
            default:
                break;
        }
    }

}
