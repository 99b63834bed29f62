/*
 * Drives the power console dialog. StartBegin splits the current city's total power into nuclear
 * reactor output and the remainder. Bind writes those numbers into the labels and rebuilds the
 * store list adapter. PowerSysRegulate sends a load change for one building to the server, and the
 * reply comes back through two static handlers: the first stores a status byte, the second
 * refreshes whichever of this dialog and the console list view is open. The static instance lets
 * those handlers reach the live dialog.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewPowerConsoleLogic : UIViewDataBind
{
	/// <summary>
	/// Live dialog, set in Awake and OnSpawn and cleared in OnDeSpawn; the static reply handler
	/// tests it for null before touching the view.
	/// </summary>
	public static ViewPowerConsoleLogic instance;

	public int powerPlantPower;

	public int nuclearReactorPower;

	private int freePower;

	public int FreePower
	{
		get
		{
			return freePower;
		}
	}

	public override void Awake()
	{
		instance = this;
		ANetModulesDataAtlas.currentBuilding = null;
		base.Awake();
	}

	public override void StartBegin()
	{
		CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
		// Holds allPower minus the city's freePower field; PowerSysRegulateHandlerDoEvent
		// recomputes it the same way.
		freePower = cityInfo.allPower - cityInfo.freePower;
		powerPlantPower = 0;
		nuclearReactorPower = 0;
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("NuclearReactor");
		Buildinglevel dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingInfo.buildingID + buildingInfo.level);
		Electrical electrical = (Electrical)buildingInfo.componentDic["electrical"];
		// The reactor's output from its level row counts only when its electrical component is in
		// state 3; in any other state it contributes nothing.
		if (electrical.state == 3)
		{
			nuclearReactorPower = int.Parse(dataWithTypeById.paramList[0]);
		}
		else
		{
			nuclearReactorPower = 0;
		}
		// Whatever the reactor does not supply is credited to the plants. For example, allPower
		// 500 with a running reactor whose paramList[0] is "200" gives nuclearReactorPower 200 and
		// powerPlantPower 300; with the reactor off, the plants get all 500.
		powerPlantPower = cityInfo.allPower - nuclearReactorPower;
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "powernum_left":
			dataBind.Text.text = powerPlantPower.ToString();
			break;
		case "powernum_free":
			dataBind.Text.text = freePower.ToString();
			break;
		case "powernum_right":
			dataBind.Text.text = nuclearReactorPower.ToString();
			break;
		case "store_list":
			ListView listViewComponent = dataBind.GetComponentInChildren<ListView>();
			ViewPowerConsoleAdapter listAdapter = listViewComponent.GetComponent<ViewPowerConsoleAdapter>();
			// Any existing adapter is destroyed and a fresh one is added, so the list builds its
			// data anew each time this key is bound.
			if (listAdapter != null)
			{
				UnityEngine.Object.Destroy(listAdapter);
			}
			listViewComponent.Adapter = listViewComponent.gameObject.AddComponent<ViewPowerConsoleAdapter>();
			break;
		case "Panel_goldbtn":
			break;
		case "Panel_helpBtn":
			break;
		default:
			break;
		}
		yield break;
	}

	/// <summary>
	/// Works on the static instance rather than this. It recomputes the figures with StartBegin
	/// before refreshing the three number labels; the store list is left to callers.
	/// </summary>
	public void RefreshDialog()
	{
		if (instance != null)
		{
			instance.StartBegin();
			instance.RefreshDataBind("powernum_left");
			instance.RefreshDataBind("powernum_free");
			instance.RefreshDataBind("powernum_right");
		}
	}

	/// <summary>
	/// Status byte from the server's reply to message 167, written by PowerSysRegulateHandler and
	/// read by PowerSysRegulateHandlerDoEvent.
	/// </summary>
	private static byte powerRegularResult = 0;

	public static void PowerSysRegulate(ExtraBuildingPowerInfo data, int powerLoad)
	{
		// Payload order: message id 167, current city id, the building's database id, its
		// component id and the requested load.
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			writer.WriteInt32(167);
			writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
			writer.WriteInt64(data.buildingPowerInfo.dataBaseId);
			writer.WriteString16(data.buildingPowerInfo.componentId);
			writer.WriteInt32(powerLoad);
		}, delegate()
		{
			ADebug.Log("PowerSysRegulate message has been send");
		});
	}

	[Net(0, 0, 167)]
	public static void PowerSysRegulateHandler(NetStream reader)
	{
		ADebug.Log("[PowerSysRegulate responsed]");
		powerRegularResult = reader.ReadByte();
	}

	[Net(0, 1, 167)]
	public static void PowerSysRegulateHandlerDoEvent()
	{
		// Both branches refresh the console list view if it is open, and otherwise this dialog;
		// only status 0 also refreshes this dialog and its power resource cell when both views are
		// open.
		switch (powerRegularResult)
		{
		case 0:
			if (ViewPowerConsoleListLogic.instance != null)
			{
				CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
				if (instance != null) instance.freePower = cityInfo.allPower - cityInfo.freePower;
				ViewPowerConsoleListLogic.instance.RefreshDataBind("powernum_free");
				ListView componentInChildren = ViewPowerConsoleListLogic.instance.GetDataBind("buffProp_list").GetComponentInChildren<ListView>();
				ViewPowerConsoleAdapter viewPowerConsoleAdapter = (ViewPowerConsoleAdapter)componentInChildren.Adapter;
				viewPowerConsoleAdapter.InitializeDataList();
				viewPowerConsoleAdapter.RefreshCell(ViewPowerConsoleAdapter.RegularIndex);
				if (instance != null)
				{
					instance.RefreshDialog();
					ListView componentInChildren2 = instance.GetDataBind("store_list").GetComponentInChildren<ListView>();
					ViewPowerConsoleAdapter viewPowerConsoleAdapter2 = (ViewPowerConsoleAdapter)componentInChildren2.Adapter;
					viewPowerConsoleAdapter2.RefreshResourceCell(ViewPowerConsoleAdapter.PowerType);
				}
			}
			else if (instance != null)
			{
				instance.RefreshDialog();
				ListView componentInChildren3 = instance.GetDataBind("store_list").GetComponentInChildren<ListView>();
				ViewPowerConsoleAdapter viewPowerConsoleAdapter3 = (ViewPowerConsoleAdapter)componentInChildren3.Adapter;
				viewPowerConsoleAdapter3.InitializeDataList();
				viewPowerConsoleAdapter3.RefreshCell(ViewPowerConsoleAdapter.RegularIndex);
			}
			break;
		default:
			if (ViewPowerConsoleListLogic.instance != null)
			{
				CityInfo cityInfo2 = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
				if (instance != null) instance.freePower = cityInfo2.allPower - cityInfo2.freePower;
				ViewPowerConsoleListLogic.instance.RefreshDataBind("powernum_free");
				ListView componentInChildren4 = ViewPowerConsoleListLogic.instance.GetDataBind("buffProp_list").GetComponentInChildren<ListView>();
				ViewPowerConsoleAdapter viewPowerConsoleAdapter4 = (ViewPowerConsoleAdapter)componentInChildren4.Adapter;
				viewPowerConsoleAdapter4.InitializeDataList();
				viewPowerConsoleAdapter4.RefreshCell(ViewPowerConsoleAdapter.RegularIndex);
			}
			else if (instance != null)
			{
				instance.RefreshDialog();
				ListView componentInChildren5 = instance.GetDataBind("store_list").GetComponentInChildren<ListView>();
				ViewPowerConsoleAdapter viewPowerConsoleAdapter5 = (ViewPowerConsoleAdapter)componentInChildren5.Adapter;
				viewPowerConsoleAdapter5.InitializeDataList();
				viewPowerConsoleAdapter5.RefreshCell(ViewPowerConsoleAdapter.RegularIndex);
			}
			break;
		}
	}

	/// <summary>
	/// Pooled views register on spawn and unregister on despawn, so the static handlers skip a
	/// despawned dialog.
	/// </summary>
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
