/*
 * Shows the detail dialog for one fragment. ShowFragmentInfo opens the dialog and takes the
 * fragment from FragmentManager, or builds a zero-count entry from item config. It stores the data
 * on the dialog's logic and calls FillDataBind. Bind then fills each keyed widget from
 * fragmentData: quality background, icon, name and description (falling back to the raw strings),
 * count, the decompose button and the source list. The decompose button has three behaviours:
 * feature closed, zero count, and one or more.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using System;

/// <summary>
/// 界面UI管理类
/// </summary>
public class ViewFragmentInfoLogic : UIViewDataBind {

	/// <summary>
	/// Set in StartBegin and OnSpawn and cleared in OnDeSpawn.
	/// </summary>
	public static ViewFragmentInfoLogic instance;
	public FragmentData fragmentData;

	public override void BindModule(DataBind dataBind, Button button)
	{
	}
	
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		// the dialog binds once as it opens, before ShowFragmentInfo gives it its fragment (and binds again)
		if (fragmentData == null)
		{
			yield break;
		}

		switch (dataBind.key)
		{
		case "cell_bg":
		{
			MyImage bg=dataBind.GetComponent<MyImage>();
			// color holds the quality id, and that Itemquality row's bottom field chooses the
			// background icon. Neither lookup here is null-checked, unlike the icon case below.
			int itemQualityId=fragmentData.color;
			Itemquality itemQualityData =ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemQualityId.ToString());
			Iconlist iconPic=ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemQualityData.bottom);
			ZaldeVexTools.SetImageSprite(bg, iconPic);
		}
			break;
		case "cell_icon":
		{
			MyImage icon=dataBind.GetComponent<MyImage>();
            Iconlist iconData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(fragmentData.icon);
            if (iconData != null)
            {
                ZaldeVexTools.SetImageSprite(icon, iconData.foldername, iconData.uID);
            }
		}
			break;

		case "name":
		{
			Text nameData=dataBind.GetComponent<Text>();
            // When no Stringcontent row matches, the name field itself is shown as the text.
            Stringcontent stringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(fragmentData.name);
            if (stringContent != null)
            {
                nameData.text = stringContent.content;
            }
            else
            {
                nameData.text = fragmentData.name;
            }
		}
			break;
			case "info":
		{
			Text nameData=dataBind.GetComponent<Text>();
            Stringcontent stringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(fragmentData.description);
            if (stringContent != null)
            {
                nameData.text = stringContent.content;
            }
            else
            {
                nameData.text = fragmentData.description;
            }
		}
			break;
		case "num_number":
		{
			Text nameData=dataBind.GetComponent<Text>();
			nameData.text=fragmentData.count.ToString();
		}
			break;
		case "cell_num":
		{
			Text nameData=dataBind.GetComponent<Text>();
			nameData.text=fragmentData.count.ToString();
		}
			break;
		case "btn_decompose":	
		{
			Button decomposeButton=dataBind.GetComponent<Button>();
			// Feature closed: the button looks grey but stays interactable, so a click can show
			// the close tip with the open level. RemoveAllListeners keeps repeated binds from
			// stacking handlers.
			if(!FragmentManager.Instance.IsFunctionOpen())
			{
                ZaldeVexTools.MakeButtonGrey(decomposeButton);
                decomposeButton.interactable = true;
				decomposeButton.onClick.RemoveAllListeners();
				decomposeButton.onClick.AddListener(()=>{
					string text=ZaldeVexTools.GetStringContentFormat(FragmentManager.Instance.GetCloseTip(),FragmentManager.Instance.GetOpenLevel());
					AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
					ViewGeneralTipsLogic.Instance.textContent.text = text;
				});
			}
			else
			{
				decomposeButton.onClick.RemoveAllListeners();
				//0个时	//非0个时
				if(fragmentData.count==0)
				{
	                ZaldeVexTools.MakeButtonGrey(decomposeButton);
	                decomposeButton.interactable = true;
					decomposeButton.onClick.AddListener(()=>{
						string tips=ZaldeVexTools.GetStringContentFormat("lackFragment");
						AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
						ViewGeneralTipsLogic.Instance.textContent.text = tips;
					});
				}
				else
				{
					// count is read at click time. With exactly 1, the use message goes out with
					// count 1 and the source dialog closes. With more than 1, a quantity dialog
					// opens and receives this same FragmentData object.
					decomposeButton.onClick.AddListener(()=>{
						//分解一个时直接发消息，否则弹窗请求分解数量
						if(fragmentData.count==1)
						{
							string uID=fragmentData.id;
                            FragmentManager.Instance.SendUseFragmentMessage(uID, fragmentData.count);
							AUIManager.CloseDialog("soldierFragmentSourceView");
						}
						else if(fragmentData.count>1)
						{
							Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000generaGetSkillExpView", null, null);	
							var fragmentLogic=dialog.GetComponent<ViewGeneralFragmentLogic>();
							fragmentLogic.fragmentData=fragmentData;
							fragmentLogic.FillDataBind();
						}
					});
				}
			}
		}
			break;
		case "source_list":
		{
			var listview = dataBind.GetComponentInChildren<ListView>();
			var iadapter = listview.gameObject.AddComponentSafe<ViewFragmentProduceInfoAdapter>();
			// The adapter gets produceInfos before it is assigned to the list view.
			iadapter.producesInfo=fragmentData.produceInfos;
			listview.Adapter = iadapter;
		}
			break;
		}
		yield break;
	}
	
	public static void ShowFragmentInfo(string id)
	{
		Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierFragmentSourceView", null, null);
		var fragmentInfoLogic=dialog.GetComponent<ViewFragmentInfoLogic>();
		var fragmentData = FragmentManager.Instance.GetFragmentData(id);
		// No owned fragment exists, so a zero-count entry is built from the Item config row with
		// the same id.
		if (fragmentData == null)
		{
			fragmentData=new FragmentData();
			var item=ADataAtlasManager.GetDataWithTypeById<Item>(id);
			// On a missing item this returns before fragmentData is assigned, so the opened dialog
			// keeps null data and Bind exits early.
			if (item == null)
			{
				ADebug.LogError("Item {0} not  exist",id);
				return;
			}
			fragmentData.id = id;
			fragmentData.count = 0;
			fragmentData.icon = item.iconId;
			fragmentData.color =item.itemLevel;
			fragmentData.name =item.itemName;
			fragmentData.description=item.itemDescription;
			string effect= item.effectAfterUse;
			int factorValue=0;
			string armyId=string.Empty;
			int armyType=0;
			// effectAfterUse is expected as "armyId:factor". For example, "1001:20" gives armyId
			// "1001", factorValue 20, and armyType from that Army row if it exists. More than one
			// colon leaves all three at their defaults without a log. A non-numeric factor leaves
			// factorValue at 0.
			if(effect.Contains(":") )
			{
				string[] segments=effect.Split(':');
				if(segments.Length==2)
				{
					armyId=segments[0];
					var army=ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
					if(army!=null)
					{
						armyType = army.armyType;
					}
					int.TryParse(segments[1], out factorValue);
				}
			}
			else	
			{
				ADebug.LogError("{0} effectAfterUse {1}  incorrect", id,effect);
			}
			fragmentData.factorValue =factorValue;			
			fragmentData.armyId=armyId;
			fragmentData.armyType=armyType;
		}
		// Data is assigned before FillDataBind so that Bind finds it non-null and fills the
		// widgets.
		fragmentInfoLogic.fragmentData = fragmentData;
		fragmentInfoLogic.FillDataBind();
	}

	public override void StartBegin()
	{
		instance=this;
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public override void OnSpawn()
	{
		instance=this;
		base.OnSpawn();
	}
	
	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
