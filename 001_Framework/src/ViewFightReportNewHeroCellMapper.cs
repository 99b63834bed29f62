/*
 * Drives a fight-report header that shows two sides, mine and the enemy's, each held in a
 * HeroUIMap. Bind first captures each side's widgets by key and wires the two coordinate buttons.
 * FillMapper then writes one side's player info into those widgets and stores its map position.
 * The button handlers read that position when clicked, so they use whatever FillMapper last
 * stored.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Groups the widgets of one side with the player info and map position last written into them. pi
/// starts as an empty object, so SetName can read it before any FillMapper call.
/// </summary>
public class HeroUIMap
{
	public BattleReport.PlayerInfo pi = new BattleReport.PlayerInfo();

	public MyImage icon;

	public Text playerName;

	public Text unionName;

	public Text position;

	public Text armySum;

	public Text armyLossNum;

	public Vector2 pos;

	public void FillMapper()
	{
	}

	/// <summary>
	/// A uid of 0 marks a monster, and n is then used as a Monster id. A found monster shows its
	/// formatted name, otherwise n is shown as-is. When uid is not 0 the text is left unchanged.
	/// </summary>
	public void SetName()
	{
		if (this.pi.uid == 0L)
		{
			Monster dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Monster>(this.pi.n);
			if (dataWithTypeById != null)
			{
				this.playerName.text = ZaldeVexTools.GetStringContentFormat(dataWithTypeById.name);
			}
			else
			{
				this.playerName.text = this.pi.n;
			}
		}
	}
}
public class ViewFightReportNewHeroCellMapper : UIViewDataBind
{
	public Text roundNum;

	public HeroUIMap meMapper = new HeroUIMap();

	public HeroUIMap enemyMapper = new HeroUIMap();

	public void SetMonsterName()
	{
		this.meMapper.SetName();
		this.enemyMapper.SetName();
	}

	/// <summary>
	/// All of the mapper's widget fields must already be bound through Bind, or the text
	/// assignments throw. Players get their name and head icon. A uid of 0 takes the monster path,
	/// which reuses SetName for the name.
	/// </summary>
	public void FillMapper(HeroUIMap mapper, BattleReport.PlayerInfo people1)
	{
		mapper.pi = people1;
		mapper.unionName.text = people1.uN;
		if (people1.uid != 0L)
		{
			mapper.playerName.text = people1.n;
			ZaldeVexTools.GetHeadIcon(mapper.icon, people1.i, 0, "");
		}
		else
		{
			Monster dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Monster>(people1.n);
			mapper.SetName();
			ZaldeVexTools.SetImageSprite(mapper.icon, dataWithTypeById.icon);
		}
		// The converted coordinate is kept in pos for the coordinate button handlers as well as
		// being shown as text.
		Vector2 vector = MapTool.Position2Coordinate(people1.p);
		mapper.pos = vector;
		mapper.position.text = "X：" + vector.x.ToString() + ",Y:" + vector.y.ToString();
		int armyCount;
		int armyLost;
		// The loss is shown with a minus sign in brackets. For example, armyLost 120 becomes
		// "(-120)".
		people1.GetArmyCountAndChange(out armyCount, out armyLost);
		mapper.armySum.text = armyCount.ToString();
		mapper.armyLossNum.text = "(-" + armyLost.ToString() + ")";
	}

	/// <summary>
	/// Works as a switch over keys: each key assigns one widget of either meMapper or enemyMapper.
	/// Unknown keys are ignored, and nothing runs until the enumerator is advanced.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		string key = dataBind.key;
		if (key != null)
		{
			if (!(key == "btn_coordinate_me"))
			{
				if (!(key == "btn_coordinate_enemy"))
				{
					if (!(key == "enemy_icon"))
					{
						if (!(key == "fightNumlost_enemy"))
						{
							if (!(key == "fightNumlost_me"))
							{
								if (!(key == "fightNumzong_enemy"))
								{
									if (!(key == "fightNumzong_me"))
									{
										if (!(key == "me_icon"))
										{
											if (!(key == "Name_enemy"))
											{
												if (!(key == "Name_me"))
												{
													if (!(key == "text_coordinate_enemy"))
													{
														if (!(key == "text_coordinate_me"))
														{
															if (!(key == "Uni_enemy"))
															{
																if (key == "Uni_me")
																{
																	this.meMapper.unionName = dataBind.GetComponent<Text>();
																}
															}
															else
															{
																this.enemyMapper.unionName = dataBind.GetComponent<Text>();
															}
														}
														else
														{
															this.meMapper.position = dataBind.GetComponent<Text>();
														}
													}
													else
													{
														this.enemyMapper.position = dataBind.GetComponent<Text>();
													}
												}
												else
												{
													this.meMapper.playerName = dataBind.GetComponent<Text>();
												}
											}
											else
											{
												this.enemyMapper.playerName = dataBind.GetComponent<Text>();
											}
										}
										else
										{
											this.meMapper.icon = dataBind.GetComponent<MyImage>();
										}
									}
									else
									{
										this.meMapper.armySum = dataBind.GetComponent<Text>();
									}
								}
								else
								{
									this.enemyMapper.armySum = dataBind.GetComponent<Text>();
								}
							}
							else
							{
								this.meMapper.armyLossNum = dataBind.GetComponent<Text>();
							}
						}
						else
						{
							this.enemyMapper.armyLossNum = dataBind.GetComponent<Text>();
						}
					}
					else
					{
						this.enemyMapper.icon = dataBind.GetComponent<MyImage>();
					}
				}
				else
				{
					UnityEngine.UI.Button component = dataBind.GetComponent<UnityEngine.UI.Button>();
					// enemyMapper.pos is read at click time, not at bind time, so the click jumps
					// to the position set by the latest FillMapper.
					component.onClick.AddListener(delegate
					{
						AChatManager.gotoCoordinate = this.enemyMapper.pos;
						UIViewDataBind.DoModule("p_CoordianteFromChat2");
					});
				}
			}
			else
			{
				UnityEngine.UI.Button component2 = dataBind.GetComponent<UnityEngine.UI.Button>();
				component2.onClick.AddListener(delegate
				{
					AChatManager.gotoCoordinate = this.meMapper.pos;
					UIViewDataBind.DoModule("p_CoordianteFromChat2");
				});
			}
		}
		yield break;
	}

	/// <summary>
	/// Fetches the round text directly by key instead of through Bind.
	/// </summary>
	public override void StartBegin()
	{
		this.roundNum = base.GetDataBind("text_round").GetComponent<Text>();
	}
}
