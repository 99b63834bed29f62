/*
 * Feeds the monthly sign-in reward list. Initialize takes the cell-index-to-reward-id dictionary
 * from signInRewardMapper[1], and GetCount sizes the list from it. FillItemData looks up each
 * cell's Checkreward, splits its first reward into item id and amount, and paints the cell. It
 * greys cells that are already signed, highlights the next cell while isChecked is 0, shows the
 * VIP and multiplier tags, and wires a click that opens the item detail dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewMonthSignAdapter : ListDataAdapter
{
	#region 引用静态变量
	public static GameItem selectedItem = null;
	public static ViewAccelerateWithPropsCellMapper preSelectedItemGameobject = null;
	#endregion

	#region 数据容器
	public List<Checkreward> checkrewardList = new List<Checkreward>();
	public Dictionary<int,string> checkMapper = new Dictionary<int,string>();
	#endregion
	
	#region implements of Adapter
	public override void Initialize()
	{
        checkrewardList.Clear();
		checkMapper.Clear();

		// From here on, checkMapper is the dictionary held by signInRewardMapper[1] rather than a
		// private copy, so cell lookups read the atlas data directly.
		checkMapper = ANetModulesDataAtlas.signInRewardMapper[1].checkMapper;
	}
	
	public override void FillItemData(GameObject item, int cellindex)
	{
		var cellMapper = item.GetComponent<ViewMonthSignCellMapper>();
		// A cell missing any of these six parts is only logged and left unfilled; cellBtn, signed,
		// cellVipLevel and the multiplier tags are not checked.
		if(cellMapper.cellBG == null || cellMapper.cellIcon == null || cellMapper.cellNum == null  || cellMapper.cellTag == null || cellMapper.select == null || cellMapper.valuable == null)
		{
			ADebug.Log("some component is miss");
		}
		else
		{
			Item fixedItem;
			// The indexer throws KeyNotFoundException if cellindex is not a key in checkMapper.
			var checkReward = ADataAtlasManager.GetDataWithTypeById<Checkreward>(checkMapper[cellindex]);
			//每月签到获得xx的道具
			var rewardList = checkReward.reward[0].Split(':');
            
			// reward[0] is read as "itemId:amount", for example "1001:5", which gives item 1001
			// and a cell text of "5". Only the first reward entry is shown.
			fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(rewardList[0]);
			if(fixedItem == null)
			{
				ADebug.Log("Item id is miss:"+rewardList[0]);
			}
			else
			{
				cellMapper.cellBG.sprite = ZaldeVexTools.GetSpriteWithIconListId(ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItem.itemLevel.ToString()).bottom);
				cellMapper.cellIcon.sprite = ZaldeVexTools.GetSpriteWithIconListId(fixedItem.iconId);

                var anim = cellMapper.cellIcon.GetComponent<Animation>();

				cellMapper.cellNum.text = rewardList[1];
				ZaldeVexTools.SetFaceValue(fixedItem, cellMapper.faceValue, cellMapper.valuable);

				//判断是最后一布是否显示描边
				if(cellindex == ANetModulesDataAtlas.signInRewardMapper[1].checkCount && ANetModulesDataAtlas.signInRewardMapper[1].isChecked == 0)
				{
					cellMapper.select.SetActive(true);
                    anim.enabled = true;
				}
				else
				{
					cellMapper.select.SetActive(false);
                    anim.enabled = false;
				}



				cellMapper.cellBtn.onClick.RemoveAllListeners();
				// The delegate captures cellindex and fixedItem and re-checks the sign-in state
				// when clicked, so canReceive follows the atlas values at click time, not at fill
				// time.
				cellMapper.cellBtn.onClick.AddListener(delegate()
				{
                    ViewSignInItemDetailLogic.fixedItemId = fixedItem.id;
                    ViewSignInItemDetailLogic.signType = 1;
                    //判断最后一个是否已经签到
                    if (cellindex == ANetModulesDataAtlas.signInRewardMapper[1].checkCount && ANetModulesDataAtlas.signInRewardMapper[1].isChecked == 0)
                    {
                        ViewSignInItemDetailLogic.canReceive = true;
                    }
                    else
                    {
                        ViewSignInItemDetailLogic.canReceive = false;
                    }
                    //显示详情界面
                    View view = ADataAtlasManager.GetDataWithTypeById<View>("SignInItemDetail");
                    var dialog = AUIManager.OpenDialog(view.path + view.uID);
                    dialog.SetDialogState("default");
				});               

				// This is the same as cellindex < checkCount. With checkCount = 3, cells 0, 1 and
				// 2 get the signed mark and grey images.
				if (cellindex+1 <= ANetModulesDataAtlas.signInRewardMapper[1].checkCount)
				{
					cellMapper.signed.SetActive(true);
					cellMapper.cellBG.SetGray(true);
					cellMapper.cellIcon.SetGray(true);
				}
				else
				{
					cellMapper.signed.SetActive(false);
					cellMapper.cellBG.SetGray(false);
					cellMapper.cellIcon.SetGray(false);
				}

				//显示VIP奖励标记
				if (checkReward.vip > 0)
				{
					cellMapper.cellTag.SetActive(true);
				}
				else
				{
					cellMapper.cellTag.SetActive(false);
				}
				// The level text is written even when the tag is hidden, so a vip of 0 sets "V0"
				// under an inactive tag.
				cellMapper.cellVipLevel.text = "V" + checkReward.vip.ToString();

				//2倍奖励标记
				if (checkReward.multiple == 2)
				{
					cellMapper.cellTag2.SetActive(true);
				}
				else
				{
					cellMapper.cellTag2.SetActive(false);
				}

				//3倍奖励标记
				if (checkReward.multiple == 3)
				{
					cellMapper.cellTag3.SetActive(true);
				}
				else
				{
					cellMapper.cellTag3.SetActive(false);
				}

			}
		}
	}
	
	public override int GetCount()
	{
		return checkMapper.Count;
	}
	#endregion
}
