/*
 * Holds the UI parts of one resource-item row, bound by key, and wires its two buttons. Each click
 * first copies the cell's own gameItem into shared selection fields and then runs the callback the
 * list adapter assigned, so the adapter's values are written last.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewResPropsCellMapper : ListViewCell
{
	[UIBindAttribute("prop_icon")]
	public MyImage icon;
	[UIBindAttribute("prop_iconbg")]
	public MyImage iconBg;
	[UIBindAttribute("prop_numbg")]
	public MyImage numBg;
	[UIBindAttribute("prop_name")]
	public Text prop_name;
	[UIBindAttribute("prop_info")]
	public Text desc;
	[UIBindAttribute("prop_num")]
	public Text num;
	[UIBindAttribute("prize_buyAndUse")]
	public Text cost;
	[UIBindAttribute("btn_use")]
	public Button btnUse;
	[UIBindAttribute("btn_buyAndUse")]
	public Button btnBuyAndUse;
	[UIBindAttribute("panel_use")]
	public GameObject pannelUse;
	[UIBindAttribute("panel_get")]
	public GameObject pannelBuy;
	[UIBindAttribute("face_value")]
	public Text faceValue;
	[UIBindAttribute("cell_valuable")]
	public Transform faceValueParent;
	public System.Action btnUseClick,btnBuyAndUseClick;
	public GameItem gameItem;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_buyAndUse":
			btnBuyAndUse=button;
			button.onClick.AddListener(delegate() {
				// Without a gameItem the selection and shop fields are left as they were.
				if(gameItem!=null)
				{
					ANetModulesDataAtlas.selectedItem=gameItem;
					ViewGeneraUseLogic.gameItemInfo=gameItem;
					Item fixedItem=ADataAtlasManager.GetDataWithTypeById<Item>(gameItem.id);
					Shop shopItem=ADataAtlasManager.GetDataWithTypeById<Shop>(fixedItem.goldPrice);
					if (shopItem!=null)
					{
						ViewGeneraBuyLogic.selectedShopItem=shopItem;
					}
				}
				// Parsed from the cost label on every buy click; int.Parse throws on a label that
				// is not an integer, and the callback below may then replace this cost.
				AUILogic.cost=int.Parse(this.cost.text);
				if(btnBuyAndUseClick!=null)
				{
					btnBuyAndUseClick();
				}
			});
			break;
		case "btn_use":
			btnUse=button;
			button.onClick.AddListener(delegate() {
				ANetModulesDataAtlas.selectedItem=gameItem;
				ViewGeneraUseLogic.gameItemInfo=gameItem;
				if(btnUseClick!=null)
				{
					btnUseClick();
				}
			});
			break;
		}
	}
}
