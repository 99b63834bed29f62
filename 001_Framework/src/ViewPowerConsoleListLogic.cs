/*
 * Drives the power console view. On binding it gives the list view a new ViewPowerConsoleAdapter,
 * sets the title from the adapter's static PowerType, and shows three power figures from
 * ViewPowerConsoleLogic.instance. The static instance is set on Awake and OnSpawn and cleared on
 * OnDeSpawn. Destroy resets PowerType to all, so the next opening starts on the full list.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewPowerConsoleListLogic : UIViewDataBind
{
	public static ViewPowerConsoleListLogic instance;
	public override void Awake()
	{
		instance = this;
		base.Awake();
	}
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "buffProp_list":
				ListView listView = dataBind.GetComponentInChildren<ListView>();
				// Any adapter left on the list view is destroyed and a new one is added, so each
				// bind starts with empty row registries. Unity defers the destroy until the end of
				// the frame.
				ViewPowerConsoleAdapter adapter = listView.gameObject.GetComponent<ViewPowerConsoleAdapter>();
				if (adapter!=null)
				{
					GameObject.Destroy(adapter);
				}
				listView.Adapter = listView.gameObject.AddComponent<ViewPowerConsoleAdapter>();
				break;
			case "title":
				Text text = dataBind.GetComponent<Text>();
				// The all type matches no branch here, so the title keeps its existing text.
				if (ViewPowerConsoleAdapter.PowerType == PowerInfoType.food)
				{
					text.text = "FoodFact_name".GetStringContentFormat();
				}
				else if (ViewPowerConsoleAdapter.PowerType == PowerInfoType.metal)
				{
					text.text = "Smelter_name".GetStringContentFormat();
				}
				else if (ViewPowerConsoleAdapter.PowerType == PowerInfoType.oil)
				{
					text.text = "Refinery_name".GetStringContentFormat();
				}
				else if (ViewPowerConsoleAdapter.PowerType == PowerInfoType.alloy)
				{
					text.text = "TitaniumPlant_name".GetStringContentFormat();
				}
				break;
			case "powernum_left":
				dataBind.Text.text = ViewPowerConsoleLogic.instance.powerPlantPower.ToString();
				break;
			case "powernum_free":
				dataBind.Text.text = ViewPowerConsoleLogic.instance.FreePower.ToString();
				break;
			case "powernum_right":
				dataBind.Text.text = ViewPowerConsoleLogic.instance.nuclearReactorPower.ToString();
				break;
		}

		yield break;
	}

	public override void Destroy()
	{
		// Needed because PowerType is static and would otherwise carry a resource view into the
		// next opening.
		ViewPowerConsoleAdapter.PowerType = PowerInfoType.all;
		base.Destroy();
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
