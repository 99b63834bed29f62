/*
 * Adapts one tab of favorite coordinates for a list view, with coordinateType choosing the tab: 1
 * my, 2 sign, 3 enemy, 4 friend. GetCount rebuilds all four lists from the logic's dictionaries
 * and selects the one for its tab into favoriteList, which FillItemData then reads to fill each
 * cell. Selection state (selectAll, selectNone, selectCandidateDic and the gou check mark) lives
 * on the shared logic instance and is changed here by OnEnable, OnDisable and each cell's toggle.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ViewMyFavoriteCoordinatesAdapter : ListViewAdapter
{
	public ViewMyFavoriteCoordinatesLogic logicInstance;

	public List<FavoriteCoordinate> favoriteMyList = new List<FavoriteCoordinate>();

	public List<FavoriteCoordinate> favoriteSignList = new List<FavoriteCoordinate>();

	public List<FavoriteCoordinate> favoriteEnemyList = new List<FavoriteCoordinate>();

	public List<FavoriteCoordinate> favoriteFriendList = new List<FavoriteCoordinate>();

	public List<FavoriteCoordinate> favoriteList = new List<FavoriteCoordinate>();

	/// <summary>
	/// Holds 1 to 4 for the tabs; any other value makes GetCount return 0.
	/// </summary>
	public int coordinateType;

	public void OnEnable()
	{
		// Enabling a tab resets selection to none and hides the select-all mark before the list
		// refreshes.
		this.logicInstance = ViewMyFavoriteCoordinatesLogic.Instance;
		this.logicInstance.selectAll = false;
		this.logicInstance.selectNone = true;
		if (this.logicInstance.gou != null)
		{
			this.logicInstance.gou.SetActive(false);
		}
		base.StartCoroutine(this.RefreshListview());
	}

	private IEnumerator RefreshListview()
	{
		// The refresh is deferred by one frame, and the logic instance is fetched again after the
		// wait.
		yield return null;
		this.logicInstance = ViewMyFavoriteCoordinatesLogic.Instance;
		if (this.coordinateType == 1)
		{
			this.logicInstance.listViewMy.RefreshData(null);
			this.logicInstance.UncheckOtherTabs(base.transform);
		}
		else if (this.coordinateType == 2)
		{
			this.logicInstance.listViewSign.RefreshData(null);
			this.logicInstance.UncheckOtherTabs(base.transform);
		}
		else if (this.coordinateType == 4)
		{
			this.logicInstance.listViewFriend.RefreshData(null);
			this.logicInstance.UncheckOtherTabs(base.transform);
		}
		else if (this.coordinateType == 3)
		{
			this.logicInstance.listViewEnemy.RefreshData(null);
			this.logicInstance.UncheckOtherTabs(base.transform);
		}
		yield break;
	}

	public void OnDisable()
	{
		// Disabling drops the positions of this tab's visible cells from the candidate selection,
		// so that selection does not carry over to another tab.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			ViewMyFavoriteCoordinatesMapper component = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
			if (this.logicInstance.selectCandidateDic.ContainsKey(component.favoriteCoordinate.position))
			{
				this.logicInstance.selectCandidateDic.Remove(component.favoriteCoordinate.position);
			}
		}
	}

	public override int GetCount()
	{
		// The lists are rebuilt on every count so that favoriteList matches the dictionaries when
		// FillItemData runs afterwards.
		this.UpdateList();
		if (this.coordinateType == 1)
		{
			this.favoriteList = this.favoriteMyList;
		}
		else if (this.coordinateType == 2)
		{
			this.favoriteList = this.favoriteSignList;
		}
		else if (this.coordinateType == 4)
		{
			this.favoriteList = this.favoriteFriendList;
		}
		else
		{
			if (this.coordinateType != 3)
			{
				// An unknown type returns 0 and leaves favoriteList as it was.
				return 0;
			}
			this.favoriteList = this.favoriteEnemyList;
		}
		return this.favoriteList.Count;
	}

	private void UpdateList()
	{
		this.favoriteMyList = this.logicInstance.favoriteMyDic.Values.ToList<FavoriteCoordinate>();
		this.favoriteSignList = this.logicInstance.favoriteSignDic.Values.ToList<FavoriteCoordinate>();
		// The sign, enemy and friend lists are shown in reverse dictionary enumeration order,
		// while the my list keeps that order.
		this.favoriteSignList.Reverse();
		this.favoriteEnemyList = this.logicInstance.favoriteEnemyDic.Values.ToList<FavoriteCoordinate>();
		this.favoriteEnemyList.Reverse();
		this.favoriteFriendList = this.logicInstance.favoriteFriendDic.Values.ToList<FavoriteCoordinate>();
		this.favoriteFriendList.Reverse();
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewMyFavoriteCoordinatesMapper component = item.GetComponent<ViewMyFavoriteCoordinatesMapper>();
		this.FillCell(component, cellindex, this.favoriteList);
	}

	private void FillCell(ViewMyFavoriteCoordinatesMapper cell, int cellindex, List<FavoriteCoordinate> favoriteList)
	{
		ViewMyFavoriteCoordinatesLogic logicInstance = ViewMyFavoriteCoordinatesLogic.Instance;
		// An empty list returns before any indexing; otherwise cellindex must be below
		// favoriteList.Count.
		if (favoriteList.Count == 0)
		{
			return;
		}
		if (this.coordinateType == 1)
		{
			cell.editButton.gameObject.SetActive(false);
		}
		else
		{
			cell.editButton.gameObject.SetActive(true);
		}
		cell.favoriteCoordinate = favoriteList[cellindex];
		cell.coordinateName.text = favoriteList[cellindex].name;
		Iconlist dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Iconlist>(favoriteList[cellindex].iconID);
		if (dataWithTypeById != null)
		{
			cell.icon.sprite = AResource.LoadSpriteFromPrefab(dataWithTypeById.foldername, dataWithTypeById.uID);
		}
		Vector2 vector = MapTool.Position2Coordinate(favoriteList[cellindex].position);
		// The coordinate is truncated to whole numbers, e.g. (12.7, 3.2) becomes "X:12,Y:3".
		cell.coordinate.text = string.Format("X:{0},Y:{1}", (int)vector.x, (int)vector.y);
		if (logicInstance.isInEditState)
		{
			cell.gotoButton.interactable = false;
			cell.togglePanel.SetActive(true);
			cell.editButton.gameObject.SetActive(false);
			// selectNone is checked last, so it overrides both selectAll and a saved candidate.
			if (logicInstance.selectAll || logicInstance.selectCandidateDic.ContainsKey(cell.favoriteCoordinate.position))
			{
				cell.toggle.isOn = true;
			}
			else
			{
				cell.toggle.isOn = false;
			}
			if (logicInstance.selectNone)
			{
				cell.toggle.isOn = false;
			}
		}
		else
		{
			cell.gotoButton.interactable = true;
			cell.togglePanel.SetActive(false);
			cell.editButton.gameObject.SetActive(true);
		}
		// Type 1 never shows the toggle panel, even in edit state.
		if (this.coordinateType == 1)
		{
			cell.togglePanel.SetActive(false);
		}
		cell.FillDataBind();
		Transform thisTransform = base.transform;
		// Checking a box clears selectNone, and unchecking clears selectAll. After an uncheck, if
		// no toggle among this transform's children is on, selectNone is set and the gou mark is
		// hidden.
		cell.toggle.onValueChanged.AddListener(delegate(bool isOn)
		{
			if (isOn)
			{
				logicInstance.selectNone = false;
			}
			else
			{
				logicInstance.selectAll = false;
			}
			if (!isOn && !logicInstance.selectNone)
			{
				bool flag = true;
				for (int i = 0; i < thisTransform.childCount; i++)
				{
					Transform child = thisTransform.GetChild(i);
					ViewMyFavoriteCoordinatesMapper component = child.GetComponent<ViewMyFavoriteCoordinatesMapper>();
					if (component.toggle.isOn)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					logicInstance.selectNone = true;
					logicInstance.gou.SetActive(false);
				}
			}
		});
	}
}
