/*
 * Runs step-by-step task guidance. Each public entry point closes open dialogs, resets the shared
 * guideStep through SetGuideStep, and starts a coroutine whose handle it keeps in
 * stepStateMachine. Each coroutine is a chain of while loops, one per guideStep value. A loop
 * yields a frame, polls whether the window, card, building or button it needs exists, then places
 * a guide mask, arrow or spark on it and breaks. These coroutines seldom change guideStep
 * themselves, so a loop whose step is not current is skipped and control falls through to the next
 * loop or to the end. Many coroutines clear stepStateMachine as their last statement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using System.Collections;

/// <summary>
/// 任务指引引导用通用接口和方法封装
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
	#region Guide

	// sparkLoopTime, activeGuide, guideStep, taskStep, guideStepInterval, arrowGo, guideMask: declared in BGuide.cs (the same guide)







	#endregion

	#region 通用任务指引方法

	public void GuideAbandonLand(string worldObjType = "resourcefield")
	{
		// Shares its flow with the four world-object guides below. It targets objects that belong
		// to mine, passes -1 where they pass landLevel999999999, and points at the
		// "new_infp_group_GiveUp" part with tip name "none".
		GuideCloseAllDialogs();
		// All five world-object guides start at branch01 rather than step01;
		// GuideGetWorldObjPartCoroutine does the actual searching.
		SetGuideStep(GuideStep.branch01);
		stepStateMachine =
			StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, -1, WorldBaseObject.WorldObjectBelong.mine, "new_infp_group_GiveUp", "none"));
	}

	// 世界界面引导用户购买土地
	public void GuideExpandLand(string worldObjType = "resourcefield", string tipName = "none")
	{
		// The object belong here is natural and the part is "btn0_1". This is the only world guide
		// in the group that passes the caller's tipName through instead of the literal "none".
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, landLevel999999999,
			WorldBaseObject.WorldObjectBelong.natural, "btn0_1", tipName));
	}

	// 世界界面领取资源（训练）
	public void GuideWorldTrain(string worldObjType = "resourcefield")
	{
		// Targets objects that belong to mine and the "btn_3" part. GuideWorldCollection and
		// GuideWorldSweep are the same call with "btn_1" and "btn_4".
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, landLevel999999999,
			WorldBaseObject.WorldObjectBelong.mine, "btn_3", "none"));
	}

	// 世界界面领取资源（绿色按钮）
	public void GuideWorldCollection(string worldObjType = "resourcefield")
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, landLevel999999999,
			WorldBaseObject.WorldObjectBelong.mine, "btn_1", "none"));
	}

	// 世界界面领取资源（扫荡）
	public void GuideWorldSweep(string worldObjType = "resourcefield")
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, landLevel999999999,
			WorldBaseObject.WorldObjectBelong.mine, "btn_4", "none"));
	}

	/// <summary>
	/// Entry for the army part level-up guide. step01 waits for the task target to match armyId,
	/// then the coroutine navigates and masks that army's card.
	/// </summary>
	public void GuideArmySkillLevelUp(string armyId)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideArmySkillLevelUpCoroutine(armyId));
	}

	IEnumerator GuideArmySkillLevelUpCoroutine(string armyId)
	{
		// Polls once per frame. If the task's target id never equals armyId, the loop keeps
		// waiting for as long as guideStep stays step01.
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			string tarAmyId = TaskDataManager.instance.GetTargetId();
			if (tarAmyId == armyId)
			{
				// Navigation starts once and the loop is left. The next loop runs only if
				// guideStep is step02 when it is checked; otherwise both step02 loops are skipped.
				GuideVisitMap(MapHandlerType.gotoArmyPartLvlUp);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			// Both the card list and the skill props view must be ready. If either is not, this
			// loop breaks at once instead of waiting, and the following loop only waits for the
			// arrow to go.
			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillProps.instance.gotoTarget)
			{
				RectTransform rectTrans;
				var isFind = TryGetArmyRect(armyId, out rectTrans);
				if (isFind)
				{
					SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
					// The arrow sits 15% of the card width to the right of the card's local
					// position. For example, a card 200 wide gives an x offset of 30.
					SetArrow(rectTrans.localPosition + new Vector3(rectTrans.sizeDelta.x * 0.15f, 0, 0), 33);
					break;
				}
			}
			else
			{
				break;
			}
		}

		// This is the same step02 again. Once the mask and arrow are placed, it holds the
		// coroutine until arrowGo becomes null.
		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			if (null == arrowGo)
			{
				break;
			}
		}

		// Reached whether the loops ended by success or because guideStep moved on, so the handle
		// is cleared in both cases.
		stepStateMachine = null;
	}

	/// <summary>
	/// Entry for the army level-up guide. It shares the step01 navigation pattern with
	/// GuideArmySkillLevelUp but goes to gotoArmyLvlUp.
	/// </summary>
	public void GuideArmyLevelUp(string armyId)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideArmyLevelUpCoroutine(armyId));
	}

	IEnumerator GuideArmyLevelUpCoroutine(string armyId)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			string tarAmyId = TaskDataManager.instance.GetTargetId();
			if (tarAmyId == armyId)
			{
				GuideVisitMap(MapHandlerType.gotoArmyLvlUp);
				break;
			}
		}

		// Read once, after the step01 loop, and passed unchanged to SetLevelUp. It is not read
		// again if the task target changes later.
		string levelUp = TaskDataManager.instance.GetTargetParam();

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			// If the views are not ready, the loop breaks without calling SetLevelUp. The idle
			// wait below then ends as soon as the card reports idle.
			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillProps.instance.gotoTarget)
			{
				RectTransform rectTrans;
				var isFind = TryGetArmyRect(armyId, out rectTrans);
				if (isFind)
				{
					// Hands the prompt to GuideArmySkillUrpcCard with its mask argument set to
					// false. No SetGuideMask call is made in this coroutine.
					GuideArmySkillUrpcCard.instance.SetLevelUp(armyId, levelUp, mask: false);
					break;
				}
			}
			else
			{
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			// Holds the coroutine while the card's GUI state is anything other than idle.
			if (GuideArmySkillUrpcCard.instance.currState == GuideArmySkillUrpcCard.GUIState.idle)
			{
				break;
			}
		}

		stepStateMachine = null;
	}

	/// <summary>
	/// Entry for the conscription guide. troopID selects the camp button later, and the dialog
	/// texts are passed through to the coroutine.
	/// </summary>
	public void GuideConscription(byte troopID, string prefabName, string name, string content, string headIcon = null)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideConscriptionCoroutine(troopID, prefabName, name, content, headIcon));
	}

	IEnumerator GuideConscriptionCoroutine(byte troopID, string prefabName, string name, string content,
		string headIcon = null)
	{
		// This loop waits on no condition. After one frame it navigates to the city centre when
		// the task target id is the literal "none", otherwise to the army detail for troopID, and
		// breaks.
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			var amyID = TaskDataManager.instance.GetTargetId();
			if (string.Equals(amyID, "none"))
			{
				GuideVisitMap(MapHandlerType.gotoCityCenter);
			}
			else
			{
				GuideVisitMap(MapHandlerType.gotoArmyDetail, troopID);
			}

			break;
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			if (ViewCardsListAdapter.instance.IsVisible)
			{
				RectTransform rectTrans;
				// Looks up the card keyed "proto_card01" in the adapter's rect dictionary. Until
				// that card exists, continue skips to the next pass, which yields a frame first.
				if (!TryGetArmyRect("proto_card01", out rectTrans)) continue;
				SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;

			// Moves on once the card mask has finished or no mask is set. troopID indexes btnCamps
			// directly, so it must be within that array's range.
			if (null == guideMask || guideMask.finished)
			{
				var camp = ViewPanelArmies.instance.btnCamps[troopID];
				var studioRect = ((RectTransform) camp.transform);
				SetGuideMask(studioRect.localPosition, studioRect.sizeDelta, MaskType.RecTrans);
				GuideSparkCamp(troopID);
				break;
			}
		}

		while (GuideStep.step04 == guideStep)
		{
			yield return null;

			// Ends without a mask if the gem dialog is not open or its bIsCensorship flag is set.
			// Otherwise it waits until the recycle button is visible on screen.
			if (UIWindowSystem.IsPresent(typeof(ViewSpendGems)))
			{
				ViewSpendGems dialog = ViewSpendGems.instance;

				if (!dialog.bIsCensorship)
				{
					RectTransform rectTrans = dialog.m_GuideRecycleCameBtn.transform as RectTransform;

					if (IsVisibleInScreen(rectTrans))
					{
						dialog.gameObject.SetActive(true);
						// The button is made non-interactable while the mask covers it. The block
						// after the step05 loop makes it interactable again, however the loops
						// ended.
						rectTrans.transform.GetComponent<Button>().interactable = false;
						SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
						break;
					}
				}
				else
				{
					break;
				}
			}
			else
			{
				break;
			}
		}

		while (GuideStep.step05 == guideStep)
		{
			yield return null;

			// Waits only for guideMask to become null; whether the mask finished is not checked.
			if (null == guideMask)
			{
				break;
			}
		}

		// Restores the recycle button's interactable flag turned off in step04. It checks that the
		// dialog is still open and not in censorship mode before touching it.
		if (UIWindowSystem.IsPresent(typeof(ViewSpendGems)))
		{
			ViewSpendGems dialog = ViewSpendGems.instance;

			if (!dialog.bIsCensorship)
			{
				RectTransform rectTrans = dialog.m_GuideRecycleCameBtn.transform as RectTransform;
				rectTrans.transform.GetComponent<Button>().interactable = true;
			}
		}

		// The target message is processed only when the guide tips dialog is both present and the
		// top window. A tips dialog hidden under another window is left as it is.
		if (UIWindowSystem.IsPresent(typeof(ViewGuideTipsDialog)) &&
		    UIWindowSystem.instance.GetTopWindow() == typeof(ViewGuideTipsDialog))
		{
			TaskGuideStateContext.shareInstance.processTargetMsg();
		}

		stepStateMachine = null;
	}

	/// <summary>
	/// Picks the troop group with the highest TroopLimitCount. The strict &gt; keeps the first of
	/// equal groups in dictionary order: counts 3, 5, 5 select the first 5. When every count is 0,
	/// maxArmyCountGroup stays null.
	/// </summary>
	public void GuideConscription2Limit(int limit)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		int maxCount = 0;
		TroopGroup maxArmyCountGroup = null;
		foreach (var pair in Singleton<ArmyTroopManager>.Instance.ArmyTroopDict)
		{
			TroopGroup armyTroopGroup = pair.Value;
			if (armyTroopGroup.TroopLimitCount() > maxCount)
			{
				maxCount = armyTroopGroup.TroopLimitCount();
				maxArmyCountGroup = armyTroopGroup;
			}
		}

		stepStateMachine = StartCoroutine(GuideConscription2LimitCoroutine(maxArmyCountGroup, limit));
	}

	IEnumerator GuideConscription2LimitCoroutine(TroopGroup maxArmyCountGroup, int limit)
	{
		// Two loops run on step01. This one waits for the armies panel to be present; the next
		// triggers train for the chosen group.
		while (guideStep == GuideStep.step01)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewPanelArmies)))
			{
				break;
			}
		}

		while (guideStep == GuideStep.step01)
		{
			yield return null;
			// With a null group this loop never calls onTrainClick and keeps polling for as long
			// as guideStep is step01.
			if (maxArmyCountGroup != null)
			{
				ViewPanelArmies.instance.onTrainClick(maxArmyCountGroup.troopID);
				break;
			}
		}

		while (guideStep == GuideStep.step02)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewArmyBarrack)))
			{
				// Masks the whole barrack window first. step03 waits for that mask to finish
				// before circling the train button.
				SetGuideMask(ViewArmyBarrack.instance.transform as RectTransform);
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;
			if (null == guideMask || guideMask.finished)
			{
				if (null != maxArmyCountGroup)
				{
					// Selects the group's troop in the barrack, then circles the train button with
					// a 200 by 200 mask centred on its local position.
					ViewArmyBarrack.instance.onTrainClick(maxArmyCountGroup.troopID);
					RectTransform rect = ViewArmyBarrack.instance.ArmyTrainBtn.transform as RectTransform;
					Vector3 armyPos = rect.localPosition;
					SetGuideMask(armyPos, new Vector2(200, 200), MaskType.Circle, 35);
					break;
				}
			}
		}

		while (GuideStep.step04 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewPopWindow)))
			{
				// The pop window's confirm button is masked only once the group's TroopLimitCount
				// has reached limit. Before that the loop keeps polling every frame.
				if (null != maxArmyCountGroup && maxArmyCountGroup.TroopLimitCount() >= limit)
				{
					RectTransform rect = ViewPopWindow.instance.m_ConfirmBtn.transform as RectTransform;
					SetGuideMask(rect);
					break;
				}
			}
		}

		stepStateMachine = null;
	}

	public void GuideDecomposeArmy()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideDecomposeArmyCoroutine());
	}

	/// <summary>
	/// Same outline as the conscription-to-limit guide: first the whole barrack is masked, then the
	/// recycle button is circled, then the confirm button is masked.
	/// </summary>
	IEnumerator GuideDecomposeArmyCoroutine()
	{
		while (guideStep == GuideStep.step01)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewArmyBarrack)))
			{
				SetGuideMask(ViewArmyBarrack.instance.transform as RectTransform);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			if (null == guideMask || guideMask.finished)
			{
				// The recycle button is circled only when the barrack has a troop group whose
				// TroopLimitCount is at least 1. A group with 0 keeps the loop waiting.
				if (null != ViewArmyBarrack.instance.armyTroopGroup &&
				    ViewArmyBarrack.instance.armyTroopGroup.TroopLimitCount() >= 1)
				{
					RectTransform rectTrans = ViewArmyBarrack.instance.ArmyRecycleBtn.transform as RectTransform;
					Vector3 armyPos = rectTrans.localPosition;
					SetGuideMask(armyPos, new Vector2(200, 200), MaskType.Circle, 35);
					break;
				}
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewPopWindowWithItem)))
			{
				// Masks the confirm button of the item pop window as soon as that window is open.
				RectTransform rectTrans = ViewPopWindowWithItem.instance.m_ConfirmBtn.transform as RectTransform;
				SetGuideMask(rectTrans);
				break;
			}
		}

		stepStateMachine = null;
	}

	#endregion

	#region 领地教学

	public void GuideCG1()
	{
		// These ten completion messages are sent before any dialog is closed or the step is set.
		// Their ids do not appear anywhere else in this file.
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0101");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0102");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0103");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0104");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0105");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0106");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0107");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0108");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0109");
		AGuide.SendGuideCompletedMessage("FTUE_PHASE_0110");

		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideCG1Coroutine());
	}

	IEnumerator GuideCG1Coroutine()
	{
		// Skips one frame up front because the loops below yield at the end of each pass, not at
		// the start.
		yield return null;
		while (GuideStep.step01 == guideStep)
		{
			// Reads as (mask set and finished) or no mask at all. Clearing guideMask keeps this
			// true on later passes, so the raycast and camera move are started again each frame
			// while guideStep stays step01.
			if (null != guideMask && guideMask.finished || null == guideMask)
			{
				guideMask = null;
				Transform worldTrans = CGMapManager.instance.myScrollRect.content;
				// Shifting 1 by the layer index turns the "IndoorResource" layer into a single-bit
				// mask for the raycast.
				LayerMask tarLayer = 1 << LayerMask.NameToLayer("IndoorResource");

				// A zero direction makes this a point query. It returns the IndoorResource
				// collider under that fixed world point, at any depth, because both depth bounds
				// are infinite.
				RaycastHit2D rayHit =
					Physics2D.Raycast(new Vector2(3174f, 3780f), Vector2.zero, float.PositiveInfinity, tarLayer,
						float.NegativeInfinity, float.PositiveInfinity);
				if (null != rayHit && null != rayHit.collider)
				{
					Vector3 originPos = rayHit.collider.transform.position;
					// Tweens the map content to the hit collider's y and an x that is 1000 less
					// than the collider's x over 1.5 seconds. For example, a collider at x 4000
					// sends the content to x 3000. onStepComplete runs when the tween completes.
					CGMoveCameraToPos(originPos.x - 1000, originPos.y, 1.5f, onStepComplete);
				}
			}

			yield return null;
		}

		while (GuideStep.step02 == guideStep)
		{
			// Advances once the world map is in Single interaction mode. onStepComplete may run on
			// every frame until guideStep leaves step02.
			if (WorldMap.instance.worldInteractMode == WorldInteractMode.Single)
			{
				onStepComplete();
			}

			yield return null;
		}

		while (GuideStep.step03 == guideStep)
		{
			guideMask = null;
			Vector3 tarPos = new Vector3(2460, 1168f);
			TestObject to = TestObject.instance;
			Vector3 cameraPos = WorldCamera.instance.transform.position;
			// The arrow is offset from tarPos by 85 * 2.8 = 238 units left and up, and its z is
			// set to the camera's z plus 10. The rotation vector is (0, 180, 45).
			SetArrow(tarPos + new Vector3(-85 * 2.8f, 85 * 2.8f, cameraPos.z + 10), new Vector3(0f, 180f, 45f), 31,
				0.6f);
			SetGuideMask(tarPos);
			// sparkLoopTime is a field shared with the rest of the class, so 1.5 stays in effect
			// for later spark calls that read it, such as GuideSparkWithBuilding.
			sparkLoopTime = 1.5f;
			LTDescr loopTD = GuideSparkLoopWith("IndoorResource", 1000, 500, sparkLoopTime);

			// Holds the coroutine inside the step until guideMask.finished turns true. After that,
			// the looping spark tween is cancelled only if it still has a target transform.
			while (!guideMask.finished)
			{
				yield return null;
			}

			if (null != loopTD && loopTD.toTrans != null)
			{
				LeanTween.cancel(loopTD.cancelId);
			}

			onStepComplete();
		}

		while (GuideStep.step04 == guideStep)
		{
			// Checks before yielding, so a resource building window that is already open is
			// detected on the same frame the loop is reached.
			if (UIWindowSystem.IsPresent(typeof(ViewResourceBuilding)))
			{
				break;
			}

			yield return null;
		}

		while (GuideStep.step05 == guideStep)
		{
			if (UIWindowSystem.IsPresent(typeof(ViewResourceBuilding)))
			{
				// A bare GameObject with a RectTransform serves as a world-canvas anchor for the
				// mask at a fixed position. This coroutine never destroys it.
				RectTransform tarRect = new GameObject().AddComponent<RectTransform>();
				((RectTransform) tarRect.transform).position = new Vector3(3180f, 1576f, 0.5f);

				SetGuideMask(tarRect, CanvasType.World);
				GuideVisitMap(MapHandlerType.gotoSourceBuilding);

				break;
			}

			yield return null;
		}

		// The second step05 loop waits for the world-space mask to finish. With no mask set, it
		// yields each frame until guideStep changes.
		while (guideStep == GuideStep.step05)
		{
			if (null != guideMask && guideMask.finished)
			{
				break;
			}
			else
			{
				yield return null;
			}
		}

		while (guideStep == GuideStep.step06)
		{
			ViewGuideGetResource resource = ViewGuideGetResource.instance;

			// Waits for the resource view to have its produce image. It then sparks the view's
			// content, sets the image sprite for the goal's resource type, and moves the image
			// along x to show progress.
			if (null != resource.produceImg)
			{
				GuideSparkWith(resource.transform as RectTransform, resource.content.transform as RectTransform);

				Vector3 curPos = resource.produceImg.transform.localPosition;

				AGuide.ScrollDataItem nextItem = AGuide.instance.GetNextGuide();

				// The current goal is the first child of the first child of the next guide item.
				// When that item has no children, curGuideInfo is null and the image keeps its
				// position.
				AGuide.GuideContent curGuideInfo = nextItem.content.children.Count > 0
					? nextItem.content.children[0].content.children[0]
					: null;

				int finish = -1;
				int target = -1;
				if (curGuideInfo != null && curGuideInfo.type == (int) AGuide.GuidePanelType.collectOutPut)
				{
					if (curGuideInfo.subType == (int) AGuide.GuideSubType.food)
					{
						resource.produceImg.sprite = StaticData.LoadIcon("icon_big_food");
						// Each resource's progress is its output minus its used amount, measured
						// against the goal's body value.
						finish = CityData.instance.mOutputFood - CityData.instance.mUsedFood;
						target = curGuideInfo.body.val;
					}
					else if (curGuideInfo.subType == (int) AGuide.GuideSubType.wood)
					{
						resource.produceImg.sprite = StaticData.LoadIcon("icon_big_wood");
						finish = CityData.instance.mOutputWood - CityData.instance.mUsedWood;
						target = curGuideInfo.body.val;
					}
					else if (curGuideInfo.subType == (int) AGuide.GuideSubType.iron)
					{
						resource.produceImg.sprite = StaticData.LoadIcon("icon_big_iron");
						finish = CityData.instance.mOutputIron - CityData.instance.mUsedIron;
						target = curGuideInfo.body.val;
					}
					else if (curGuideInfo.subType == (int) AGuide.GuideSubType.stone)
					{
						resource.produceImg.sprite = StaticData.LoadIcon("icon_blue_wood");
						finish = CityData.instance.mOutputStone - CityData.instance.mUsedStone;
						target = curGuideInfo.body.val;
					}

					// Uses integer math: x = 230 * finish / target. For example, finish 50 and
					// target 200 give 11500 / 200 = 57. If the subtype matches none of the four
					// cases, finish and target both stay -1 and x becomes 230.
					curPos.x = 230 * finish / target;
				}

				resource.produceImg.transform.localPosition = curPos;
				break;
			}

			yield return null;
		}

		while (GuideStep.step07 == guideStep)
		{
			// When the next guide sub-step is GUIDE_COLLECT_OUTPUT, the wooden board gets a
			// DelayDestroy and is masked. Otherwise the resource view is destroyed and its window
			// closed. Both branches break the task guide and leave the loop.
			if (GameConstants.GUIDE_COLLECT_OUTPUT == AGuide.instance.GetNextGuide().nextSubStep)
			{
				ViewWoodenBoard.instance.gameObject.AddComponent<DelayDestroy>();
				var board = ViewWoodenBoard.instance;
				SetGuideMask(board.transform as RectTransform);
				BreakTaskGuide();
				break;
			}
			else
			{
				ViewGuideGetResource resource = ViewGuideGetResource.instance;
				Destroy(resource.gameObject);
				UIWindowSystem.instance.Close(typeof(ViewGuideGetResource));

				BreakTaskGuide();
				break;
			}
		}

		// Ends after one more end-of-frame wait. Unlike most coroutines here, this one does not
		// clear stepStateMachine.
		yield return new WaitForEndOfFrame();
	}

	void CGMoveCameraToPos(float x, float y, float time, Action onStepComplete)
	{
		Transform worldTrans = CGMapManager.instance.myScrollRect.content;

		// Stopping the scroll rect's movement first zeroes its velocity, so inertia does not move
		// the content while the tween runs.
		CGMapManager.instance.myScrollRect.StopMovement();

		// Uses OutSine easing over time seconds. The callback is attached with OnComplete, so it
		// fires only if the tween reaches its end.
		worldTrans.DOMove(new Vector2(x, y), time)
			.SetEase(Ease.OutSine).OnComplete(() => onStepComplete());
	}

	#endregion

	#region 伽玛二期教学

	public void GuideCG2()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideCG2Coroutine());
	}

	IEnumerator GuideCG2Coroutine()
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;
			// Looks up the BID_ABANDONED_LAND building every frame until it exists. The map then
			// scrolls to it over 0.5 s, and the upgrade window opens for that id in the scroll
			// callback.
			BuildingInfo buildingInfo = Framework.ZaldeVexTools.GetBuildingInfo(ZaldeVexTools.BID_ABANDONED_LAND);
			if (buildingInfo != null)
			{
				GotoObject.instance.map.DoScrollToLandById(buildingInfo.uniqueId, 0.5f, false,
					done =>
					{
						UIWindowSystem.instance.OpenWindow(typeof(ViewBuildingUpgradeNew),
							new object[] {ZaldeVexTools.BID_ABANDONED_LAND});
					});
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			ViewBuildingUpgradeNew viewBuilding = ViewBuildingUpgradeNew.instance;
			if (viewBuilding != null)
			{
				// Once the taskNew guide task is finished, the accelerate button is masked. Before
				// that, the upgrade button is masked, but only after the view reports gotoTarget.
				// If the view is gone, the loop ends without a mask.
				if (GuideTask.shared.Finished(GuideTask.Task.taskNew) && viewBuilding.btnUpgradeAcc != null)
				{
					SetGuideMask(viewBuilding.btnUpgradeAcc.transform as RectTransform);
					break;
				}
				else
				{
					if (viewBuilding.gotoTarget)
					{
						SetGuideMask(viewBuilding.btnUpgrade.transform as RectTransform);
						break;
					}
				}
			}
			else
			{
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;

			// If taskNew is finished and the view is gone, the guide restarts from step01 with a
			// new coroutine. This loop then exits because guideStep is no longer step03. In the
			// other cases BreakTaskGuide is called on each pass until guideStep leaves step03.
			if (GuideTask.shared.Finished(GuideTask.Task.taskNew))
			{
				ViewBuildingUpgradeNew viewBuilding = ViewBuildingUpgradeNew.instance;
				if (viewBuilding != null)
				{
					BreakTaskGuide();
				}
				else
				{
					SetGuideStep(GuideStep.step01);
					stepStateMachine = StartCoroutine(GuideCG2Coroutine());
				}
			}
			else
			{
				BreakTaskGuide();
			}
		}
	}

	#endregion

	#region 签到

	public void GuideCG3()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideCG3Coroutine());
	}

	IEnumerator GuideCG3Coroutine()
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;
			// Waits until a "WelfareCenter" building exists before navigating to it.
			BuildingInfo buildingInfo = Framework.ZaldeVexTools.GetBuildingInfo("WelfareCenter");
			if (buildingInfo != null)
			{
				GuideVisitMap(MapHandlerType.gotoWelfareCenter);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				ViewWelfareCenter viewBuilding = ViewWelfareCenter.instance;
				if (viewBuilding != null)
				{
					// Masks the "SubTabBtn1" child of the welfare centre window once it is found.
					Transform tran = viewBuilding.transform.FindChild("SubTabBtn1");
					if (tran != null)
					{
						SetGuideMask(tran as RectTransform);
						break;
					}
				}
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				ViewWelfareCenter viewBuilding = ViewWelfareCenter.instance;
				// Calls OnClickSubBtn1 every frame until the sign-7 page flag turns true, then
				// masks the whole window.
				if (ViewWelfareCenter.IsInSign7PageFlag())
				{
					SetGuideMask(viewBuilding.transform as RectTransform);
					break;
				}
				else
				{
					viewBuilding.OnClickSubBtn1(); //Sign 7 Days
				}
			}
		}
	}

	#endregion 签到

	/// <summary>
	/// Uses the same setup as the other CG entries and starts GuideCG4Coroutine at step01.
	/// </summary>
	public void GuideCG4()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideCG4Coroutine());
	}

	#region 签到30天的打点修复

	public void GuideSign7Days()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		// Without a "WelfareCenter" building no coroutine starts, although the dialogs have
		// already been closed and guideStep reset.
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("WelfareCenter");
		if (buildingInfo != null)
		{
			stepStateMachine = StartCoroutine(GuideSign7DaysCoroutine(buildingInfo));
		}
	}

	private IEnumerator GuideSign7DaysCoroutine(BuildingInfo buildingInfo)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;
			if (buildingInfo != null)
			{
				// Sparks, then selects the building by dispatching a CB_SELECT building command
				// carrying its uniqueId.
				GuideSparkBuilding();

				ZaldeVex.CommandBuilding cmd = new ZaldeVex.CommandBuilding();
				cmd.uniqueId = buildingInfo.uniqueId;
				cmd.type = ZaldeVex.CommandBuilding.CB_SELECT;
				SimpleEventDispatcher.instance.Dispatch(cmd);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				ViewWelfareCenter instance = ViewWelfareCenter.instance;
				// Only when the welfare centre reports isSign7Days is the VIP flag turned off and
				// sub-tab "1" triggered. The flag is set before the tab switch.
				if (instance.isSign7Days)
				{
					TaskGuide.instance.SetNoShopActiveVIP();
					instance.TriggerSubBtn("1"); //30天
					break;
				}
			}
		}

		while (guideStep == GuideStep.step03)
		{
			yield return null;

			// Waits until the month-sign page is active and its reward list has finished filling,
			// so the day cells exist before they are looked up.
			if (IsMonthSignActive() && Is30RewardFillDone())
			{
				DateTime cur = TimeUtils.getCurTime();
				int sigDay = 1;
				RectTransform rt;
				// Targets day 1's cell. If it is missing, the arrow and mask fall back to this
				// component's own transform and the tweens with id "ViewMonthSignDayCanvas(Clone)"
				// are paused; otherwise those tweens are played.
				if (!TryGet30RewardRectTrans(sigDay, out rt))
				{
					rt = (RectTransform) transform;
					DOTween.Pause("ViewMonthSignDayCanvas(Clone)");
				}
				else
				{
					DOTween.Play("ViewMonthSignDayCanvas(Clone)");
				}

				arrowGo = SetArrow(rt.gameObject, 60, ZaldeVexConst.ArrowDirection.Up);
				SetGuideMask(rt);
				break;
			}
			else
			{
				// While waiting, the coroutine ends outright if the welfare centre is open but has
				// no "SubTabBtn" child.
				if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
				{
					Transform tran = ViewWelfareCenter.instance.transform.FindChild("SubTabBtn");
					if (tran == null)
					{
						yield break;
					}
				}
			}
		}

		while (guideStep == GuideStep.step04)
		{
			yield return null;

			// Looks for the reward cell named "31" each frame, with the same early exit when
			// SubTabBtn is gone.
			int sigDay = 31;
			RectTransform rt;

			if (!TryGet30RewardRectTrans(sigDay, out rt))
			{
				sigDay = 1;
			}
			else
			{
				arrowGo = SetArrow(rt.gameObject, 60, ZaldeVexConst.ArrowDirection.Up);
				SetGuideMask(rt);
				break;
			}

			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				Transform tran = ViewWelfareCenter.instance.transform.FindChild("SubTabBtn");
				if (tran == null)
				{
					yield break;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors GuideSign7Days: it starts GuideSign30DaysCoroutine only when a "WelfareCenter"
	/// building exists.
	/// </summary>
	public void GuideSign30Days()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("WelfareCenter");
		if (buildingInfo != null)
		{
			stepStateMachine = StartCoroutine(GuideSign30DaysCoroutine(buildingInfo));
		}
	}

	private void SetNoShopActiveVIP()
	{
		// Sets a static flag on ViewMonthSignLogic, so the change lasts beyond this guide until
		// something sets it again.
		ViewMonthSignLogic.IsShowActiveVIP = false;
	}

	private bool Is30RewardFillDone()
	{
		// True once the reward list is no longer running its data fill.
		return !ViewMonthSignLogic.instance.rewardList.fillDataRuning;
	}

	private bool TryGet30RewardRectTrans(int sigDay, out RectTransform rectTrans)
	{
		bool result = false;
		rectTrans = null;
		// Reward cells are children named by their day number, so day 1 is looked up as "1". When
		// no such child exists, the method returns false with rectTrans null.
		Transform tran = ViewMonthSignLogic.instance.rewardList.transform.FindChild(sigDay.ToString());
		if (tran != null)
		{
			result = true;
			rectTrans = tran.GetComponent<RectTransform>();
		}

		return result;
	}

	// 幸运转盘
	public void TurnLuckyTable()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);

		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("WelfareCenter");

		if (buildingInfo != null)
		{
			stepStateMachine = StartCoroutine(TurnLuckyTableCoroutine(buildingInfo));
		}
	}

	IEnumerator TurnLuckyTableCoroutine(BuildingInfo buildingInfo)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;
			if (buildingInfo != null)
			{
				// Selects the welfare centre through the same CB_SELECT dispatch as the sign-in
				// guides.
				GuideSparkBuilding();

				ZaldeVex.CommandBuilding cmd = new ZaldeVex.CommandBuilding();
				cmd.uniqueId = buildingInfo.uniqueId;
				cmd.type = ZaldeVex.CommandBuilding.CB_SELECT;
				SimpleEventDispatcher.instance.Dispatch(cmd);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				// Sparks, switches to sub-tab "5" and masks "Btn_TurnTable" under "SubTabBtn". The
				// button is looked up after the tab switch.
				GuideSparkCommon();
				ViewWelfareCenter instance = ViewWelfareCenter.instance;

				Transform tran = instance.transform.FindChild("SubTabBtn");
				if (tran != null)
				{
					instance.TriggerSubBtn("5");
					Transform btnT = tran.FindChild("Btn_TurnTable");
					SetGuideMask(btnT as RectTransform);
					break;
				}
			}
		}
	}

	#endregion

	#region 工厂建造

	// 工厂建造任务指引修复
	public void GuideRepair(string buildingId)
	{
		GuideCloseAllDialogs();
		// GetBuildingInfo's result is captured once. If it is null, the branch01 loop keeps
		// polling for as long as guideStep stays branch01, because nothing refreshes it.
		SetGuideStep(GuideStep.branch01);
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);
		stepStateMachine = StartCoroutine(GuideRepairCoroutine(buildingInfo));
	}

	IEnumerator GuideRepairCoroutine(BuildingInfo buildingInfo)
	{
		while (guideStep == GuideStep.branch01)
		{
			yield return null;

			if (buildingInfo != null)
			{
				Vector2 buildPos = new Vector2(buildingInfo.gridPosX, buildingInfo.gridPosY);
				// Moves the main base view to the building's grid cell and sparks the building on
				// arrival, using the shared sparkLoopTime.
				GotoObject.instance.map.MoveToMainBaseOneToThree(buildPos,
					() => { GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime); }, true);
				break;
			}
		}

		while (guideStep == GuideStep.step01)
		{
			yield return null;
			if (buildingInfo != null)
			{
				GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime);

				// Sparks again and selects the building by dispatching a CB_SELECT command with
				// its uniqueId.
				ZaldeVex.CommandBuilding cmd = new ZaldeVex.CommandBuilding();
				cmd.uniqueId = buildingInfo.uniqueId;
				cmd.type = ZaldeVex.CommandBuilding.CB_SELECT;
				SimpleEventDispatcher.instance.Dispatch(cmd);
				break;
			}
		}

		while (guideStep == GuideStep.step02)
		{
			yield return null;
			if (UIWindowSystem.IsPresent(typeof(ViewBuildingUpgradeNew)))
			{
				// Once itemObGet is finished, the guide needs serverState 6. It masks
				// "BtnBuildCostOne", falls back to "BtnBuildCostTwo", and otherwise breaks the
				// task guide.
				if (GuideTask.shared.Finished(GuideTask.Task.itemObGet))
				{
					if (IsRepairShopWorking(buildingInfo))
					{
						Transform transBuild = null;
						Transform parent = ViewBuildingUpgradeNew.instance.transform;
						Transform transBtn = parent.FindChild("BuildingUI/BtnBuildCostOne");
						if (transBtn != null)
						{
							transBuild = transBtn;
						}
						else
						{
							transBtn = parent.FindChild("BuildingUI/BtnBuildCostTwo");
							transBuild = transBtn;
						}

						if (transBuild != null)
						{
							SetGuideMask(transBuild as RectTransform);
							break;
						}
					}
					else
					{
						BreakTaskGuide();
					}
				}
				else
				{
					// Before itemObGet is finished, and only once the view sets gotoTarget, the
					// button lookup order is "BtnBuild", then "BtnBuildCostOne", then
					// "BtnBuildCostTwo".
					if (ViewBuildingUpgradeNew.instance.gotoTarget)
					{
						if (buildingInfo != null)
						{
							Transform transBuild = null;
							Transform parent = ViewBuildingUpgradeNew.instance.transform;
							Transform transBtn = parent.FindChild("BuildingUI/BtnBuild");
							if (transBtn != null)
							{
								transBuild = transBtn;
							}
							else
							{
								transBtn = parent.FindChild("BuildingUI/BtnBuildCostOne");
								if (transBtn != null)
								{
									transBuild = transBtn;
								}
								else
								{
									transBtn = parent.FindChild("BuildingUI/BtnBuildCostTwo");
									transBuild = transBtn;
								}
							}

							if (transBuild != null)
							{
								SetGuideMask(transBuild as RectTransform);
								break;
							}
						}
					}
				}
			}
			else
			{
				// While the upgrade window is closed, a building whose state name is "building"
				// breaks the guide. Any other state keeps the loop waiting.
				if (buildingInfo != null)
				{
					BuildingState state = buildingInfo.state;
					if (state != null)
					{
						if (state.name.Equals("building"))
						{
							BreakTaskGuide();
						}
					}
				}
			}
		}

		while (guideStep == GuideStep.step03)
		{
			yield return null;
			if (buildingInfo != null)
			{
				// step03 repeats the cost-button lookup but checks serverState before the window.
				// A building not in state 6 breaks the guide on each pass.
				if (IsRepairShopWorking(buildingInfo))
				{
					if (UIWindowSystem.IsPresent(typeof(ViewBuildingUpgradeNew)))
					{
						Transform transBuild = null;
						Transform parent = ViewBuildingUpgradeNew.instance.transform;
						Transform transBtn = parent.FindChild("BuildingUI/BtnBuildCostOne");
						if (transBtn != null)
						{
							transBuild = transBtn;
						}
						else
						{
							transBtn = parent.FindChild("BuildingUI/BtnBuildCostTwo");
							transBuild = transBtn;
						}

						if (transBuild != null)
						{
							RectTransform rt = transBuild as RectTransform;
							SetGuideMask(rt);
							break;
						}
					}
				}
				else
				{
					BreakTaskGuide();
				}
			}
		}
	}

	bool IsRepairShopWorking(BuildingInfo buildingInfo)
	{
		// Compares serverState with the single value 6.
		return buildingInfo.serverState == 6; // 建筑升级完成
	}

	#endregion

	#region 领奖中心

	public void GetOnlineReward()
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GetOnlineRewardCoroutine());
	}

	IEnumerator GetOnlineRewardCoroutine()
	{
		while (guideStep == GuideStep.step01)
		{
			yield return null;
			// Switches to sub-tab "2" and invokes the "Btn_OnlineReawrdCenter" click in code, then
			// sparks and masks that same button.
			if (UIWindowSystem.IsPresent(typeof(ViewWelfareCenter)))
			{
				ViewWelfareCenter instance = ViewWelfareCenter.instance;
				Transform tran = instance.transform.FindChild("SubTabBtn");
				if (tran != null)
				{
					instance.TriggerSubBtn("2");
					Transform btnT = tran.FindChild("Btn_OnlineReawrdCenter");
					btnT.GetComponent<Button>().onClick.Invoke();
					GuideSparkCommon();
					SetGuideMask(btnT as RectTransform);
					break;
				}
			}
		}
	}

	#endregion

	#region 生产资源

	public void ImproveResourceOutputFull(string buildingId, string talkMsg)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);
		BuildingInfo cityCenter = ZaldeVexTools.GetBuildingInfo("CityCenter");
		stepStateMachine = StartCoroutine(ImproveResourceOutputFullCoroutine(buildingInfo, cityCenter, talkMsg));
	}

	IEnumerator ImproveResourceOutputFullCoroutine(BuildingInfo buildingInfo, BuildingInfo cityCenter, string talkMsg)
	{
		// branch01 moves to the building and sparks it. step01 repeats the same move and spark
		// when guideStep reaches it.
		while (guideStep == GuideStep.branch01)
		{
			yield return null;

			if (buildingInfo != null)
			{
				Vector2 buildPos = new Vector2(buildingInfo.gridPosX, buildingInfo.gridPosY);
				GotoObject.instance.map.MoveToMainBaseOneToThree(buildPos,
					() => { GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime); }, true);
				break;
			}
		}

		while (guideStep == GuideStep.step01)
		{
			yield return null;
			if (buildingInfo != null)
			{
				Vector2 buildPos = new Vector2(buildingInfo.gridPosX, buildingInfo.gridPosY);
				GotoObject.instance.map.MoveToMainBaseOneToThree(buildPos,
					() => { GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime); }, true);
				break;
			}
		}

		while (guideStep == GuideStep.step02)
		{
			yield return null;
			if (buildingInfo != null)
			{
				// Selects the building with a CB_SELECT command dispatch.
				ZaldeVex.CommandBuilding cmd = new ZaldeVex.CommandBuilding();
				cmd.uniqueId = buildingInfo.uniqueId;
				cmd.type = ZaldeVex.CommandBuilding.CB_SELECT;
				SimpleEventDispatcher.instance.Dispatch(cmd);
				break;
			}
		}

		while (guideStep == GuideStep.step03)
		{
			yield return null;
			// Masks the output button once production is in state 1 or 2 and the production window
			// is open. Any other result breaks the guide on each pass until guideStep changes.
			if (HasResourcesCollect(buildingInfo))
			{
				if (UIWindowSystem.IsPresent(typeof(ViewProductionSrc)))
				{
					ViewProductionSrc viewBuilding = ViewProductionSrc.instance;
					SetGuideMask(viewBuilding.btnSrcOutput.transform as RectTransform);
					break;
				}
			}
			else
			{
				BreakTaskGuide();
			}
		}
	}

	bool HasResourcesCollect(BuildingInfo buildingInfo)
	{
		IBuildingComponent go;
		// A building without a "production" component returns false. A found component is cast to
		// Production before its state is read.
		if (buildingInfo.componentDic.TryGetValue("production", out go))
		{
			Production production = (Production) go;
			return production.state == 1 || production.state == 2; //准备收集 正在生产
		}

		return false;
	}

	// 提高生产速度
	public void ImproveResourceOutputPart(string buildingId)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.branch01);
		BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);
		BuildingInfo cityCenter = ZaldeVexTools.GetBuildingInfo("CityCenter");
		stepStateMachine = StartCoroutine(ImproveResourceOutputPartCoroutine(buildingInfo, cityCenter));
	}

	/// <summary>
	/// Follows the same move, spark and select pattern as the full-output guide, then masks the
	/// reinforce button instead of the output button.
	/// </summary>
	IEnumerator ImproveResourceOutputPartCoroutine(BuildingInfo buildingInfo, BuildingInfo cityCenter)
	{
		while (guideStep == GuideStep.branch01)
		{
			yield return null;

			if (buildingInfo != null)
			{
				Vector2 buildPos = new Vector2(buildingInfo.gridPosX, buildingInfo.gridPosY);
				GotoObject.instance.map.MoveToMainBaseOneToThree(buildPos,
					() => { GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime); }, true);
				break;
			}
		}

		while (guideStep == GuideStep.step01)
		{
			yield return null;
			if (buildingInfo != null)
			{
				GuideSparkWithBuilding(buildingInfo.ID, 0, sparkLoopTime);

				ZaldeVex.CommandBuilding cmd = new ZaldeVex.CommandBuilding();
				cmd.uniqueId = buildingInfo.uniqueId;
				cmd.type = ZaldeVex.CommandBuilding.CB_SELECT;
				SimpleEventDispatcher.instance.Dispatch(cmd);
				break;
			}
		}

		while (guideStep == GuideStep.step02)
		{
			yield return null;

			if (UIWindowSystem.IsPresent(typeof(ViewProductionSrc)))
			{
				ViewProductionSrc viewBuilding = ViewProductionSrc.instance;
				SetGuideMask(viewBuilding.btnReInforce.transform as RectTransform);
				break;
			}
		}
	}

	#endregion

	#region 军官学院学习技能

	public void GuideActiveArmy(string armyId)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		// Starts GuideArmyBackpackCoroutine, which mirrors the skill level-up flow but checks the
		// skill backpack view and uses the default mask type.
		stepStateMachine = StartCoroutine(GuideArmyBackpackCoroutine(armyId));
	}

	IEnumerator GuideArmyBackpackCoroutine(string armyId)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			string tarAmyId = TaskDataManager.instance.GetTargetId();
			if (tarAmyId == armyId)
			{
				GuideVisitMap(MapHandlerType.gotoArmyPartLvlUp);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;
			// Unlike GuideArmySkillLevelUpCoroutine, this loop keeps waiting while the views are
			// not ready instead of breaking.
			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillBackpack.instance.gotoTarget)
			{
				RectTransform rectTrans;
				var isFind = TryGetArmyRect(armyId, out rectTrans);
				if (isFind)
				{
					SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta);
					SetArrow(rectTrans.localPosition + new Vector3(rectTrans.sizeDelta.x * 0.15f, 0, 0), 33);
					break;
				}
			}
		}

		// Holds the coroutine in step02 until arrowGo becomes null.
		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			if (null == arrowGo)
			{
				break;
			}
		}

		stepStateMachine = null;
	}

	public bool TryGetArmyRect(string armyId, out RectTransform rectTrans)
	{
		// Looks up the card's RectTransform in the adapter's cardRect dictionary keyed by army id.
		// It returns false until that card is registered.
		return ViewCardsListAdapter.instance.cardRect.TryGetValue(armyId, out rectTrans);
	}

	public void GuideArmyFormation(byte troopID, string armyId)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideArmyFormationCoroutine(troopID, armyId));
	}

	IEnumerator GuideArmyFormationCoroutine(byte troopID, string armyId)
	{
		// Navigates the same way as GuideConscription: to the city centre when the target id is
		// "none", otherwise to troopID's army detail.
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			var amyID = TaskDataManager.instance.GetTargetId();
			if (string.Equals(amyID, "none"))
			{
				GuideVisitMap(MapHandlerType.gotoCityCenter);
			}
			else
			{
				GuideVisitMap(MapHandlerType.gotoArmyDetail, troopID);
			}

			break;
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			if (ViewCardsListAdapter.instance.IsVisible)
			{
				RectTransform rectTrans;
				// Masks the card of armyId rather than a fixed card key.
				if (!TryGetArmyRect(armyId, out rectTrans)) continue;
				SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;

			if (null == guideMask || guideMask.finished)
			{
				var camp = ViewPanelArmies.instance.btnCamps[troopID];
				var studioRect = ((RectTransform) camp.transform);
				SetGuideMask(studioRect.localPosition, studioRect.sizeDelta, MaskType.RecTrans);
				GuideSparkCamp(troopID);
				break;
			}
		}

		while (GuideStep.step04 == guideStep)
		{
			yield return null;
			// Unlike GuideConscription, a missing gem dialog does not end this loop. It keeps
			// waiting while guideStep is step04.
			if (UIWindowSystem.IsPresent(typeof(ViewSpendGems)))
			{
				ViewSpendGems dialog = ViewSpendGems.instance;

				if (!dialog.bIsCensorship)
				{
					RectTransform rectTrans = dialog.m_GuideRecycleCameBtn.transform as RectTransform;

					if (IsVisibleInScreen(rectTrans))
					{
						dialog.gameObject.SetActive(true);
						rectTrans.transform.GetComponent<Button>().interactable = false;
						SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
						break;
					}
				}
				else
				{
					break;
				}
			}
		}

		while (GuideStep.step05 == guideStep)
		{
			yield return null;
			if (null == guideMask)
			{
				break;
			}
		}

		// Re-enables the recycle button disabled in step04, if the gem dialog is still open and
		// not in censorship mode.
		if (UIWindowSystem.IsPresent(typeof(ViewSpendGems)))
		{
			ViewSpendGems dialog = ViewSpendGems.instance;

			if (!dialog.bIsCensorship)
			{
				RectTransform rectTrans = dialog.m_GuideRecycleCameBtn.transform as RectTransform;
				rectTrans.transform.GetComponent<Button>().interactable = true;
			}
		}

		if (UIWindowSystem.IsPresent(typeof(ViewGuideTipsDialog)) &&
		    UIWindowSystem.instance.GetTopWindow() == typeof(ViewGuideTipsDialog))
		{
			TaskGuideStateContext.shareInstance.processTargetMsg();
		}

		stepStateMachine = null;
	}

	public void GuideActiveArmySkill(string prefabName, string name, string content, string headIcon = null)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideActiveArmySkillCoroutine(prefabName, name, content, headIcon));
	}

	IEnumerator GuideActiveArmySkillCoroutine(string prefabName, string name, string content, string headIcon = null)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;
			// Masks the "ButtonActive" sort-bar button of the skill backpack once that path
			// exists.
			if (UIWindowSystem.IsPresent(typeof(ViewArmySkillBackpack)))
			{
				ViewArmySkillBackpack view = ViewArmySkillBackpack.instance;
				Transform transBtn = view.transform.FindChild("SortPanel/TopSkillSortBar/ButtonActive");
				if (null != transBtn)
				{
					SetGuideMask(transBtn as RectTransform);
					break;
				}
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			// Waits until guideMask is cleared before the tips step.
			if (null == guideMask)
			{
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;

			if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
			{
				ViewUIAlertDailoge view = ViewUIAlertDailoge.instance;
				// Shows the tips in the current locale's text font and places the arrow at y -170
				// under the alert's x.
				view.ShowTips(prefabName, name, content, ZaldeVex.Locale.GetTextFont(), headIcon);
				SetArrow(new Vector3(view.transform.localPosition.x, -170, 0), -90, -77);
				break;
			}
		}

		while (GuideStep.step04 == guideStep)
		{
			yield return null;

			// Waits for guideMask to be cleared a second time before the handle is released.
			if (null == guideMask)
			{
				break;
			}
		}

		stepStateMachine = null;
	}

	public void GuideEquipArmySkill(string armyID)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(GuideEquipArmySkillCoroutine(armyID));
	}

	IEnumerator GuideEquipArmySkillCoroutine(string armyID)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			var amyID = TaskDataManager.instance.GetTargetId();
			// Navigates to army detail only once the task's target id equals armyID. Here
			// GuideVisitMap gets no troop id.
			if (string.Equals(amyID, armyID))
			{
				GuideVisitMap(MapHandlerType.gotoArmyDetail);
				break;
			}
		}

		while (GuideStep.step02 == guideStep)
		{
			yield return null;

			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillBackpack.instance.gotoTarget)
			{
				RectTransform rectTrans;
				if (!TryGetArmyRect(armyID, out rectTrans)) continue;
				SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
				SetArrow(rectTrans.localPosition + new Vector3(rectTrans.sizeDelta.x * 0.15f, 0, 0), 33);
				break;
			}
		}

		// The stepStateMachine != null test means clearing the handle elsewhere ends this and the
		// later loops at their next check.
		while (stepStateMachine != null && GuideStep.step02 == guideStep)
		{
			yield return null;
			if (null == arrowGo)
			{
				break;
			}
		}

		while (GuideStep.step03 == guideStep)
		{
			yield return null;

			// A selected card in the adapter is also required before the card is masked again.
			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillBackpack.instance.gotoTarget &&
			    null != ViewCardsListAdapter.instance._cardSelectedData)
			{
				RectTransform rectTrans;
				if (!TryGetArmyRect(armyID, out rectTrans)) continue;
				SetGuideMask(rectTrans.localPosition, rectTrans.sizeDelta, MaskType.RecTrans);
				break;
			}
		}

		while (stepStateMachine != null && GuideStep.step03 == guideStep)
		{
			yield return null;

			if (ViewCardsListAdapter.instance.IsVisible && ViewArmySkillBackpack.instance.gotoTarget &&
			    null != ViewCardsListAdapter.instance._cardSelectedData)
			{
				// With the selected card's skill slots enabled, the officer tips are shown if the
				// alert is open. Otherwise ButtonActive is masked if present, or, after one more
				// frame, the tips and an arrow are shown. Every branch then leaves the loop.
				if (ViewCardsListAdapter.instance._cardSelectedData.skillSlotsIsEnable)
				{
					if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
					{
						ViewUIAlertDailoge view = ViewUIAlertDailoge.instance;
						const string prefabName = "commander_main_illustration";
						App.ViewResource vr = (App.ViewResource) StaticData.GetViewResourceInfo(prefabName).target;
						var strAlertName = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_NAME1");
						var strAlertContent = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_TIP1", "Football");
						view.ShowTips(prefabName, strAlertName, strAlertContent, ZaldeVex.Locale.GetTextFont(),
							vr.prefab.headIcon);
					}
				}
				else
				{
					if (UIWindowSystem.IsPresent(typeof(ViewArmySkillBackpack)))
					{
						ViewArmySkillBackpack view = ViewArmySkillBackpack.instance;
						Transform transBtn = view.transform.FindChild("SortPanel/TopSkillSortBar/ButtonActive");
						if (null != transBtn)
						{
							SetGuideMask(transBtn as RectTransform);
							break;
						}

						yield return null;

						if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
						{
							ViewUIAlertDailoge viewAlert = ViewUIAlertDailoge.instance;
							const string prefabName = "commander_main_illustration";
							App.ViewResource vr =
								(App.ViewResource) StaticData.GetViewResourceInfo(prefabName).target;
							var strAlertName = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_NAME1");
							var strAlertContent =
								ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_TIP1", "Football");
							viewAlert.ShowTips(prefabName, strAlertName, strAlertContent,
								ZaldeVex.Locale.GetTextFont(), vr.prefab.headIcon);
							SetArrow(new Vector3(viewAlert.transform.localPosition.x, -170, 0), -90, -77);
						}
					}
				}

				break;
			}
		}

		while (stepStateMachine != null && GuideStep.step03 == guideStep)
		{
			yield return null;
			// Waits for the skill bag to offer a guide target, then masks it and puts the arrow
			// 325 units to its left. While no target exists, the tips and arrow are shown again on
			// every frame the alert is open.
			if (UIWindowSystem.IsPresent(typeof(ViewArmySkillBag)))
			{
				RectTransform target;
				if (ViewArmySkillBag.instance.TryGetGuideTarget(out target))
				{
					SetGuideMask(target);
					SetArrow(target.localPosition + new Vector3(-325, 0, 0), 34);
					break;
				}
				else
				{
					if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
					{
						ViewUIAlertDailoge viewAlert = ViewUIAlertDailoge.instance;
						const string prefabName = "commander_main_illustration";
						App.ViewResource vr = (App.ViewResource) StaticData.GetViewResourceInfo(prefabName).target;
						var strAlertName = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_NAME1");
						var strAlertContent = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_TIP1", "Football");
						viewAlert.ShowTips(prefabName, strAlertName, strAlertContent, ZaldeVex.Locale.GetTextFont(),
							vr.prefab.headIcon);
						SetArrow(new Vector3(viewAlert.transform.localPosition.x, -170, 0), -90, -77);
					}
				}
			}
		}

		while (stepStateMachine != null && GuideStep.step04 == guideStep)
		{
			yield return null;
			// Holds step04 until arrowGo becomes null.
			if (null == arrowGo)
			{
				break;
			}
		}

		// Runs once, between the step04 and step05 loops, whatever step the guide is on by then.
		if (UIWindowSystem.IsPresent(typeof(ViewGuideTipsDialog)) &&
		    UIWindowSystem.instance.GetTopWindow() == typeof(ViewGuideTipsDialog))
		{
			TaskGuideStateContext.shareInstance.processTargetMsg();
		}

		while (stepStateMachine != null && GuideStep.step05 == guideStep)
		{
			yield return null;

			// Shows the same officer tips inside the card-in-bag view and places the arrow below
			// it, then leaves the loop.
			if (UIWindowSystem.IsPresent(typeof(ViewCardInBag)))
			{
				const string prefabName = "commander_main_illustration";
				App.ViewResource vr = (App.ViewResource) StaticData.GetViewResourceInfo(prefabName).target;
				ViewCardInBag view = ViewCardInBag.instance;
				var strAlertName = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_NAME1");
				var strAlertContent = ZaldeVex.Locale.GetString("GUIDANCE_HIRE_OFFICER_TIP1", "Football");
				view.ShowTips(prefabName, strAlertName, strAlertContent, ZaldeVex.Locale.GetTextFont(),
					vr.prefab.headIcon);
				SetArrow(new Vector3(view.transform.localPosition.x, -170, 0), -90, -77);
				break;
			}
		}


		stepStateMachine = null;
	}

	#endregion


	// 单任务引导提示
	public void TaskDialog(string prefabName, string name, string content, string headIcon = null)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(TaskDialogCoroutine(prefabName, name, content, headIcon));
	}

	IEnumerator TaskDialogCoroutine(string prefabName, string name, string content, string headIcon = null)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			// Shows the tips and arrow once, as soon as the alert dialog is present. This
			// coroutine does not clear stepStateMachine.
			if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
			{
				ViewUIAlertDailoge view = ViewUIAlertDailoge.instance;
				view.ShowTips(prefabName, name, content, ZaldeVex.Locale.GetTextFont(), headIcon);
				SetArrow(new Vector3(view.transform.localPosition.x, -170, 0), -90, -77);
				break;
			}
		}
	}

	public void TaskRewardDialog(string prefabName, string name, string content, string headIcon = null)
	{
		GuideCloseAllDialogs();
		SetGuideStep(GuideStep.step01);
		stepStateMachine = StartCoroutine(TaskRewardDialogCoroutine(prefabName, name, content, headIcon));
	}

	IEnumerator TaskRewardDialogCoroutine(string prefabName, string name, string content, string headIcon = null)
	{
		while (GuideStep.step01 == guideStep)
		{
			yield return null;

			if (UIWindowSystem.IsPresent(typeof(ViewUIAlertDailoge)))
			{
				ViewUIAlertDailoge view = ViewUIAlertDailoge.instance;
				view.ShowTips(prefabName, name, content, ZaldeVex.Locale.GetTextFont(), headIcon);
				// Every existing click listener on the alert's own Button is replaced with
				// OnClickCloseButton, so a click runs only that handler. No arrow is placed here.
				var alertCloseBtn= view.GetComponent<Button>();
				alertCloseBtn.onClick.RemoveAllListeners();
				alertCloseBtn.onClick.AddListener(view.OnClickCloseButton);
				break;
			}
		}
	}
}
