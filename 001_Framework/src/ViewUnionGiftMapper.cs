/// <summary>
/// A list cell that, when bound, keeps a reference to each of its panels, images, texts and buttons
/// by matching the DataBind key. It also wires the clear and open buttons so that a click queues
/// this cell's gift into static state on ViewUnionGiftLogic and then sends a request through
/// UnionInfo. The clear path records a single-gift delete. The open path records an achieve. Both
/// handlers read unionGift when clicked, not when bound, so it must hold the current gift by then.
/// </summary>
public class ViewUnionGiftMapper : Framework.ListViewCell
{
    public UnityEngine.GameObject clearPanel;
    public UnityEngine.GameObject openPanel;
    public UnityEngine.GameObject expired;
    public Framework.MyImage      iconBG;
    public Framework.MyImage      icon;
    public UnityEngine.UI.Text    uniongiftname;
    public UnityEngine.UI.Text    remainingTime;
    public UnityEngine.UI.Button  clearButton;
    public UnityEngine.UI.Button  openButton;
    public UnityEngine.UI.Text    item1;
    public UnityEngine.UI.Text    item2;
    public UnionGift              unionGift;
    public UnityEngine.UI.Text    faceValue;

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
        // Keys with no matching case are ignored, leaving their fields unchanged.
        switch (dataBind.key)
        {
            case "panel_clear":
                clearPanel = dataBind.gameObject;
                // expired has no key of its own: it is found by name under the clear panel, so
                // that child must exist there.
                expired = clearPanel.transform.FindChild("expired").gameObject;
                break;
            case "panel_open":
                openPanel = dataBind.gameObject;
                break;
            case "icon_bg":
                iconBG = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "icon":
                icon = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "Btn_clear":
                clearButton = dataBind.GetComponent<UnityEngine.UI.Button>();
                clearButton.onClick.AddListener(() =>
                {
                    ViewUnionGiftLogic.operationType = ViewUnionGiftLogic.OperationType.Delete;
                    // deleteAll false marks this as a one-gift delete. The cell and its gift are
                    // added together so deleteCells and ready2DeleteGifts grow in step.
                    ViewUnionGiftLogic.deleteAll = false;
                    ViewUnionGiftLogic.deleteCells.Add(this);
                    ViewUnionGiftLogic.ready2DeleteGifts.Add(unionGift);
                    UnionInfo.SendDeleteUnionGift();
                });
                break;
            case "Btn_open":
                openButton = dataBind.GetComponent<UnityEngine.UI.Button>();
                openButton.onClick.AddListener(() =>
                {
                    // Unlike clear, open records only the gift, not the cell.
                    ViewUnionGiftLogic.operationType = ViewUnionGiftLogic.OperationType.Achieve;
                    ViewUnionGiftLogic.gifts.Add(unionGift);
                    UnionInfo.SendGetUnionGift();
                });
                break;
            case "uniongiftname":
                uniongiftname = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "time":
                remainingTime = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "text_item1":
                item1 = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "text_item2":
                item2 = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "face_value":
                faceValue = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
        }
    }
}
