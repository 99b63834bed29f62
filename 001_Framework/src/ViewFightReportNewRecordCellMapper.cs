/*
 * Holds the widgets of a fight-report record cell. StartBegin fetches six texts directly by key,
 * Bind captures only my own experience panel, and StartEnd switches the "bg" child image to sliced
 * drawing.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFightReportNewRecordCellMapper : UIViewDataBind
{
	public GameObject expPanel;

	public Text getExp;

	public Text levelUp;

	public Text meCountAfter;

	public Text enemyCountAfter;

	public Text hpDown;

	public Text occupation;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		string key = dataBind.key;
		if (key != null)
		{
			// The enemy experience panel key is matched but not stored, so expPanel only ever
			// refers to my own side's panel.
			if (!(key == "Panel_getexp_enemy"))
			{
				if (key == "Panel_getexp_me")
				{
					this.expPanel = dataBind.gameObject;
				}
			}
		}
		yield break;
	}

	public override void StartBegin()
	{
		this.getExp = base.GetDataBind("text_getexp_me").GetComponent<Text>();
		this.levelUp = base.GetDataBind("text_getexp_me2").GetComponent<Text>();
		this.meCountAfter = base.GetDataBind("text_PostwarNum_me").GetComponent<Text>();
		this.enemyCountAfter = base.GetDataBind("text_PostwarNum_enemy").GetComponent<Text>();
		this.hpDown = base.GetDataBind("durability").GetComponent<Text>();
		this.occupation = base.GetDataBind("Occupation").GetComponent<Text>();
	}

	public override void StartEnd()
	{
		base.transform.Find("bg").GetComponent<MyImage>().type = Image.Type.Sliced;
	}
}
