/*
 * A ListView adapter that shows fragments four to a row. ConvertDatas chunks a flat list into
 * fragmentDatas, and GetCount reports the number of rows. FillItemData gives one row to a cell
 * mapper together with edit mode and click and toggle callbacks. Rows come from FragmentManager's
 * list unless SetFragmentDataList supplies one, while sorting and army-type filtering rebuild rows
 * from the manager's list. Selection, first-cell and toggle-reset helpers scan the cell mappers
 * currently under the list view.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFragmentPackageAdapter : ListDataAdapter
{
    /// <summary>
    /// Each inner list is one row holding up to COUNT_CELL fragments.
    /// </summary>
    public List<List<FragmentData>> fragmentDatas = new List<List<FragmentData>>();
    public bool editorModel = false;
    public const int COUNT_CELL = 4;
    public const int SUPPER_LEVEL = 5;
    public Action<FragmentData> OnItemClick;
    public Action<FragmentData> OnToggleChange;
    protected List<FragmentData> userFragmentList;
    public override void Initialize()
	{
        // The manager's list is loaded only when no list was supplied through SetFragmentDataList,
        // so a list set before Initialize is kept.
        if (userFragmentList == null)
        {
            var fragmentList = FragmentManager.Instance.fragmentList;
            ConvertDatas(fragmentList);
        }
	}

    public void SetFragmentDataList(List<FragmentData> fragmentList)
    {
        userFragmentList = fragmentList;
        ConvertDatas(userFragmentList);
    }

    public void ConvertDatas(List<FragmentData> fragmentList)
    {
		// Clearing first makes each conversion replace the rows rather than add to them.
		fragmentDatas.Clear();
        for (int i = 0; i < fragmentList.Count; i++)
        {
            // Example: 10 fragments give rows 0 and 1 full (i = 0..7) and row 2 holding i = 8 and
            // 9, for 3 rows. A new row starts whenever index is 0; other items join the row
            // already added at position row.
            int row = i / COUNT_CELL;
            int index = i % COUNT_CELL;
            List<FragmentData> ctx = null;
            if (index == 0)
            {
                ctx = new List<FragmentData>();
                fragmentDatas.Add(ctx);
            }
            else
            {
                ctx = fragmentDatas[row];
            }
            var data = fragmentList[i];
            ctx.Add(data);
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        var cellMapper = item.GetComponent<ViewFragmentPackageCellMapper>();
        cellMapper.editorModel = editorModel;
        cellMapper.OnToggleValueChange = OnToggleChange;
        // With no OnItemClick set, a click opens the fragment info dialog with the clicked data
        // directly, skipping ShowFragmentInfo's lookup.
        if (OnItemClick == null)
        {
            cellMapper.onClick = (fdata) =>
            {
                Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierFragmentSourceView", null, null);
                var fragmentLogic = dialog.GetComponent<ViewFragmentInfoLogic>();
                fragmentLogic.fragmentData = fdata;
                fragmentLogic.FillDataBind();
            };
        }
        else
        {
            cellMapper.onClick = OnItemClick;
        } 
        // cellindex is a row index and must be below GetCount.
        var ctx = fragmentDatas[cellindex];
        cellMapper.FillFragment(ctx);
    }

    /// <summary>
    /// Type 0 selects the normal sort and any other value the resolve sort. Either way, rows are
    /// rebuilt from the manager's list, not from a list set through SetFragmentDataList.
    /// </summary>
    public void SetSortType(int type)
    {
        if(type==0)
        {
            FragmentManager.Instance.SortNormal();
        }
        else
        {
            FragmentManager.Instance.SortResolve();
        }
        var fragmentList = FragmentManager.Instance.fragmentList;
        ConvertDatas(fragmentList);
    }

    public void SetShowType(int armyType)
    {
        List<FragmentData> fragmentList;
        fragmentList= FragmentManager.Instance.fragmentList.FindAll((data)=>
        {   
			// armyType 0 keeps every fragment; any other value keeps only exact matches.
			if(armyType==0) return true;
            if (data.armyType == armyType) return true;
            return false;
        });
        ConvertDatas(fragmentList);
    }

    public List<FragmentData> GetChoiceFragMent()
    {
        List<FragmentData> ctx = new List<FragmentData>();
        // Only cells currently instantiated under the list view are visited, and their selections
        // are concatenated in hierarchy order.
        var cells = listview.gameObject.GetComponentsInChildren<ViewFragmentPackageCellMapper>();
        for (int i = 0; i < cells.Length; i++)
        {
            var cell = cells[i];
            var list=cell.GetSelectDatas();
            ctx.AddRange(list);
        }
        return ctx;
    }

    public bool IsExistSupperFragment(List<FragmentData> fragList)
    {
        for (int i = 0; i < fragList.Count; i++)
        {
            var f = fragList[i];
            // A fragment counts as super when its color equals SUPPER_LEVEL (5).
            if (f.color == SUPPER_LEVEL)
            {
                return true;
            }
        }
        return false;
    }

    public RectTransform GetDataCellTransFirst()
    {
        var cells = listview.gameObject.GetComponentsInChildren<ViewFragmentPackageCellMapper>();
        // Returns null when the list view has no cells yet.
        if (cells.Length > 0)
        {
            if (cells[0] != null)
            {
                return cells[0].GetDataCellTransFirst();
            }
        }
        return null;
    }

    public void ResetSelectToggle()
    {
        var cells = listview.gameObject.GetComponentsInChildren<ViewFragmentPackageCellMapper>();
        for (int i = 0; i < cells.Length; i++)
        {
            var cell = cells[i];
            cell.ResetToggle();
        }
    }

    public override int GetCount()
    {
        return fragmentDatas.Count;
    }
}
