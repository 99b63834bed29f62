/*
 * Defines a collapsible title cell. Bind keeps the arrows, title text and icon found by key, and
 * FillData splits a "name+icon" string to set the localized title and the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using LitJson;
using System;

public class ViewUnionDonationTitleCell : ListViewCell
{
	private GameObject open;
	private GameObject close;
    private Text title;
	private MyImage icon;

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "arrow_open":
			open = dataBind.gameObject;
			break;
		case "arrow_close":
			close = dataBind.gameObject;
			break;
        case "alliancesciencelv_text":
            title = dataBind.GetComponent<Text>();
			break;
		case "class_icon":
			icon = dataBind.GetComponent<MyImage> ();
			break;
		default:
			break;
		}

		yield break;
	}

	public override void FillData (object data, int cellIndex, GameObject adapter)
	{
		// Expects at least two '+'-separated parts. The first goes to the title and the second to
		// the icon.
		string[] datas = (data as string).Split ('+');

        SoldierHelper.SetI18NName(title, datas[0]);
		SoldierHelper.SetIcon(icon, datas[1]);
	}

	public override void TryCollapse ()
	{
		// Flipping both arrows swaps which one is shown on each collapse or expand.
		open.SetActive (!open.activeSelf);
		close.SetActive (!close.activeSelf);
	}
}
