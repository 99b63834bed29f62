/*
 * Holds references to the widgets of one radar detail list cell, filled by key as the cell binds.
 * These are a player icon and name, plus four army slots, each with an icon, type tag, name, name
 * background, count, attack-range image, level background and three star objects. Awake sizes
 * every per-slot array before calling the base, so the key switch in BindOnAwake writes into fixed
 * indexes. The only behaviour wired here is the more-info button, which runs whatever clickCell
 * holds at the moment of the click.
 */
using RedAlert;
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework;


public class ViewRadarInfoCellMapper : ListViewCell
{
    public MyImage playerIcon;
    public Text playerName;

    /// <summary>
    /// 部队图标
    /// </summary>
    public MyImage[] armyIcon;

	public MyImage[] armyType;
	public MyImage[] armyNameBg;

    public Text[] armyName;
    public Text[] armyCount;

    public MyImage[] attackRange;

	//等级星星
	public MyImage[] panelStars;
    /// <summary>
    /// Jagged array indexed [slot][level - 1], e.g. stars[2][0] is the first star of the bottom
    /// slot, bound from soldier_level1_bottom; Awake creates it 4 by 3.
    /// </summary>
    public GameObject[][] stars;

    /// <summary>
    /// Bound from key panel_nosoldierInfo, while the next field takes panel_soldierInfo.
    /// </summary>
    public GameObject panelOnSoldierInfo;
    public GameObject panelSoldierInfo;
    /// <summary>
    /// Optional callback; when it is null a click on btn_moreInfo does nothing.
    /// </summary>
    public Action clickCell;

    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void Awake()
    {
        // Every array is replaced here, so references assigned to these public fields beforehand
        // are discarded; each holds four entries, one per slot, and an entry stays null until its
        // key is bound.
        armyIcon = new MyImage[4];
		armyType = new MyImage[4];
		armyNameBg = new MyImage[4];
        armyName = new Text[4];
        armyCount = new Text[4];
        attackRange = new MyImage[4];
		panelStars = new MyImage [4];
        stars = new GameObject[4][];
        // Each slot gets three star entries, one per level.
        for(int i=0;i<4;i++)
        {
            stars[i] = new GameObject[3];
        }


        // The base call comes last so the arrays already exist if binding runs inside it; with the
        // order swapped BindOnAwake would index null arrays.
        base.Awake();
    }
    /// <summary>
    /// Each call with btn_moreInfo adds one more listener, so binding the same button twice makes
    /// one click run clickCell twice; other keys are ignored.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_moreInfo":
                button.onClick.AddListener(
                    delegate
                    {
                        // clickCell is read when the button is clicked, not when the listener is
                        // added, so it can be set or replaced after binding.
                        if (clickCell != null)
                        {
                            clickCell();
                        }
                    }
                );
                break;
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        // Keys not listed leave every field untouched. Numbered keys (suffix 1 to 4) map to index
        // suffix minus one, while the positional keys map top, mid, bottom, sky to 0, 1, 2, 3.
        switch (dataBind.key)
        {
            case "attackRange_1":
                attackRange[0] = dataBind.GetComponent<MyImage>();
                break;
            case "attackRange_2":
                attackRange[1] = dataBind.GetComponent<MyImage>();
                break;
            case "attackRange_3":
                attackRange[2] = dataBind.GetComponent<MyImage>();
                break;
            case "attackRange_4":
                attackRange[3] = dataBind.GetComponent<MyImage>();
                break;
            // These background keys, like panel_troopsNmb below, match but store nothing, which
            // has the same effect as an unknown key.
            case "attackRangeBg_1":
                break;
            case "attackRangeBg_2":
                break;
            case "attackRangeBg_3":
                break;
            case "attackRangeBg_4":
                break;
            case "enemy_head":
                playerIcon = dataBind.GetComponent<MyImage>();
                break;
            case "enemy_name":
                playerName = dataBind.GetComponent<Text>();
                break;
            case "nameBg1":
                armyNameBg[0] = dataBind.GetComponent<MyImage>();
                break;
            case "nameBg2":
                armyNameBg[1] = dataBind.GetComponent<MyImage>();
                break;
            case "nameBg3":
                armyNameBg[2] = dataBind.GetComponent<MyImage>();
                break;
            case "nameBg4":
                armyNameBg[3] = dataBind.GetComponent<MyImage>();
                break;
            case "number_soldier_1":
                armyCount[0] = dataBind.GetComponent<Text>();
                break;
            case "number_soldier_2":
                armyCount[1] = dataBind.GetComponent<Text>();
                break;
            case "number_soldier_3":
                armyCount[2] = dataBind.GetComponent<Text>();
                break;
            case "number_soldier_4":
                armyCount[3] = dataBind.GetComponent<Text>();
                break;
            case "panel_nosoldierInfo":
                panelOnSoldierInfo = dataBind.gameObject;
                break;
            case "panel_soldierInfo":
                panelSoldierInfo = dataBind.gameObject;
                break;
            
            case "panel_troopsNmb":
                break;
            case "soldier_icon_bottom":
                // Positional keys are not in index order: bottom goes to 2 and sky to 3, the same
                // mapping used by panelStars, stars and armyName.
                armyIcon[2]  = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_icon_mid":
                armyIcon[1] = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_icon_sky":
                armyIcon[3] = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_icon_top":
                armyIcon[0] = dataBind.GetComponent<MyImage>();
                break;
            //等级图片背景
			case "soldier_level_bg_top":
				panelStars [0] = dataBind.GetComponent<MyImage> ();
				break;
			case "soldier_level_bg_mid":
				panelStars [1] = dataBind.GetComponent<MyImage> ();
				break;
			case "soldier_level_bg_bottom":
				panelStars [2] = dataBind.GetComponent<MyImage> ();
				break;
			case "soldier_level_bg_sky":
				panelStars [3] = dataBind.GetComponent<MyImage> ();
				break;
            //等级图片下面三个小星星
            #region level1
            case "soldier_level1_bottom":
                // Level-1 stars fill column 0 of each slot's row; the level 2 and 3 keys use
                // columns 1 and 2.
                stars[2][0] = dataBind.gameObject;
                break;
            case "soldier_level1_mid":
                stars[1][0] = dataBind.gameObject;
                break;
            case "soldier_level1_sky":
                stars[3][0] = dataBind.gameObject;
                break;
            case "soldier_level1_top":
                stars[0][0] = dataBind.gameObject;
                break;
            #endregion
            #region level2
            case "soldier_level2_bottom":
                stars[2][1] = dataBind.gameObject;
                break;
            case "soldier_level2_mid":
                stars[1][1] = dataBind.gameObject;
                break;
            case "soldier_level2_sky":
                stars[3][1] = dataBind.gameObject;
                break;
            case "soldier_level2_top":
                stars[0][1] = dataBind.gameObject;
                break;
            #endregion
            #region level3
            case "soldier_level3_bottom":
                stars[2][2] = dataBind.gameObject;
                break;
            case "soldier_level3_mid":
                stars[1][2] = dataBind.gameObject;
                break;
            case "soldier_level3_sky":
                stars[3][2] = dataBind.gameObject;
                break;
            case "soldier_level3_top":
                stars[0][2] = dataBind.gameObject;
                break;
            #endregion
            case "soldier_name_bottom":
                armyName[2] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_mid":
                armyName[1] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_sky":
                armyName[3] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_top":
                armyName[0] = dataBind.GetComponent<Text>();
                break;
			// Type tags use the numbered scheme, so icon_soldiertag3 lands at index 2, the index
			// the bottom slot has in the positional arrays.
			case "icon_soldiertag1":
				armyType[0] = dataBind.GetComponent<MyImage> ();
				break;
			case "icon_soldiertag2":
				armyType[1] = dataBind.GetComponent<MyImage> ();
				break;
			case "icon_soldiertag3":
				armyType[2] = dataBind.GetComponent<MyImage> ();
				break;
			case "icon_soldiertag4":
				armyType[3] = dataBind.GetComponent<MyImage> ();
				break;
        }
    }
}
