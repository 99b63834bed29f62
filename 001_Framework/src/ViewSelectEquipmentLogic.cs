/*
 * Drives the item picker dialog. The title and the visible panels follow
 * ViewSelectEquipmentAdapter.itemType, and equi_list gets a ViewSelectEquipmentAdapter. StartBegin
 * stores the instance and its Dialog, which the adapter passes to AUIManager.CloseDialog after a
 * forging pick. RefreshDialog re-binds the view and does nothing while no instance exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSelectEquipmentLogic : UIViewDataBind
{
	public static ViewSelectEquipmentLogic instance;
	public override void BindModule(DataBind dataBind, Button button)
	{
		
	}

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
		
		switch (dataBind.key)
		{
		case "btn_ok":
				break;
			case "title":
				Text title = dataBind.GetComponent<Text>();
				if (ViewSelectEquipmentAdapter.itemType == ZaldeVexConst.ItemType.equipment)
				{
					title.text = RedAlertTools.GetStringContentSafe("Select_equipment");
				}
				else
				{	
					title.text = RedAlertTools.GetStringContentSafe("Select_material");
				}
				break;

		case "equi_list":
			
			ListView list_equipment = dataBind.GetComponentInChildren<ListView>();
			
			// Adds an adapter and removes it again, then adds the adapter the list keeps.
			ViewSelectEquipmentAdapter id = list_equipment.gameObject.AddComponent<ViewSelectEquipmentAdapter>();
				if(id != null)
				{
					UnityEngine.Object.Destroy(id);
				}
			list_equipment.Adapter = list_equipment.gameObject.AddComponent<ViewSelectEquipmentAdapter>();
			break;

		case "panel_arrow_left":
			
				break;

		case "panel_arrow_right":
				
				break;

		default:
			break;
		}
		
		yield break;
    }
	
    public override void StartBegin()
    {
		instance = this;
		// The adapter reads this Dialog to close the picker.
		dialog = gameObject.GetComponent<Dialog>();
    }
	
    public override void StartEnd()
    {
		DataBind dataBind_Select = GetDataBind("Select_equipment");
		DataBind dataBind_panel_material = GetDataBind("panel_material");
		Text dataBind_materialname = GetDataBind("materialname").GetComponent<Text>();
		
		// For any other itemType, neither panel is changed.
		if (ViewSelectEquipmentAdapter.itemType == ZaldeVexConst.ItemType.equipment)
		{
			dataBind_Select.gameObject.SetActive(true);
			dataBind_panel_material.gameObject.SetActive(false);
		}
		else if (ViewSelectEquipmentAdapter.itemType == ZaldeVexConst.ItemType.material)
		{
			dataBind_Select.gameObject.SetActive(false);
			dataBind_panel_material.gameObject.SetActive(true);
			// The label text comes from a key built from the type, such as "material_type_3".
			dataBind_materialname.text = ZaldeVexTools.GetStringContentFormat("material_type_" + ViewSelectEquipmentAdapter.materialType);
		}
    }
	
    public override void Destroy()
    {
		
    }
	public static void RefreshDialog()
	{
		if (instance != null)
		{
			instance.RefreshDataBind();
		}
	}
	
	// 逻辑初始化调用
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
