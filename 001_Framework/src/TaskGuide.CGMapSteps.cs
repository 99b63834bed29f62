/*
 * Runs scripted tutorial sequences as coroutines, one per guide, each an endless loop that
 * switches on the shared guideStep field and performs the action for that step. Each case starts
 * an action and then calls HangupGuideStep or WaitPlayerInput. In Guide200100 and the cinematic
 * guides (200030 to 200060), completion callbacks call SetGuideStep to advance. In 200010 and
 * 200020, click callbacks only restore input and call HangupGuideStep. After the switch, the
 * interactive guides break the guide off when a step is waiting but its dialog is no longer valid.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RedAlert;
using UnityEngine;

public partial class TaskGuide : MonoBehaviour
{
	/// <summary>
	/// Leads the player from the city banner to conscripting for maxArmyCountGroup. limit is tested
	/// against TroopLimitCount at step01 and decides at step03 whether the auto toggle is shown.
	/// </summary>
	private IEnumerator Guide200010(TroopGroup maxArmyCountGroup, int limit)
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				// While the HUD reports isOut, the step does nothing and is tried again on the
				// next pass.
				if (ViewHUDLogic.Instance.isOut)
				{
					break;
				}
				// Example: with limit 5000, a TroopLimitCount of 6000 continues, while 4000 shows
				// the maptips dialog and ends the guide.
				if (maxArmyCountGroup.TroopLimitCount() >= limit)
				{
					BuildingInfo bannerInfo = Framework.ZaldeVexTools.GetBuildingInfo("Banner");
					BuildingInfo buildingInfo = bannerInfo;
					// The troop view is created only after the switch to the city and the move to
					// the banner call back, and step02 is set from the Create callback.
					Framework.ZaldeVexTools.Switch2CityAndMoveToBuilding(buildingInfo, delegate
					{
						ArmyTroopView.Create(maxArmyCountGroup.TroopId, delegate
						{
							SetGuideStep(GuideStep.step02);
						});
					});
					WaitPlayerInput();
				}
				else
				{
					Framework.ZaldeVexTools.ShowDialog("maptips");
					BreakTaskGuide();
				}
				break;
			case GuideStep.step02:
				// Each dialog step first waits guideStepInterval seconds and acts only if its
				// dialog is valid and opened. Otherwise the case ends and the check repeats on the
				// next pass.
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("ArmyTroopView") && IsCurrentDialogOpend())
				{
					ClickButton("ArmyTroopView(Clone)", "Btn_conscription", 0, 200, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					HangupGuideStep();
				}
				break;
			case GuideStep.step03:
				yield return new WaitForSeconds(guideStepInterval);
				// A limit of 10000 or less shows the auto toggle. Above that, for example 20000,
				// the step moves straight to step04 without touching the dialog.
				if (limit <= 10000)
				{
					if (IsCurrentDialogValid("soldierConscriptionView") && IsCurrentDialogOpend())
					{
						ClickToggle("ArmyTroopConscriptionView(Clone)", "auto_toggle", 0, 200, delegate
						{
							SetPlayerInput(true);
							HangupGuideStep();
						});
						HangupGuideStep();
					}
					break;
				}
				SetGuideStep(GuideStep.step04);
				break;
			case GuideStep.step04:
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("soldierConscriptionView") && IsCurrentDialogOpend())
				{
					ClickButton("ArmyTroopConscriptionView(Clone)", "Btn_soldierconscription", 0, 200, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					HangupGuideStep();
				}
				break;
			}
			// One frame passes before the checks below. Each check ties a waiting step to the
			// dialog it needs and ends the guide if the player closed that dialog.
			yield return null;
			if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("ArmyTroopView"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("soldierConscriptionView"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("soldierConscriptionView"))
			{
				BreakTaskGuide();
			}
		}
	}

	/// <summary>
	/// Leads from the HUD soldier button through the backpack fragment tab, a matching cell,
	/// decomposing, and using the skill experience.
	/// </summary>
	private IEnumerator Guide200020()
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				// Unlike Guide200010, a HUD that isOut here leaves the step idle and does not end
				// the guide.
				if (!ViewHUDLogic.Instance.isOut)
				{
					ClickButton("HUD(Clone)", "btn_soldierBtn", 0, 200, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					WaitPlayerInput();
				}
				break;
			case GuideStep.step02:
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("SoldierBackPackView") && IsCurrentDialogOpend())
				{
					ClickToggle("New1000SoldierBackPackView(Clone)", "btn_soldier_fragment_title", 1, 400, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					HangupGuideStep();
				}
				break;
			case GuideStep.step03:
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("SoldierBackPackView") && IsCurrentDialogOpend())
				{
					RectTransform cellTrans = null;
					// GetMatchCellTrans supplies the cell to highlight. When it finds none, there
					// is nothing to click and the guide ends at once.
					if (ViewArmyBackPackLogic.GetMatchCellTrans(out cellTrans))
					{
						ClickButton(cellTrans, 0, 200, delegate
						{
							SetPlayerInput(true);
							HangupGuideStep();
						});
						HangupGuideStep();
					}
					else
					{
						BreakTaskGuide();
					}
				}
				break;
			case GuideStep.step04:
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("soldierFragmentSourceView") && IsCurrentDialogOpend())
				{
					ClickButton("New1000soldierFragmentSourceView(Clone)", "btn_decompose", 0, 200, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					HangupGuideStep();
				}
				break;
			case GuideStep.step05:
				yield return new WaitForSeconds(guideStepInterval);
				if (IsCurrentDialogValid("generaGetSkillExpView") && IsCurrentDialogOpend())
				{
					ClickButton("New1000generaGetSkillExpView(Clone)", "btn_use", 0, 200, delegate
					{
						SetPlayerInput(true);
						HangupGuideStep();
					});
					HangupGuideStep();
				}
				break;
			}
			yield return null;
			// step02 and step03 depend on SoldierBackPackView, step04 on
			// soldierFragmentSourceView, and step05 on generaGetSkillExpView.
			if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("SoldierBackPackView"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("SoldierBackPackView"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("soldierFragmentSourceView"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step05) && !IsCurrentDialogValid("generaGetSkillExpView"))
			{
				BreakTaskGuide();
			}
		}
	}

	/// <summary>
	/// A cinematic that moves the camera and then plays the car1 map animation, with each
	/// completion callback setting the next step.
	/// </summary>
	private IEnumerator Guide200030()
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				// Input is turned off again at the start of each cinematic step.
				SetPlayerInput(false);
				CGMoveCameraToPos(-713f, -504f, 2f, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step02);
				});
				// HangupGuideStep runs right after the move starts and again in its callback,
				// before SetGuideStep advances.
				HangupGuideStep();
				break;
			case GuideStep.step02:
				SetPlayerInput(false);
				// isWaitStep: true with a callback is how this step learns that car1 finished.
				// step03 has no case here, so afterwards the loop only yields.
				CGMapManager.instance.Play("car1", isWaitStep: true, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step03);
				});
				HangupGuideStep();
				break;
			}
			// Two yields per pass leave two frames between re-evaluations of guideStep.
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Pans the camera to two points in turn and then plays car2. step04, set at the end, has no
	/// case in this switch.
	/// </summary>
	private IEnumerator Guide200040()
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				SetPlayerInput(false);
				CGMoveCameraToPos(-754f, 1091f, 2f, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step02);
				});
				HangupGuideStep();
				break;
			case GuideStep.step02:
				SetPlayerInput(false);
				CGMoveCameraToPos(-1926f, -98f, 2f, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step03);
				});
				HangupGuideStep();
				break;
			case GuideStep.step03:
				SetPlayerInput(false);
				CGMapManager.instance.Play("car2", isWaitStep: true, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step04);
				});
				HangupGuideStep();
				break;
			}
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Starts pao1, pao2 and pao3 together, returns the camera, triggers Boom, then shakes the map.
	/// </summary>
	private IEnumerator Guide200050()
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				SetPlayerInput(false);
				// pao1 and pao2 get no callback, so only the end of pao3 moves the guide on.
				CGMapManager.instance.Play("pao1");
				CGMapManager.instance.Play("pao2");
				CGMapManager.instance.Play("pao3", isWaitStep: true, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step02);
				});
				HangupGuideStep();
				break;
			case GuideStep.step02:
				SetPlayerInput(false);
				// This is the same camera point as step01 of Guide200030, but with 3f instead of
				// 2f as the last argument.
				CGMoveCameraToPos(-713f, -504f, 3f, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step03);
				});
				HangupGuideStep();
				break;
			case GuideStep.step03:
				SetPlayerInput(false);
				CGMapManager.instance.Boom(delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step04);
				});
				HangupGuideStep();
				break;
			case GuideStep.step04:
				SetPlayerInput(false);
				// DOTween shakes the scroll content for 1.5 seconds with strength 12, vibrato 12,
				// randomness 90 and no snapping. Its OnComplete sets step05.
				CGMapManager.instance.myScrollRect.content.DOShakePosition(1.5f, 12f, 12, 90f, false).OnComplete(delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step05);
				});
				HangupGuideStep();
				break;
			}
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Pans to the same point as the second move of Guide200040, plays the plane animation, shakes
	/// the map, then plays a sound and returns to the city.
	/// </summary>
	private IEnumerator Guide200060()
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				SetPlayerInput(false);
				CGMoveCameraToPos(-1926f, -98f, 2f, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step02);
				});
				HangupGuideStep();
				break;
			case GuideStep.step02:
				SetPlayerInput(false);
				CGMapManager.instance.Play("plane", isWaitStep: true, delegate
				{
					HangupGuideStep();
					// The plane callback jumps from step02 to step04, so step03 is skipped and has
					// no case here.
					SetGuideStep(GuideStep.step04);
				});
				HangupGuideStep();
				break;
			case GuideStep.step04:
				SetPlayerInput(false);
				CGMapManager.instance.myScrollRect.content.DOShakePosition(1.5f, 12f, 12, 90f, false).OnComplete(delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step05);
				});
				HangupGuideStep();
				break;
			case GuideStep.step05:
				SetPlayerInput(false);
				CGMapManager.instance.PlaySoundId("huanhu");
				// This callback only calls HangupGuideStep and sets no step, so guideStep stays
				// step05 within this guide.
				AGuide.GuideCGToCity(delegate
				{
					HangupGuideStep();
				});
				HangupGuideStep();
				break;
			}
			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Moves to buildingInfo, opens its module list, clicks modules_03, presses the next sign-in
	/// button, then confirms the reward detail.
	/// </summary>
	private IEnumerator Guide200100(BuildingInfo buildingInfo)
	{
		while (true)
		{
			switch (guideStep)
			{
			case GuideStep.step01:
				SetPlayerInput(false);
				MoveToBuilding(buildingInfo, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step02);
				});
				HangupGuideStep();
				break;
			case GuideStep.step02:
				yield return new WaitForSeconds(guideStepInterval);
				ShowModuleList(buildingInfo, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step03);
				}, 0f);
				HangupGuideStep();
				break;
			case GuideStep.step03:
				ClickButton("modulesDialog(Clone)", "modules_03", 0, 200, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step04);
				});
				WaitPlayerInput();
				break;
			case GuideStep.step04:
			{
				// Until the signIn dialog is valid and opened, the step does nothing and is
				// retried each pass.
				if (!IsCurrentDialogValid("signIn") || !IsCurrentDialogOpend())
				{
					break;
				}
				yield return new WaitForSeconds(guideStepInterval);
				// The button pressed is one past the checkCount of the first signInRewardMapper
				// entry. For example, a checkCount of 2 targets btn_sign3.
				int curSignCount = ANetModulesDataAtlas.signInRewardMapper[0].checkCount + 1;
				ClickButton("signIn(Clone)", "btn_sign" + curSignCount, 0, 200, delegate
				{
					HangupGuideStep();
					SetGuideStep(GuideStep.step05);
				});
				WaitPlayerInput();
				break;
			}
			case GuideStep.step05:
				if (IsCurrentDialogValid("SignInItemDetail") && IsCurrentDialogOpend())
				{
					yield return new WaitForSeconds(guideStepInterval);
					ClickButton("SignInItemDetail(Clone)", "btn_ok", 0, 200, delegate
					{
						HangupGuideStep();
						// step99 has no case in this switch, so once it is set the loop only
						// yields and runs the dialog checks.
						SetGuideStep(GuideStep.step99);
					});
					WaitPlayerInput();
				}
				break;
			}
			// The dialog checks sit between two yields, so each pass spans two frames.
			yield return null;
			if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("modulesDialog"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("signIn"))
			{
				BreakTaskGuide();
			}
			if (IsGuideStepWaitPlayerInput(GuideStep.step05) && !IsCurrentDialogValid("SignInItemDetail"))
			{
				BreakTaskGuide();
			}
			yield return null;
		}
	}
}
