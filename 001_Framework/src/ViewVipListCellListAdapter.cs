/*
 * Builds the buff comparison inside one VIP level cell. Initialize finds the cell mapper two
 * transforms up and splits each "id:value" effect of the current and previous level. It fills
 * three parallel lists indexed alike: buffId, preBuffValue and buffValue. FillItemData then looks
 * up each buff's name and icon and shows the previous value on the left and the current value on
 * the right.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
using System.Linq;
using System.Globalization;

public class ViewVipListCellListAdapter : ListViewAdapter {
	public List<string> buffId = new List<string>();
	public List<float> buffValue = new List<float>();
	public List<float> preBuffValue = new List<float>();
	public Viplevel vipLevelInfo;
	public Viplevel PreVipLevelInfo;

	public override int GetCount (){
		return buffId.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewVipListCellListCellMapper mapper = item.GetComponent<ViewVipListCellListCellMapper> ();
		Vipbufftype vipbuffType = ADataAtlasManager.GetDataWithTypeById<Vipbufftype>(buffId[cellindex]);
		Iconlist iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(vipbuffType.icon);

		string nameText = ZaldeVexTools.GetStringContentFormat(vipbuffType.vipBuffname);
		mapper.name1.text = nameText;
		mapper.name2.text = nameText;
		if (iconData!= null) {
			ZaldeVexTools.SetImageSprite(mapper.icon1, iconData);
			ZaldeVexTools.SetImageSprite(mapper.icon2, iconData);
		}
		// Values strictly between 0 and 1 go through FloatToPercentString with no decimals. Other
		// values are truncated to int, so 2.7 shows as 2.
		mapper.value1.text = (preBuffValue[cellindex] < 1f && preBuffValue[cellindex] > 0f) ? ZaldeVexTools.FloatToPercentString(preBuffValue[cellindex], 0) : ((int)preBuffValue[cellindex]).ToString();
		mapper.value2.text = (buffValue[cellindex] < 1f && buffValue[cellindex] > 0f) ? ZaldeVexTools.FloatToPercentString(buffValue[cellindex], 0) : ((int)buffValue[cellindex]).ToString();
		// A previous value of exactly 0 marks a buff the lower level lacks, so the left side is
		// grayed. Both branches set every state, so nothing from an earlier fill is left over.
		if(preBuffValue[cellindex]==0f){
			mapper.leftPanel.SetGray(true);
			mapper.icon1.SetGray(true);
			mapper.value1.color = Color.gray;
		}
		else{
			mapper.leftPanel.SetGray(false);
			mapper.icon1.SetGray(false);
			mapper.value1.color = Color.white;
		}
		// The arrow shows only when the value strictly increases.
		if(buffValue[cellindex]>preBuffValue[cellindex])
			mapper.arraw.SetActive(true);
		else
			mapper.arraw.SetActive(false);
	}

	public override void Initialize ()
	{
		ViewVipListCellMapper cellMapper = transform.parent.parent.GetComponent<ViewVipListCellMapper> ();
		vipLevelInfo = cellMapper.current;
		PreVipLevelInfo = cellMapper.previous;

		// The lists are cleared first so that calling Initialize again does not append to old
		// entries.
		buffId.Clear ();
		buffValue.Clear ();
		preBuffValue.Clear ();
		Dictionary<string,string> 	vipLevelInfos = new Dictionary<string,string>();
		Dictionary<string,string>	preVipLevelInfos = new Dictionary<string,string>();
		// ToDictionary throws on a repeated buff id, and Split(':')[1] throws on an effect with no
		// colon.
		vipLevelInfos = vipLevelInfo.effects.ToDictionary (key => key.Split(':')[0], value => value.Split(':')[1]);
		preVipLevelInfos = PreVipLevelInfo.effects.ToDictionary (key => key.Split(':')[0], value => value.Split(':')[1]);
		// Buffs new at this level are inserted at the front with a previous value of 0. If the
		// keys are enumerated as A (on both levels), then B and C (both new), the final order is
		// C, B, A.
		foreach (string key in vipLevelInfos.Keys) {
			if (!preVipLevelInfos.ContainsKey (key)) {
				buffId.Insert(0, key);
				preBuffValue.Insert(0,0f);
				buffValue.Insert(0, float.Parse(vipLevelInfos[key], CultureInfo.InvariantCulture));
			}
			else {
				buffId.Add (key);
				preBuffValue.Add(float.Parse(preVipLevelInfos[key], CultureInfo.InvariantCulture));
				buffValue.Add(float.Parse(vipLevelInfos[key], CultureInfo.InvariantCulture));
			}
		}
	}
}
