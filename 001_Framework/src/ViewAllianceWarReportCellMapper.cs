/*
 * Renders one alliance battle report row. StartBegin loads the localized win and fail strings
 * once, and Bind then fills each element from battleReport. Throughout, result 0 counts as an
 * attacker win and any other value as a defender win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;



public class ViewAllianceWarReportCellMapper : ListViewCell
{
	public UnionBattleReport battleReport;

	public string win;
	public string fail;

	public override void StartBegin()
	{
		win		= RedAlertTools.GetStringContentSafe("victory");
		fail	= RedAlertTools.GetStringContentSafe("fail");
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "background":
			MyImage image	= dataBind.MyImage;
			// The row is grayed when the user's alliance lost, that is when result is 0 and the
			// user's alliance defended, or when result is not 0 and it attacked.
			if (battleReport.result == 0)
			{
				if (battleReport.defenseUnionAbb == UnionInfo.UserUnion.shortName)
					image.SetGray (true);
			} 
			else
			{
				if (battleReport.attackUnionAbb == UnionInfo.UserUnion.shortName)
					image.SetGray (true);
			}
			break;
		
		case "heroName_attacker":
			Text attackUserNameText = dataBind.Text;
			// A non-empty abbreviation is put in brackets before the name, so "ABC" and "Name"
			// show as "[ABC]Name".
			if(battleReport.attackUnionAbb !=string.Empty)	attackUserNameText.text = "[" +
					battleReport.attackUnionAbb + "]" + battleReport.attackUserName;
			else											attackUserNameText.text = battleReport.attackUserName;
			break;
		case "heroName_defender":
			Text defenseUserNameText = dataBind.Text;
			if(battleReport.defenseUnionAbb != string.Empty)
			{
				// The defender name may be a string-table id, and the looked-up text takes its
				// place when one is found. A defender whose abbreviation is "---" is shown without
				// the bracket prefix.
				Stringcontent content = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(battleReport.defenseUserName);
				if(battleReport.defenseUnionAbb == "---")
				{
					defenseUserNameText.text = content != null ? content.content : battleReport.defenseUserName;
				}
				else if(content == null)
				{
					defenseUserNameText.text = "[" + battleReport.defenseUnionAbb + "]" + battleReport.defenseUserName;
                }
                else
                {
					defenseUserNameText.text = "[" + battleReport.defenseUnionAbb + "]" + content.content;
				}
			}
			else											defenseUserNameText.text = battleReport.defenseUserName;	
			break;
		case "defense_result":
			if(battleReport.result == 1)	dataBind.Text.text = win;
			else							dataBind.Text.text = fail;
			break;
		case "attacker_result":
			if(battleReport.result == 0)	dataBind.Text.text = win;
			else							dataBind.Text.text = fail;
			break;
		case "text_fail_2":
			// Both labels pass isAttack as true, so only the attacker branch of SetVictoryOrFail
			// is used from here.
			SetVictoryOrFail(dataBind,true,true);
			break;
		case "text_victory_2":
			SetVictoryOrFail(dataBind,false,true);
			break;
		case "war_time":
			Text time = dataBind.Text;
			// The server battle time is converted to client time, and only the date part is shown.
			DateTime warTime = ZaldeVexTools.ServerTime2ClientTime(battleReport.battleTime);
			time.text = warTime.ToShortDateString();
			break;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Shows or hides one result label. The defender branch mirrors the attacker branch, so with
	/// result 0 a defender's fail label is shown and the win label is hidden.
	/// </summary>
	protected void SetVictoryOrFail(DataBind dataBind,bool isfailLable,bool isAttack )
	{
		if (isAttack)	//我是攻击方
		{
			if (isfailLable)		//文本是fail lable
			{
				if (battleReport.result == 0)
				{
					dataBind.gameObject.SetActive (false);	//关闭fail文字
				}
				else
				{
					dataBind.gameObject.SetActive (true);
				}
			}
			else
			{

				if (battleReport.result == 0)
				{
					dataBind.gameObject.SetActive (true);	//开启win文字
				}
				else
				{
					dataBind.gameObject.SetActive (false);
				}
			}
		}
		else	//我是防守方
		{

			if (isfailLable)		//文本是fail lable
			{
				if (battleReport.result == 0)
				{
					dataBind.gameObject.SetActive (true);	//开启fail文字
				}
				else
				{
					dataBind.gameObject.SetActive (false);
				}
			}
			else
			{			
				if (battleReport.result == 0)
				{
					dataBind.gameObject.SetActive (false);
				}
				else
				{
					dataBind.gameObject.SetActive (true);
				}
			}
		}
	}
}
