/*
 * Shows one reward from the lucky turntable: StartBegin resolves the item from
 * ViewLuckyTurnTabelLogic.itemId and StartEnd fills in its icon, name, description, face value and
 * quality background. Binding the receive button hands its world position to
 * ViewLuckyTurnTabelLogic. Despawning flips all turntable cards at once and refreshes the
 * turntable view afterwards.
 */
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewLuckyRewardLogic : UIViewDataBind
{
    [UIBind("cell_icon")] public Image icon;
    [UIBind("cell_bg")] public MyImage iconBg;
    [UIBind("face_value")] public Text faceValue;
    [UIBind("cell_num")] public Text num;
    [UIBind("reward_name")] public Text itemName;
    [UIBind("reward_des")] public Text desc;

    public static string itemId;

    private Item item;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_receive":
                // Only the button's world position is stored, into the static
                // ViewLuckyTurnTabelLogic.btnPos, where the turntable logic can read it.
                ViewLuckyTurnTabelLogic.btnPos = dataBind.transform.position;
                break;
        }
    }
    public override void StartBegin()
    {
        // The item id is the second comma-separated field, e.g. "a,1001" gives "1001"; a value
        // without a comma throws.
        itemId = ViewLuckyTurnTabelLogic.itemId.Split(',')[1];
        item = ADataAtlasManager.GetDataWithTypeById<Item>(itemId);
    }

    public override void StartEnd()
    {
        icon.sprite = ZaldeVexTools.GetSpriteWithIconListId(item.iconId);
        itemName.text = item.itemName.GetStringContentFormat();
        desc.text = item.itemDescription.GetStringContentFormat();
        // Passes the face value label's parent object along with the label, the same display that
        // SetFaceValue fills in.
        item.SetFaceValue(faceValue, faceValue.transform.parent.gameObject);
        iconBg.SetImageSprite(ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
    }

    public override void OnDeSpawn()
    {
        ViewLuckyTurnTabelLogic.TurnAllCard();
        // RefreshView runs as a callback of a zero-interval DOTween sequence, so it fires when the
        // sequence is updated instead of inside OnDeSpawn, after TurnAllCard.
        DOTween.Sequence().AppendInterval(0).AppendCallback(() =>
        {
            ViewLuckyTurnTabelLogic.RefreshView();
        }).Play();
    }
}
