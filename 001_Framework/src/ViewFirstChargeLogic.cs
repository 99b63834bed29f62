/*
 * Runs the first-charge activity dialog. StartBegin reads the FirstCharge data and the buttons,
 * Bind shows four charge amounts, and StartEnd picks the visible button from rewardIndex. StartEnd
 * also wires four toggles, each of which fills up to three reward slots from one reward string.
 * Clicking a reward slot copies that slot's id and count into the item-info view. A static
 * instance, set on Awake and OnSpawn and cleared on OnDeSpawn, lets RefreshDialog rerun the whole
 * setup from outside.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFirstChargeLogic : UIViewDataBind
{
	public static ViewFirstChargeLogic instance;

	private FirstCharge firstCharge = new FirstCharge();

	/// <summary>
	/// Parallel to rewardCount, one entry per reward slot. SetRewardWithToggle writes both arrays,
	/// and the itemDetail click handlers read them.
	/// </summary>
	private string[] rewardId = new string[3];

	private long[] rewardCount = new long[3];

	private UnityEngine.UI.Button btnGet;

	private UnityEngine.UI.Button btnGoto;

	private Text textGet;

	private MyImage btnGetBG;

	public override void Awake()
	{
		ViewFirstChargeLogic.instance = this;
		base.Awake();
	}

	/// <summary>
	/// The activity data is read again on every call, so RefreshDialog picks up updated values.
	/// </summary>
	public override void StartBegin()
	{
		this.firstCharge = (FirstCharge)ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper["FirstCharge"];
		this.btnGet = base.GetDataBind("btn_get").GetComponent<UnityEngine.UI.Button>();
		this.btnGetBG = this.btnGet.GetComponent<MyImage>();
		this.btnGoto = base.GetDataBind("btn_goto").GetComponent<UnityEngine.UI.Button>();
		this.textGet = base.GetDataBind("text_get").GetComponent<Text>();
	}

	/// <summary>
	/// Keys itemDetail1 to itemDetail3 map to slots 0 to 2. Each handler reads the arrays when
	/// clicked, so it reflects the toggle selected last. The databaseId is always set to -1.
	/// </summary>
	public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
	{
		string key = dataBind.key;
		if (key != null)
		{
			if (!(key == "itemDetail1"))
			{
				if (!(key == "itemDetail2"))
				{
					if (key == "itemDetail3")
					{
						button.onClick.AddListener(delegate
						{
							ViewItemMoreInfoLogic.gameItemInfo = new GameItem
							{
								id = this.rewardId[2],
								count = this.rewardCount[2],
								databaseId = -1L
							};
						});
					}
				}
				else
				{
					button.onClick.AddListener(delegate
					{
						ViewItemMoreInfoLogic.gameItemInfo = new GameItem
						{
							id = this.rewardId[1],
							count = this.rewardCount[1],
							databaseId = -1L
						};
					});
				}
			}
			else
			{
				button.onClick.AddListener(delegate
				{
					ViewItemMoreInfoLogic.gameItemInfo = new GameItem
					{
						id = this.rewardId[0],
						count = this.rewardCount[0],
						databaseId = -1L
					};
				});
			}
		}
	}

	/// <summary>
	/// Needs chargeAmounts to have at least four entries, one for each of text_fristbuy1 to
	/// text_fristbuy4.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		string key = dataBind.key;
		switch (key)
		{
		case "text_fristbuy1":
			dataBind.Text.text = this.firstCharge.chargeAmounts[0];
			break;
		case "text_fristbuy2":
			dataBind.Text.text = this.firstCharge.chargeAmounts[1];
			break;
		case "text_fristbuy3":
			dataBind.Text.text = this.firstCharge.chargeAmounts[2];
			break;
		case "text_fristbuy4":
			dataBind.Text.text = this.firstCharge.chargeAmounts[3];
			break;
		}
		yield break;
	}

	/// <summary>
	/// rewardIndex 0 shows only the goto button, 1 to 4 shows only the get button, and -1 hides
	/// both. Any other value leaves both buttons as they were.
	/// </summary>
	public override void StartEnd()
	{
		if (this.firstCharge.rewardIndex == 0)
		{
			this.btnGoto.gameObject.SetActive(true);
			this.btnGet.gameObject.SetActive(false);
		}
		else if (this.firstCharge.rewardIndex >= 1 && this.firstCharge.rewardIndex <= 4)
		{
			this.btnGoto.gameObject.SetActive(false);
			this.btnGet.gameObject.SetActive(true);
			// Clearing first keeps repeated RefreshDialog calls from stacking claim handlers. The
			// handler claims tier rewardIndex and shows rewards[rewardIndex - 1], so rewardIndex 2
			// shows rewards[1].
			this.btnGet.onClick.RemoveAllListeners();
			this.btnGet.onClick.AddListener(delegate
			{
				ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, this.firstCharge.rewardIndex);
				ViewActivityCenterLogic.rewardList = this.firstCharge.rewards[this.firstCharge.rewardIndex - 1];
			});
		}
		else if (this.firstCharge.rewardIndex == -1)
		{
			this.btnGoto.gameObject.SetActive(false);
			this.btnGet.gameObject.SetActive(false);
		}
		for (int i = 0; i < 4; i++)
		{
			// A for loop shares one variable across all iterations. Without this copy, every
			// handler would see the final value 4 and index past the four reward strings.
			int temp = i;
			Toggle component = base.GetDataBind("Toggle_" + (i + 1)).GetComponent<Toggle>();
			component.onValueChanged.RemoveAllListeners();
			component.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (isOn)
				{
					this.SetRewardWithToggle(temp);
				}
			});
		}
		// Always starts by showing tier 0's rewards, whatever state the toggles are in.
		this.SetRewardWithToggle(0);
	}

	/// <summary>
	/// The chosen reward string is split on commas into entries, and each entry on '#'. Part 1 is
	/// the item id and part 2 the count, while part 0 is not read. For an entry A#B#5, item B is
	/// shown with "5" and count 5 is stored. At most three entries fit the three slots, and a count
	/// that is not numeric makes long.Parse throw.
	/// </summary>
	private void SetRewardWithToggle(int index)
	{
		string[] rewardEntries = this.firstCharge.rewards[index].Split(new char[]
		{
			','
		});
		int i;
		for (i = 0; i < rewardEntries.Length; i++)
		{
			string[] rewardParts = rewardEntries[i].Split(new char[]
			{
				'#'
			});
			Item dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Item>(rewardParts[1]);
			MyImage component = base.GetDataBind("itemicon" + (i + 1)).GetComponent<MyImage>();
			MyImage component2 = base.GetDataBind("itembg" + (i + 1)).GetComponent<MyImage>();
			component2.gameObject.SetActive(true);
			ZaldeVexTools.SetImageSprite(component, dataWithTypeById.iconId);
			ZaldeVexTools.SetImageSprite(component2, ADataAtlasManager.GetDataWithTypeById<Itemquality>(dataWithTypeById.itemLevel.ToString()).bottom);
			Text component3 = base.GetDataBind("itemnum" + (i + 1)).GetComponent<Text>();
			component3.text = rewardParts[2];
			Text component4 = base.GetDataBind("face_value" + (i + 1)).GetComponent<Text>();
			ZaldeVexTools.SetFaceValue(dataWithTypeById, component4, null);
			this.rewardId[i] = rewardParts[1];
			this.rewardCount[i] = long.Parse(rewardParts[2]);
		}
		// i continues from the number of entries, so the slots left over are hidden. For example,
		// two entries hide itembg3.
		while (i < 3)
		{
			base.GetDataBind("itembg" + (i + 1)).gameObject.SetActive(false);
			i++;
		}
	}

	/// <summary>
	/// Requires the dialog to be spawned, since instance is null otherwise. The data is re-read
	/// before Bind refills the texts, and the texts are refilled before StartEnd rebuilds the
	/// buttons and rewards.
	/// </summary>
	public static void RefreshDialog()
	{
		ViewFirstChargeLogic.instance.StartBegin();
		ViewFirstChargeLogic.instance.RefreshDataBind();
		ViewFirstChargeLogic.instance.StartEnd();
	}

	public override void OnSpawn()
	{
		ViewFirstChargeLogic.instance = this;
		base.OnSpawn();
	}

	/// <summary>
	/// The instance is cleared only after the base despawn has finished.
	/// </summary>
	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		ViewFirstChargeLogic.instance = null;
	}
}
