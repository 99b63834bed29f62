/*
 * Shows one alliance row in the search list. UIBind maps each named part to a field, and
 * unionBriefInfo holds the row's data. Every button handler stores that object in
 * ANetModulesDataAtlas.selectedUnion. The alliance button also sets comeFromUnion and
 * ViewUnionInfoLogic.searchUnionID. The handlers read the field when clicked, not when bound, so
 * they use whatever data the row holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSearchJoinUnionMapper : ListViewCell
{	//Logo
	[UIBind("alliance_flag")]
	public MyImage unionFlag;
	[UIBind("alliance_name")]
	public Text unionName;
	[UIBind("alliance_names")]
	public Text unionShortName;
	[UIBind("GHQ_name")]
	public Text unionBossName;
	[UIBind("fight_num")]
	public Text unionFightNum;
	[UIBind("member")]
	public Text unionMember;
	[UIBind("language")]
	public Text unionLanguage;
	
	[UIBind("Button_apply")]
	public GameObject applyButton;	
	[UIBind("Button_join")]
	public GameObject joinButton;
	
	[UIBind("distance_num")]
	public Text unionDistance;
	
	/// <summary>
	/// Starts as an empty object, so a click before the row is filled stores an empty entry instead
	/// of null.
	/// </summary>
	public UnionBriefInfo unionBriefInfo = new UnionBriefInfo();
	
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
	
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
			case "btn_alliance":
			button.onClick.AddListener(delegate()
				{
					// 查看该联盟的详细信息
					ANetModulesDataAtlas.comeFromUnion = true;
					ANetModulesDataAtlas.selectedUnion = unionBriefInfo;
					ViewUnionInfoLogic.searchUnionID = unionBriefInfo.unionId;
				});
				break;
			
			case "Button_apply": 
				button.onClick.AddListener(delegate()
				{
					ANetModulesDataAtlas.selectedUnion = unionBriefInfo;
					
				});
				break;
			
			case "Button_join": 
				button.onClick.AddListener(delegate()
				{
					ANetModulesDataAtlas.selectedUnion = unionBriefInfo;
					
				});
				break;
			
			default:
				break;
		}
	}
}
