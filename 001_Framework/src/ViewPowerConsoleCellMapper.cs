/*
 * Holds the UI references of one power console row. Most fields are bound through UIBind keys. The
 * five load-step labels are collected in BindOnAwake by key, and a detail button calls
 * moreDetailAction. The adapter fills these fields and toggles between the resource panel and the
 * power panel.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewPowerConsoleCellMapper : ListViewCell
{
	[UIBind("activityname")]
	public Text buildingName;
	[UIBind("building_icon")]
	public MyImage buildingIcon;
	[UIBind("resource_buff_icon")]
	public MyImage resourcesBuffIcon;
	[UIBind("buff_icon")]
	public MyImage buffIcon;
	[UIBind("Panel_lock")]
	public GameObject panelLock;
	[UIBind("Panel_run")]
	public GameObject panelRun;
	[UIBind("icon11_num")]
	public Text resourcePowerNum;
	[UIBind("icon12_num")]
	public Text resourceOutput;
	[UIBind("icon21_num")]
	public Text powerNum;
	[UIBind("icon22_num")]
	public Text powerLoad;
	/// <summary>
	/// Not bound by attribute; BindOnAwake fills its five slots from the keys power_load_num1 to
	/// power_load_num5.
	/// </summary>
	public Text[] powerLoadNums;
	[UIBind("powerpercentage")]
	public Slider powerSlider; 
	[UIBind("Panel_1")]
	public GameObject panelResource;
	[UIBind("Panel_2")]
	public GameObject panelPower;
	
	/// <summary>
	/// Set by the adapter per row. Null leaves the detail button doing nothing.
	/// </summary>
	[HideInInspector]
	public Action moreDetailAction;

	protected override bool IsBindOnAwake
	{
		get { return true; }
	}

	protected override bool IsBindOverrited
	{
		get { return false; }
	}

	public override void Awake()
	{
		
		// Allocated before base.Awake so BindOnAwake has slots to fill if binding runs during it.
		powerLoadNums = new Text[5];
		base.Awake();
		
		
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		
		string keyToSet = dataBind.key;
		switch (keyToSet)
		{
			case "btn_activity_detail_info":
				// The closure reads the field at click time, so the adapter can replace
				// moreDetailAction on a reused cell without binding the button again.
				button.onClick.AddListener(() =>
				{
					if (moreDetailAction!=null)
					{
						moreDetailAction();
					}
				});
				break;
		}
	}

	public override void BindOnAwake(DataBind dataBind)
	{
		string keyToSet = dataBind.key;
		switch(keyToSet)
		{
			case "power_load_num1":
				powerLoadNums[0] = dataBind.GetComponent<Text>();
				break;
			case "power_load_num2":
				powerLoadNums[1] = dataBind.GetComponent<Text>();
				break;
			case "power_load_num3":
				powerLoadNums[2] = dataBind.GetComponent<Text>();
				break;
			case "power_load_num4":
				powerLoadNums[3] = dataBind.GetComponent<Text>();
				break;
			case "power_load_num5":
				powerLoadNums[4] = dataBind.GetComponent<Text>();
				break;
		}
	}
}
