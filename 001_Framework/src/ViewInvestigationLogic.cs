/*
 * Fills a scouting dialog for the currently selected world object with its coordinate, name, icon,
 * food cost and travel time. It enables the scout button or greys it out depending on the food
 * held by the current city. Bind works out the food cost and stores it in scoutCost, and StartEnd
 * later compares the city's food against it. The static Instance is set in Awake and OnSpawn and
 * cleared in OnDeSpawn.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewInvestigationLogic : UIViewDataBind
{
	private static ViewInvestigationLogic instance;

	ViewInvestigationLogic()
	{
	}

	public static ViewInvestigationLogic Instance
	{
		get
		{
			return instance;
		}
	}

	public Button scoutButton;

	/// <summary>
	/// Set by Bind for the cost key and read by StartEnd. It stays zero until that key is bound and
	/// is not reset in OnSpawn.
	/// </summary>
	int scoutCost;

	public override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void StartBegin()
	{
		AUIManager.CloseDialog("modulesDialogWorld");
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "num_coordinate":
				dataBind.Text.text = ANetModulesDataAtlas.currentWorldObject.linkedTile.ToCoordinateText();
				break;
			case "hero_name":
				dataBind.Text.text = ViewWorldObjectLogic.Instance.coordinateName;
				break;
			case "herohead":
				string iconId = ViewWorldObjectLogic.Instance.coordinateIconID;

				// castle need special processing
				if(ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY)
				{
					// For a player city, the owner's icon id is looked up in Heroicon, and its
					// heroIcon value becomes the Iconlist id used below.
					WorldPlayerCity city = (WorldPlayerCity)ANetModulesDataAtlas.currentWorldObject;
					iconId = city.ownplayerInfo.iconId;
					iconId = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId).heroIcon;
				}

				Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconId);
				dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab (icon.foldername, icon.uID);
				break;
			case "prize_InvestigationCost":
				// The cost grows linearly with the target's level. For example, a scoutFactor of
				// 10 and level 5 give 50, shown as "50" followed by the food name text.
				scoutCost = GameConfig.scoutFactor * ANetModulesDataAtlas.currentWorldObject.GetLevel();
				Stringcontent foodName = ADataAtlasManager.GetDataWithTypeById<Stringcontent> ("food");
				dataBind.Text.text = scoutCost.ToString () + foodName.content;
				break;
			case "time_InvestigationTime":
				
				Vector2 formPosition = AWorldMapLogic.instance.myMainCastle.tilePos;
				Vector2 toPosition = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;

				List<string> airship = new List<string>();
				airship.Add ("UAV_00");

				// The time is computed as if a single UAV_00 unit travelled from the player's main
				// castle to the target tile. It is cut to whole seconds for display.
				float needSeconds = WorldExpeditionLine.GetExpeditionTime(formPosition,toPosition,airship);
				dataBind.Text.text = RATime.SecondsAsFormattedString((int)(needSeconds));
				break;
		}

		yield break;
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
			case "btn_Investigation":
			scoutButton = button;
				break;

		}
	}

	public override void StartEnd()
	{
		long curFoodNumber = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic ["food"];

		// Food exactly equal to the cost counts as enough, so the button is greyed only when food
		// is strictly lower.
		if (curFoodNumber >= scoutCost) 
		{
			ZaldeVexTools.MakeButtonNormal(scoutButton);
		} else 
		{
			ZaldeVexTools.MakeButtonGrey(scoutButton);
		}
	}

	public void OnConfirmScout()
	{
		AUIManager.CloseDialog("InvestigationView");
		ViewConfirmExpeditionLogic.ExpeditionSpyOn();
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		// Instance is null between despawn and the next spawn, so callers must handle a null
		// value.
		instance = null;
	}

}
