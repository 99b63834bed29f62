/*
 * Fills the flag picker grid with one cell per flag ID in the shared flag list. It loads each
 * flag's sprite and stores the ID and index on the cell. The union's current flag starts checked
 * and is recorded as the view's selected flag.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using LitJson;

public class ViewUnionFlagAdapter : ListViewAdapter
{

	public override int GetCount ()
	{
		return ANetModulesDataAtlas.unionFlagList.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewUnionFlagMapper mapper = item.GetComponent<ViewUnionFlagMapper> ();
		string name = ANetModulesDataAtlas.unionFlagList [cellindex];

		Iconlist mIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist> (name);
		mapper.flagImage.sprite = AResource.LoadSpriteFromPrefab (mIcon.foldername, mIcon.uID);

		mapper.flagName = name;
		mapper.cellIndex = cellindex;

		if (mapper.flagName == UnionInfo.UserUnion.flagIcon) {
			mapper.toggle.isOn = true;
			ViewUnionFlagLogic.Instance.selectedFlag = mapper.gameObject;
		}
	}
}
