/*
 * Fills a list cell for one union battle. FillData stores the UnionBattleInfo and calls
 * FillDataBind. Bind then handles each DataBind key: it writes the target name, coordinate, icons
 * and attacker count, and shows or hides panels by IsSelfTeamDefense, state and the target's type.
 * Two helpers draw the attacker and defender head slots. BindModule attaches click handlers that
 * copy battleInfo and destCoordinate, which is computed while binding coordinate_target, into
 * static fields.
 */
using System.Collections;
using System.Collections.Generic;

using Framework;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 联盟战争单元格
/// </summary>
public class AllianceWarCellMapper : Framework.ListViewCell
{
    /// <summary>
    /// FillData sets this before FillDataBind. Most Bind keys and both helpers dereference it, so
    /// Bind would throw NullReferenceException on them if it were null.
    /// </summary>
    public UnionBattleInfo battleInfo;

    /// <summary>
    /// This is filled with the battle ID when coordinate_target binds.
    /// </summary>
    public string gameTimerID;

    /// <summary>
    /// Bind only captures these three texts, from time_Aggregationing, time_march and time_march2.
    /// Nothing here writes their text.
    /// </summary>
    public Text jiJieTime;
    public Text MarchTime;
    public Text MarchTimeDefense;
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // The three time panels are mutually exclusive. On self defense only panel_defenceTime
            // shows. Otherwise panel_aggregationTime shows when state is non-zero, and
            // panel_marchTime shows when state is 0.
            case "panel_defenceTime":
                if (battleInfo.IsSelfTeamDefense())
                {
                    dataBind.gameObject.SetActive(true);
                }else
                {
                    dataBind.gameObject.SetActive(false);
                }

                break;
            case "coordinate_target":
                this.gameTimerID = battleInfo.GetBattleID();

                Text coordinate_target = dataBind.GetComponent<Text>();
                int position = battleInfo.targetMember.playerInfo.position;
                // This stays in a field because the btn_coordinate_target handler reads it at
                // click time. Until this key binds, it stays (0,0).
                destCoordinate = MapTool.Position2Coordinate(position);

                // The int casts truncate, so a coordinate of (12.7, 5.0) prints as (12,5).
                coordinate_target.text = string.Format("({0},{1})",(int)destCoordinate.x , (int)destCoordinate.y);

                break;
            case "name_target":
                Text name_target = dataBind.GetComponent<Text>();
                string target_name;
                // With type 0, playerName is shown directly. Any other type treats playerName as
                // an Npccity config id and shows that city's cityname after
                // GetStringContentFormat.
                if (battleInfo.targetMember.type == 0)
                {
                    target_name = battleInfo.targetMember.playerInfo.playerName;
                }
                else
                {
                    string cfgid = battleInfo.targetMember.playerInfo.playerName;
                    Npccity npcCity = ADataAtlasManager.GetDataWithTypeById<Npccity>(cfgid);
                    target_name = npcCity.cityname;
                    target_name = ZaldeVexTools.GetStringContentFormat(target_name);
                }
                name_target.text = target_name;

