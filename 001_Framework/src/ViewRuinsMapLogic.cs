/*
 * Drives the ruins level map. It gives the ten level buttons their scenes, collects the map's
 * marker objects, and on StartEnd lights the markers from each scene's state and writes the
 * cleared count. StartBegin copies the current relic and its scene list from
 * ViewRuinsLogic.instance and replaces the four marker arrays, so the Bind calls that fill them
 * must come after it, and StartEnd needs every slot filled. Challenge, reward and free reset
 * requests all go out through RuinsChallenge as message 138. The reply arrives in two steps:
 * ChallengeHandler stores the result and type in static fields, and ChallengeHandlerEvent reads
 * them to refresh views or show rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;

public class ViewRuinsMapLogic : UIViewDataBind
{
    /// <summary>
    /// Set on spawn and cleared on despawn, so it is null while no map view is live.
    /// </summary>
    public static ViewRuinsMapLogic instance;

    /// <summary>
    /// Both are copied from ViewRuinsLogic.instance in StartBegin; scene position i drives button
    /// btn_level(i+1) and marker slot i.
    /// </summary>
    Relic currentRelic;
    List<Scene> scenes;

    /// <summary>
    /// Nine connectors, one fewer than the ten level slots; StartEnd shows arrows[i] once scene i
    /// is cleared.
    /// </summary>
    public GameObject[] arrows = new GameObject[9];

    /// <summary>
    /// Indexed by scene position 0 to 9 and filled by Bind from the keys panel_arrow1 to
    /// panel_arrow10.
    /// </summary>
    public GameObject[] attackArrows = new GameObject[10];

    /// <summary>
    /// Same ten-slot layout, filled from the panel_complete keys.
    /// </summary>
    public GameObject[] completes = new GameObject[10];

    /// <summary>
    /// Same ten-slot layout, filled from the di keys; StartEnd shows every one first and then hides
    /// those of cleared scenes.
    /// </summary>
    public GameObject[] di = new GameObject[10];

    /// <summary>
    /// Raised in the send callback of RuinsChallenge; nothing in this class clears it.
    /// </summary>
    public static bool isAfterChallenge;

    /// <summary>
    /// Raised by ChallengeHandlerEvent when a successful reply has type 0.
    /// </summary>
    public static bool isAfterEventBack;

    /// <summary>
    /// Reply state shared by the two handlers for message 138: ChallengeHandler writes it and
    /// ChallengeHandlerEvent reads it.
    /// </summary>
    static int ruinsChallengeResult;

    /// <summary>
    /// Overwritten only when the result byte is 0, otherwise it keeps the previous reply's value;
    /// 0, 1 and 2 pick the branches in ChallengeHandlerEvent.
    /// </summary>
    static int type;

    /// <summary>
    /// Each btn_levelN key gets a listener only when scene N exists, that is when scenes.Count
    /// exceeds N-1; otherwise the Button component is disabled so it cannot be clicked. The
    /// listener stores the 1-based level number in ViewRuinsCarbonView.index and scenes[N-1] in
    /// currentScene, so btn_level3 stores 3 and scenes[2]. ChallengeHandlerEvent later uses index -
    /// 1 to look the scene up again. This relies on scenes already being assigned by StartBegin.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_level1":
                if (scenes.Count > 0)
                {
                    // The lambda reads the scenes field when clicked, not when bound.
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 1;
                        ViewRuinsCarbonView.currentScene = scenes[0];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level2":
                if (scenes.Count > 1)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 2;
                        ViewRuinsCarbonView.currentScene = scenes[1];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level3":
                if (scenes.Count > 2)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 3;
                        ViewRuinsCarbonView.currentScene = scenes[2];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level4":
                if (scenes.Count > 3)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 4;
                        ViewRuinsCarbonView.currentScene = scenes[3];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level5":
                if (scenes.Count > 4)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 5;
                        ViewRuinsCarbonView.currentScene = scenes[4];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level6":
                if (scenes.Count > 5)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 6;
                        ViewRuinsCarbonView.currentScene = scenes[5];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level7":
                if (scenes.Count > 6)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 7;
                        ViewRuinsCarbonView.currentScene = scenes[6];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level8":
                if (scenes.Count > 7)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 8;
                        ViewRuinsCarbonView.currentScene = scenes[7];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level9":
                if (scenes.Count > 8)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 9;
                        ViewRuinsCarbonView.currentScene = scenes[8];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            case "btn_level10":
                if (scenes.Count > 9)
                {
                    button.onClick.AddListener(() =>
                    {
                        ViewRuinsCarbonView.index = 10;
                        ViewRuinsCarbonView.currentScene = scenes[9];
                    });
                }
                else
                {
                    button.enabled = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores each keyed child in its marker array; the number N in the key becomes slot N-1, so
    /// arrow9 fills arrows[8] and panel_complete10 fills completes[9]. Keys not listed are ignored.
    /// Nothing is awaited: the single yield break ends the enumerator at once.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            #region
            case "arrow1":
                arrows[0] = dataBind.gameObject;
                break;
            case "arrow2":
                arrows[1] = dataBind.gameObject;
                break;
            case "arrow3":
                arrows[2] = dataBind.gameObject;
                break;
            case "arrow4":
                arrows[3] = dataBind.gameObject;
                break;
            case "arrow5":
                arrows[4] = dataBind.gameObject;
                break;
            case "arrow6":
                arrows[5] = dataBind.gameObject;
                break;
            case "arrow7":
                arrows[6] = dataBind.gameObject;
                break;
            case "arrow8":
                arrows[7] = dataBind.gameObject;
                break;
            case "arrow9":
                arrows[8] = dataBind.gameObject;
                break;
            #endregion
            case "di1":
                di[0] = dataBind.gameObject;
                break;
            case "di2":
                di[1] = dataBind.gameObject;
                break;
            case "di3":
                di[2] = dataBind.gameObject;
                break;
            case "di4":
                di[3] = dataBind.gameObject;
                break;
            case "di5":
                di[4] = dataBind.gameObject;
                break;
            case "di6":
                di[5] = dataBind.gameObject;
                break;
            case "di7":
                di[6] = dataBind.gameObject;
                break;
            case "di8":
                di[7] = dataBind.gameObject;
                break;
            case "di9":
                di[8] = dataBind.gameObject;
                break;
            case "di10":
                di[9] = dataBind.gameObject;
                break;
            #region
            case "panel_arrow1":
                attackArrows[0] = dataBind.gameObject;
                break;
            case "panel_arrow10":
                attackArrows[9] = dataBind.gameObject;
                break;
            case "panel_arrow2":
                attackArrows[1] = dataBind.gameObject;
                break;
            case "panel_arrow3":
                attackArrows[2] = dataBind.gameObject;
                break;
            case "panel_arrow4":
                attackArrows[3] = dataBind.gameObject;
                break;
            case "panel_arrow5":
                attackArrows[4] = dataBind.gameObject;
                break;
            case "panel_arrow6":
                attackArrows[5] = dataBind.gameObject;
                break;
            case "panel_arrow7":
                attackArrows[6] = dataBind.gameObject;
                break;
            case "panel_arrow8":
                attackArrows[7] = dataBind.gameObject;
                break;
            case "panel_arrow9":
                attackArrows[8] = dataBind.gameObject;
                break;
            #endregion
            #region
            case "panel_complete1":
                completes[0] = dataBind.gameObject;
                break;
            case "panel_complete10":
                completes[9] = dataBind.gameObject;
                break;
            case "panel_complete2":
                completes[1] = dataBind.gameObject;
                break;
            case "panel_complete3":
                completes[2] = dataBind.gameObject;
                break;
            case "panel_complete4":
                completes[3] = dataBind.gameObject;
                break;
            case "panel_complete5":
                completes[4] = dataBind.gameObject;
                break;
            case "panel_complete6":
                completes[5] = dataBind.gameObject;
                break;
            case "panel_complete7":
                completes[6] = dataBind.gameObject;
                break;
            case "panel_complete8":
                completes[7] = dataBind.gameObject;
                break;
            case "panel_complete9":
                completes[8] = dataBind.gameObject;
                break;
            #endregion
        }
        yield break;
    }

    /// <summary>
    /// Takes the relic and scene list from ViewRuinsLogic.instance and gives each marker array a
    /// new empty array of its fixed size, so any binding done before this call is lost with the old
    /// arrays.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        currentRelic = ViewRuinsLogic.instance.currentRelic;
        scenes = ViewRuinsLogic.instance.roleRelic.scenes;
        arrows = new GameObject[9];
        attackArrows = new GameObject[10];
        completes = new GameObject[10];
        di = new GameObject[10];
    }

    /// <summary>
    /// Resets the map to its default look, then walks the scenes in order. Every slot of all four
    /// arrays must be bound, or SetActive is called on a null slot.
    /// </summary>
    public override void StartEnd()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].SetActive(false);
        }
        // attackArrows, completes and di are all ten long, so one loop covers the three.
        for (int i = 0; i < attackArrows.Length; i++)
        {
            attackArrows[i].SetActive(false);
            completes[i].SetActive(false);
            di[i].SetActive(true);
        }
        // Counts cleared scenes (state 1) for the pass text.
        int result = 0;
        for (int i = 0; i < scenes.Count; i++)
        {
            // An uncleared first scene means nothing has been cleared yet: only its attack marker
            // shows and the walk stops. An uncleared later scene is simply skipped and the loop
            // goes on.
            if (i == 0 && scenes[i].state == 0)
            {
                attackArrows[i].SetActive(true);
                break;
            }
            else
                if (scenes[i].state == 1)
            {
                // Cleared scene: hide its base and attack markers, show its complete marker, show
                // and animate the connector after it when one exists (i under 9), and move the
                // attack marker to the next level. Trace with states 1,1,0: i=0 lights
                // attackArrows[1], i=1 turns it off again and lights attackArrows[2], i=2 changes
                // nothing, and result is 2.
                di[i].SetActive(false);
                attackArrows[i].SetActive(false);
                completes[i].SetActive(true);
                if (arrows.Length > i)
                {
                    arrows[i].GetComponent<Animator>().enabled = true;
                    arrows[i].SetActive(true);
                }
                if (attackArrows.Length > i + 1)
                    attackArrows[i + 1].SetActive(true);
                result++;
            }
        }
        // The denominator is fixed at 10 whatever the scene count; with 3 cleared scenes the value
        // passed into the format string is 3/10.
        ViewRuinsLogic.instance.pass.text = string.Format(ZaldeVexTools.GetStringContentFormat(ViewRuinsLogic.instance.passString), result.ToString() + "/10");
    }

    /// <summary>
    /// Sends request 138, the same id the two handlers below are registered for. The payload is the
    /// request kind as one byte, ViewRuinsLogic.instance.type as an int, and the current world
    /// object's tile turned into a single int position. Inside this method type means the
    /// parameter, which hides the static field of the same name. The second callback sets
    /// isAfterChallenge.
    /// </summary>
    public static void RuinsChallenge(RuinsType type = RuinsType.RELIC_CHALLENGE)
    {
        ANetManager.SocketGameSend(writer =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(138);
            byte b = (byte)type;
            ((HighPerformanceNetStream)writer).WriteByte(b);
            ((HighPerformanceNetStream)writer).WriteInt32(ViewRuinsLogic.instance.type);
            ((HighPerformanceNetStream)writer).WriteInt32(MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos));
        },
        () =>
        {
            isAfterChallenge = true;
            ADebug.Log("Ruins message has been send");
        }
        );
    }

    /// <summary>
    /// First half of the reply: reads the result byte and, only when it is 0, a second byte into
    /// type. Nothing else acts here.
    /// </summary>
    [NetAttribute(NetGroupType.Server, NetLogicType.ViewLogic, 138)]
    public static void ChallengeHandler(NetStream reader)
    {
        ADebug.Log("RuinsChallengeHandler");
        ruinsChallengeResult = ((HighPerformanceNetStream)reader).ReadByte();
        if (ruinsChallengeResult == 0)
        {
            type = ((HighPerformanceNetStream)reader).ReadByte();
        }
    }

    /// <summary>
    /// Second half of the reply, with no stream of its own: it acts on the static values
    /// ChallengeHandler stored. A nonzero result does nothing. Type 0 sets isAfterEventBack and,
    /// when ViewRuinsLogic has its data, refreshes, closes the level view and opens the details
    /// view for the same level. Type 1 only refreshes.
    /// </summary>
    [NetAttribute(NetGroupType.Server, NetLogicType.EventLogic, 138)]
    public static void ChallengeHandlerEvent()
    {
        if (ruinsChallengeResult == 0)
        {
            if (type == 0)
            {
                isAfterEventBack = true;
                if (ViewRuinsLogic.isDataGot)
                {
                    ViewRuinsLogic.RefreshView();
                    AUIManager.CloseDialog("ruinscarbonView");
                    // index is 1-based, set by the level buttons, so level 3 maps back to
                    // scenes[2]; the scene is read again from the refreshed relic data.
                    ViewRuinsCarbonView.currentScene = ViewRuinsLogic.instance.roleRelic.scenes[ViewRuinsCarbonView.index - 1];
                    ACustomExpression.ShowView(new string[] { "ruinsChallengeDetailsView", "defalut" });
                }
            }
            else if (type == 2)
            {
                // Acts only while the prize dialog is open; otherwise a type 2 reply changes
                // nothing.
                if (AUIManager.IsDialogOpen("prizeInfo"))
                {
                    List<Iconlist> prizeList = new List<Iconlist>();
                    List<int> countList = new List<int>();
                    // Shows ViewTaskPrizeCellAdapter.rewardList in batches of up to four entries,
                    // one ShowRewardList call per batch. i advances inside the inner loop, so
                    // entries with count 0 are left out but still use a batch slot. With six
                    // entries, two calls show entries 0-3 and 4-5; with none, no call is made.
                    for (int i = 0; i < ViewTaskPrizeCellAdapter.rewardList.Count; )
                    {
                        prizeList.Clear();
                        countList.Clear();
                        for (int k = 0; k < 4 && i < ViewTaskPrizeCellAdapter.rewardList.Count; k++)
                        {
                            string rewardIconId = ViewTaskPrizeCellAdapter.rewardList[i].iconId;
                            Iconlist rewardData = ADataAtlasManager.GetDataWithTypeById<Iconlist>(rewardIconId);
                            int rewardCount = ViewTaskPrizeCellAdapter.rewardList[i].count;
                            if (rewardCount != 0)
                            {
                                prizeList.Add(rewardData);
                                countList.Add(rewardCount);
                            }
                            ++i;
                        }
                        AUIManager.ShowRewardList(prizeList, countList);
                    }
                    // Closed and refreshed only after every batch has been shown.
                    AUIManager.CloseDialog("prizeInfo");
                    ViewRuinsLogic.RefreshView();
                }
            }
            else if (type == 1)
            {
                ViewRuinsLogic.RefreshView();
            }
        }
    }

    /// <summary>
    /// Claims the finish reward through the same message 138 path.
    /// </summary>
    public static void RuinsGetReward()
    {
        RuinsChallenge(RuinsType.GET_FINISH_REWARD);
    }

    /// <summary>
    /// Reports whether ViewRuinsLogic currently allows a free reset; RuinsReset branches on the
    /// same flag.
    /// </summary>
    public static bool IsFree()
    {
        if (ViewRuinsLogic.instance.isPermitFreeReset)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A free reset goes out as message 138 with ERLIC_RESET; otherwise the item use message is
    /// sent with the key copy_resetting and ViewRuinsLogic.instance.type.
    /// </summary>
    public static void RuinsReset()
    {
        if (ViewRuinsLogic.instance.isPermitFreeReset)
        {
            RuinsChallenge(RuinsType.ERLIC_RESET);
        }
        else
        {
            ViewGeneraUseLogic.SendUseItemMessage("copy_resetting", 1, 0, ViewRuinsLogic.instance.type);
        }
    }

    /// <summary>
    /// instance is set before the base spawn logic runs and cleared only after the base despawn
    /// logic has run.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
