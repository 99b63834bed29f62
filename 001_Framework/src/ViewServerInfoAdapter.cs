/*
 * Supplies the server list. Initialize copies servers from ViewServerLogic.ServerListInfo into a
 * static list, skipping the entry keyed by the user's joyId, and sorts them; GetCount and
 * FillItemData then read that list by cell index. FillItemData resets the state tags, turns on the
 * one that matches the server state, and puts the cell's toggle in the adapter's ToggleGroup. The
 * toggle handler uses ViewServerLogic.clickToggle and tempToggle to keep one server selected and
 * records that server's id in serverID. Initialize must run before the list asks for cells.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewServerInfoAdapter : ListViewAdapter
{
    public static ViewServerInfoAdapter instance;

    public static List<ServerData> serverTempList = new List<ServerData>();
    /// <summary>
    /// Gets one entry per FillItemData call and is emptied only by Initialize, so an item filled
    /// twice appears twice.
    /// </summary>
    public static List<ViewServerCellMapper> mapperList = new List<ViewServerCellMapper>();
    public static string serverID;
    public override void FillItemData(GameObject item, int cellindex)
    {
        
        ServerData temp = serverTempList[cellindex];
        var mapper = item.GetComponent<ViewServerCellMapper>();

       mapperList.Add(mapper);

        mapper.serverIndex = temp.name;
        mapper.serverName.text = temp.name;
        mapper.ServerNum.text = temp.serviceId.ToString();

        // The sign tag shows for any nonzero record.
        mapper.TagSign.SetActive(temp.record != 0);
        
        MyImage toggleImage = mapper.toggle.GetComponent<MyImage>();
        // The gray state and all state tags are reset first, so a filled item does not keep an
        // earlier server's look.
        toggleImage.SetGray(false);
        mapper.TagClose.SetActive(false);
        mapper.TagNew.SetActive(false);
        mapper.TagMaintain.SetActive(false);
        mapper.TagBusy.SetActive(false);
        mapper.TagFull.SetActive(false);
        mapper.TagPrepare.SetActive(false);
        // States 0 and 2 also gray the toggle; state 3 and any unlisted state show no tag; states
        // 5 and 6 both show the full tag.
        switch (temp.state)
        {
            case 0:
                mapper.TagClose.SetActive(true);
                toggleImage.SetGray(true);
                break;
            case 1:
                mapper.TagNew.SetActive(true);
                break;
            case 2:
                mapper.TagMaintain.SetActive(true);
                toggleImage.SetGray(true);
                break;
            case 3:
                break;
            case 4:
                mapper.TagBusy.SetActive(true);
                break;
            case 5:
                mapper.TagFull.SetActive(true);
                break;
            case 6:
                mapper.TagFull.SetActive(true);
                break;
            case 7:
                mapper.TagPrepare.SetActive(true);
                break;
        }

        // Listeners are removed before isOn is set to false, so this reset fires no selection
        // handler.
        mapper.toggle.onValueChanged.RemoveAllListeners();
        mapper.toggle.isOn = false;
        mapper.toggle.group = this.gameObject.GetComponent<ToggleGroup>();
        var serverid = temp.serviceId.ToString();
        mapper.toggle.onValueChanged.AddListener((bool isON) =>
        {

            // An off event with no click recorded is treated as a click: it records this toggle
            // and turns it back on, and that re-enters this handler with isON true.
            if (ViewServerLogic.clickToggle == null && !isON)
            {
                ViewServerLogic.clickToggle = mapper.toggle;
                mapper.toggle.isOn = true;
            }
            else
            {
                if (ViewServerLogic.clickToggle == null && isON)
                {
                    ViewServerLogic.clickToggle = mapper.toggle;
                }

                if (isON)
                {
                    serverID = serverid;
                    // A different toggle selected earlier is switched off, and clickToggle is
                    // cleared so the next off event starts afresh.
                    if (ViewServerLogic.tempToggle != null && ViewServerLogic.tempToggle != ViewServerLogic.clickToggle)
                    {

                        ViewServerLogic.tempToggle.isOn = false;
                    }

                    ViewServerLogic.tempToggle = mapper.toggle;
                    ViewServerLogic.clickToggle = null;
                }
            }

        });

    }


    public override int GetCount()
    {
        return serverTempList.Count;
    }

    public override void Initialize()
    {
        instance = this;
		serverTempList.Clear();
		mapperList.Clear();
		foreach(var server in ViewServerLogic.ServerListInfo)
		{
			if(server.Key!=ANetModulesDataAtlas.userInfo.joyId.ToString())
			{
				serverTempList.Add(server.Value);
			}
		}

		serverTempList.Sort((ServerData s1, ServerData s2) =>
        {
            // s2 minus s1 sorts in descending priority, so priorities 3, 9 and 5 end up ordered 9,
            // 5, 3.
            return s2.priority - s1.priority;
        });
    }
}
