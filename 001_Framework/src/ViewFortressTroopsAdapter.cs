/*
 * List adapter for the five troop slots of a garrison-type world object. Initialize casts the
 * selected world object to WorldBaseGarrison and caches its army list and level. FillItemData then
 * shows exactly one of four panels per cell: empty, usable, allot or locked. When the army count
 * equals the level, or the object belongs to an ally, cells map straight to armies and the rest
 * are locked. Otherwise cell 0 is an allot slot that opens the expedition confirmation, the
 * following cells show the armies shifted by one, cells at or past the level are locked, and any
 * cell between is empty.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ViewFortressTroopsAdapter
/// </summary>
public class ViewFortressTroopsAdapter : ListViewAdapter
{
    /// <summary>
    /// GetCount always returns this fixed count, whatever the fortress level.
    /// </summary>
    private const int ItemNumber = 5;

    private List<ArmyGridMember> armyList = new List<ArmyGridMember>();

    private int fortressLevel;

    public override void Initialize()
    {
        // A direct cast, so it throws if the selected world object is not a WorldBaseGarrison.
        WorldBaseGarrison info = (WorldBaseGarrison)ANetModulesDataAtlas.currentWorldObject;
        armyList = info.armyGridMemberList;

        fortressLevel = ANetModulesDataAtlas.currentWorldObject.GetLevel();
    }

    public override int GetCount()
    {
        return ItemNumber;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewFortressTroopsMapper mapper = item.GetComponent<ViewFortressTroopsMapper>();

        // Example: with level 2 and two armies, cells 0 and 1 show the armies and cells 2–4 are
        // locked.
        if (armyList.Count == fortressLevel || ANetModulesDataAtlas.currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.allys)
        {
            if (cellindex < armyList.Count)
            {
                mapper.PanelEmpty.SetActive(false);
                mapper.panelUsable.SetActive(true);
                mapper.PanelAllot.SetActive(false);
                mapper.PanelLocked.SetActive(false);

                string tempString;
                // The chained assignment gives both labels the same 1-based slot number.
                mapper.troopID.text = tempString = (cellindex+1).ToString();
                mapper.troopID1.text = tempString;

                // Type 1 members carry garrison info directly; other types are converted from
                // their expedition queue entry.
                if(armyList[cellindex].type == 1)
                {
                    mapper.garrisonInfo = armyList[cellindex].garrisonInfo;
                }
                else
                {
                    mapper.garrisonInfo = armyList[cellindex].epeditionQueueInfo.CovertToWorldTroop();
                }

                List<Troop> troopList = mapper.garrisonInfo.playerArmy.troopList;

                mapper.FillSoldiers(troopList);

                // Retreat is offered only on the player's own object and only for troops whose
                // countdown type is "MAPSTATION".
                if(ANetModulesDataAtlas.currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine && mapper.garrisonInfo.countdownInfo.type == "MAPSTATION")
                {
                    mapper.retreatButton.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    mapper.retreatButton.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                mapper.PanelEmpty.SetActive(false);
                mapper.panelUsable.SetActive(false);
                mapper.PanelAllot.SetActive(false);
                mapper.PanelLocked.SetActive(true);
                // The unlock label's own text is used as the format template and receives the
                // 1-based slot number.
                mapper.fortressUnlockLevel.text = string.Format(mapper.fortressUnlockLevel.text, cellindex+1);

            }
        }
        else
        {
            // Example: with level 3 and one army, cell 0 is allot, cell 1 shows army 0, cell 2 is
            // empty, and cells 3 and 4 are locked.
            if(cellindex == 0)
            {
                mapper.PanelEmpty.SetActive(false);
                mapper.panelUsable.SetActive(false);
                mapper.PanelAllot.SetActive(true);
                mapper.PanelLocked.SetActive(false);
              
                string tempString;
                mapper.troopID.text = tempString = (cellindex+1).ToString();
                mapper.troopID1.text = tempString;
                
                // Existing listeners are removed first so a reused item does not run the handler
                // several times.
                mapper.allotButton.onClick.RemoveAllListeners();
                mapper.allotButton.onClick.AddListener(delegate(){
                    ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Allot, null, null, null);
                });
            }
            else if(cellindex <= armyList.Count)
            {
                mapper.PanelEmpty.SetActive(false);
                mapper.panelUsable.SetActive(true);
                mapper.PanelAllot.SetActive(false);
                mapper.PanelLocked.SetActive(false);

                // Army index is cellindex-1 because cell 0 is taken by the allot slot.
                if (armyList[cellindex-1].type == 1)
                {
                    mapper.garrisonInfo = armyList[cellindex-1].garrisonInfo;
                }
                else
                {
                    mapper.garrisonInfo = armyList[cellindex-1].epeditionQueueInfo.CovertToWorldTroop();
                }

                string tempString;
                mapper.troopID.text = tempString = (cellindex+1).ToString();
                mapper.troopID1.text = tempString;

                List<Troop> troopList = mapper.garrisonInfo.playerArmy.troopList;

                mapper.FillSoldiers(troopList);

                // Unlike the first layout, there is no ownership check here before showing
                // retreat.
                if(mapper.garrisonInfo.countdownInfo.type == "MAPSTATION")
                {
                    mapper.retreatButton.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    mapper.retreatButton.transform.parent.gameObject.SetActive(false);
                }
            }
            else if(cellindex >= fortressLevel)
            {
                mapper.PanelEmpty.SetActive(false);
                mapper.panelUsable.SetActive(false);
                mapper.PanelAllot.SetActive(false);
                mapper.PanelLocked.SetActive(true);
                mapper.fortressUnlockLevel.text = string.Format(mapper.fortressUnlockLevel.text, cellindex+1);
            }
            else
            {
                // The cell lies past the armies but below the level, so it is an open slot with
                // nothing assigned.
                mapper.PanelEmpty.SetActive(true);
                mapper.panelUsable.SetActive(false);
                mapper.PanelAllot.SetActive(false);
                mapper.PanelLocked.SetActive(false);
            }
        }
    }
}
