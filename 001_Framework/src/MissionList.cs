/*
 * Holds the player's tasks: one main mission, per-branch dictionaries, daily missions with chest
 * states, and per-branch counts of entries whose awardState is 1. Two network messages feed it.
 * For each message, a NetRoleType.Self handler rebuilds the data in
 * ANetModulesDataAtlas.missionList, and a NetRoleType.Other handler refreshes any open task view.
 * Filling the main mission also drives the HUD task panel. It uses preTaskState, preTaskId and
 * isJustPlayAnimator, which persist across pushes, so the refresh animation plays only when the
 * main task or its state changes.
 */
using DG.Tweening;
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class MissionList
{
	public MissionInfo mainMission = null;

	public Dictionary<string, MissionInfo> baseMissionMapper = new Dictionary<string, MissionInfo>();

	public Dictionary<string, MissionInfo> allianceMissionMapper = new Dictionary<string, MissionInfo>();

	public Dictionary<string, MissionInfo> countryMissionMapper = new Dictionary<string, MissionInfo>();

	public Dictionary<string, MissionInfo> gloryMissionMapper = new Dictionary<string, MissionInfo>();

	public Dictionary<string, MissionInfo> dailyMissionMapper = new Dictionary<string, MissionInfo>();

	public Dictionary<string, int> dailyTaskTreasureBoxInfo = new Dictionary<string, int>();

	public int gainTotalPoints = 0;

	public int allMissionCompletedCount = 0;

	public int mainMissionCompletedCount = 0;

	public int baseMissionCompletedCount = 0;

	public int allianceMissionCompletedCount = 0;

	public int countryMissionCompletedCount = 0;

	public int gloryMissionCompletedCount = 0;

	/// <summary>
	/// Award state and id of the main mission as it was before the last clear; AddListWithID
	/// compares against them to spot a change.
	/// </summary>
	private int preTaskState = 100;

	private string preTaskId = "";

	/// <summary>
	/// 0 means idle, 1 means the refresh animation has just started, and 2 means a reset is
	/// scheduled; the delayed callback returns it to 0.
	/// </summary>
	private int isJustPlayAnimator;

	/// <summary>
	/// Resets mission data and counts; preTaskState, preTaskId and isJustPlayAnimator are not
	/// touched.
	/// </summary>
	public void ClearAllData()
	{
		this.mainMission = null;
		this.mainMissionCompletedCount = 0;
		this.baseMissionMapper.Clear();
		this.baseMissionCompletedCount = 0;
		this.allianceMissionMapper.Clear();
		this.allianceMissionCompletedCount = 0;
		this.countryMissionMapper.Clear();
		this.countryMissionCompletedCount = 0;
		this.gloryMissionMapper.Clear();
		this.gloryMissionCompletedCount = 0;
		this.dailyMissionMapper.Clear();
		this.dailyTaskTreasureBoxInfo.Clear();
		this.gainTotalPoints = 0;
	}

	/// <summary>
	/// Branch ids must match exactly; any other id, daily ones included, does nothing.
	/// </summary>
	public void ClearListWithID(string branchId)
	{
		switch (branchId)
		{
		case "Main":
			// Saves the outgoing main mission's state and id before dropping it, so AddListWithID
			// can compare against them.
			if (this.mainMission != null)
			{
				this.preTaskState = (int)this.mainMission.awardState;
				this.preTaskId = this.mainMission.missonId;
			}
			this.mainMission = null;
			this.mainMissionCompletedCount = 0;
			break;
		case "Base":
			this.baseMissionMapper.Clear();
			this.baseMissionCompletedCount = 0;
			break;
		case "Alliance":
			this.allianceMissionMapper.Clear();
			this.allianceMissionCompletedCount = 0;
			break;
		case "Country":
			this.countryMissionMapper.Clear();
			this.countryMissionCompletedCount = 0;
			break;
		case "Battle":
			this.gloryMissionMapper.Clear();
			this.gloryMissionCompletedCount = 0;
			break;
		}
	}

	/// <summary>
	/// Unknown branch ids drop the mission. For the side branches, Dictionary.Add throws if one
	/// push repeats a mission id.
	/// </summary>
	public void AddListWithID(string branchId, MissionInfo mission)
	{
		switch (branchId)
		{
		case "Main":
		{
			this.mainMission = mission;
			// ClearListWithID zeroed this count, so after a push it is 0 or 1 for the main branch.
			if (mission.awardState == 1)
			{
				this.mainMissionCompletedCount++;
			}
			// HUD work is skipped when the view is not loaded; the data is stored either way.
			if (ViewHUDLogic.Instance != null)
			{
				Animator component = ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<Animator>();
				MyImage component2 = ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<MyImage>();
				MyImage component3 = ViewHUDLogic.Instance.uiNode.taskGroup.transform.FindChild("brick").GetComponent<MyImage>();
				RtlText taskDesc = ViewHUDLogic.Instance.GetDataBind("task_text").GetComponent<RtlText>();
				// Example: a main mission going from state 0 to state 1, or a new id, counts as a
				// change. The animation starts only when none is already running or pending.
				if (this.preTaskState != (int)this.mainMission.awardState || this.preTaskId != this.mainMission.missonId)
				{
					if (this.isJustPlayAnimator == 0)
					{
						this.isJustPlayAnimator = 1;
						component.enabled = true;
						ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<Animator>().Play("task_refresh", 0, 0f);
					}
				}
				// State 1 shows the finished look: it marks the guide step rewarded, shows
				// Panel_ok, hides the effect and reminder, and uses the taskComplete icon. Any
				// other state shows the reverse with taskUncomplete.
				if (mission.awardState == 1)
				{
					TaskGuide.Instance.SetTaskStepRewarded();
					ViewHUDLogic.Instance.GetDataBind("panel_taskeffect").gameObject.SetActive(false);
					ViewHUDLogic.Instance.GetDataBind("Panel_ok").gameObject.SetActive(true);
					ViewHUDLogic.Instance.uiNode.taskRemind.SetActive(false);
					Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>("taskComplete");
					component2.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
				}
				else
				{
					ViewHUDLogic.Instance.GetDataBind("panel_taskeffect").gameObject.SetActive(true);
					ViewHUDLogic.Instance.GetDataBind("Panel_ok").gameObject.SetActive(false);
					ViewHUDLogic.Instance.uiNode.taskRemind.SetActive(true);
					Iconlist iconlist2 = ADataAtlasManager.GetDataWithTypeById<Iconlist>("taskUncomplete");
					component2.sprite = AResource.LoadSpriteFromPrefab(iconlist2.foldername, iconlist2.uID);
				}
				// Reached in the same call that started the animation. After 1.8 s the callback
				// turns the animator off, makes the brick transparent, restores full opacity on
				// the panel image and text, and allows the next animation. A second change within
				// those 1.8 s sees state 2 and plays nothing.
				if (this.isJustPlayAnimator == 1)
				{
					this.isJustPlayAnimator = 2;
					Sequence sequence = DOTween.Sequence().AppendInterval(1.8f);
					sequence.AppendCallback(delegate
					{
						component.enabled = false;
						component3.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
						component2.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
						taskDesc.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
						this.isJustPlayAnimator = 0;
					}).Play<Sequence>();
				}
			}
			break;
		}
		case "Base":
			this.baseMissionMapper.Add(mission.missonId, mission);
			if (mission.awardState == 1)
			{
				this.baseMissionCompletedCount++;
			}
			break;
		case "Alliance":
			this.allianceMissionMapper.Add(mission.missonId, mission);
			if (mission.awardState == 1)
			{
				this.allianceMissionCompletedCount++;
			}
			break;
		case "Country":
			this.countryMissionMapper.Add(mission.missonId, mission);
			if (mission.awardState == 1)
			{
				this.countryMissionCompletedCount++;
			}
			break;
		case "Battle":
			this.gloryMissionMapper.Add(mission.missonId, mission);
			if (mission.awardState == 1)
			{
				this.gloryMissionCompletedCount++;
			}
			break;
		}
	}

	/// <summary>
	/// Searches main, then base, alliance, glory and country; daily missions are not searched. On a
	/// miss, mi ends as null from the last TryGetValue and the result is false.
	/// </summary>
	public bool TryGetMissionInfoWithID(string missionID, out MissionInfo mi)
	{
		if (this.mainMission != null && this.mainMission.missonId == missionID)
		{
			mi = this.mainMission;
			return true;
		}
		return this.baseMissionMapper.TryGetValue(missionID, out mi) || this.allianceMissionMapper.TryGetValue(missionID, out mi) || this.gloryMissionMapper.TryGetValue(missionID, out mi) || this.countryMissionMapper.TryGetValue(missionID, out mi);
	}

	// The push of the tasks, after the login and after a task's reward is claimed. The tree names no id; the
	// server stand-in sends the same number.
	public const int SC_MISSION_LIST = 10205;

	/// <summary>
	/// Int32 number of branches; each: String16 branchId ("Main", "Base" ...), Int32 count, then each MissionInfo
	/// </summary>
	[Net(1, NetRoleType.Self, SC_MISSION_LIST)]
	private static void MissionListHandler(NetStream reader)
	{
		MissionList list = ANetModulesDataAtlas.missionList;
		int branchCount = reader.ReadInt32();
		for (int i = 0; i < branchCount; i++)
		{
			string branchId = reader.ReadString16();
			// Each branch is cleared only when it is named, so a push naming just Base leaves
			// alliance missions intact.
			list.ClearListWithID(branchId);
			int count = reader.ReadInt32();
			for (int j = 0; j < count; j++)
			{
				MissionInfo mission = new MissionInfo();
				mission.ReadFromNet(reader);
				list.AddListWithID(branchId, mission);
			}
		}
	}

	[Net(1, NetRoleType.Other, SC_MISSION_LIST)]
	private static void MissionListDoEvent(NetStream reader)
	{
		// Each open view is refreshed on its own; a closed view is skipped.
		if (ViewTaskLogic.instance != null)
		{
			ViewTaskLogic.instance.RefreashDialog();
		}
		if (ViewHUDLogic.Instance != null)
		{
			ViewHUDLogic.Instance.RefreshDataBind("task_text");
		}
	}

	// The push of the daily tasks: points, the tasks open today and the chests' states (1 can be opened, 2 opened).
	public const int SC_DAILY_MISSION_LIST = 10206;

	/// <summary>
	/// Int32 points gained today; Int32 count, then each MissionInfo; Int32 chests, then each: String16 id, Int32 state
	/// </summary>
	[Net(1, NetRoleType.Self, SC_DAILY_MISSION_LIST)]
	private static void DailyMissionListHandler(NetStream reader)
	{
		MissionList list = ANetModulesDataAtlas.missionList;
		list.gainTotalPoints = reader.ReadInt32();
		list.dailyMissionMapper.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			MissionInfo mission = new MissionInfo();
			mission.ReadFromNet(reader);
			// The indexer overwrites a repeated id instead of throwing, and the daily list is
			// always replaced whole.
			list.dailyMissionMapper[mission.missonId] = mission;
		}
		list.dailyTaskTreasureBoxInfo.Clear();
		int boxCount = reader.ReadInt32();
		for (int i = 0; i < boxCount; i++)
		{
			string id = reader.ReadString16();
			list.dailyTaskTreasureBoxInfo[id] = reader.ReadInt32();
		}
	}

	[Net(1, NetRoleType.Other, SC_DAILY_MISSION_LIST)]
	private static void DailyMissionListDoEvent(NetStream reader)
	{
		// Only an open daily view is rebuilt: its cells are cleared, rebuilt by StartBegin, and
		// then its bindings are refreshed.
		if (ViewTaskDailyLogic.instance != null)
		{
			ViewTaskDailyLogic.instance.ClearAllTaskDailyCell();
			ViewTaskDailyLogic.instance.StartBegin();
			ViewTaskDailyLogic.instance.RefreshDataBind();
		}
	}
}
