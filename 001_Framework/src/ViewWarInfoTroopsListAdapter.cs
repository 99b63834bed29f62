/*
 * Fills an expandable list of troop slots whose layout depends on battleInfo.state. In the
 * InDefend state the list always has maxSize rows built from attackMemberList, and each row is
 * classed as Self, Other, AddTeam or Lock. In other states the rows come from the first attack
 * member's expedition queue playerTroopList. Each main row can have one child row, which receives
 * that row's troop list through ViewWarInfoTroopsOpenMapper. Outside InDefend, GetCount must run
 * before the fill methods, because it caches playerTroopList for them.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewWarInfoTroopsListAdapter : ListViewAdapter
{
	/// <summary>
	/// The InDefend state always shows this many rows, whatever the member count.
	/// </summary>
	public const int maxSize = 5;

	public UnionBattleInfo battleInfo;

	public List<ArmyGridMember> attackMemberList;
    public List<PlayerTroop> playerTroopList;

	/// <summary>
	/// Rows below this index and past the member count show AddTeam; rows at or above it are
	/// locked.
	/// </summary>
	public int enableGridSize;

	/// <summary>
	/// Registers the expand/collapse callback on listviewPro, so listviewPro must exist before
	/// Initialize runs.
	/// </summary>
	public override void Initialize()
	{
        OnItemExtendsFunc ();
	}

	public override int GetCount()
	{
		if (battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
		{
            return maxSize;
		}
		else 
		{
            // Caches the first member's troop list for FillItemData and FillMinorItemData, so
            // attackMemberList needs at least one entry here.
            playerTroopList = attackMemberList [0].epeditionQueueInfo.playerTroopList;

            return playerTroopList.Count;
		}
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewWarInfoTroopsMapper mapper = item.GetComponent<ViewWarInfoTroopsMapper>();

		if (battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
		{
			// Example: with 2 members and enableGridSize 4, rows 0–1 are member slots, rows 2–3
			// are AddTeam and row 4 is Lock.
			if (cellindex < attackMemberList.Count && cellindex < enableGridSize)
			{
				ArmyGridMember memberInfo = attackMemberList[cellindex];

				mapper.attackMemeber = memberInfo;

				ViewWarInfoTroopsMapper.ArmyState state = ViewWarInfoTroopsMapper.ArmyState.Lock;

				// A null member entry keeps the Lock state but still receives battleInfo.
				if (memberInfo != null)
				{
                    mapper.arrived = memberInfo.isArrived();

					// Comparing the member's joyId with the logged-in user's joyId decides between
					// Self and Other.
					if (memberInfo.GetPlayerInfo().joyId == ANetModulesDataAtlas.userInfo.joyId)
					{
						state = ViewWarInfoTroopsMapper.ArmyState.Self;
					}
					else 
					{
						state = ViewWarInfoTroopsMapper.ArmyState.Other;
					}
				}

				mapper.battleInfo = battleInfo;

				mapper.gridState = state;
			}
			else if (cellindex >= attackMemberList.Count && cellindex < enableGridSize)
			{
				mapper.gridState = ViewWarInfoTroopsMapper.ArmyState.AddTeam;

				mapper.battleInfo = battleInfo;
			}
			else
			{
				mapper.gridState = ViewWarInfoTroopsMapper.ArmyState.Lock;
			}

			// StartEnd runs only after the data bind finishes, through the completion callback.
			mapper.RefreshDataBind(()=>
			{
					mapper.StartEnd();
				});
		}
		else 
		{
            mapper.playerTroop = playerTroopList [cellindex];

            ViewWarInfoTroopsMapper.ArmyState state = ViewWarInfoTroopsMapper.ArmyState.Lock;

            if(mapper.playerTroop != null)
			{
				// Outside the defend state, troops are always drawn as not arrived.
				mapper.arrived = false;

                if (mapper.playerTroop.playerInfo.joyId  == ANetModulesDataAtlas.userInfo.joyId)
				{
					state = ViewWarInfoTroopsMapper.ArmyState.Self;
				}
				else 
				{
					state = ViewWarInfoTroopsMapper.ArmyState.Other;
				}
			}

			mapper.battleInfo = battleInfo;

			mapper.gridState = state;

			mapper.RefreshDataBind(()=>
				{
					mapper.StartEnd();
				});
		}
	}

	public override void FillMinorItemData (GameObject item, int mainIndex, int cellIndex)
	{
		ViewWarInfoTroopsOpenMapper mapper = item.GetComponent<ViewWarInfoTroopsOpenMapper>();

		if(battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
		{
			// Rows past the member count leave the mapper's troops unchanged.
			if (mainIndex < attackMemberList.Count)
			{
				ArmyGridMember memberInfo = attackMemberList[mainIndex];

                mapper.troops = memberInfo.GetPlayerArmy().troopList;
			}
		}
		else
		{
            mapper.troops = playerTroopList [mainIndex].troopList;
		}

		mapper.RefreshDataBind();
	}

	public void OnItemExtendsFunc()
	{
		// When a row toggles, only that row's iconOpen changes, but every member row is refreshed
		// so they all redraw. The callback returns true when the index is a member row and false
		// otherwise, as for AddTeam and locked slots.
		listviewPro.OnItemExtendChange = (List<GameObject> itemList, int itemIndex, bool open) =>
		{
			if(battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
			{
				if (itemIndex < attackMemberList.Count)
				{
					for (int i = 0; i < attackMemberList.Count; i++)
					{
						GameObject mapperItem = itemList[i];

						ViewWarInfoTroopsMapper mapper2 = mapperItem.GetComponent<ViewWarInfoTroopsMapper>();

						if (i == itemIndex)
						{
							mapper2.iconOpen = open;
						}

						mapper2.RefreshDataBind();

					}
					return true;
				}
				else
				{
					return false;
				}
			}
			else 
			{
                // The row count is read again from the first member's queue here, rather than from
                // the cached playerTroopList.
                int num = attackMemberList [0].epeditionQueueInfo.playerTroopList.Count;

				if (itemIndex < num)
				{
					for (int i = 0; i < num; i++)
					{
						GameObject mapperItem = itemList[i];

						ViewWarInfoTroopsMapper mapper2 = mapperItem.GetComponent<ViewWarInfoTroopsMapper>();

						if (i == itemIndex)
						{
							mapper2.iconOpen = open;
						}

						mapper2.RefreshDataBind();

					}
					return true;
				}
				else
				{
					return false;
				}
			}
		};
	}

	/// <summary>
	/// In the defend state only member rows get a child row; in other states every row has one.
	/// </summary>
	public override int GetChildCount(int cellindex)
	{
        if (battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
        {
            if (cellindex < attackMemberList.Count)
            {
                return 1;
            }
            else 
            {
                return 0;
            }
        }
        else 
        {
            return 1;
        }
	}
}
