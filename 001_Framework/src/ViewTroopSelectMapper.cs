/*
 * A troop-selection list cell stores its named child nodes as they are bound and then fills them
 * from a TroopGroup. Bind must have run for every key before SetTroopSelectCell or ShowLockTitle,
 * which use those fields without checks. A cell shows either a troop, with stats, three army slots
 * and buttons, or a lock message. Each of the two methods turns its own panel on and the other
 * off. Button listeners are replaced on each fill so a reused cell does not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class ViewTroopSelectMapper : UIViewDataBind
{
    private GameObject armyCellPrefab;
    private Text troopState;
    private Text troopCount;
    private Text troopSpeed;
    private Text troopDamage;
    private Text tileText;

    private Text troopName;

    private GameObject troopSlot1;
    private GameObject troopSlot2;
    private GameObject troopSlot3;

    private Button selectBtn;
    private Button addBtn;

    private GameObject panelTitle;
    private GameObject panelTroop;
    private GameObject panelAdd;
    private GameObject panelDisable;

    private Action<int> OnCellClick;

    private bool isExpedition = false;

    /// <summary>
    /// Keys whose case only breaks, such as attributes or troops_1_bg, keep no reference. Keys not
    /// listed are ignored too. A single yield ends this bind step.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "add":
                panelAdd = dataBind.gameObject;
                break;
            case "btn_click":
                selectBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                break;
            case "add_tianjia":
                addBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                break;
            case "attributes":
                break;
            case "attributes_destruction":
                break;
            case "attributes_destruction_num":
                troopDamage = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "attributes_speed":
                break;
            case "attributes_speed_num":
                troopSpeed = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "attributes_troop":
                break;
            case "attributes_troop_num":
                troopCount = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "disableSelection":
                panelDisable = dataBind.gameObject;
                break;
            case "title":
                panelTitle = dataBind.gameObject;
                // The title node is both the panel that gets toggled and the text that shows the
                // lock tip.
                tileText = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "troops":
                panelTroop = dataBind.gameObject;
                break;
            case "troops_1":
                break;
            case "troops_1_arm":
                troopSlot1 = dataBind.gameObject;
                break;
            case "troops_1_bg":
                break;
            case "troops_2":
                break;
            case "troops_2_arm":
                troopSlot2 = dataBind.gameObject;
                break;
            case "troops_2_bg":
                break;
            case "troops_3":
                break;
            case "troops_3_arm":
                troopSlot3 = dataBind.gameObject;
                break;
            case "troops_3_bg":
                break;
            case "troops_state":
                troopState = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "troops_troopnum":
                troopName = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "weishangzhen1":
                break;
            case "weishangzhen2":
                break;
            case "weishangzhen3":
                break;
        }
        yield return 0f;
    }

    public void SetTroopSelectCell(TroopGroup troopGroup, Action<int> click)
    {
        OnCellClick = click;
        panelTroop.SetActive(true);
        panelTitle.SetActive(false);
        // The add panel shows only while the troop group is not full.
        panelAdd.SetActive(!ArmyTroopManager.TroopFull(troopGroup));

        troopCount.text = troopGroup.ArmyCount.ToString();
        troopSpeed.text = troopGroup.ArmySpeed.ToString();
        troopDamage.text = troopGroup.ArmyDamage.ToString();
        troopState.text = troopGroup.GetStateDesc();
        // The name comes from a key built from the troop id, e.g. TroopId 2 gives
        // "NewTeamcell_2_budui".
        troopName.text = ZaldeVexTools.GetStringContentFormat(String.Format("NewTeamcell_{0}_budui",troopGroup.TroopId));

        // Slot objects map in reverse order: troopSlot1 gets slot 3 and troopSlot3 gets slot 1.
        SetArmySlot(troopSlot1, troopGroup.TroopId, 3);
        SetArmySlot(troopSlot2, troopGroup.TroopId, 2);
        SetArmySlot(troopSlot3, troopGroup.TroopId, 1);

        // Clearing listeners first keeps a reused cell from firing callbacks of earlier fills. The
        // lambda captures this fill's troopGroup and passes its id cast to int.
        selectBtn.onClick.RemoveAllListeners();
        selectBtn.onClick.AddListener(() =>
        {
            if (OnCellClick != null)
                OnCellClick((int)troopGroup.TroopId);
        });
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(() =>
        {

            // Switches to the city view and moves to the Banner building, then opens ArmyTroopView
            // for this troop in the completion callback.
            BuildingInfo info = ZaldeVexTools.GetBuildingInfo("Banner");
            ZaldeVexTools.Switch2CityAndMoveToBuilding(info, delegate ()
            {
                ArmyTroopView.Create(troopGroup.TroopId, null);
            });
        });
    }

    public void SetDisablePanel(bool disable)
    {
        panelDisable.SetActive(disable);
    }

    public void SetAddBtn(bool enble)
    {
        addBtn.interactable = enble;
    }

    private void SetArmySlot(GameObject parent, int troopId, int slotId)
    {
        // a cell filled again (the list refreshed) shows the slot once
        foreach (Transform child in parent.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children still exist when
            // the new cell is parented.
            Destroy(child.gameObject);
        }
        ArmyTroopGroupCell cell = ArmyTroopGroupCell.Create(troopId, slotId);
        // Toggling is switched on for every slot cell this mapper creates.
        cell.SetToggleEnable(true);
        ZaldeVexTools.SetParent(cell.transform, parent.transform);
    }

    public void ShowLockTitle(String lockTip)
    {
        // panelAdd and panelDisable keep whatever state they had.
        panelTroop.SetActive(false);
        panelTitle.SetActive(true);
        tileText.text = lockTip;
    }
}
