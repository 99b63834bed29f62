/*
 * List cell for one red packet item that shows its name and count; clicking it stores the cell's
 * itemId in ViewRedPacketSendLogic.itemId.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
public class ViewRedPacketCellMapper : ListViewCell
{
    #region Moudle Data
    [UIBind("redpacketname")]
    public Text nameLabel;
    [UIBind("redpacketnum")]
    public Text numLabel;
    public string itemId;
    #endregion

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Only "btn_redpacketCell" gets a handler. It reads itemId at click time, so the id the
    /// adapter wrote last is the one used.
    /// </summary>
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_redpacketCell":
                button.onClick.AddListener(() =>
                {
                     ViewRedPacketSendLogic.itemId = itemId;
                 });
                break;
            default:
                break;
        }
    }
}
