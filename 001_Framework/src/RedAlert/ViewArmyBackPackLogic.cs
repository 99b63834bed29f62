/*
 * Drives an army backpack screen with a soldier list and a fragment list, and a mode for
 * decomposing fragments into experience. Bind runs once per data-bind key: it stores widget
 * references in fields and attaches the click and value handlers. Those handlers read fields that
 * other keys fill in, so every referenced key must be bound before the user interacts. The
 * fragmentToggle flag switches the fragment adapter between decompose mode (sort type 0,
 * editorModel on) and normal mode (sort type 1, editorModel off). Awake and OnDestroy subscribe
 * and unsubscribe army refreshes on two notification events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;
namespace RedAlert
{
    public class ViewArmyBackPackLogic : UIViewDataBind
    {
		public AListView armyList;
		public Framework.ListView fragmentListview;
		public GameObject decomposePanel;
		public Text expAmoutText;
		public Text curExpText;
		public Button decomposeBtn;
		public Button decomposeToggleBtn;
		public Dropdown dropDown;

		/// <summary>
		/// True while decompose mode is on; every handler that flips it also updates the button
		/// label, the panel and the adapter.
		/// </summary>
		public bool fragmentToggle = false;
		/// <summary>
		/// Set by ShowViewArmyBackPackDialog before rebinding, so the fragment tab is selected when
		/// the fragment function is open.
		/// </summary>
		public bool showFragment = false;
		/// <summary>
		/// Guards the dropdown setup so the options and the listener are built only on the first
		/// bind of "Button_select".
		/// </summary>
		private bool isToggleReverse = false;
		public override void StartBegin()
		{
			base.StartBegin ();
			// Clears the shared currentBuilding each time this view starts.
			ANetModulesDataAtlas.currentBuilding = null;
		}
		/// <summary>
		/// Yields nothing, so each key is handled in a single step.
		/// </summary>
		public override IEnumerator<float> Bind(DataBind dataBind)
		{
			switch (dataBind.key)
			{
			case "btn_decompose":
				decomposeBtn = dataBind.GetComponent<Button>();
				// The button only looks grey and stays clickable, so a click with nothing selected
				// reaches the "Fragment_decompose_tips" tip.
				ZaldeVexTools.MakeButtonGrey(decomposeBtn);
				decomposeBtn.interactable = true;
				decomposeBtn.onClick.AddListener(()=>{
					ViewFragmentPackageAdapter adapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
					List<FragmentData> fdatas=adapter.GetChoiceFragMent();
					if(fdatas.Count>0){
						//计算是否选中了超级碎片,超级碎片仅能吞噬
						if(adapter.IsExistSupperFragment(fdatas))
						{
							// The dialog shows this key; the lambda reassigns content only after
							// the dialog has already received it.
							string content="confirmResolveFragment";
							System.Action lcb=()=>{
								// Sends one use message per selected fragment, each with its full
								// selected count.
								for(int i=0;i<fdatas.Count;i++)
								{
									FragmentData fdata=fdatas[i];
									string fragmentId=fdata.id;
									long sendCount=fdata.count;
									FragmentManager.Instance.SendUseFragmentMessage(fragmentId,sendCount);
								}
								fragmentToggle=!fragmentToggle;
								if(fragmentToggle){
									content=RedAlertTools.GetStringContentSafe ("text_But_decompose2");
									decomposeToggleBtn.GetComponentInChildren<Text> ().text=content;
									decomposePanel.SetActive(true);
									long amout=GetChoiceExp();
									expAmoutText.text=amout.ToString();
									ViewFragmentPackageAdapter adapter1=fragmentListview.Adapter as ViewFragmentPackageAdapter;
									adapter1.Initialize();
									fragmentListview.Invalid(null);
								}else{
									content=RedAlertTools.GetStringContentSafe ("text_But_decompose");
									decomposeToggleBtn.GetComponentInChildren<Text> ().text=content;
									decomposePanel.SetActive(false);
									ViewFragmentPackageAdapter adapter1=fragmentListview.Adapter as ViewFragmentPackageAdapter;
									adapter1.Initialize();
									fragmentListview.Invalid(null);
								}
								// Same mode switch as the plain path: sort type 0 while
								// decomposing, 1 otherwise.
								adapter.SetSortType(fragmentToggle?0:1);
								adapter.editorModel=fragmentToggle;
								adapter.Initialize();
								fragmentListview.Invalid(null);
							};
		                    ACommonDialogUtils.Instance.ShowYesOrNoDialog(content
		                        , "ok"
		                        , "cancel"
		                        , lcb
								,()=>{

								}
		                        , "generalTips_yesORno");
							return;
						}else{
							// Without a super fragment, the messages go out at once with no
							// confirmation.
							for(int i=0;i<fdatas.Count;i++)
							{
								FragmentData fdata=fdatas[i];
								string fragmentId=fdata.id;
								long sendCount=fdata.count;
								FragmentManager.Instance.SendUseFragmentMessage(fragmentId,sendCount);
							}
						}

						// After sending, the mode flips, so a decompose click normally leaves
						// decompose mode.
						fragmentToggle=!fragmentToggle;
						string  content1;
						if(fragmentToggle){
							content1=RedAlertTools.GetStringContentSafe ("text_But_decompose2");
							decomposeToggleBtn.GetComponentInChildren<Text> ().text=content1;
							decomposePanel.SetActive(true);
							long amout=GetChoiceExp();
							expAmoutText.text=amout.ToString();
							ViewFragmentPackageAdapter adapte=fragmentListview.Adapter as ViewFragmentPackageAdapter;
							adapte.Initialize();
							fragmentListview.Invalid(null);
						}else{
							content1=RedAlertTools.GetStringContentSafe ("text_But_decompose");
							decomposeToggleBtn.GetComponentInChildren<Text> ().text=content1;
							decomposePanel.SetActive(false);
							ViewFragmentPackageAdapter adapte=fragmentListview.Adapter as ViewFragmentPackageAdapter;
							adapte.Initialize();
							fragmentListview.Invalid(null);
						}
						adapter.SetSortType(fragmentToggle?0:1);
						adapter.editorModel=fragmentToggle;
						adapter.Initialize();
						fragmentListview.Invalid(null);
					}
					else{
						ACommonDialogUtils.Instance.ShowInternationalTip("Fragment_decompose_tips");
					}
				});
				break;
			case "disableFragment":
				Button fragentButton =dataBind.GetComponent<Button>();
				// When the fragment function is closed, this overlay button is shown in an even
				// dark grey. Its click shows the close tip formatted with the open level.
				if(!FragmentManager.Instance.IsFunctionOpen())
				{
					fragentButton.SetActive(true);
					Color imageColor=new Color(0x42/(float)0xff,0x42/(float)0xff,0x42/(float)0xff);
					ZaldeVexTools.MakeButtonGreyColor(fragentButton,imageColor,imageColor);
					fragentButton.interactable=true;
					fragentButton.onClick.AddListener(()=>{
						string content=ZaldeVexTools.GetStringContentFormat(FragmentManager.Instance.GetCloseTip(),FragmentManager.Instance.GetOpenLevel());
						AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
						ViewGeneralTipsLogic.Instance.textContent.text=content;
					});
				}else{
					// When the function is open, the overlay is hidden and the fragment tab
					// behaves normally.
					fragentButton.SetActive(false);
				}
				break;
			case "btn_soldier_fragment_title":
				Toggle fragmentPackageToggle=dataBind.GetComponent<Toggle>();
				if(FragmentManager.Instance.IsFunctionOpen()){
					// Switching to the fragment tab rebuilds its list. The dropdown jumps to its
					// last option, which after the reversal is the "all2" entry and maps to type
					// 0.
					fragmentPackageToggle.onValueChanged.AddListener((bool on)=>{
						if(on)
						{
							ViewFragmentPackageAdapter adapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
							adapter.Initialize();
							fragmentListview.Invalid(null);
						}
						if (dropDown != null)
						{
							dropDown.value = dropDown.options.Count - 1;
						}
					});
					if(showFragment)
					{
						fragmentPackageToggle.isOn=true;
					}
					
				}
				break;
			case "btn_sildier_title":
				Toggle soldierPackageToggle=dataBind.GetComponent<Toggle>();
				break;
			case "panel_icons":
				break;
			case "Panel_goldbtn":
				break;
			case "bttom_title":
				// The decompose panel starts hidden and appears only in decompose mode.
				decomposePanel=dataBind.gameObject;
				decomposePanel.SetActive(false);
				break;
			case "number2":
				expAmoutText=dataBind.GetComponent<Text>();
				break;
			case "icon_num":
				curExpText=dataBind.GetComponent<Text>();
				// Shows the player's current army skill experience; RefreshFragmentList rebinds
				// this key to update it.
				curExpText.text=ANetModulesDataAtlas.userInfo.ArmySkillExp.ToString();
				break;
			case "Button_decompose":
				decomposeToggleBtn=dataBind.GetComponent<Button>();
				// Clearing listeners first keeps a rebind from stacking a second toggle handler.
				decomposeToggleBtn.onClick.RemoveAllListeners();
				decomposeToggleBtn.onClick.AddListener(()=>{
					fragmentToggle=!fragmentToggle;
					string content;
					if(fragmentToggle){
						content=RedAlertTools.GetStringContentSafe ("text_But_decompose2");
						decomposeToggleBtn.GetComponentInChildren<Text> ().text=content;
						decomposePanel.SetActive(true);
						long amout=GetChoiceExp();
						expAmoutText.text=amout.ToString();
						ViewFragmentPackageAdapter adapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
						// The selection is reset only when entering decompose mode, so each
						// session starts empty.
						adapter.ResetSelectToggle();
						adapter.Initialize();
						fragmentListview.Invalid(null);
					}else{
						content=RedAlertTools.GetStringContentSafe ("text_But_decompose");
						decomposeToggleBtn.GetComponentInChildren<Text> ().text=content;
						decomposePanel.SetActive(false);
						ViewFragmentPackageAdapter adapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
						adapter.Initialize();
						fragmentListview.Invalid(null);
					}
					ViewFragmentPackageAdapter myadapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
					myadapter.SetSortType(fragmentToggle?0:1);
					myadapter.editorModel=fragmentToggle;
					myadapter.Initialize();
					fragmentListview.Invalid(null);
				});
				break;
			case "Button_select":
				dropDown=dataBind.GetComponent<Dropdown>();
				if (!isToggleReverse)
				{
					dropDown.options=new List<Dropdown.OptionData>{
		                new Dropdown.OptionData(ZaldeVexTools.GetStringContentFormat("all2")),
		                new Dropdown.OptionData(ZaldeVexTools.GetStringContentFormat (ZaldeVexConst.typeName[1])),
						new Dropdown.OptionData(ZaldeVexTools.GetStringContentFormat (ZaldeVexConst.typeName[2])),
						new Dropdown.OptionData(ZaldeVexTools.GetStringContentFormat (ZaldeVexConst.typeName[3])),
		                new Dropdown.OptionData(ZaldeVexTools.GetStringContentFormat (ZaldeVexConst.typeName[4])),
		            };
					// The options are shown in reverse, so the handler maps an index back with
					// Count - index - 1. With five options, index 0 (typeName[4]) gives 4, and
					// index 4 ("all2") gives 0.
					dropDown.options.Reverse();
					dropDown.onValueChanged.RemoveAllListeners();
					dropDown.onValueChanged.AddListener((index) =>
                    {
                        ViewFragmentPackageAdapter adapter = fragmentListview.Adapter as ViewFragmentPackageAdapter;
                        adapter.SetShowType(dropDown.options.Count - index-1);
						fragmentListview.Invalid(null);

						// The army list adapter reads this static type, so both lists filter by
						// the same category.
						ViewCardsListAdapter.cardsType = dropDown.options.Count - index - 1;
						RefreshArmysList();
                    });
					isToggleReverse = true;
				}
				break;
			case "fgment_list":
				// OnToggleChange recomputes the experience total and restyles the decompose button
				// whenever a fragment's selection changes.
				ViewFragmentPackageAdapter fadapter=dataBind.gameObject.AddComponentSafe<ViewFragmentPackageAdapter>();
				fadapter.editorModel=false;
				fadapter.OnToggleChange+=(FragmentData fdata)=>{
					long amout=GetChoiceExp();
					expAmoutText.text=amout.ToString();
					List<FragmentData> fdatas=fadapter.GetChoiceFragMent();
					if(fdatas.Count>0){
						Framework.ZaldeVexTools.MakeButtonNormal(decomposeBtn);
					}else{
						ZaldeVexTools.MakeButtonGrey(decomposeBtn);
						decomposeBtn.interactable=true;
					}
				};
				fragmentListview=dataBind.GetComponent<Framework.ListView>();
				// An adapter already on the list is kept, but the newly added fadapter is still
				// initialized below.
				if(fragmentListview.Adapter==null){
					fragmentListview.Adapter=fadapter;
				}
				fadapter.Initialize();
				fragmentListview.Invalid(null);
				break;
			case "soldier_list":
				{
					// Stays null until this key is bound, which RefreshArmysList checks for.
					armyList = dataBind.transform.GetComponentInChildren<AListView>();
				}
				break;
			}
			yield break;
		}

		public void Awake()
		{
			// Resets the static type each time the view is created, so a filter chosen earlier
			// does not carry over.
			base.Awake ();
			//进入当前界面，默认选中部队
			ViewCardsListAdapter.cardsType = 0;

			// These events are static, which is why OnDestroy must remove the same handlers.
			ANotifications.OnChangeArmyEvent += RefreshArmysList;
			ANotifications.onItemChange += RefreshArmysList;
		}

		public void OnDestroy()
		{
			// Without this, the static events would still call into a destroyed view.
			ANotifications.OnChangeArmyEvent -= RefreshArmysList;
			ANotifications.onItemChange -= RefreshArmysList;
		}

		public void RefreshArmysList()
		{
			if (armyList != null)
			{
				// Rebuilds the adapter data first, then the list view.
				armyList.Adapter.Initialize();
				armyList.Initialize(null);
			}
		}

		/// <summary>
		/// Sums count × factorValue over the selected fragments. For example, 3 fragments at factor
		/// 10 plus 2 at factor 25 give 80. An empty selection gives 0.
		/// </summary>
		public long GetChoiceExp()
		{
			ViewFragmentPackageAdapter adapter=fragmentListview.Adapter as ViewFragmentPackageAdapter;
			List<FragmentData> fdatas=adapter.GetChoiceFragMent();
			long amout=0;
			for(int i=0;i<fdatas.Count;i++)
			{
				amout+=fdatas[i].count*fdatas[i].factorValue;
			}
			return amout;
		}

		public void RefreshFragmentList()
		{
			// Safe to call before "fgment_list" is bound, when there is no list or adapter yet.
			if(fragmentListview!=null&&fragmentListview.Adapter!=null){
				fragmentListview.Adapter.Initialize();
				fragmentListview.Invalid(null);
			}
			RefreshDataBind("icon_num");
		}
		/// <summary>获取匹配技能图标的坐标信息</summary>
		public static bool GetMatchCellTrans(out RectTransform btnRect)
		{
			// Works only while the "SoldierBackPackView" dialog is open. It returns the
			// RectTransform of the first button, including inactive ones, inside the adapter's
			// first data cell.
			if (AUIManager.IsDialogOpen("SoldierBackPackView"))
			{
				var logic = AUIManager.openedDialogs["SoldierBackPackView"].GetComponent<ViewArmyBackPackLogic>();
				var adapter = logic.fragmentListview.Adapter as ViewFragmentPackageAdapter;
				var cell = adapter.GetDataCellTransFirst();
				if (cell != null)
				{
					Button btn = cell.GetComponentInChildren<Button>(true);
					btnRect = btn.GetComponent<RectTransform>();
					return true;
				}
			}
			// The out parameter is set to null and false is returned when the dialog is not open
			// or has no cell.
			btnRect = null;
			return false;
		}
		public static void ShowViewArmyBackPackDialog(bool showFrag)
		{
			// Sets showFragment before RefreshDataBind, so the rebind of
			// "btn_soldier_fragment_title" sees the flag.
			Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000SoldierBackPackView");
			var logic = dialog.GetComponent<ViewArmyBackPackLogic>();
			logic.showFragment = showFrag;
			logic.RefreshDataBind();
		}
    }
}
