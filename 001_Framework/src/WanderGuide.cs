/*
 * Runs the guides whose weak field is 2. Init loads them and sets the start state. While the state
 * is start or complete, Update waits until the CG has played or the HUD dialog is current and no
 * BGuide guide is running, then starts the first guide whose trigger expression is true. Starting
 * a guide disables input and runs each of its module expressions. GuideWander drives a two-step
 * coroutine: a dialogue, then a click on the HUD task button, which completes the guide.
 * Completion hangs up the guide, then after 0.5 s stops the coroutine, clears the arrow and mask,
 * restores input and sets complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;

public class WanderGuide : MonoBehaviour {
	private static WanderGuide instance;
	/// <summary>
	/// The instance is set only here, so a WanderGuide placed in a scene by hand is not the one
	/// this getter returns.
	/// </summary>
	public static WanderGuide Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject ("WanderGuide");
				instance = obj.AddComponent<WanderGuide> ();
			}
			return instance;
		}
	}

	private List<Guide> guideList = new List<Guide> ();
	[SerializeField]
	private GuideState guideState = GuideState.none;
	[SerializeField]
	private GuideStep guideStep = GuideStep.prepare;
	private Guide activeGuide = null;
	private float guideInterval = 0.5f;
	private int guideStepCount = 0;
	private Sequence activeGuideCompleteSequence = null;
	private Coroutine stepStateMachine;

	public void Init(){
		guideState = GuideState.none;
		guideList.Clear ();
		Dictionary<string,Guide> guideData = ADataAtlasManager.GetDataWithType<Guide> ();
		foreach (var item in guideData) {
			if (item.Value.weak == 2) {
				guideList.Add (item.Value);
			}
		}
		guideState = GuideState.start;
	}

	private void Update(){

		switch (guideState) {
		case GuideState.start:
		// List order sets priority. Finished guides stay in the list, so a trigger that still
		// evaluates true starts its guide again.
		case GuideState.complete:
			if ((LoginManager.isCGPlayerDone || AUIManager.GetCurrentDialog ().dialogName == "HUD") && !BGuide.Instance.IsGuideRunning ()) {
				int num = guideList.Count;
				for (int j = 0; j < num; j++) {
					Guide item = guideList [j];
					if((bool)ProtoExpression.ExecuteExpression (item.guideTrigger)){
						guideState = GuideState.running;
						activeGuide = item;
						ActiveGuideStart ();
						break;
					}
				}
			}
			break;
		case GuideState.hangup:
			break;
		default:
			break;
		}
	}

	public void HangupGuideState(){
		guideState = GuideState.hangup;
	}

	public void ActiveGuideStart(){
		// Kill(false) skips the pending completion callback, so it can't later stop this new
		// guide's coroutine or mark it complete.
		if (activeGuideCompleteSequence != null) {
			activeGuideCompleteSequence.Kill (false);
		}

		//埋点-到达引导点
		ZaldeVexTools.SendEventRecord(ZaldeVexTools.EventRecordType.reach_guide_point,activeGuide.id);

		try {
			BGuide.Instance.SetPlayerInput (false);
			guideStep = GuideStep.prepare;
			foreach(var item in activeGuide.moduleID){
				ProtoExpression.ExecuteExpression(item);
			}
		} catch (System.Exception ex) {
			ADebug.LogError ("Guide error guidId = {0}, moduleIndex = {1}, reason = {2}",activeGuide.id,0,ex.Message);

			BGuide.Instance.GuideCloseAllDialogs ();

			ActiveGuideComplete ();
		}
	}

	public void ActiveGuideComplete(){
		HangupGuideState ();
		HangupGuideStep ();
		BGuide.Instance.SetPlayerInput (false);
		activeGuideCompleteSequence = DOTween.Sequence ();
		// The guideInterval delay keeps input blocked briefly before the guide state reopens.
		activeGuideCompleteSequence.AppendInterval (guideInterval).AppendCallback (() => {
			StopCoroutine (stepStateMachine);

			BGuide.Instance.ClearArrow ();
			BGuide.Instance.ClearGuideMask ();
			BGuide.Instance.SetPlayerInput (true);
			guideState = GuideState.complete;
		});
	}

	private void SetGuideStep(GuideStep step){
		guideStep = step;
		guideStepCount = (int)guideStep;
	}

	private void HangupGuideStep(){
		guideStep = GuideStep.hangup;
	}

	private void WaitPlayerInput(){
		BGuide.Instance.SetPlayerInput (true);
		guideStep = GuideStep.playerInput;
	}
	//对话
	public void GuideWander(string prefabName,string name,string content,string headIcon=null){
		BGuide.Instance.GuideCloseAllDialogs ();
		SetGuideStep (GuideStep.step01);
		stepStateMachine = StartCoroutine (GuideWanderCoroutine (prefabName, name, content, headIcon));
	}

	private IEnumerator GuideWanderCoroutine(string prefabName,string name,string content,string headIcon=null){
		// Polls guideStep every two frames. After step01 the step is playerInput, which matches no
		// case, so the loop idles until the dialogue callback sets step02.
		while (true) {
			switch (guideStep) {
			case GuideStep.step01:
				BGuide.Instance.SetPlayerInput (false);
				BGuide.Instance.Dialogue (prefabName, 
					name, 
					content, 
					headIcon, 
					() => {
						SetGuideStep (GuideStep.step02);
					});
				WaitPlayerInput ();
				break;
			case GuideStep.step02:
				// While the HUD isOut flag is true, step02 retries every two frames; once it is
				// false, the task button is highlighted and clicking it completes the guide.
				if (!ViewHUDLogic.Instance.isOut) {
					BGuide.Instance.SetPlayerInput (false);
					BGuide.Instance.ClickButton ("HUD(Clone)", "hud_task_btn",0,200, () => {
						ActiveGuideComplete ();
					});
					WaitPlayerInput ();
				}
				break;
			}
			yield return null;
			yield return null;
		}
	}
}
