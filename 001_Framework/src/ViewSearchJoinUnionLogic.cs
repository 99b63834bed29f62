/*
 * Runs the alliance search-and-join view. Awake waits 0.4 seconds, then opens the
 * recommended-alliance view if the chat dialog is closed, no guide is running and the user has no
 * union. It then clears the cached recommended and search lists. OnEnable subscribes to the
 * UnionInfo and ANotifications events and, outside a guide, asks for a union list; OnDisable
 * removes the same handlers. Bind and BindModule keep the panels, the list adapter and the search
 * button. Replies come back through the event handlers, which refresh the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;

public class ViewSearchJoinUnionLogic : UIViewDataBind
{
	
	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn. UpdateCDEveryFrame reads it and does
	/// nothing while it is null.
	/// </summary>
	private static ViewSearchJoinUnionLogic instance;
	public InputField searchName;
	
	public DynamicListView listViewInstance;
	
	public Button createButton;
	public GameObject CDPanel;
	public Text CDText;
	
	public GameObject createPanel;

	/// <summary>
	/// Lets only the first union-list update after creation refresh the list. This class only ever
	/// sets it to false, so later list updates do not redraw the list.
	/// </summary>
	bool isFirstRefresh = true;
	
	public static ViewSearchJoinUnionLogic Instance
	{
		get
		{
			return instance;
		}
	}
	private ViewSearchJoinUnionLogic(){}
	
	// 初始化调用
	public override void Awake ()
	{
		instance = this;
		
		// The check runs inside the callback, so it reads the dialog, guide and union state 0.4
		// seconds after Awake rather than at Awake time.
		Sequence s = DOTween.Sequence();
		s.AppendInterval(0.4f);
		s.AppendCallback(()=>
		{
			//如果AUI上有东西打开,或者引导已经出现就不弹出推荐联盟界面。
			if(!AUIManager.IsDialogOpen("chat_mainView") && !AGuide.isRunning && ANetModulesDataAtlas.userInfo.unionId ==0)
			{
				ACustomExpression.ShowView(new string[]{"allianceJoinView", "default"});
			}
		});
		
		
		base.Awake();
		
		// While a guide is running, the recommended list is kept, and OnEnable sends no request.
		if(AGuide.isRunning == false)
		{
			UnionInfo.recommendUnionList.Clear();
		}
		// The search results are cleared every time, so a new view does not show the previous
		// search.
		UnionInfo.searchUnionResult.Clear();
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		UnionInfo.OnEnterUnionFunc += OnEnterUnionSucceed;
		UnionInfo.OnSearchUnionListDataUpdate += OnSearchResultReceived;
		UnionInfo.OnUnionListDataUpdate += OnUnionListDataUpdate;
		ANotifications.OnUserInfoChangedHandler +=OnUserInfoChangedHandler;

		if(AGuide.isRunning == false)
		{
			// Asks for 10 unions. The reply arrives through OnUnionListDataUpdate, which refreshes
			// the list only on its first call.
			UnionInfo.SendGetUnionListMessage(10);
		}
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		UnionInfo.OnEnterUnionFunc -= OnEnterUnionSucceed;
		UnionInfo.OnSearchUnionListDataUpdate -= OnSearchResultReceived;
		UnionInfo.OnUnionListDataUpdate -= OnUnionListDataUpdate;
		ANotifications.OnUserInfoChangedHandler -= OnUserInfoChangedHandler;
	}
	
	// 逻辑初始化调用
	public override void StartBegin ()
	{
		searchName = GetComponentInChildren<InputField>();
		
		ANetModulesDataAtlas.currentBuilding = null;
	}
	
	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "panel_found":
				createPanel = dataBind.gameObject;
				break;
			case "panel_cd":
				CDPanel = dataBind.gameObject;
				// The countdown panel is shown only while unionCD is set. OnUserInfoChangedHandler
				// re-runs this case through RefreshDataBind("panel_cd"), so the panel follows
				// changes to the user info.
				if(ANetModulesDataAtlas.userInfo.unionCD == null)
					CDPanel.SetActive(false);
				else
					CDPanel.SetActive(true);
				break;
			case "cdtime":
				CDText = dataBind.GetComponent<Text>();
				
				break;
			
			case "allianceList":
				listViewInstance = dataBind.GetComponentInChildren<DynamicListView>();
				// The search button later casts Adapter to this type, so the adapter must be the
				// one added here.
				listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewSearchJoinUnionAdapter>();
				break;

			default:
				break;
		}
		
		yield break;
	}
	
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
			case "btn_found":
				createButton = button;
				if(ANetModulesDataAtlas.userInfo.isJoinUnion())
				{
					createButton.gameObject.SetActive(false);
				}
				break;
			
			case "btn_search":
				button.onClick.AddListener(delegate()
				{
					// An empty search box is ignored, and the list keeps its current mode.
					if (searchName.text == "")
					{
						return;
					}
					// Turns dynamic loading off and puts the adapter into search mode. The typed
					// name is then stored in ANetModulesDataAtlas.searchUnionName, and the results
					// come back through OnSearchResultReceived.
					listViewInstance.dynamicOpen = false;
					
					ViewSearchJoinUnionAdapter adapter = (ViewSearchJoinUnionAdapter)listViewInstance.Adapter;
					adapter.SetType(ViewSearchJoinUnionAdapter.UnionSearchType.Search);

					ANetModulesDataAtlas.searchUnionName = searchName.text;
				});
				break;
			default:
				break;
		}
	}
	
	// 逻辑结束调用
	public override void StartEnd ()
	{
		
		// The title changes to the "otherAlliance" text when unionId is nonzero. The create panel
		// depends on isJoinUnion() instead, so the two checks can differ.
		Text title = ZaldeVexTools.FindDeepChild(transform, "TitleText").GetComponent<Text>();
		
		if(ANetModulesDataAtlas.userInfo.unionId!=0)
		{
			title.text = RedAlertTools.GetStringContentSafe("otherAlliance");
		}
		
		if(!ANetModulesDataAtlas.userInfo.isJoinUnion())
		{
			createPanel.SetActive(true);
		}
		else
		{
			createPanel.SetActive(false);
		}
	}
	
    public void OnEnterUnionSucceed()
    {
		UnionInfo.AddBuildingHelperIcon();
    }
	
	public void OnSearchResultReceived()
	{
		listViewInstance.RefreshData(null);
	}
	
	public void OnUnionListDataUpdate()
	{
		// 接收到协议之后，刷新数据
		if(isFirstRefresh) {
			listViewInstance.RefreshData(null);
			isFirstRefresh = false;
		}
	}
	
	void OnUserInfoChangedHandler()
	{
		RefreshDataBind("panel_cd");
	}

	/// <summary>
	/// Writes the remaining seconds, cut to a whole number, into CDText; for example, 125.7 left
	/// shows as the formatted 125. It returns false in every case and does nothing while no
	/// instance exists.
	/// </summary>
	public static bool UpdateCDEveryFrame(GameTimer timer)
	{
		if(Instance!=null)
		{
			Instance.CDText.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
		}
		return false;
	}
	
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
