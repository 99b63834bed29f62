/*
 * Shows the upgrade dialog for one union science: its name, icon, current and next level, research
 * time, and an upgrade button visible only to members holding authority "16". The science comes
 * from the static scienceCell, which must be assigned before the view wakes, because Awake copies
 * its science into scienceParam. A science level-up event hides the spinner and closes the dialog.
 * On Destroy the cell is refreshed with the union's latest entry for that science.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Framework;

public class ViewUpgradeUnionScienceLogic:UIViewDataBind{

    private static ViewUpgradeUnionScienceLogic instance;

    public static UnionScienceInfo scienceParam;
    public static ViewUnionDonationCell scienceCell;

    private ViewUpgradeUnionScienceLogic()
    {

    }

    public static ViewUpgradeUnionScienceLogic Instance{
        get{
            return instance; 
        }
    }

    public override void Awake(){
        instance = this;    
        scienceParam = scienceCell.science;
        base.Awake();
    }

    public override void OnEnable ()
    {
        base.OnEnable ();
        UnionInfo.OnScienceLevelUpUpdate += OnScienceLevelUpStart;
    }

    public override void OnDisable ()
    {
        base.OnDisable ();
        UnionInfo.OnScienceLevelUpUpdate -= OnScienceLevelUpStart;
    }

    public override void Destroy()
    {
        int index;
        // Looks the science up by id in the union list. If found, the cell gets that newer entry
        // before refreshing; otherwise it refreshes with what it already had.
        if (UnionUtility.ContainsID(UnionInfo.UserUnion.scienceList, ViewUpgradeUnionScienceLogic.scienceParam.id,out index))
        {
            if (scienceCell!=null)
            {
                scienceCell.science = UnionInfo.UserUnion.scienceList[index];
            }
        }
        scienceCell.Refresh(null);
    }

	public override IEnumerator<float> Bind (DataBind dataBind){
        switch(dataBind.key){
        case "science_name":
            Stringcontent name = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(scienceParam.name);
            dataBind.Text.text = name.content;
            break;
        case "science_icon":
            Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(scienceParam.icon);
            // A copy of the loaded sprite is assigned, not the loaded sprite itself.
            Sprite sprite = UnityEngine.Object.Instantiate(AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID));
            dataBind.MyImage.sprite = sprite;
            break;
        case "num_currentLevel":
            dataBind.Text.text = scienceParam.level.ToString();
            break;
        case "num_nextLevel":
            dataBind.Text.text = (scienceParam.level + 1).ToString();
            break;
        }
        yield break;
	}
	
	public override void BindModule (DataBind dataBind, UnityEngine.UI.Button button)
	{
        switch (dataBind.key)
        {
        case "btn_upgrade":
            if (UnionInfo.UserUnion.GetUserSelf().HasAuthority("16"))
            {
                button.gameObject.SetActive(true);
            }
            else
            {
                button.gameObject.SetActive(false);
            }
            break;
        default:
            break;
		}
    }

    public override string FormatString(DataBind databind)
    {
        switch (databind.key)
        {
        case "time_upgrade":
            Text t = databind.GetComponent<Text>();
            Stringcontent des = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(databind.stringID);
            // Dividing by 3600f keeps the fraction, so 5400 gives 1.5. The text is set directly
            // and also returned.
            t.text = string.Format(des.content,scienceParam.researchTime / 3600f);
            return t.text;
        default:
            return ZaldeVexTools.GetStringContentFormat (databind.stringID);
        }
    }

    private void OnScienceLevelUpStart()
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        AUIManager.CloseDialog("allianceScience_upgrade");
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
