/*
 * Drives the ore purifier panel: it finds the purifier building, reads its gem component and shows
 * the main slot plus five queue slots as locked, waiting or free. StartBegin must run before Bind,
 * because Bind's slot cases read gemComponent and the timer case uses the timerY that StartBegin
 * looks up. Button clicks only store a slot index or a price in AUILogic.cost. The request
 * messages send 18, 19 or 20 with the city and building ids. Each reply is read into a static byte
 * and, when it is 0, the live instance reloads and rebinds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Framework;

/// <summary>
/// 晶矿净化机界面的相关逻辑绑定
/// </summary>
public class ViewOrePurifierLogic : UIViewDataBind
{
	/// <summary>
	/// Set by OnSpawn and StartBegin and cleared by OnDeSpawn; the static reply handlers refresh
	/// the panel only through this reference.
	/// </summary>
	public static ViewOrePurifierLogic instance = null;
	/// <summary>
	/// Not read or written anywhere in the code shown.
	/// </summary>
	public string selectedMaterialID;
    /// <summary>
    /// Filled from the "destination_center" binding only while still null, so an existing reference
    /// is kept.
    /// </summary>
    public Collider destinationCenter;
    public Collider destinationBottom;
	/// <summary>
	/// Slot number from 1 to 5, stored by the delete buttons; RemoveGemMessage sends it as a
	/// 0-based index.
	/// </summary>
	public int removeGenIndex;

	/// <summary>
	/// Images of the five queue slots, filled as Bind handles "icon1" to "icon5"; GetCurrentImage
	/// reads from here, so an entry stays null until its binding has run.
	/// </summary>
	MyImage[] icons = new MyImage[5];

	Gem gemComponent;
	Text timerText;
	Text timerCost;
	/// <summary>
	/// Not read or written anywhere in the code shown.
	/// </summary>
	public static Iconlist dooberIcon;

	/// <summary>
	/// Countdown timer for this building, looked up by StartBegin; it stays null when TimerManager
	/// has no entry.
	/// </summary>
	Timer timerY;
    /// <summary>
    /// Gives each button its click action. The delete buttons only record which slot was chosen,
    /// and the other buttons only set AUILogic.cost.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_delete1":
                button.onClick.AddListener(() =>
                {
                    removeGenIndex = 1;
                });
                break;
            case "btn_delete2":
                button.onClick.AddListener(() =>
                {
                    removeGenIndex = 2;
                });
                break;
            case "btn_delete3":
                button.onClick.AddListener(() =>
                {
                    removeGenIndex = 3;
                });
                break;
            case "btn_delete4":
                button.onClick.AddListener(() =>
                {
                    removeGenIndex = 4;
                });
                break;
            case "btn_delete5":
                button.onClick.AddListener(() =>
                {
                    removeGenIndex = 5;
                });
                break;
            case "btn_unlock1":
                button.onClick.AddListener(() =>
                {
                    // Every unlock button charges the same price, which doubles with each slot
                    // already opened: 25 * 2^(maxcount + 1). With maxcount 0 that is 25 * 2 = 50,
                    // and with maxcount 2 it is 25 * 8 = 200.
                    AUILogic.cost = (int)(25 * Mathf.Pow(2, gemComponent.maxcount + 1));
                });
                break;
            case "btn_unlock2":
                button.onClick.AddListener(() =>
                {
                    AUILogic.cost = (int)(25 * Mathf.Pow(2, gemComponent.maxcount + 1));
                });
                break;
            case "btn_unlock3":
                button.onClick.AddListener(() =>
                {
                    AUILogic.cost = (int)(25 * Mathf.Pow(2, gemComponent.maxcount + 1));
                });
                break;
            case "btn_unlock4":
                button.onClick.AddListener(() =>
                {
                    AUILogic.cost = (int)(25 * Mathf.Pow(2, gemComponent.maxcount + 1));
                });
                break;
            case "btn_unlock5":
                button.onClick.AddListener(() =>
                {
                    AUILogic.cost = (int)(25 * Mathf.Pow(2, gemComponent.maxcount + 1));
                    });
                break;
            case "btn_production_accelerate":
                button.onClick.AddListener(() =>
                {
                    // Speeding up production costs the full accCost; SetTimer displays a capped
                    // time-based price, but that price is not used here.
                    AUILogic.cost = gemComponent.accCost;
                });
                break;
        }
    }

    /// <summary>
    /// Runs once for each bound element key and sets that element from gemComponent and the current
    /// building. It yields nothing.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "prize_btn_production_acc":
				// Keeps the text that SetTimer updates with the speed-up price, so this binding
				// must exist before the timer fires.
				timerCost = dataBind.Text;
                break;
            case "btn_production_time":
				{
				    timerText = dataBind.Text;
				    // Hooks SetTimer only while the building has timers and one was found under
				    // its key.
				    if(ANetModulesDataAtlas.currentBuilding.timersSize > 0)
                    {
					    if(timerY != null)
					    {
						    // Removing the handler before adding it keeps SetTimer hooked only
						    // once, however many times Bind runs.
						    timerY.doEveryFrame -= SetTimer;
						    timerY.doEveryFrame += SetTimer;
					    }
                    }
				}
                break;
            case "destination_center":
			    if(destinationCenter == null)
			    {
				    destinationCenter = dataBind.GetComponent<Collider>();
			    }
                break;
            case "destination_bottom":
			    if(destinationBottom == null)
			    {
				    destinationBottom = dataBind.GetComponent<Collider>();
			    }
                break;
			case "icon_main":
                {
			        // State 1 means the main slot is in use: its icon is loaded from the item's
			        // Iconlist entry. In any other state the image keeps its current sprite.
			        if(gemComponent.state == 1)
			        {
				        Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.gemID);
				        Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
				        MyImage myImage = dataBind.GetComponent<MyImage>();
				        myImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
				        myImage.color = Color.white;
			        }
			    }
                break;
            case "iconName":
                {
			        if(gemComponent.state == 1)
				        dataBind.Text.text = RedAlertTools.GetStringContentSafe(ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.gemID).itemName);
			    }
                break;
			case "panel_free_main":
				{
			
			        // The free and busy main panels are exact opposites, and state 1 alone decides
			        // between them.
			        if(gemComponent.state == 1)
				        dataBind.gameObject.SetActive(false);
			        else
				        dataBind.gameObject.SetActive(true);
				    
				}
				break;
			case "panel_busy":
				{
			
			        if(gemComponent.state == 1)
				        dataBind.gameObject.SetActive(true);
			        else
				        dataBind.gameObject.SetActive(false);
				}
				break;
			case "icon1":
				{
                    icons[0] = dataBind.MyImage;
					// Slot N shows an icon only when at least N gems are in production, and it
					// uses productingList[N-1]. The same pattern is repeated for slots 2 to 5.
					if (1 <= gemComponent.productingCount)
					{
						Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.productingList[0]);
						Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
						icons[0].sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);

						icons[0].color = Color.white;

					}
				}
				break;

			case "icon2":
				{
                    icons[1] = dataBind.MyImage;
					if (2 <= gemComponent.productingCount)
					{
						Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.productingList[1]);
						Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
						icons[1].sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
						icons[1].color = Color.white;
					}
				}
				break;

			case "icon3":
				{
                    icons[2] = dataBind.MyImage;
					if (3 <= gemComponent.productingCount)
					{
						Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.productingList[2]);
						Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
						icons[2].sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
						icons[2].color = Color.white;
					}
				}
				break;

			case "icon4":
				{
                    icons[3] = dataBind.MyImage;
					if (4 <= gemComponent.productingCount)
					{
						Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.productingList[3]);
						Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
						icons[3].sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
						icons[3].color = Color.white;
					}
				}
				break;

			case "icon5":
				{
                    icons[4] = dataBind.MyImage;
					if (5 <= gemComponent.productingCount)
					{
						Item itemdata = ADataAtlasManager.GetDataWithTypeById<Item>(gemComponent.productingList[4]);
						Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemdata.iconId);
						icons[4].sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
						icons[4].color = Color.white;
					}
				}
				break;
			case "panel_locked1":
				// Slot N is locked while maxcount, the number of opened slots, is below N. With
				// maxcount 3, slots 4 and 5 stay locked.
				if (gemComponent.maxcount >= 1)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;

			case "panel_locked2":
				if (gemComponent.maxcount >= 2)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;

			case "panel_locked3":
				if (gemComponent.maxcount >= 3)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;

			case "panel_locked4":
				if (gemComponent.maxcount >= 4)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;

			case "panel_locked5":
				if (gemComponent.maxcount >= 5)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;
			case "panel_wait1":
				{
					// Slot N shows as waiting once productingCount reaches N. With productingCount
					// 1, only slot 1 waits.
					if (1 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(true);
					    
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
			case "panel_wait2":
				{
					if (2 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(true);
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
			case "panel_wait3":
				{
					if (3 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(true);
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
			case "panel_wait4":
				{
					if (4 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(true);
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
			case "panel_wait5":
				{
					if (5 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(true);
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
			case "panel_free1":
				{
					if (1 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(false);
					}
					else
					{
						// A slot shows as free only if it is not in production and has been
						// opened. With maxcount 3 and productingCount 1, slots 2 and 3 are free,
						// and slots 4 and 5 show only their locked panels.
						dataBind.gameObject.SetActive(1 <= gemComponent.maxcount);
					}
				}
				break;
			case "panel_free2":
				{
					if (2 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(false);
					}
					else
					{
						dataBind.gameObject.SetActive(2 <= gemComponent.maxcount);
					}
				}
				break;
			case "panel_free3":
				{
					if (3 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(false);
					}
					else
					{
						dataBind.gameObject.SetActive(3 <= gemComponent.maxcount);
					}
				}
				break;
			case "panel_free4":
				{
					if (4 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(false);
					}
					else
					{
						dataBind.gameObject.SetActive(4 <= gemComponent.maxcount);
					}
				}
				break;
			case "panel_free5":
				{
					if (5 <= gemComponent.productingCount)
					{
						dataBind.gameObject.SetActive(false);
					}
					else
					{
						dataBind.gameObject.SetActive(5 <= gemComponent.maxcount);
					}
				}
				break;
        }

        yield break;
    }



    /// <summary>
    /// Reloads the state the panel depends on: the current building, its gem component, the main
    /// icon animation and the countdown timer.
    /// </summary>
    public override void StartBegin()
    {
		instance = this;
		// Goes through every building and keeps the last one whose buildingID is "OrePurifier"; if
		// none matches, currentBuilding keeps its earlier value.
		foreach(var map in AHostDataBuffer.Instance.BuildingDataDic)
		{
			if(map.Value.buildingID == "OrePurifier")
			{
				ANetModulesDataAtlas.currentBuilding = map.Value;
			}
		}
		// The "gem" component must be present and must be a Gem, or the cast and the lookup throw.
		gemComponent = (Gem)ANetModulesDataAtlas.currentBuilding.componentDic["gem"];
        // The main icon is animated only while state is 1.
        Animator animator = GetDataBind("icon_main").GetComponent<Animator>();
        //动画是否激活状态
        if (((Gem)ANetModulesDataAtlas.currentBuilding.componentDic["gem"]).state == 1)
        {
            //激活
            animator.enabled = true;
        }
        else 
        {
            //不激活
            animator.enabled = false;
        }
		// Timers are keyed by the building's dataBaseId followed by "GEM".
		TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "GEM",out timerY);
    }

    /// <summary>
    /// Unhooks SetTimer so that a timer outliving this panel stops writing into its texts.
    /// </summary>
    public override void Destroy()
	{
		if(timerY != null)
		{
			timerY.doEveryFrame -= SetTimer;
		}
    }

	public void RefreshDialog()
	{
		// The order matters: unhook the old timer, then reload the building data, then rebind so
		// Bind can hook SetTimer again.
		Destroy();
		StartBegin();
		RefreshDataBind();
	}

	/// <summary>
	/// Returns the image for the slot the next gem goes into: the main icon when state is 0,
	/// otherwise a queue slot.
	/// </summary>
	public MyImage GetCurrentImage()
	{
		// While free slots remain, the next slot is the productingCount index; once all opened
		// slots are full, it is the last opened slot. For example, maxcount 3 with productingCount
		// 1 gives index 1, and with productingCount 3 it gives index 2. Maxcount 0 gives -1, which
		// returns null.
		int index = gemComponent.productingCount >= gemComponent.maxcount ? gemComponent.maxcount - 1: gemComponent.productingCount;
		if(gemComponent.state == 0)
		{ 
			return GetDataBind("icon_main").MyImage;
		}
		else if(index >= 0 && index < 5)
		{
			return icons[index];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Shows the slot found as in GetCurrentImage as waiting when flag is true and as free when it
	/// is false; a panel is shown only as the opposite of its pair.
	/// </summary>
	public void SetCurrentImage(bool flag)
	{
		int index = gemComponent.productingCount >= gemComponent.maxcount ? gemComponent.maxcount - 1: gemComponent.productingCount;
		if(gemComponent.state == 0)
		{ 
			GetDataBind("panel_busy").gameObject.SetActive(flag);
			GetDataBind("panel_free_main").gameObject.SetActive(!flag);
		}
		else
		{
			// An index outside 0 to 4 matches no case, so nothing changes.
			switch(index)
			{
				case 0:
				{
			        GetDataBind("panel_wait1").gameObject.SetActive(flag);
  					GetDataBind("panel_free1").gameObject.SetActive(!flag);
				}
				break;
				case 1:
				{
			        GetDataBind("panel_wait2").gameObject.SetActive(flag);
  					GetDataBind("panel_free2").gameObject.SetActive(!flag);
				}
				break;
				case 2:
				{
			        GetDataBind("panel_wait3").gameObject.SetActive(flag);
  					GetDataBind("panel_free3").gameObject.SetActive(!flag);
				}
				break;
				case 3:
				{
			        GetDataBind("panel_wait4").gameObject.SetActive(flag);
  					GetDataBind("panel_free4").gameObject.SetActive(!flag);
				}
				break;
				case 4:
				{
			        GetDataBind("panel_wait5").gameObject.SetActive(flag);
  					GetDataBind("panel_free5").gameObject.SetActive(!flag);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called on every frame by the timer with elapsed and total seconds; it displays the time left
	/// and the matching speed-up price.
	/// </summary>
	public void SetTimer(float elapsedSeconds, float totalSeconds)
	{
		// The cast drops the fraction: total 120 with elapsed 30.6 leaves 89 seconds.
		int seconds = (int)(totalSeconds - elapsedSeconds);
		timerText.text = RATime.SecondsAsFormattedString(seconds);
		int cost = ZaldeVexTools.TimeChgMoney(seconds, 0);
		// The displayed price never goes above the full speed-up cost.
		if(cost > gemComponent.accCost)
			cost = gemComponent.accCost;
		timerCost.text = cost.ToString();
  		
		}

	/// <summary>
	/// Message 18 sends the city id, the building's dataBaseId, a byte 1 and the string, in that
	/// order.
	/// </summary>
	public static void SendGemMessage(long dataBaseId, string str)
	{
		ANetManager.SocketGameSend((writer) =>
	    {
		 	writer.WriteInt32(18);
		 	writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
		 	writer.WriteInt64(dataBaseId);
			writer.WriteByte((byte)1);
		 	writer.WriteString16(str);
	    }, () =>
	    {
		 	ADebug.Log("get gem message has been send");
	    });
	}

	/// <summary>
	/// Message 19 sends only the city id and the current building's dataBaseId.
	/// </summary>
	public void BuyGemGridMessage()
	{
		ANetManager.SocketGameSend((writer) =>
	    {
	       writer.WriteInt32(19);
	       writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
	       writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
	    }, () =>
	    {
	        ADebug.Log("get gem message has been send");
	    });
	}

	public void RemoveGemMessage()
	{
		ANetManager.SocketGameSend((writer) =>
	    {
			writer.WriteInt32(20);
	        writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
	        writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
			// The 1-based slot from the delete buttons is sent as 0 to 4.
			writer.WriteInt32(removeGenIndex - 1);
	    }, () =>
	    {
	        ADebug.Log("get gem message has been send");
	    });
	}

	/// <summary>
	/// Written by the Read handler and used by the DoEvent handler for message 18, so the reply
	/// moves from one to the other through static fields.
	/// </summary>
	static byte addGemResult;
	static ZaldeVexConst.GemAction addGemAction;

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.Read, 18)]
	public static void AddOrGetGemHandler(NetStream reader)
	{
		ADebug.Log("AddOrGetGemHandler");
		// Two bytes are read in order: the result first, then the action.
		addGemResult = (byte)reader.ReadByte();
		addGemAction = (ZaldeVexConst.GemAction)reader.ReadByte();
	}

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.DoEvent, 18)]
	public static void AddOrGetGemHandlerDoEvent()
	{
		var result = addGemResult;
		// Only a result of 0 refreshes the panel. Any other result is ignored, and the panel is
		// left alone too when none is open.
		if(result == 0)
		{
			if(instance != null)
			{
				// Same steps as RefreshDialog.
				instance.Destroy();
				instance.StartBegin();
				instance.RefreshDataBind();
			}
		}
	}

	static byte removeGemResult;

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.Read, 20)]
	public static void RemoveGemHandler(NetStream reader)
	{
		ADebug.Log("RemoveGemHandler");
		// Stores the result of message 20 for the DoEvent handler below.
		removeGemResult = (byte)reader.ReadByte();
	}

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.DoEvent, 20)]
	public static void RemoveGemHandlerDoEvent()
	{
		var result = removeGemResult;
		if(result == 0)
		{
			// Unlike the message 18 handler, it does not call Destroy first; Bind still unhooks
			// SetTimer before hooking it again.
			if(instance)
			{
				instance.StartBegin();
				instance.RefreshDataBind();
			}
		}
	}

	static byte buyGemGridResult;

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.Read, 19)]
	public static void BuyGemGridHandler(NetStream reader)
	{
		ADebug.Log("BuyGemGridHandler");
		// Stores the result of message 19 for the DoEvent handler below.
		buyGemGridResult = (byte)reader.ReadByte();
	}

	[Net(ChannelType.CHANNEL_GAME, NetHandlerType.DoEvent, 19)]
	public static void BuyGemGridHandlerDoEvent()
	{
		var result = buyGemGridResult;
		// A result of 0 means the purchase succeeded, so the panel reloads to show the new slot
		// count.
		if(result == 0)
		{
			if(instance)
			{
				instance.StartBegin();
				instance.RefreshDataBind();
			}
		}
	}

	/// <summary>
	/// Makes this object the target of the static reply handlers while it is spawned.
	/// </summary>
	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn ();
    }

	public override void OnDeSpawn()
	{
		base.OnDeSpawn ();
		// Cleared after the base despawn so that later replies do not touch a panel that is gone.
		instance = null;
	}
}
