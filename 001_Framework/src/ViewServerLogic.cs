/*
 * Drives a server-picker dialog with two remembered server slots, whose keys come from the
 * PlayerPrefs entries serverName1 and serverName2, plus a full list whose adapter is attached on
 * bind. Each slot's name, number and status tags are filled from the static ServerListInfo
 * dictionary, and a slot whose key is missing has its parent hidden. The two slot toggles share
 * the statics tempToggle and clickToggle to keep at most one of them on, and the chosen key lands
 * in ViewServerInfoAdapter.serverID. StartEnd re-selects the last used server, and ListSelect
 * commits the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Framework;

public class ViewServerLogic : UIViewDataBind
{
    public static ViewServerLogic instance;
	/// <summary>
	/// Keyed by the server key stored in PlayerPrefs; it must be filled before binding, since every
	/// slot case calls ContainsKey on it.
	/// </summary>
	public static Dictionary<string,ServerData> ServerListInfo;
	/// <summary>
	/// tempToggle is the slot toggle currently on; clickToggle is set only while SetToggle handles
	/// a change, so nested callbacks from its own isOn writes are ignored.
	/// </summary>
	public static Toggle tempToggle;
	public static Toggle clickToggle;
	override public System.Collections.Generic.IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "server_list":
			var serverList = dataBind.GetComponentInChildren<ListView>();
			// Removes an adapter left from an earlier bind, so the list gets one fresh adapter
			// each time.
			if(serverList.gameObject.GetComponent<ViewServerInfoAdapter>() != null)
			{
				GameObject.Destroy(serverList.gameObject.GetComponent<ViewServerInfoAdapter>());
			}
			serverList.Adapter = serverList.gameObject.AddComponent<ViewServerInfoAdapter>();
			break;
		case "server1_name":
			// If the entry is absent the lookup uses the key "null"; unless that key exists, the
			// slot's parent is hidden.
			var key = PlayerPrefs.GetString("serverName1","null");
			if(ServerListInfo.ContainsKey(key))
			{
					dataBind.Text.text =  ServerListInfo[key].name;
			}
			else
			{
					dataBind.transform.parent.gameObject.SetActive(false);
			}
			break;
		case "server1_num":
			key = PlayerPrefs.GetString("serverName1","null");
			if(ServerListInfo.ContainsKey(key))
			{
					dataBind.Text.text =  ServerListInfo[key].serviceId.ToString();
					if(ServerListInfo[key].record != 0)
					{
						GetDataBind("tag_sign1").gameObject.SetActive(true);
					}
					var myImage = GetDataBind("toggle_server1").GetComponent<MyImage>();
					// Ungrays first because SetState regrays only for stopped and maintenance
					// states; without this, gray from an earlier bind would stick.
					myImage.SetGray(false);
					var index = ServerListInfo[key].state;
					SetState(index,myImage,1);
			}
			else
			{
					dataBind.transform.parent.gameObject.SetActive(false);
			}
			break;
		case "server2_name":
			key = PlayerPrefs.GetString("serverName2","null");
			if(ServerListInfo.ContainsKey(key))
			{
					dataBind.Text.text = ServerListInfo[key].name;
			}
			else
			{
					dataBind.transform.parent.gameObject.SetActive(false);
			}
			break;
		case "server2_num":
			key = PlayerPrefs.GetString("serverName2","null");
			if(ServerListInfo.ContainsKey(key))
			{
					dataBind.Text.text = ServerListInfo[key].serviceId.ToString();
					if(ServerListInfo[key].record != 0)
					{
						GetDataBind("tag_sign2").gameObject.SetActive(true);
					}
					var myImage = GetDataBind("toggle_server2").GetComponent<MyImage>();
					myImage.SetGray(false);
					var index = ServerListInfo[key].state;
					SetState(index,myImage,2);
			}
			else
			{
					dataBind.transform.parent.gameObject.SetActive(false);
			}
			break;
		case "toggle_server1":
			// Listeners are cleared before isOn is reset, so the reset doesn't reach a SetToggle
			// from an earlier bind and rebinding doesn't stack listeners.
			dataBind.GetComponent<Toggle> ().onValueChanged.RemoveAllListeners ();
			dataBind.GetComponent<Toggle> ().isOn = false;
			var toggle = dataBind.GetComponent<Toggle>();
			dataBind.GetComponent<Toggle> ().onValueChanged.AddListener ((bool isON) => {
				SetToggle(isON , toggle ,"serverName1");
				});
			break;
		case "toggle_server2":
			dataBind.GetComponent<Toggle> ().onValueChanged.RemoveAllListeners ();
			dataBind.GetComponent<Toggle> ().isOn = false;
			toggle = dataBind.GetComponent<Toggle>();
			dataBind.GetComponent<Toggle> ().onValueChanged.AddListener ((bool isON) => {
				SetToggle(isON , toggle ,"serverName2");
				});
			break;
		default:
			break;
		}
		yield break;
	}
	public void SetState(int state , MyImage myImage , int index)
	{
 		var ss = index.ToString();
		// Hides all six tags of the slot first so only the tag for the current state shows; for
		// example, state stop with index 2 shows tag_close2 and grays the image.
		InitState(index);
		switch (state) {
		case (int)ServerState.stop :
			GetDataBind("tag_close"+ss).gameObject.SetActive(true);
			myImage.SetGray(true);
			break;
		case (int)ServerState.New :
			GetDataBind("tag_new"+ss).gameObject.SetActive(true);
			break;
		case (int)ServerState.maintain :
			GetDataBind("tag_maintain" + ss).gameObject.SetActive(true);
			myImage.SetGray(true);
			break;
		case (int)ServerState.normal :
			break;
		case (int)ServerState.busy :
			GetDataBind("tag_busy" + ss).gameObject.SetActive(true);
			break;
		case (int)ServerState.full :
			GetDataBind("tag_full"+ss).gameObject.SetActive(true);
			break;
		case (int)ServerState.Old :
			GetDataBind("tag_full"+ss).gameObject.SetActive(true);
			break;
		case (int)ServerState.xinfu :
			GetDataBind("tag_prepare"+ss).gameObject.SetActive(true);
			break;
		default:
			break;
		}
	}
	public void InitState(int index)
	{
	var ss = index.ToString();
 	GetDataBind("tag_close"+ss).gameObject.SetActive(false);
	GetDataBind("tag_new"+ss).gameObject.SetActive(false);
	GetDataBind("tag_maintain" + ss).gameObject.SetActive(false);
	GetDataBind("tag_busy" + ss).gameObject.SetActive(false);
	GetDataBind("tag_full"+ss).gameObject.SetActive(false);
	GetDataBind("tag_prepare"+ss).gameObject.SetActive(false);	
	}
    /// <summary>
    /// Makes the two slot toggles act as a radio pair that a click can't clear. Clicking the on
    /// slot turns it off with clickToggle null, so the first branch forces it back on, which
    /// re-enters with isON true and resets clickToggle. Clicking the other slot stores its key and
    /// turns tempToggle off; that nested false call finds clickToggle set and does nothing.
    /// </summary>
    public void SetToggle(bool isON , Toggle toggle , string saveName)
    {
    if(clickToggle == null && !isON)
    {
        	clickToggle = toggle;
        	toggle.isOn = true;
	}
	else
	{
		if(clickToggle == null && isON)
        	{
        		clickToggle = toggle;
        	}
	 if (isON)
        		{
	        		ViewServerInfoAdapter.serverID = PlayerPrefs.GetString(saveName,"null");
	        		if(tempToggle != null && tempToggle != clickToggle )
	    			{
	        			tempToggle.isOn = false;
	    			}
	    		tempToggle = toggle;
	    		clickToggle = null;
    		}
	}
    }
    public override void StartBegin()
	{
        instance = this;
    }
    public override void StartEnd()
    {
       // Setting isOn fires the slot listener, so SetToggle records serverID; otherwise the
       // adapter row whose displayed name matches is turned on.
       var severname = PlayerPrefs.GetString("lastSelectServer","");
	    if (PlayerPrefs.GetString("serverName1","null") == severname)
	    {
	        GetDataBind("toggle_server1").GetComponent<Toggle>().isOn = true;
	    }
	    else if(PlayerPrefs.GetString("serverName2","null") == severname)
	    {
	    	GetDataBind("toggle_server2").GetComponent<Toggle>().isOn = true;
	    }
	    else
	    {
	    	if(null != ViewServerInfoAdapter.serverID)
	    	{
	    		for (int i = 0 ; i < ViewServerInfoAdapter.mapperList.Count ; i ++)
	            {
	                if (ViewServerInfoAdapter.mapperList[i].serverName.text == severname )
	                {
	                    ViewServerInfoAdapter.mapperList[i].toggle.isOn = true;
	                    break;
	                }
	            }
	    	}
	    }

    }
    /// <summary>
    /// serverID must be a key of ServerListInfo, or the indexer throws KeyNotFoundException. The
    /// key saved as lastSelectServer is what StartEnd reads to restore the choice next time.
    /// </summary>
    public static void ListSelect()
    {
        ANetManager.GameServerInstanceID = ServerListInfo[ViewServerInfoAdapter.serverID].serviceId ;
        PlayerPrefs.SetString("lastSelectServer",ViewServerInfoAdapter.serverID);
        LoginManager.RefreshServer();
        AUIManager.CloseDialog("serverView");
    }
     public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
/// <summary>
/// One entry of ServerListInfo; state holds a ServerState value as an int, and a nonzero record
/// shows a slot's sign tag.
/// </summary>
public class ServerData
{
    public string  language;
    public string name;
    public string nationLeaderName;
    public string nationName;
    public int priority;
    public int record;
    public BuildingTimer saveTimer;
    public int serviceId;
    public int state;
    public string tips;
    public string serverIcon;
    public int x;
    public int y;
}
