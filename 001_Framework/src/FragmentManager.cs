/*
 * Builds a sorted list of fragment entries from the player's item dictionary, enriching each with
 * static item and army data. The list is rebuilt whenever item or package notifications fire. The
 * singleton subscribes to those notifications and loads once on first access. Each rebuild flags
 * entries that were absent from the previous list as new, sorts the list and may raise
 * OnDataChange. Lookups scan the list by id, and uses are forwarded to the generic item-use
 * message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Framework;
using UnityEngine.Events;
public class FragmentManager {
    public List<FragmentData> fragmentList = new List<FragmentData>();
	public UnityEvent OnDataChange = new UnityEvent();
	private static FragmentManager instance;
	/// <summary>
	/// Lazily creates the single instance and runs Initialize on first access, so
	/// ANetModulesDataAtlas.userInfo.itemDic is read at that moment.
	/// </summary>
	public static FragmentManager Instance{
		get{
			if(instance == null){
				instance = new FragmentManager();
				instance.Initialize();
			}
			return instance;
		}
	}
	
	public void Initialize(){
        // Removing each handler before adding it keeps a repeated Initialize call from registering
        // it twice.
        ANotifications.onItemChange -= ANotifications_OnFragment; 
		ANotifications.onItemChange += ANotifications_OnFragment;
        ANotifications.onPackageChange -= ANotifications_OnFragment;
		ANotifications.onPackageChange += ANotifications_OnFragment;
		UpdateFromGameItem(ANetModulesDataAtlas.userInfo.itemDic);
	}

    protected void ANotifications_OnFragment()
    {
        UpdateFromGameItem(ANetModulesDataAtlas.userInfo.itemDic); 
    }

    public int GetOpenLevel(){
		return GameConfig.fragmentLevel;
    }

    public string GetCloseTip()
    {
		return GameConfig.fragmentTip;
    }

    public bool IsFunctionOpen()
    {
        return GameConfig.fragmentOpen == 1;
    }
	
	public void UpdateFromGameItem(Dictionary<long,GameItem> userGameItem){
        // Snapshot of the previous list, kept only to decide each entry's isNew flag once
        // fragmentList is cleared.
        List<FragmentData> oldList = new List<FragmentData>();
        oldList.AddRange(fragmentList);
        fragmentList.Clear();
		foreach(GameItem gameItem in userGameItem.Values){
			
			if (gameItem.itemType == ZaldeVexConst.ItemType.fragment)
            {
                string id = gameItem.id;
                long count = gameItem.count;
			    FragmentData fData = new FragmentData();
			    fData.id = id;
			    fData.count = count;
			    Item item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                fData.icon = item.iconId;
                fData.color = item.itemLevel;
                fData.name = item.itemName;
                fData.description = item.itemDescription;
                 // effectAfterUse is parsed as 'armyId:value', e.g. 'A1:20' gives armyId A1 and
                 // factorValue 20. Without a colon an error is logged and the defaults stay: an
                 // empty id, 0 and 0. A non-numeric value leaves effect at 0 through TryParse.
                 string itemEffect = item.effectAfterUse;
                int effect = 0;
                string armyId = string.Empty;
                int armyClassification = 0;
                if (itemEffect.Contains(":")) {
                    string[] splitedEffect = itemEffect.Split(':');
                    // Two or more colons give more than two parts, so the entry silently keeps the
                    // defaults.
                    if (splitedEffect.Length == 2) {
                        armyId = splitedEffect[0];
                        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
                        if (army != null) {
                            // armyType stays 0 when no Army matches the id.
                            armyClassification = army.armyType;
                        }
                        int.TryParse(splitedEffect[1],out effect);
                    }
                }else {
					ADebug.LogError("{0} effectAfterUse {1}  incorrect",id,itemEffect);
                }
                fData.factorValue = effect;
                fData.armyId = armyId;
                fData.armyType = armyClassification;
                FragmentData oldData = oldList.Find(data => {
                    if (data.id == id) {
                        return true;
                    }
                    return false;
                });
                // An id missing from the previous rebuild counts as new, so the first rebuild
                // after creation or Clear flags every fragment.
                if (oldData == null) {
                    fData.isNew = true;
                }
                else {
                    fData.isNew = false;
                }

                fragmentList.Add(fData);
			}
		}
		this.SortNormal();
		// The event is raised only when GetPersistentEventCount, which counts listeners serialized
		// on the event, is above zero.
		if(OnDataChange.GetPersistentEventCount() > 0){

			OnDataChange.Invoke();
		}
    }

	/// <summary>
	/// Ascending by color, then by count, then by id string comparison; e.g. color 2 sorts before
	/// color 3, and with equal colors counts 5 and 9 put 5 first.
	/// </summary>
	public void SortNormal(){

        fragmentList.Sort((FragmentData a , FragmentData b)=>{
            if (a.color != b.color) {
                return a.color - b.color;
            }
            else if (a.count != b.count) {
                return (int)(a.count - b.count);
            }
            else {
                return a.id.CompareTo(b.id);
            }
        });
    }

	/// <summary>
	/// Same tie-breaks as SortNormal, but color descends, so the highest color comes first.
	/// </summary>
	public void SortResolve(){
        fragmentList.Sort((FragmentData a, FragmentData b) => {
            if (a.color != b.color) {
                return b.color - a.color;
            }
            else if (a.count != b.count) {
                return (int)(a.count - b.count);
            }
            else {
                return a.id.CompareTo(b.id);
            }
        });
    }

    public FragmentData GetFragmentData(string id)
    {
    FragmentData data = fragmentList.Find(fData =>
    {
        if (fData.id == id)
        {
            return true;
        }
        return false;
    });

    return data;
    }

    /// <summary>
    /// Returns 0 when no fragment with that id is in the list.
    /// </summary>
    public long GetCount(string id)
    {

    FragmentData data = fragmentList.Find(fData =>
    {
        if (fData.id == id)
        {
            return true;
        }
        return false;
    });

    if (data != null)
        return data.count;
        else 
        return 0;


    }

	/// <summary>
	/// Drops runtime listeners on OnDataChange but keeps the instance and its notification
	/// subscriptions.
	/// </summary>
	public void Clear(){
		fragmentList.Clear();
		OnDataChange.RemoveAllListeners();
	}

	public void SendUseFragmentMessage(string itemID, long useCount){
        ViewGeneraUseLogic.SendUseItemMessage(itemID, useCount);
	}
}

public class FragmentData{
	public string id;
	public string name;
	public string description;
	public string icon;
	public long count;
    public int factorValue;
	public string armyId;
	public int armyType;
    public int color;
	public List<FragementProduceInfo> produceInfos = new List<FragementProduceInfo>(); 
    public bool isNew; 
	public void ReaderFromNet(NetStream netStream){

	}
}

public class FragementProduceInfo{
	public string name;
	public string description;
	public string icon;
	public int position;
	public int state;
}
