/*
 * Binds one flag cell's button, icon, name text and selection marker by key at Awake. It handles
 * clicks as a single selection shared across all cells through the adapter's static fields. A
 * click stores this cell's id as selectId, moves the visible marker, and greys or enables the
 * change button on the open flag view.
 */
using Framework;
using UnityEngine.UI;

public class ViewCountryFlagCellMapper : UIViewDataBind
{
    /// <summary>
    /// Written by the adapter's FillItemData and read only when clicked, so the id sent is the one
    /// for the row this cell shows at that moment.
    /// </summary>
    public string id;
    public MyImage icon;
    public Text country_name;
    public UnityEngine.GameObject select;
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
        switch (dataBind.key)
        {
            case "btn_cell":
                // There are three cases. With nothing marked, the click marks this cell and
                // enables the button. Clicking a different cell hides the old marker and marks
                // this one.
                dataBind.GetComponent<Button>().onClick.AddListener(()=>
                {
                    ViewCountryFlagAdapter.selectId = id;
                    if (ViewCountryFlagAdapter.selectFlag != null)
                    {
                        ViewCountryFlagAdapter.selectFlag.SetActive(false);
                        // A second click on the marked cell deselects it: the marker is hidden,
                        // the static marker is cleared and the button greys. selectId still keeps
                        // this id.
                        if (ViewCountryFlagAdapter.selectFlag == select)
                        {
                            ZaldeVexTools.MakeButtonGrey(ViewCountryFlagLogic.instance.changeBtn);
                            ViewCountryFlagAdapter.selectFlag = null;
                        }
                        else
                        {
                            ViewCountryFlagAdapter.selectFlag = select;
                            ViewCountryFlagAdapter.selectFlag.SetActive(true);
                            ZaldeVexTools.MakeButtonNormal(ViewCountryFlagLogic.instance.changeBtn);
                        }
                    }
                    else
                    {
                        ViewCountryFlagAdapter.selectFlag = select;
                        ViewCountryFlagAdapter.selectFlag.SetActive(true);
                        ZaldeVexTools.MakeButtonNormal(ViewCountryFlagLogic.instance.changeBtn);
                    }
                });
                break;
            case "flagicon":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "name":
                country_name = dataBind.GetComponent<Text>();
                break;
            case "select":
                select = dataBind.gameObject;
                break;
        }
    }
}
