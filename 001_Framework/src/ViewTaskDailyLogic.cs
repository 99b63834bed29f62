/*
 * Drives a daily-task panel with six point-threshold treasure boxes, taken from the Activereward
 * table, plus a progress bar, a task list and a countdown to the next day. StartBegin loads the
 * thresholds and counts how many boxes the player's total points have reached, and the Bind cases
 * read that count to draw the bar. Each box's look depends on its entry in
 * missionList.dailyTaskTreasureBoxInfo: state 1 stops its animation and marks the prize ready, and
 * state 2 hides it and shows its opened image. A box button stores the selected box and its
 * rewards in static fields, GetDailyTaskReward sends that box id, and the two message 121 handlers
 * show the rewards and then rebuild the panel.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Much of the state is static so the network handlers, which have no instance, can read the
/// selected box and reach the open panel through instance.
/// </summary>
public class ViewTaskDailyLogic : UIViewDataBind
{
	/// <summary>
	/// Set by StartBegin and OnSpawn and cleared by OnDeSpawn; GetDailyTaskRewardHandlerDoEvent
	/// uses it only while the taskDailyView dialog is open.
	/// </summary>
	public static ViewTaskDailyLogic instance;

	/// <summary>
	/// Box rows keyed by their number as a string; the code looks up the keys "1" to "6" and "1" to
	/// treasureBoxCount directly, so each of those keys must exist.
	/// </summary>
	public static Dictionary<string, Activereward> activeRewardMapper = new Dictionary<string, Activereward>();

	/// <summary>
	/// Number of boxes, counted from the start of the scan, whose points threshold is at or below
	/// totalPoints; from 0 up to treasureBoxCount.
	/// </summary>
	public static int endIndexOfEnableTreasureBox;

	/// <summary>
	/// Written by the box buttons and sent as the request body by GetDailyTaskReward, so a box must
	/// be clicked before the request is sent.
	/// </summary>
	public static string selectedTreasureBox;

	private int totalPoints;

	private int treasureBoxCount;

	/// <summary>
	/// Result byte of the last reply, carried from the read handler to the event handler.
	/// </summary>
	private static byte getDailyTaskRewardResult;

	public override void StartBegin()
	{
		instance = this;
		// This reload lets StartBegin run again after a claim and pick up new point totals.
		activeRewardMapper = ADataAtlasManager.GetDataWithType<Activereward>();
		treasureBoxCount = activeRewardMapper.Count;
		totalPoints = ANetModulesDataAtlas.missionList.gainTotalPoints;
		// num is the 1-based position of the box being tested. The scan walks the dictionary's
		// enumeration order and assumes thresholds rise along it: with thresholds
		// 20,40,60,80,100,120, 50 points stops at 60 with an end index of 2, exactly 60 gives 3,
		// and 130 never breaks and keeps 6.
		int num = 1;
		endIndexOfEnableTreasureBox = treasureBoxCount;
		foreach (KeyValuePair<string, Activereward> item in activeRewardMapper)
		{
			if (item.Value.points > totalPoints)
			{
				endIndexOfEnableTreasureBox = num - 1;
				break;
			}
			if (item.Value.points == totalPoints)
			{
				endIndexOfEnableTreasureBox = num;
				break;
			}
			num++;
		}
	}

	public override void StartEnd()
	{
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_box1":
			// Each button lambda copies the reward strings so the prize view gets its own list,
			// then sets isPrizeReady true only when this box's state is 1; a missing entry counts
			// as not ready.
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "1";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		case "btn_box2":
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "2";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		case "btn_box3":
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "3";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		case "btn_box4":
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "4";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		case "btn_box5":
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "5";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		case "btn_box6":
			button.onClick.AddListener(delegate
			{
				selectedTreasureBox = "6";
				ViewTaskPrizeCellAdapter.rewards = new List<string>(activeRewardMapper[selectedTreasureBox].reward);
				ViewTaskPrizeLogic.boxIconId = activeRewardMapper[selectedTreasureBox].icon;
				if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey(selectedTreasureBox) && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo[selectedTreasureBox] == 1)
				{
					ViewTaskPrizeLogic.isPrizeReady = true;
				}
				else
				{
					ViewTaskPrizeLogic.isPrizeReady = false;
				}
			});
			break;
		}
	}

	/// <summary>
	/// Each case sets up one bound widget from the current tables and box states; the method
	/// finishes in a single step and yields nothing.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "btn_box_animation1":
			// Boxes in state 1 have their animation switched off and boxes in any other state have
			// it on; state 2 also hides this widget, while image_boxopen for the same box is shown
			// only in state 2, so the two swap places.
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["1"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("1") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["1"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("1") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["1"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "btn_box_animation2":
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["2"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("2") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["2"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("2") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["2"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "btn_box_animation3":
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["3"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("3") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["3"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("3") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["3"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "btn_box_animation4":
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["4"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("4") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["4"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("4") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["4"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "btn_box_animation5":
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["5"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("5") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["5"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("5") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["5"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "btn_box_animation6":
			ZaldeVexTools.SetImageSprite(dataBind.MyImage, activeRewardMapper["6"].icon);
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("6") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["6"] == 1)
			{
				dataBind.GetComponent<Animation>().enabled = false;
			}
			else
			{
				dataBind.GetComponent<Animation>().enabled = true;
			}
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("6") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["6"] == 2)
			{
				dataBind.gameObject.SetActive(false);
			}
			else
			{
				dataBind.gameObject.SetActive(true);
			}
			break;
		case "image_boxopen1":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("1") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["1"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		case "image_boxopen2":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("2") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["2"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		case "image_boxopen3":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("3") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["3"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		case "image_boxopen4":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("4") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["4"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		case "image_boxopen5":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("5") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["5"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		case "image_boxopen6":
			if (ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo.ContainsKey("6") && ANetModulesDataAtlas.missionList.dailyTaskTreasureBoxInfo["6"] == 2)
			{
				dataBind.gameObject.SetActive(true);
			}
			else
			{
				dataBind.gameObject.SetActive(false);
			}
			break;
		// The first threshold label is always 0, marking the bar's starting point before box 1.
		case "infonum0":
			dataBind.Text.text = "0";
			break;
		case "infonum1":
			dataBind.Text.text = activeRewardMapper["1"].points.ToString();
			break;
		case "infonum2":
			dataBind.Text.text = activeRewardMapper["2"].points.ToString();
			break;
		case "infonum3":
			dataBind.Text.text = activeRewardMapper["3"].points.ToString();
			break;
		case "infonum4":
			dataBind.Text.text = activeRewardMapper["4"].points.ToString();
			break;
		case "infonum5":
			dataBind.Text.text = activeRewardMapper["5"].points.ToString();
			break;
		case "infonum6":
			dataBind.Text.text = activeRewardMapper["6"].points.ToString();
			break;
		case "item_list":
			{
				// Any adapter already on the list is destroyed and a new one is added, so each
				// bind gets a fresh adapter.
				ListView listView2 = dataBind.GetComponentInChildren<ListView>();
				ViewTaskDailyAdapter component2 = listView2.gameObject.GetComponent<ViewTaskDailyAdapter>();
				if (component2 != null)
				{
					UnityEngine.Object.Destroy(component2);
				}
				listView2.Adapter = listView2.gameObject.AddComponent<ViewTaskDailyAdapter>();
				break;
			}
		case "point_progressBar":
		{
			MyImage component = dataBind.GetComponent<MyImage>();
			int reachedBox = endIndexOfEnableTreasureBox;
			// The next box is capped at treasureBoxCount so its key lookup stays in range once
			// every box is reached.
			int nextBox = ((endIndexOfEnableTreasureBox + 1 <= treasureBoxCount) ? (endIndexOfEnableTreasureBox + 1) : treasureBoxCount);
			// Box 0 does not exist, so it counts as 0 points when no box is reached.
			float reachedPoints = ((reachedBox == 0) ? 0 : activeRewardMapper[reachedBox.ToString()].points);
			float nextPoints = activeRewardMapper[nextBox.ToString()].points;
			// Fraction of the way from the reached threshold to the next one; it is 0 when both
			// are the same box, which happens once all boxes are reached, and avoids dividing by
			// zero.
			float segment = (nextPoints == reachedPoints) ? 0f : (((float)totalPoints - reachedPoints) / (nextPoints - reachedPoints));
			// Each box gets an equal share of the bar. With 6 boxes, thresholds 20,40,60,... and
			// 50 points: reached 2, next 3, segment (50-40)/(60-40)=0.5, so fill = (2+0.5)/6 ≈
			// 0.417; with every box reached the fill is 6/6 = 1.
			component.fillAmount = 1f / (float)treasureBoxCount * ((float)endIndexOfEnableTreasureBox + segment);
			break;
		}
		case "my_point":
			dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("myDailyPoint", ANetModulesDataAtlas.missionList.gainTotalPoints.ToString());
			break;
		case "cd_time":
			// Remaining seconds are one day minus the time elapsed since today's local midnight; a
			// server time of 18:30:00 gives 86400-66600 = 19800 seconds.
			dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("afterTimeRefresh", RATime.SecondsAsFormattedString(24 * 60 * 60 - (long)(Global.serverTime - System.DateTime.Today).TotalSeconds));
			break;
		}
		yield break;
	}

	public override void Destroy()
	{
		// Resets the table to empty so the next StartBegin reloads it.
		activeRewardMapper = new Dictionary<string, Activereward>();
	}

	public void ClearAllTaskDailyCell()
	{
		DataBind dataBind = GetDataBind("item_list");
		ListView componentInChildren = dataBind.GetComponentInChildren<ListView>();
		// Unity's Object.Destroy waits until the end of the frame, so childCount stays the same
		// while this loop runs and every child is removed.
		for (int i = 0; i < componentInChildren.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(componentInChildren.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Sends message 121 with the selected box id; the second delegate only logs once the send is
	/// done.
	/// </summary>
	public static void GetDailyTaskReward()
	{
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			writer.WriteInt32(121);
			writer.WriteString16(selectedTreasureBox);
		}, delegate
		{
			ADebug.Log("GetDailyTaskReward request has benn send");
		});
	}

	/// <summary>
	/// Read stage of the reply to 121: it only stores the result byte, which the event stage below
	/// then acts on, so the read must happen first.
	/// </summary>
	[Net(0, 0, 121)]
	public static void GetDailyTaskRewardHandler(NetStream reader)
	{
		ADebug.Log("GetDailyTaskReward Handler");
		getDailyTaskRewardResult = reader.ReadByte();
	}

	/// <summary>
	/// Only result 0 has any effect; any other byte leaves the dialogs and panel unchanged.
	/// </summary>
	[Net(0, 1, 121)]
	public static void GetDailyTaskRewardHandlerDoEvent()
	{
		switch (getDailyTaskRewardResult)
		{
		case 0:
			if (AUIManager.IsDialogOpen("prizeInfo"))
			{
				List<Iconlist> rewardIcons = new List<Iconlist>();
				List<int> rewardCounts = new List<int>();
				// Rewards are shown in batches of at most four, one ShowRewardList call per batch:
				// six rewards give one batch of four and one of two. The outer loop advances i
				// only through the inner loop.
				for (int i = 0; i < ViewTaskPrizeCellAdapter.rewards.Count; )
				{
					rewardIcons.Clear();
					rewardCounts.Clear();
					for (int j = 0; j < 4 && i < ViewTaskPrizeCellAdapter.rewards.Count; j++, i++)
					{
						// Each reward string must split into at least three colon-separated parts
						// (type, id, count), or the indexing below throws.
						string[] rewardParts = ViewTaskPrizeCellAdapter.rewards[i].Split(':');
						string rewardType = rewardParts[0];
						string id = rewardParts[1];
						string rewardCount = rewardParts[2];
						// A zero count leaves the reward out of the display, but it still uses one
						// of the batch's four slots.
						if (rewardCount != "0")
						{
							string id2 = string.Empty;
							switch (rewardType)
							{
							// Materials and items both take their icon from the Item table, and
							// resources take theirs from Resourcestype; the icon id is then looked
							// up in Iconlist.
							case "material":
							case "item":
							{
								Item dataWithTypeById2 = ADataAtlasManager.GetDataWithTypeById<Item>(id);
								id2 = dataWithTypeById2.iconId;
								break;
							}
							case "resource":
							{
								Resourcestype dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(id);
								id2 = dataWithTypeById.iconId;
								break;
							}
							}
							rewardIcons.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(id2));
							rewardCounts.Add(int.Parse(rewardCount));
						}
					}
					AUIManager.ShowRewardList(rewardIcons, rewardCounts);
				}
				// The prize dialog closes only after every batch has been shown.
				AUIManager.CloseDialog("prizeInfo");
			}
			if (AUIManager.IsDialogOpen("taskDailyView"))
			{
				// Clears the old task cells, reruns StartBegin to recompute points and the box
				// count, and then rebinds so the boxes and bar show the claimed state.
				instance.ClearAllTaskDailyCell();
				instance.StartBegin();
				instance.RefreshDataBind();
			}
			break;
		}
	}

	public override void OnSpawn()
	{
		// Restoring instance here lets a pooled panel that is reused take calls from the network
		// handlers again.
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		// Cleared after the base despawn so the handlers do not reach a panel that has been
		// returned to the pool.
		instance = null;
	}
}
