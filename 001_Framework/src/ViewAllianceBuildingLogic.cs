/*
 * Drives the alliance building dialog, which shows the union's buildings in four lists split by
 * building type. Bind captures each list and gives it an adapter set to one type; StartEnd then
 * requests the union land data, and OnUnionLandUpdate, subscribed in Awake, either switches the
 * dialog to its empty state or rebuilds all four lists. The static instance lets the static timer
 * callbacks reach the live view: UpdateBuildUI refreshes one building's cell per timer tick while
 * the dialog is open, and OnTimerEnd requests fresh data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;

public class ViewAllianceBuildingLogic : UIViewDataBind {

	/// <summary>
	/// Set in StartBegin and OnSpawn and cleared in OnDeSpawn; UpdateBuildUI dereferences it only
	/// after checking that the dialog is open.
	/// </summary>
	private static ViewAllianceBuildingLogic instance;

	public static ViewAllianceBuildingLogic Instance {
		get {
			return instance;
		}
	}

	public ListView listViewDefenseBuilding;
	public ListView listViewSuperMine;
	public ListView listViewDepot;
	public ListView listViewSpecialBuilding;

	public static bool enterInMap = false;



	public override void Awake ()
	{
		AUIManager.CloseDialog("modulesDialogWorld");

		// Removed again in Destroy; without that the static event would keep calling back into a
		// destroyed view.
		UnionInfo.OnUnionLandUpdate += OnUnionLandUpdate;

		base.Awake();
	}

	public override void Destroy ()
	{
		UnionInfo.OnUnionLandUpdate -= OnUnionLandUpdate;
	}

	public override void StartBegin ()
	{
		instance = this;
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key) {
		case "list_defense":
			listViewDefenseBuilding = dataBind.GetComponent<ListView>();
			// An adapter is added only when the bound object has none yet; it is then assigned to
			// the list and told which building type to show. An object that already carries an
			// adapter is left as it is.
			ViewAllianceBuildingAdapter adapter = dataBind.GetComponent<ViewAllianceBuildingAdapter>();
			if (adapter == null) {
				ViewAllianceBuildingAdapter newAdapter = dataBind.gameObject.AddComponent<ViewAllianceBuildingAdapter>();
				listViewDefenseBuilding.Adapter = newAdapter;
				newAdapter.SetShowBuildType(UnionBuilding.UBuildingType.DefenseBuilding);
			}
			break;
		case "list_supermine":
			listViewSuperMine = dataBind.GetComponent<ListView>();
			ViewAllianceBuildingAdapter adapter1 = dataBind.GetComponent<ViewAllianceBuildingAdapter>();
			if (adapter1 == null) {
				ViewAllianceBuildingAdapter newAdapter = dataBind.gameObject.AddComponent<ViewAllianceBuildingAdapter>();
				listViewSuperMine.Adapter = newAdapter;
				newAdapter.SetShowBuildType(UnionBuilding.UBuildingType.SuperMine);
			}
			break;
		case "list_depot":
			listViewDepot = dataBind.GetComponent<ListView>();
			ViewAllianceBuildingAdapter adapter2 = dataBind.GetComponent<ViewAllianceBuildingAdapter>();
			if (adapter2 == null) {
				ViewAllianceBuildingAdapter newAdapter = dataBind.gameObject.AddComponent<ViewAllianceBuildingAdapter>();
				listViewDepot.Adapter = newAdapter;
				newAdapter.SetShowBuildType(UnionBuilding.UBuildingType.Depot);
			}
			break;
		case "list_specialbuild":
			listViewSpecialBuilding = dataBind.GetComponent<ListView>();
			ViewAllianceBuildingAdapter adapter3 = dataBind.GetComponent<ViewAllianceBuildingAdapter>();
			if (adapter3 == null) {
				ViewAllianceBuildingAdapter newAdapter = dataBind.gameObject.AddComponent<ViewAllianceBuildingAdapter>();
				listViewSpecialBuilding.Adapter = newAdapter;
				newAdapter.SetShowBuildType(UnionBuilding.UBuildingType.SpecialBuilding);
			}
			break;
		}

		yield break;
	}

	public override void StartEnd ()
	{
		// The lists are filled in OnUnionLandUpdate, not here, so they stay empty until UnionInfo
		// raises that event.
		UnionInfo.SendGetUnionLand();
	}

	public void RefreshCellTime(UnionBuilding uBuild)
	{
		// The building goes to all four adapters because this method does not know which list
		// holds it, so all four lists must already be bound.
		ViewAllianceBuildingAdapter adapter = (ViewAllianceBuildingAdapter)listViewDefenseBuilding.Adapter;
		adapter.RefreshCellData(uBuild);
		adapter = (ViewAllianceBuildingAdapter)listViewSuperMine.Adapter;
		adapter.RefreshCellData(uBuild);
		adapter = (ViewAllianceBuildingAdapter)listViewDepot.Adapter;
		adapter.RefreshCellData(uBuild);
		adapter = (ViewAllianceBuildingAdapter)listViewSpecialBuilding.Adapter;
		adapter.RefreshCellData(uBuild);
	}

	/// <summary>
	/// Static timer callback: the building comes from the timer's userData, and nothing is
	/// refreshed while the dialog is closed or that data is null. It returns false in every case.
	/// </summary>
	public static bool UpdateBuildUI(GameTimer timer)
	{
		if (AUIManager.IsDialogOpen("allianceBuilding_view")) {
			UnionBuilding uBuild = (UnionBuilding)timer.userData;
			if (uBuild != null) {
				instance.RefreshCellTime(uBuild);
			}
		}
	
		return false;
	}

	void OnUnionLandUpdate()
	{
		// With no buildings the dialog switches to its "no" state; otherwise each adapter rebuilds
		// its data source before its list is refreshed, so each list reads the new data.
		if(UnionInfo.allUnionBuildingList.Count == 0)
		{
			GetComponent<Dialog>().SetDialogState("no");
		}
		else
		{
			GetComponent<Dialog>().SetDialogState("yes");
			ViewAllianceBuildingAdapter adapter = (ViewAllianceBuildingAdapter)listViewDefenseBuilding.Adapter;
			adapter.UpdateDataSource();
			listViewDefenseBuilding.RefreshData(null);

			adapter = (ViewAllianceBuildingAdapter)listViewSuperMine.Adapter;
			adapter.UpdateDataSource();
			listViewSuperMine.RefreshData(null);

			adapter = (ViewAllianceBuildingAdapter)listViewDepot.Adapter;
			adapter.UpdateDataSource();
			listViewDepot.RefreshData(null);

			adapter = (ViewAllianceBuildingAdapter)listViewSpecialBuilding.Adapter;
			adapter.UpdateDataSource();
			listViewSpecialBuilding.RefreshData(null);
		}
	}

	public static void OnTimerEnd(GameTimer timer)
	{
		// Requests the land data again when a timer ends, which reaches the lists through the same
		// update event.
		UnionInfo.SendGetUnionLand();
	}


	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}


	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
