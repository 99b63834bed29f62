/*
 * Sign-in view that puts a new ViewMonthSignAdapter on its reward list each time "store_list" is
 * bound. StartEnd writes this month's signed-day count from signInRewardMapper[1]. RefreashDialog
 * rebinds the list and rewrites that count through the static instance, which Awake and OnSpawn
 * set and OnDeSpawn clears.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System.Collections.Generic;

public class ViewMonthSignLogic : UIViewDataBind
{	
	public static ViewMonthSignLogic instance;

	private static bool isShowActiveVIP = true;
	public static bool IsShowActiveVIP
	{
		set{
			isShowActiveVIP = value;
		}
	}

	public ListView rewardList;

	// Use this for initialization
	public override void Awake()
	{
		instance = this;
		base.Awake();
	}

	// Use this for initialization
	void Start () {}

	public override void StartBegin()
	{
	}

	public override void StartEnd()
	{
		//设置签到天数
		var signTime = GetDataBind("sign_time").GetComponent<Text>();
		// The count comes from the same checkCount the adapter uses to grey signed cells, so the
		// text and the list agree.
		signTime.text = ZaldeVexTools.GetStringContentFormat("ThisMonthCumulativeSign",ANetModulesDataAtlas.signInRewardMapper[1].checkCount.ToString());
	}
	
	public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
	{
		switch(dataBind.key)
		{
			case "store_list":
				rewardList = dataBind.GetComponentInChildren<ListView>();
				
				var ada = rewardList.gameObject.GetComponent<ViewMonthSignAdapter>();
				
				// Any old adapter is destroyed before a new one is added, so each bind gives the
				// list an adapter that runs Initialize again on the current atlas data.
				if (ada!=null)
				{
					UnityEngine.MonoBehaviour.Destroy(ada);
				}
				
				// The new component is assigned to Adapter directly, because Unity's Destroy takes
				// effect later and GetComponent could still return the old adapter for the rest of
				// the frame.
				rewardList.Adapter  = rewardList.gameObject.AddComponent<ViewMonthSignAdapter>();
				
				break;
			case "toggle9":
				break;
		}
		yield break;
	}

	/// <summary>
	/// 每日签到数据更新后界面刷新数据
	/// </summary>
	public void RefreashDialog()
	{
		//商城界面列表刷新

		instance.RefreshDataBind("store_list");

		//设置签到天数
		instance.StartEnd();
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		// Cleared after base.OnDeSpawn so that nothing reaches this view through instance once it
		// is despawned.
		instance = null;
	}
}
