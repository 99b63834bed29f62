/*
 * Shows up to four fragment slots in one list row. Bind gets one DataBind at a time, and the key's
 * suffix 11–14 picks slot index 0–3. Each setter reads fragmentDatas at that index and hides or
 * skips slots past the list's count. FillFragment swaps in a new list and calls the inherited
 * RefreshDataBind. The toggles and background rects captured during binding are reused later by
 * ResetToggle, GetSelectDatas and GetDataCellTransFirst, so those calls depend on the matching
 * keys having been bound first.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ViewFragmentPackageCellMapper : ListViewCell
{
	public Action<FragmentData> onClick;

	public List<FragmentData> fragmentDatas = new List<FragmentData>();

	public Action<FragmentData> OnToggleValueChange;

	/// <summary>
	/// Filled by SetToggle during binding; entries stay null for slots whose toggle key was never
	/// bound.
	/// </summary>
	public Toggle[] toggles = new Toggle[4];

	/// <summary>
	/// Filled by ActiveCell for every bound background, including hidden empty slots.
	/// </summary>
	public RectTransform[] cellRects = new RectTransform[4];

	/// <summary>
	/// When true, filled slots show their selection toggle; when false, every toggle panel is
	/// hidden.
	/// </summary>
	public bool editorModel = false;

	/// <summary>
	/// Keys not listed are ignored, and the method yields nothing, so it finishes in a single step.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "cell_bg11":
				ActiveCell(0, dataBind);
				break;
			case "cell_bg12":
				ActiveCell(1, dataBind);
				break;
			case "cell_bg13":
				ActiveCell(2, dataBind);
				break;
			case "cell_bg14":
				ActiveCell(3, dataBind);
				break;

			case "cell_icon11":
				SetIcon(0, dataBind);
				break;
			case "cell_icon12":
				SetIcon(1, dataBind);
				break;
			case "cell_icon13":
				SetIcon(2, dataBind);
				break;
			case "cell_icon14":
				SetIcon(3, dataBind);
				break;

			case "cell_num11":
				SetAmount(0, dataBind);
				break;
			case "cell_num12":
				SetAmount(1, dataBind);
				break;
			case "cell_num13":
				SetAmount(2, dataBind);
				break;
			case "cell_num14":
				SetAmount(3, dataBind);
				break;

			case "btn_click11":
				SetDetailInfo(0, dataBind);
				break;
			case "btn_click12":
				SetDetailInfo(1, dataBind);
				break;
			case "btn_click13":
				SetDetailInfo(2, dataBind);
				break;
			case "btn_click14":
				SetDetailInfo(3, dataBind);
				break;

			case "Panel_toggle11":
				SetToggle(0, dataBind);
				break;
			case "Panel_toggle12":
				SetToggle(1, dataBind);
				break;
			case "Panel_toggle13":
				SetToggle(2, dataBind);
				break;
			case "Panel_toggle14":
				SetToggle(3, dataBind);
				break;

			case "tag_new11":
				SetTagNew(0, dataBind);
				break;
			case "tag_new12":
				SetTagNew(1, dataBind);
				break;
			case "tag_new13":
				SetTagNew(2, dataBind);
				break;
			case "tag_new14":
				SetTagNew(3, dataBind);
				break;

		}
		yield break;
	}

	/// <summary>
	/// The rect is recorded before the count check, so an empty slot still has its rect stored
	/// while its background is hidden.
	/// </summary>
	public void ActiveCell(int value, DataBind dataBind)
	{
		cellRects[value] = dataBind.GetComponent<RectTransform>();
		if (fragmentDatas.Count > value)
		{
			dataBind.SetActive(true);
			var img = dataBind.GetComponent<MyImage>();
			var qualityColor = fragmentDatas[value].color;
			// The background takes two lookups: the quality colour, as a string, is the
			// Itemquality id, and that row's bottom field is the Iconlist id.
			var iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(qualityColor.ToString()).bottom);
			ZaldeVexTools.SetImageSprite(img, iconlist);
		}
		else
		{
			dataBind.SetActive(false);
		}
	}

	/// <summary>
	/// For an empty slot, or an id with no Iconlist entry, the image keeps whatever sprite it had
	/// before.
	/// </summary>
	public void SetIcon(int value, DataBind dataBind)
	{
		var img = dataBind.GetComponent<MyImage>();
		if (fragmentDatas.Count > value)
		{
			var iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(fragmentDatas[value].icon);
			if (iconlist != null)
			{
				ZaldeVexTools.SetImageSprite(img, iconlist.foldername, iconlist.uID);
			}
		}
	}

	public void SetAmount(int value, DataBind dataBind)
	{
		// For an empty slot the text is left unchanged, not cleared.
		var text = dataBind.GetComponent<Text>();
		if (fragmentDatas.Count > value)
		{
			text.text = fragmentDatas[value].count.ToString();
		}
	}

	public void SetDetailInfo(int value, DataBind dataBind)
	{

		var btn = dataBind.GetComponent<Button>();
		if (fragmentDatas.Count > value)
		{
			// Clearing first keeps rebinds from stacking one listener per refresh.
			btn.onClick.RemoveAllListeners();
			// The lambda captures only the index, so fragmentDatas is read when the click happens,
			// not when the slot was bound.
			btn.onClick.AddListener(() => {
				if (onClick != null)
				{
					onClick(fragmentDatas[value]);
				}
			});
		}
		
	}

	/// <summary>
	/// The toggle is shown only when the slot has data and editorModel is set; its listener is
	/// installed either way.
	/// </summary>
	public void SetToggle(int value, DataBind dbind)
	{
		toggles[value] = dbind.GetComponentInChildren<Toggle>();
		if (fragmentDatas.Count > value)
		{
			if (editorModel)
			{
				dbind.SetActive(true);
			}
			else
			{
				dbind.SetActive(false);
			}
		}
		else
		{
			dbind.SetActive(false);
		}
		toggles[value].onValueChanged.RemoveAllListeners();
		// The listener ignores the new on/off state and passes the slot's data, so subscribers get
		// the same call for checking and unchecking.
		toggles[value].onValueChanged.AddListener((on)=> {
			if (OnToggleValueChange != null && fragmentDatas.Count > value)
			{
				OnToggleValueChange(fragmentDatas[value]);
			}
		});
	}

	/// <summary>
	/// Unbound slots are skipped. Setting isOn from true to false raises onValueChanged, so
	/// OnToggleValueChange fires for each slot that was checked.
	/// </summary>
	public void ResetToggle()
	{
		for(int i = 0; i < toggles.Length; i++)
		{
			if(toggles[i] != null)
			{
				toggles[i].isOn = false;
			}
		}
	}

	public void SetTagNew(int value, DataBind dataBind)
	{

	}

	/// <summary>
	/// Index i addresses both fragmentDatas and the four-entry toggles array, so every data index
	/// needs a bound toggle.
	/// </summary>
	public List<FragmentData> GetSelectDatas()
	{
		List<FragmentData> ret = new List<FragmentData>();
		for(int i = 0;i < fragmentDatas.Count;i++)
		{
			if (toggles[i].isOn)
			{
				ret.Add(fragmentDatas[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns null when the list is empty or when slot 0's background has not been bound yet.
	/// </summary>
	public RectTransform GetDataCellTransFirst()
	{
		if(fragmentDatas.Count > 0)
		{
			if(cellRects[0] != null)
			{
				return cellRects[0];
			}
		}
		return null;
	}

	/// <summary>
	/// The caller's list is stored by reference, so later changes to it show up in the click and
	/// toggle handlers.
	/// </summary>
	public void FillFragment(List<FragmentData> fragmentDatas)
	{
		this.fragmentDatas = fragmentDatas;
		RefreshDataBind();
	}
}
