/*
 * Runs the resource-item dialog: it shows the current city's four resource amounts and keeps one
 * item list per resource, only one of them visible at a time. StartBegin subscribes to item and
 * resource changes and selects the tab held in the static toggleIndex. Bind runs as a coroutine
 * per bound key; it waits until a list's toggle is on and then gives that list a fresh adapter,
 * which reads the toggles to pick its resource. Clearing instance on despawn ends those waits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewResPropsMainLogic : UIViewDataBind
{
	public static ViewResPropsMainLogic instance;
	public static Slider buffPropUseProgress;
	public static int toggleIndex;
	GameObject[] toggleArray;
	GameObject[] listviewArray;
	public override System.Collections.Generic.IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		// Each amount is looked up in the current city's resource dictionary by resource name and
		// shown comma-formatted.
		case "alloy_num":
			dataBind.Text.text=ZaldeVexTools.ToCommaFormat(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["alloy"].ToString());
			break;
		case "food_num":
			dataBind.Text.text=ZaldeVexTools.ToCommaFormat(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["food"].ToString());
			break;
		case "gold_num":
			break;
		case "metal_num":
			dataBind.Text.text=ZaldeVexTools.ToCommaFormat(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["metal"].ToString());
			break;
		case "oil_num":
			dataBind.Text.text=ZaldeVexTools.ToCommaFormat(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["oil"].ToString());
			break;
		case "prop_alloy_list":
			// Polls once per frame until the alloy toggle is on or the view is gone, so the
			// adapter below is created only while that toggle is on; SetToggle leaves just one
			// toggle on, so GetInitResType then reports this list's resource.
			while(instance!=null&&!instance.GetDataBind("toggle_alloy").GetComponent<Toggle>().isOn)
			{
				yield return 0;
			}
			if (instance!=null)
			{
				ListView list = dataBind.GetComponentInChildren<ListView>();
				ViewResPropsCellAdapter tempAdapter=list.gameObject.GetComponent<ViewResPropsCellAdapter>();
				if (tempAdapter!=null)
				{
					// The old adapter is destroyed and a new one added, so the list gets an
					// adapter built against the toggles as they are now.
					Object.Destroy(tempAdapter);
				}
				list.Adapter=list.gameObject.AddComponent<ViewResPropsCellAdapter>();
			}
			break;
		case "prop_food_list":
			while(instance!=null&&!instance.GetDataBind("toggle_food").GetComponent<Toggle>().isOn)
			{
				yield return 0;
			}
			if (instance!=null)
			{
				ListView list = dataBind.GetComponentInChildren<ListView>();
				ViewResPropsCellAdapter tempAdapter=list.gameObject.GetComponent<ViewResPropsCellAdapter>();
				if (tempAdapter!=null)
				{
					Object.Destroy(tempAdapter);
				}
				list.Adapter=list.gameObject.AddComponent<ViewResPropsCellAdapter>();
			}
			break;
		case "prop_metal_list":
			while(instance!=null&&!instance.GetDataBind("toggle_metal").GetComponent<Toggle>().isOn)
			{
				yield return 0;
			}
			if (instance!=null)
			{
				ListView list = dataBind.GetComponentInChildren<ListView>();
				ViewResPropsCellAdapter tempAdapter=list.gameObject.GetComponent<ViewResPropsCellAdapter>();
				if (tempAdapter!=null)
				{
					Object.Destroy(tempAdapter);
				}
				list.Adapter=list.gameObject.AddComponent<ViewResPropsCellAdapter>();
			}
			break;
		case "prop_oil_list":
			while(instance!=null&&!instance.GetDataBind("toggle_oil").GetComponent<Toggle>().isOn)
			{
				yield return 0;
			}
			if (instance!=null)
			{
				ListView list = dataBind.GetComponentInChildren<ListView>();
				ViewResPropsCellAdapter tempAdapter=list.gameObject.GetComponent<ViewResPropsCellAdapter>();
				if (tempAdapter!=null)
				{
					Object.Destroy(tempAdapter);
				}
				list.Adapter=list.gameObject.AddComponent<ViewResPropsCellAdapter>();
			}
			break;
		}
	}
	
	public override void StartBegin ()
	{
		instance=this;
		ANotifications.onItemChange +=RefreashDialog;
		ANotifications.onResouceOnceChange+=RefreashDialog;
		// Slots 0 to 3 are food, metal, oil and alloy in both arrays; toggleIndex uses the same
		// order, and a value outside 0 to 3 turns every tab off.
		toggleArray=new GameObject[4];
		listviewArray=new GameObject[4];
		toggleArray[0]=instance.GetDataBind("toggle_food").gameObject;
		toggleArray[1]=instance.GetDataBind("toggle_metal").gameObject;
		toggleArray[2]=instance.GetDataBind("toggle_oil").gameObject;
		toggleArray[3]=instance.GetDataBind("toggle_alloy").gameObject;
		listviewArray[0]=instance.GetDataBind("prop_food_list").gameObject;
		listviewArray[1]=instance.GetDataBind("prop_metal_list").gameObject;
		listviewArray[2]=instance.GetDataBind("prop_oil_list").gameObject;
		listviewArray[3]=instance.GetDataBind("prop_alloy_list").gameObject;
		SetToggle(toggleIndex);
	}

	private void SetToggle(int index)
	{
		// At most one toggle ends up on and only its list stays active; the others are switched
		// off and hidden.
		for(int i=0;i<4;i++)
		{
			if (i==index)
			{
				toggleArray[i].GetComponent<Toggle>().isOn=true;
				listviewArray[i].SetActive(true);
			}
			else
			{
				toggleArray[i].GetComponent<Toggle>().isOn=false;
				listviewArray[i].SetActive(false);
			}
		}
	}
	public void RefreashDialog()
	{	
		RefreshDataBind();
	}

	public override void Destroy()
	{
		// Unsubscribing before base.Destroy keeps change notifications from reaching a destroyed
		// dialog; the level-up view, if open, is refreshed as this one closes.
		ANotifications.onItemChange -=RefreashDialog;
		ANotifications.onResouceOnceChange-=RefreashDialog;
		if (ViewLevelUpLogic.instance!=null)
		{
			ViewLevelUpLogic.instance.RefreshView();
		}
		base.Destroy();
	}

	public override void OnSpawn ()
	{
		instance=this;
		base.OnSpawn ();
	}

	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		// Cleared after the base call; the waiting list coroutines then see null and stop without
		// touching their list.
		instance=null;
	}

}
