/*
 * Holds one VIP level cell: the pair of levels set by the list adapter and, at Awake, its inner
 * grid. The cell's vertical buff scroll is linked to ViewVipLogic's static scroll rect.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;
public class ViewVipListCellMapper : ListViewCell {
	public GameObject grid;
	public Viplevel				current;
	public Viplevel				previous;
	protected override bool IsBindOnAwake {
		get {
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

    public override void BindOnAwake (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "achieve_list":
			VHScrollRect vert = dataBind.GetComponent<VHScrollRect>();
			// This relies on ViewVipLogic having bound achieve_list first.
			vert.parentScroll = ViewVipLogic.tickScrollRect;
			vert.isVertical = true;
			vert.isTickScrollRect = false;
			break;
		case "grid":
			grid = dataBind.gameObject;
			break;
		default:
			break;
		}
	}
}
