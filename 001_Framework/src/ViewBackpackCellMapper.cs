/*
 * Holds the UI references for one backpack list cell, collected by key when it binds on awake.
 * Clicks on its button are turned into calls to the clickCell callback. Particle systems found
 * under the effect object are collected at bind time, and StartEnd switches off their emission.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewBackpackCellMapper : ListViewCell
{
	public MyImage cellBG;

	public MyImage cellIcon;

	public MyImage cellNumBG;

	public Text cellNum;

	public GameObject selected;

	public GameObject valuable;

	public Text faceValue;

	public Button selectedBtn;

	public Action clickCell;

	public GameObject usedEffect;

	public GameObject tagNew;

	private ParticleSystem[] particleSystem;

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

	public override void StartEnd()
	{
		// Stays null when no "lizi" key was bound, in which case the loop is skipped.
		if (this.particleSystem != null)
		{
			for (int i = 0; i < this.particleSystem.Length; i++)
			{
				this.particleSystem[i].enableEmission = false;
			}
		}
	}

	public override void BindOnAwake(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "cell_bg":
			this.cellBG = dataBind.GetComponent<MyImage>();
			break;
		case "cell_icon":
			this.cellIcon = dataBind.GetComponent<MyImage>();
			break;
		case "cell_numBg":
			this.cellNumBG = dataBind.GetComponent<MyImage>();
			break;
		case "cell_num":
			this.cellNum = dataBind.GetComponent<Text>();
			break;
		case "cell_select":
			this.selected = dataBind.gameObject;
			break;
		case "face_value":
			this.faceValue = dataBind.GetComponent<Text>();
			break;
		case "cell_valuable":
			this.valuable = dataBind.gameObject;
			break;
		// Stores the effect object and its active child particle systems so that StartEnd can turn
		// off their emission.
		case "lizi":
			this.usedEffect = dataBind.gameObject;
			this.particleSystem = dataBind.GetComponentsInChildren<ParticleSystem>();
			break;
		case "tag_new":
			this.tagNew = dataBind.gameObject;
			break;
		}
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		string key;
		key = dataBind.key;
		// A null key, or any key other than btn_cell, adds no listener.
		if (key != null)
		{
			if (!(key == "btn_cell"))
			{
				return;
			}
			this.selectedBtn = button;
			this.selectedBtn.onClick.AddListener(delegate()
			{
				// clickCell is read at click time, so it can be assigned after binding.
				if (this.clickCell != null)
				{
					this.clickCell();
				}
			});
		}
	}
}