                break;
            case "icon_target":
                MyImage icon_target = dataBind.GetComponent<MyImage>();
                // This follows the same type split as the name. Type 0 goes from iconId to
                // Heroicon, then from its heroIcon to an Iconlist entry whose foldername and uID
                // locate the sprite. Otherwise the Npccity's buildingicon goes to
                // SoldierHelper.SetIcon.
                if (battleInfo.targetMember.type == 0)
                {
                    string iconId = battleInfo.targetMember.playerInfo.iconId;
                    Heroicon hi = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hi.heroIcon);//目标部队头像
                    icon_target.sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }
                else
                {
                    string cfgid = battleInfo.targetMember.playerInfo.playerName;
                    Npccity npcCity = ADataAtlasManager.GetDataWithTypeById<Npccity>(cfgid);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>(npcCity.buildingicon);//目标部队头像
                    SoldierHelper.SetIcon(icon_target, npcCity.buildingicon);
                }
                break;
            case "panel_aggregationTime":
                if (!battleInfo.IsSelfTeamDefense() && battleInfo.state != 0)
                {
                    dataBind.gameObject.SetActive(true);
                }else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "time_Aggregationing":
                this.jiJieTime = dataBind.GetComponent<Text>();

                break;
            case "panel_marchTime":

                if (!battleInfo.IsSelfTeamDefense()&&battleInfo.state == 0)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }

                break;

            case "time_march":
                this.MarchTime = dataBind.GetComponent<Text>();
               
                break;
            case "time_march2":

                this.MarchTimeDefense = dataBind.GetComponent<Text>();
                break;



            // Head slots 1 to 5 map to positions 0 to 4 with componetType 0. Add panels exist only
            // for slots 2 to 5 and use componetType 1.
            case "herohead_we1":
                SetAttackBattleMember(dataBind, 0, 0);
                break;
            case "herohead_we2":
                SetAttackBattleMember(dataBind, 1, 0);
                break;
            case "panel_add2":
                SetAttackBattleMember(dataBind, 1, 1);
                break;
            case "herohead_we3":
                SetAttackBattleMember(dataBind, 2, 0);
                break;
            case "panel_add3":
                SetAttackBattleMember(dataBind, 2, 1);
                break;
            case "herohead_we4":
                SetAttackBattleMember(dataBind, 3, 0);
                break;
            case "panel_add4":
                SetAttackBattleMember(dataBind, 3, 1);
                break;
            case "herohead_we5":
                SetAttackBattleMember(dataBind, 4, 0);
                break;
            case "panel_add5":
                SetAttackBattleMember(dataBind, 4, 1);
                break;
            case "num_Aggregationing_we":
                Text num_Aggregationing = dataBind.GetComponent<Text>();
                num_Aggregationing.text = battleInfo.GetAttackerCount().ToString();
                break;
            case "heroName_we":
                Text heroName_we = dataBind.GetComponent<Text>();
                break;
            // pane_we2 to pane_we4 are hidden on self defense and shown otherwise.
            case "pane_we2":
                if (battleInfo.IsSelfTeamDefense())
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;
            case "pane_we3":
                if (battleInfo.IsSelfTeamDefense())
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;
            case "pane_we4":
                if (battleInfo.IsSelfTeamDefense())
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;

            // SetDefenseBattleMember draws only positions 0 and 1, so enemy heads 3 and 4 keep
            // their current state.
            case "herohead_enemy1":
                SetDefenseBattleMember(dataBind, 0, 0);
                break;
            case "herohead_enemy2":
                SetDefenseBattleMember(dataBind, 1, 0);
                break;
            case "herohead_enemy3":
                SetDefenseBattleMember(dataBind, 2, 0);
                break;
            case "herohead_enemy4":
                SetDefenseBattleMember(dataBind, 3, 0);
                break;
            case "num_Aggregationing_enemy":
                Text num_Aggregationing_enemy = dataBind.GetComponent<Text>();
                // The count matches the heads the defense helper draws: one for type 0, and two
                // (guardNormal and guardElite) for any other type.
                if (battleInfo.targetMember.type == 0)
                {
                    num_Aggregationing_enemy.text = "1";
                }
                else
                {
                    num_Aggregationing_enemy.text = "2";
                }
                break;
            case "name_Aggregationing_enemy":
                Text name_Aggregationing_enemy = dataBind.GetComponent<Text>();
                
                break;
            
        }
        yield break;
    }
    /// <summary>
    /// The handlers read battleInfo and destCoordinate when clicked, not when attached. A cell
    /// refilled with another battle therefore sends that battle's values.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_warInfo":
                // On self defense the button is made non-interactable, but its listener is still
                // attached.
                if (battleInfo.IsSelfTeamDefense())
                {
                    button.interactable = false;
                }
                button.onClick.AddListener(() =>
                {
                    ViewAllianceWarDetailLogic.battleInfo = battleInfo;
                });
                break;

            case "btn_coordinate_target":
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.selectedCoordinate = destCoordinate;
                });
                break;
        }
    }
    //联盟战争防守方
    protected void SetDefenseBattleMember(DataBind dataBind, int position, int componetType)
    {
        // Only componetType 0 does anything here. For type 0, position 0 gets the target's own
        // head. For other types, position 0 gets the guardNormal icon, and position 1 activates
        // its parent and gets guardElite.
        if (componetType == 0)
        {

            if (battleInfo.targetMember.type == 0)
            {
                if (position == 0)
                {
                    string iconId = battleInfo.targetMember.playerInfo.iconId;
                    Heroicon hi = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hi.heroIcon);//目标部队头像
                    dataBind.GetComponent<Image>().sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }
            }
            else
            {
                if (position == 0)
                {
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>("guardNormal");
                    dataBind.GetComponent<Image>().sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }
                else if (position == 1)
                {
                    dataBind.transform.parent.gameObject.SetActive(true);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>("guardElite");
                    dataBind.GetComponent<Image>().sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }

            }

        }
    }
