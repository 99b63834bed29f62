/*
 * Fills the radar list with one cell per troop marching on the player, showing only what the
 * radar's level unlocks: its marchfunction string enables the attacker name with "1", start
 * coordinates with "2", a live countdown with "3" and the level with "5". Each countdown hooks a
 * per-frame callback onto a TimerManager timer. The unhook delegate is kept per cell object, so a
 * recycled cell drops its old hook, and it is also collected in onDestroyAction for OnDestroy.
 * During the guided radar warning, the list comes from ACustomExpression, every timer runs five
 * seconds and player input is blocked until it ends.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRadarCellAdapter : ListDataAdapter
{
	/// <summary>
	/// Radar row for the current Radar building level, loaded in Initialize and read again by the
	/// coordinate click handler.
	/// </summary>
	public static Radar radarInfo;

	public System.Action onDestroyAction;

	private Dictionary<GameObject, System.Action> cellTimerUnsubscribe = new Dictionary<GameObject, System.Action>();

	public static List<WorldExpeditionTroop> attackMeExpeditionTroopList = new List<WorldExpeditionTroop>();

	public static void ClearData()
	{
		// When Initialize assigned WorldExpeditionTroop.attackMeExpeditionTroopList, this field
		// refers to that same list, so Clear empties the source list too.
		ViewRadarCellAdapter.attackMeExpeditionTroopList.Clear();
	}

	public override void Initialize()
	{
		radarInfo = ADataAtlasManager.GetDataWithTypeById<Radar>("Radar" + ZaldeVexTools.GetBuildingLevelWithBuildingId("Radar"));
		if (ACustomExpression.isGuideRaderWarning)
		{
			attackMeExpeditionTroopList = ACustomExpression.guideTttackMeExpeditionTroopList;
		}
		else
		{
			attackMeExpeditionTroopList = WorldExpeditionTroop.attackMeExpeditionTroopList;
		}
	}

	public override int GetCount()
	{
		return attackMeExpeditionTroopList.Count;
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		System.Action previousUnsubscribe;
		// Cell objects are recycled, so the hook from a previous fill of this item is removed
		// before new data is bound.
		if (this.cellTimerUnsubscribe.TryGetValue(item, out previousUnsubscribe))
		{
			previousUnsubscribe();
			this.cellTimerUnsubscribe.Remove(item);
		}
		ViewRadarCellMapper radarCell = item.GetComponent<ViewRadarCellMapper>();
		// Missing bound components or an index past the list end leave the cell untouched, apart
		// from the timer hook already removed.
		if (radarCell.icon == null || radarCell.playerName == null || radarCell.btnMoreInfo == null || radarCell.playerLv == null || cellindex >= attackMeExpeditionTroopList.Count)
		{
			ADebug.Log("some component is miss");
			return;
		}
		radarCell.worldExpeditionTroop = attackMeExpeditionTroopList[cellindex];
		PlayerTroop leader = attackMeExpeditionTroopList[cellindex].getLeader();
		if (attackMeExpeditionTroopList[cellindex].playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
		{
			radarCell.tips.text = ZaldeVexTools.GetStringContentFormat("Investigation");
		}
		else
		{
			radarCell.tips.text = ZaldeVexTools.GetStringContentFormat("atlas_battle");
		}
		if (radarInfo.marchfunction.Contains("1"))
		{
			// A joyId of 0 marks a monster: playerName then holds a Monster id, and that monster's
			// localized name is shown.
			if (leader.playerInfo.joyId == 0L)
			{
				Monster monster = ADataAtlasManager.GetDataWithTypeById<Monster>(leader.playerInfo.playerName);
				radarCell.playerName.text = ZaldeVexTools.GetStringContentFormat(monster.name);
			}
			else
			{
				radarCell.playerName.text = leader.playerInfo.playerName;
			}
		}
		else
		{
			radarCell.playerName.text = "????";
		}
		Button component = ((radarCell.coordinate).transform.parent.GetComponent<Button>());
		if (radarInfo.marchfunction.Contains("2") && !ACustomExpression.isGuideRaderWarning)
		{
			Vector2 vector = MapTool.Position2Coordinate(attackMeExpeditionTroopList[cellindex].startPosition);
			radarCell.coordinate.text = "X:" + vector.x + ",Y:" + vector.y;
			component.enabled = true;
		}
		else
		{
			radarCell.coordinate.text = "X:??,Y:??";
			component.enabled = false;
		}
		if (radarInfo.marchfunction.Contains("3") || ACustomExpression.isGuideRaderWarning)
		{
			BuildingTimer timer = new BuildingTimer();
			timer = attackMeExpeditionTroopList[cellindex].countdownInfo;
			// The troop's database id becomes the timer key, so refilling the same troop reuses
			// its timer and only updates last.
			timer.type = (attackMeExpeditionTroopList[cellindex].troopDataBaseId).ToString();
			Timer timer2;
			if (TimerManager.timerMapper.ContainsKey(timer.type))
			{
				timer2 = TimerManager.timerMapper[timer.type];
				timer2.last = timer.last;
			}
			else
			{
				timer2 = TimerManager.SetNoBuildingTimer(timer, "");
			}
			if (ACustomExpression.isGuideRaderWarning)
			{
				// In the guide, the timer is forced to start 0, now 0, last 5, which makes a
				// five-second countdown.
				timer2.start = 0L;
				timer2.now = 0L;
				timer2.last = 5L;
			}
			radarCell.timeProcessBar.minValue = 0f;
			radarCell.timeProcessBar.maxValue = (float)timer2.last;
			// Remaining seconds are last + start - now; for example, start 100, last 60, now 130
			// shows 30 seconds.
			radarCell.time.text = ZaldeVexTools.GetStringContentFormat("detect_info%" + RATime.SecondsAsFormattedString((int)(timer2.last + timer2.start - timer2.now)));
			radarCell.timeProcessBar.value = radarCell.timeProcessBar.maxValue - timer2.leftSeconds;
			DoEveryFrameHandler doEveryFrame = delegate(float elapsedSeconds, float totalSeconds)
			{
				if (radarCell != null)
				{
					// The list can shrink while the timer still runs, so the callback does nothing
					// once cellindex is out of range.
					if (ViewRadarCellAdapter.attackMeExpeditionTroopList.Count <= cellindex)
					{
						return;
					}
					WorldObjectType worldObjectType = ZaldeVexTools.GetWorldObjectType(ViewRadarCellAdapter.attackMeExpeditionTroopList[cellindex].targetPosition);
					string destinationName = ViewRadarCellAdapter.GetDestinationName(worldObjectType);
					if (ViewRadarCellAdapter.attackMeExpeditionTroopList[cellindex].playerTroopList[0].troopList[0].armyFixedId == "UAV_00")
					{
						radarCell.time.text = ZaldeVexTools.GetStringContentFormat("reconnoiter_info", new object[]
						{
							RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)),
							destinationName
						});
					}
					else
					{
						radarCell.time.text = ZaldeVexTools.GetStringContentFormat("detect_info", new object[]
						{
							RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)),
							destinationName
						});
					}
					radarCell.timeProcessBar.value = elapsedSeconds;
				}
			};
			timer2.doEveryFrame += doEveryFrame;
			// The unhook is kept in two places. Running it again from OnDestroy after a refill
			// already ran it does nothing, because removing a delegate that is no longer
			// subscribed has no effect.
			System.Action unsubscribe = delegate()
			{
				timer2.doEveryFrame -= doEveryFrame;
			};
			this.onDestroyAction += unsubscribe;
			this.cellTimerUnsubscribe[item] = unsubscribe;
			if (ACustomExpression.isGuideRaderWarning)
			{
				ZaldeVexTools.SetPlayerInput(false);
				// When the guided countdown ends, input returns, the guide flag and scripted list
				// are cleared, and the radar view and HUD warning refresh.
				timer2.doTimerDone += delegate()
				{
					ZaldeVexTools.SetPlayerInput(true);
					ACustomExpression.isGuideRaderWarning = false;
					ACustomExpression.guideTttackMeExpeditionTroopList.Clear();
					if (ViewRadarLogic.instance != null)
					{
						ViewRadarLogic.instance.RefreshDataBind();
					}
					if (ViewHUDLogic.Instance != null)
					{
						ViewHUDLogic.Instance.SetRadarWarning();
					}
				};
			}
		}
		else
		{
			radarCell.timeProcessBar.minValue = 0f;
			radarCell.timeProcessBar.maxValue = 1f;
			radarCell.timeProcessBar.value = 1f;
			radarCell.time.text = "??:??:??";
		}
		if (radarInfo.marchfunction.Contains("5"))
		{
			radarCell.playerLv.text = "lv." + leader.playerInfo.playerLevel;
		}
		else
		{
			radarCell.playerLv.text = "lv.??";
		}
		if (ACustomExpression.isGuideRaderWarning)
		{
			ZaldeVexTools.SetImageSprite(radarCell.icon, "gw3");
		}
		else
		{
			// byte.Parse throws if iconId is not a whole number from 0 to 255.
			ZaldeVexTools.SetImageSprite(radarCell.icon, ZaldeVexTools.GetHeadIconID(byte.Parse(leader.playerInfo.iconId), (byte)leader.playerInfo.iconType, ""));
		}
		radarCell.clickCoordinate = delegate()
		{
			// Reads the radar row and the troop list at click time rather than at fill time.
			if (ViewRadarCellAdapter.radarInfo.marchfunction.Contains("2"))
			{
				Vector2 vector2 = MapTool.Position2Coordinate(ViewRadarCellAdapter.attackMeExpeditionTroopList[cellindex].startPosition);
				AChatManager.gotoCoordinate = vector2;
			}
			else
			{
				radarCell.btnCoordinate.enabled = false;
			}
		};
		// Index and troop are copied at fill time, so the more-info click reports the values from
		// this fill.
		int temp = cellindex;
		WorldExpeditionTroop expeditionTroopTemp = radarCell.worldExpeditionTroop;
		radarCell.clickCell += delegate()
		{
			ViewRadarInfoCellAdapter.selectedIndex = temp;
			ViewRadarInfoLogic.worldExpeditionTroop = expeditionTroopTemp;
		};
	}

	public void OnDestroy()
	{
		// Runs every collected unhook, so no timer keeps calling into cells of a destroyed
		// adapter.
		if (this.onDestroyAction != null)
		{
			this.onDestroyAction();
		}
	}

	public static string GetDestinationName(WorldObjectType type)
	{
		// Falls back to the atlas_troopsselect text for any other type; player cities and
		// garrisons share the garrison text.
		string text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
		switch (type)
		{
		case WorldObjectType.MAP_CELL_TYPE_ROLE_CITY:
		case WorldObjectType.MAP_CELL_GARRISON:
			text = ZaldeVexTools.GetStringContentFormat("garrison");
			break;
		case WorldObjectType.MAP_CELL_TYPE_RESOURCE:
			text = ZaldeVexTools.GetStringContentFormat("resourceArea");
			break;
		case WorldObjectType.MAP_CELL_TYPE_FORTRESS:
			text = ZaldeVexTools.GetStringContentFormat("atlas_fortd");
			break;
		case WorldObjectType.MAP_CELL_TYPE_CAMP:
			text = ZaldeVexTools.GetStringContentFormat("barracks_name");
			break;
		}
		return text;
	}
}
