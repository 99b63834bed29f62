/*
 * Fills the union upgrade dialog, comparing the union's current level with the next one, and
 * enables upgrading when the requirements are met. StartBegin loads the Alliance rows for the
 * current and next level. Bind and FormatString show the flag, member caps, cost and condition
 * text while storing widget references. StartEnd then uses those references to set the button, the
 * completion panel and the condition text. A level-up success event closes the dialog from a tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Framework;

public class ViewUpgradeUnionLogic:UIViewDataBind{
    /// <summary>
    /// At exactly this level the max panel shows and the upgrade panel hides.
    /// </summary>
    public static readonly int unionLevelMax = 25;

    private static ViewUpgradeUnionLogic instance;

    Alliance currentAlliance;
    Alliance nextAlliance;
    /// <summary>
    /// Parsed in FormatString from the next level's condition. It stays 0 if that has not run, and
    /// StartEnd reads 0 as no parsed level.
    /// </summary>
    int requiredNPCCityLevel;

	public  MyImage 		unionFlag;
	public  Text    		unionLevelBefore;
	public  Text    		unionLevelAfter;
	public  Text    		unionMemberBefore;
	public  Text    		unionMemberAfter;
	public  Text    		upgradePrize;
	public GameObject 		completePanel;
	public GameObject 		upgradeRequirePanel;
	public Button 	  		upgradeButton;

    private ViewUpgradeUnionLogic()
    {

    }

    public static ViewUpgradeUnionLogic Instance{
        get{
            return instance; 
        }
    }


    public override void Awake(){
        instance = this;    
        base.Awake();
    }
    
	public override void OnEnable ()
	{
		base.OnEnable ();
        UnionInfo.OnLevelUpSuccessUpdate += OnLevelUpSucceed;
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
        UnionInfo.OnLevelUpSuccessUpdate -= OnLevelUpSucceed;
	}
	
	
	public override void StartBegin ()
	{
		currentAlliance = ADataAtlasManager.GetDataWithTypeById<Alliance> (UnionInfo.UserUnion.level.ToString ());
        // This is null when no row exists for the next level, and each later use checks for that.
        nextAlliance = ADataAtlasManager.GetDataWithTypeById<Alliance> ((UnionInfo.UserUnion.level + 1).ToString());
	}
	
	public override IEnumerator<float> Bind (DataBind dataBind){
        switch(dataBind.key){
        case "panel_max":
            if (UnionInfo.UserUnion.level == unionLevelMax) {
                dataBind.gameObject.SetActive (true);
            } else {
                dataBind.gameObject.SetActive (false);
            }
            break;
        case "panel_upgrade":
            if(UnionInfo.UserUnion.level == unionLevelMax){
                dataBind.gameObject.SetActive(false);
            } else {
                dataBind.gameObject.SetActive(true);
            }
            break;
        case "alliance_flag2":
            var img = dataBind.GetComponent<MyImage>();
            var name = ADataAtlasManager.GetDataWithTypeById<Iconlist>(UnionInfo.UserUnion.flagIcon);
            img.sprite = AResource.LoadSpriteFromPrefab(name.foldername, name.uID);
            break;
        case "num_levelMAX3":
            Text t = dataBind.GetComponent<Text>();
            t.text = unionLevelMax.ToString();
            break;
        case "num_memberMAX3":
            var members = dataBind.GetComponent<Text>();
            members.text = currentAlliance.num.ToString();
            break;
        case "task_require_panel":
            upgradeRequirePanel = dataBind.gameObject;
            break;

        case "alliance_flag":
                unionFlag = dataBind.GetComponent<MyImage>();
                var data = ADataAtlasManager.GetDataWithTypeById<Iconlist>(UnionInfo.UserUnion.flagIcon);
                unionFlag.sprite = AResource.LoadSpriteFromPrefab(data.foldername, data.uID);
            break;
        case "num_memberMAX1":
                unionMemberBefore = dataBind.GetComponent<Text>();
                unionMemberBefore.text = currentAlliance.num.ToString();
            break;
        case "num_memberMAX2":
                unionMemberAfter = dataBind.GetComponent<Text>();
                if (nextAlliance !=null) {
                    unionMemberAfter.text = nextAlliance.num.ToString();
                }
            break;
        case "prize_num":
                upgradePrize = dataBind.GetComponent<Text>();
                if (nextAlliance != null) {
                    upgradePrize.text = nextAlliance.expend.ToString();
                }
            break;
        case "panel_complete":
                completePanel = dataBind.gameObject;
        break;
        }
        yield break;

	}

    public override string FormatString(DataBind databind)
    {
        switch(databind.key){
        case "text_condition":
            if (nextAlliance!=null) {
                // Takes the number between the first '(' and the first ')'. For "x(7)", pos1 is 1
                // and pos2 is 3, so Substring(2, 1) gives "7". A condition without a bracketed
                // number makes int.Parse throw.
                int pos1 = nextAlliance.clientneed.IndexOf('(');
                int pos2 = nextAlliance.clientneed.IndexOf(')');
                requiredNPCCityLevel = int.Parse (nextAlliance.clientneed.Substring (pos1 + 1, pos2 - pos1 - 1));
                // Red marks a union below the required NPC city level, and green marks one that
                // meets it.
                if(UnionInfo.UserUnion.NPCCityLevel < requiredNPCCityLevel){
                    databind.Text.color = Color.red;
                }else{
                    databind.Text.color = Color.green;
                }
                string str = ZaldeVexTools.GetStringContentFormat(databind.stringID);
                return string.Format(str, requiredNPCCityLevel);
            }else {
                return ZaldeVexTools.GetStringContentFormat(databind.stringID);
            }
        case "num_allianceLV1":
            // Stores the Text reference as well as returning the current level string.
            unionLevelBefore = databind.GetComponent<Text>();
            return UnionInfo.UserUnion.level.ToString();
        case "num_allianceLV2":
            unionLevelAfter = databind.GetComponent<Text>();
            return (UnionInfo.UserUnion.level + 1).ToString();
        default:
            return ZaldeVexTools.GetStringContentFormat(databind.stringID);
        }
    }

	public override void BindModule (DataBind dataBind, UnityEngine.UI.Button button)
	{
		switch(dataBind.key){
		case "btn_upgrade":
			upgradeButton = button;
			break;
		default:
			break;
		}
	}

	public override void StartEnd ()
	{
		if(nextAlliance!=null)
        {
            // Upgrading needs the condition expression to evaluate true and donation to reach the
            // next level's cost. With donation 500 and a cost of 800, the button turns grey and
            // the cost text is marked poor even if the condition holds.
            if((bool)ProtoExpression.ExecuteExpression(nextAlliance.clientneed) && UnionInfo.UserUnion.donation >= nextAlliance.expend)
            {
                completePanel.SetActive(true);
                ZaldeVexTools.MakeButtonNormal(upgradeButton);
            }else{
				ZaldeVexTools.MakeButtonGrey(upgradeButton);
                completePanel.SetActive(false);
                if (UnionInfo.UserUnion.donation < nextAlliance.expend) {
                    ZaldeVexTools.SetPoorState(upgradePrize);
                }
            }

            // A requiredNPCCityLevel of 0 means no level was parsed, so the condition text is
            // replaced with a generic string.
            DataBind condition = GetDataBind("text_condition");
            if(requiredNPCCityLevel == 0){
                condition.Text.text = RedAlertTools.GetStringContentSafe("allianceupdatecondition");
            }
        }
    }

    public void OnLevelUpSucceed()
    {
        // The dialog is closed from the tip's callback rather than right away.
        ACommonDialogUtils.Instance.ShowInternationalTip("union_upgrade_succeed", (d) =>
        {
            AUIManager.CloseDialog("allianceUpgradeView");
        }, null);
    }

    public override void OnSpawn()
    {
        // As in Awake, this keeps the static Instance on the live view; OnDeSpawn clears it.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
