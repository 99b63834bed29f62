/*
 * Collects the text widgets of a fight-report detail row into a 4×4 grid, plus icon, frame, level,
 * count and position widgets. Bind stores each keyed element in its slot. Init then hides the
 * bound slots of rows 2 and 3, and FillContent reveals and fills one slot at a time. Bind must
 * have run first, because slots still null are skipped by both methods.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFightReportNewDetailContentCellMapper : UIViewDataBind
{
	/// <summary>
	/// One row of the grid: column 0 is the attack or skill label, 1 the StartsNum text, 2 the
	/// HurtNum text and 3 the rescueNum text, as Bind assigns them.
	/// </summary>
	public class Content
	{
		public Text[] skillContent = new Text[4];
	}

	public MyImage icon;

	public Text levelText;

	public Text countText;

	public Text positionText;

	public MyImage frameLeft;

	public MyImage frameRight;

	public ViewFightReportNewDetailContentCellMapper.Content[] contents = new ViewFightReportNewDetailContentCellMapper.Content[]
	{
		new ViewFightReportNewDetailContentCellMapper.Content(),
		new ViewFightReportNewDetailContentCellMapper.Content(),
		new ViewFightReportNewDetailContentCellMapper.Content(),
		new ViewFightReportNewDetailContentCellMapper.Content()
	};

	/// <summary>
	/// Only rows 2 and 3 are hidden, so rows 0 and 1 stay visible. Slots not yet bound are still
	/// null and are skipped, so calling this before Bind hides nothing.
	/// </summary>
	public void Init()
	{
		for (int i = 2; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				if (this.contents[i].skillContent[j] != null)
				{
					this.contents[i].skillContent[j].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Both i and j must lie in 0..3, or the array access throws. A null slot makes the call do
	/// nothing, so text for an element that was never bound is silently dropped.
	/// </summary>
	public void FillContent(int i, int j, string text)
	{
		if (this.contents[i].skillContent[j] != null)
		{
			this.contents[i].skillContent[j].gameObject.SetActive(true);
			this.contents[i].skillContent[j].text = text;
		}
	}

	/// <summary>
	/// This is an iterator, so none of the assignments run until the caller advances the returned
	/// enumerator. The row index comes from the key's digit minus one. For example, "HurtNum3"
	/// lands in contents[2].skillContent[2].
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		string key = dataBind.key;
		switch (key)
		{
		case "position":
			this.positionText = dataBind.Text;
			break;
		case "HurtNum1":
			this.contents[0].skillContent[2] = dataBind.Text;
			break;
		case "HurtNum2":
			this.contents[1].skillContent[2] = dataBind.Text;
			break;
		case "HurtNum3":
			this.contents[2].skillContent[2] = dataBind.Text;
			break;
		case "HurtNum4":
			this.contents[3].skillContent[2] = dataBind.Text;
			break;
		case "icon_pzleft11":
			this.frameLeft = dataBind.MyImage;
			break;
		case "icon_pzright11":
			this.frameRight = dataBind.MyImage;
			break;
		case "icon11":
			this.icon = dataBind.MyImage;
			break;
		case "level11":
			this.levelText = dataBind.Text;
			break;
		// This key is matched but nothing is stored, so the panel stays unreferenced.
		case "Panel_icon11":
			break;
		case "rescueNum1":
			this.contents[0].skillContent[3] = dataBind.Text;
			break;
		case "rescueNum2":
			this.contents[1].skillContent[3] = dataBind.Text;
			break;
		case "rescueNum3":
			this.contents[2].skillContent[3] = dataBind.Text;
			break;
		case "rescueNum4":
			this.contents[3].skillContent[3] = dataBind.Text;
			break;
		case "attk1":
			this.contents[0].skillContent[0] = dataBind.Text;
			break;
		case "skill1":
			this.contents[1].skillContent[0] = dataBind.Text;
			break;
		case "skill2":
			this.contents[2].skillContent[0] = dataBind.Text;
			break;
		case "skill3":
			this.contents[3].skillContent[0] = dataBind.Text;
			break;
		case "soldiernum11":
			this.countText = dataBind.Text;
			break;
		case "StartsNum1":
			this.contents[0].skillContent[1] = dataBind.Text;
			break;
		case "StartsNum2":
			this.contents[1].skillContent[1] = dataBind.Text;
			break;
		case "StartsNum3":
			this.contents[2].skillContent[1] = dataBind.Text;
			break;
		case "StartsNum4":
			this.contents[3].skillContent[1] = dataBind.Text;
			break;
		}
		yield break;
	}
}