//联盟战争进攻方
    protected void SetAttackBattleMember(DataBind dataBind, int position, int componetType)
    {
        // componetType 0 draws head slots, and any other value drives the add panels.
        if (componetType == 0)
        {
            // In state 1, heads come from fixed attackList slots, where null marks an empty slot:
            // [A, null, B] shows positions 0 and 2 and hides 1. Any other state reads the troop
            // list in attackList[0]'s epeditionQueueInfo, so that entry and its queue info must be
            // non-null.
            if (battleInfo.state == 1)
            {
                if(position<battleInfo.attackList.Length && battleInfo.attackList[position] != null)
                {
                    dataBind.gameObject.SetActive(true);
                    ArmyGridMember armygridmember = battleInfo.attackList[position];
                    string iconId = armygridmember.GetPlayerInfo().iconId;
                    Heroicon hi = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hi.heroIcon);
                    dataBind.GetComponent<Image>().sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }else
                {
                    dataBind.gameObject.SetActive(false);
                }
            }else
            {
                if (position < battleInfo.attackList[0].epeditionQueueInfo.playerTroopList.Count )
                {
                    dataBind.gameObject.SetActive(true);
                    PlayerTroop playertroop=battleInfo.attackList[0].epeditionQueueInfo.playerTroopList[position];
                    string iconId = playertroop.playerInfo.iconId;
                    Heroicon hi = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId);
                    Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hi.heroIcon);
                    dataBind.GetComponent<Image>().sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            //添加按钮
            if (position < battleInfo.attackList.Length)
            {
                // An add panel shows exactly where an in-range slot is null, and hides when the
                // slot is filled or out of range. With [A, B, null, null], panel_add3 shows, while
                // panel_add2 and panel_add5 hide. On self defense the panel is left as it was. In
                // state 1 this makes the head and the add panel complementary per position.
                if (!battleInfo.IsSelfTeamDefense())
                {
                   
                    long joyid = battleInfo.GetAttackLeader().GetPlayerInfo().joyId;
                    if (position < battleInfo.attackList.Length)
                    {
                        if (battleInfo.attackList[position] == null)
                        {
                         
                            dataBind.gameObject.SetActive(true);
                        }
                        else
                        {
                            dataBind.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                dataBind.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This defaults to (0,0). It is written when coordinate_target binds and read by the
    /// coordinate button's handler.
    /// </summary>
    public Vector2 destCoordinate = new Vector2();

    /// <summary>
    /// This returns the battle ID when a battle is set, and otherwise the cell index as text.
    /// </summary>
    public override string GetID()
    {
        if (battleInfo != null)
        {
            return battleInfo.GetBattleID();
        }
        else
        {
            return this.cellIndex.ToString();
        }
    }

    public override void FillData(object data, int cellIndex)
    {
        // The cast throws InvalidCastException for data of another type. Null passes through and
        // leaves battleInfo null, which GetID handles.
        battleInfo = (UnionBattleInfo)data;
        FillDataBind();
    }
}
