/*
 * Tests troops, conscription, dismissal, card ranks and army skills against the in-process server.
 * Each test begins with LogIn, which registers a fresh account and waits for its pushed cards and
 * troop groups. The client is driven by taps on scene objects or by calling its proto and view
 * methods directly. The results are then read on both sides: the server's Player under
 * Players.sync, and the client's ANetModulesDataAtlas and ArmyTroopManager. A refused request
 * leaves nothing to wait for, so such tests send a request that passes after it and wait on that
 * one, relying on answers coming back in the order they were sent. A new account starts with 50
 * Army_1 (Infantry) soldiers in troop 1 slot 1 and 25 Frag_1 fragments. Each Army_1 soldier costs
 * 10 food and 5 oil.
 */
using System;
using System.Collections.Generic;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    public class TroopsTests
    {
        /// <summary>
        /// Registers a new account, reaches the HUD and waits for the soldier cards and troop groups pushed after the login.
        /// </summary>
        static GameServer.Player LogIn()
        {
            // The last game's cards and troops stay (its screens still listen for them) until this game's replace them.
            Cards lastCard;
            // The last game's card and troop objects are kept so the wait below can tell fresh
            // ones from stale ones by reference; on the first test TryGetValue leaves both null.
            ANetModulesDataAtlas.userArmys.TryGetValue("Army_1", out lastCard);
            TroopGroup lastTroop;
            ArmyTroopManager.Instance.ArmyTroopDict.TryGetValue(1, out lastTroop);
            // the items of the last game's player are not this one's
            ANetModulesDataAtlas.userInfo.itemDic.Clear();
            string account = TestGame.RegisterAndLogIn("troop");
            // Waits for three troop groups, a new troop 1 object and a new Army_1 card, since the
            // old ones stay in the dictionaries until this game's pushes replace them.
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.ArmyTroopDict.Count == 3
                && ArmyTroopManager.Instance.ArmyTroopDict[1] != lastTroop
                && ANetModulesDataAtlas.userArmys.ContainsKey("Army_1") && ANetModulesDataAtlas.userArmys["Army_1"] != lastCard, 20f));
            lock (Players.sync)
            {
                // The server's Player for this account, or null if the register never reached the
                // server.
                return Players.players.Find(p => p.account == account);
            }
        }

        static void Conscript(string armyId, int count)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict[armyId] = count;
            // The first argument 1 is the quick conscription, whose soldiers arrive at once; 0
            // starts a timed one (see the tests below).
            ArmyTroopProto.SendConscriptionRequest(1, dict);
        }

        static long Resource(GameServer.Player player, string res)
        {
            lock (Players.sync)
            {
                // Reads the server-side stock of one resource in the player's first city.
                return player.cities[0].resources[res];
            }
        }

        /// <summary>
        /// Counts one kind's soldiers in the first city that are in one state: the tests use 0 for
        /// ready, 2 for wounded and 88 for upgrading.
        /// </summary>
        static int CityArmy(GameServer.Player player, string id, byte state)
        {
            lock (Players.sync)
            {
                List<GameServer.Army> list;
                if (!player.cities[0].armies.TryGetValue(id, out list))
                {
                    // A kind the city has never held counts as zero.
                    return 0;
                }
                GameServer.Army army = list.Find(a => a.state == state);
                // Only the first entry in that state is counted.
                return army == null ? 0 : army.count;
            }
        }

        /// <summary>
        /// The dismiss dialog's state as ViewSelectNumberLogic.ArmyFire reads it (the kind and the count chosen).
        /// </summary>
        static void ChooseFire(string armyId, int count)
        {
            GameObject go = new GameObject("selectNumber");
            go.SetActive(false);
            ViewSelectNumberLogic view = go.AddComponent<ViewSelectNumberLogic>();
            view.armyId = ADataAtlasManager.GetDataWithTypeById<global::Army>(armyId);
            view.fireCount = count;
            // Each call replaces the static instance, so the next ArmyFire acts on the last kind
            // and count chosen.
            ViewSelectNumberLogic.instance = view;
        }

        [Fact]
        public void TheHudSoldierButtonOpensTheTroopAndItsConscriptionFillsTheSoldiers()
        {
            GameServer.Player player = LogIn();
            long food = Resource(player, "food");

            Program.Tap("btn_soldierBtn");
            Assert.True(AUIManager.IsDialogOpen("ArmyTroopView"));
            Assert.Equal("Troop 1", TestGame.Find("troop_name").GetComponent<Text>().text);
            // A new account's troop 1 holds 50 soldiers.
            Assert.Equal("50", TestGame.Find("text_armyCnt").GetComponent<Text>().text);
            Assert.Equal("Infantry", TestGame.Find("soldier_name").GetComponent<Text>().text);

            Program.Tap("Btn_conscription");
            Assert.True(AUIManager.IsDialogOpen("soldierConscriptionView"));
            // Quick conscription (the toggle): the screen fills the slot up to its limit (150 more), as far as the
            // resources and the quick conscription reserve go; the soldiers come at once.
            Program.Tap("auto_toggle");
            // The slot's limit is 200 (see "50/200" below), so 200 - 50 = 150 more are selected.
            Assert.Equal("150", TestGame.Find("text_select").GetComponent<Text>().text);
            Program.Tap("Btn_soldierconscription");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 200, 10f));
            Assert.False(AUIManager.IsDialogOpen("soldierConscriptionView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("text_armyCnt").GetComponent<Text>().text == "200", 5f));
            // 150 soldiers at 10 food each cost 1500 food.
            Assert.Equal(food - 1500, Resource(player, "food"));
            // The server's reserve for quick conscription shrinks by the 150 just used, and the
            // client's copy follows.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.ConscriptionRemain == GameServer.Troops.quickConscriptionLimit - 150, 5f));
        }

        [Fact]
        public void TheBarracksTrainedSoldiersCountInTheirTroopOnceCollected()
        {
            LogIn();
            // The barracks is tapped by its slot's database id; collecting raises the card from 50
            // to 60, and the troop's count follows.
            Program.Tap("slotLayer/" + ZaldeVexTools.GetBuildingInfo("SoldiersCamp").dataBaseId);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 60, 5f));
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.ArmyTroopDict[1].ArmyCount == 60, 5f));
            Program.Tap("btn_soldierBtn");
            Assert.Equal("60", TestGame.Find("text_armyCnt").GetComponent<Text>().text);
        }

        [Fact]
        public void ConscriptionTakesTimeAndTheQuickScreenBringsTheSoldiersAtOnce()
        {
            GameServer.Player player = LogIn();
            long food = Resource(player, "food");
            Program.Tap("btn_soldierBtn");
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict["Army_1"] = 30;
            // Mode 0 is timed: the 30 soldiers wait in consNumber while count stays 50, and troop
            // 1 shows as conscripting.
            ArmyTroopProto.SendConscriptionRequest(0, dict);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].consNumber == 30, 10f));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("Btn_conscription_imm") != null, 10f));
            Assert.Equal(50, ANetModulesDataAtlas.userArmys["Army_1"].count);
            Assert.Equal(TroopState.Conscripting, ArmyTroopManager.Instance.ArmyTroopDict[1].State);
            // The food for a timed conscription is taken when it starts: 30 × 10 = 300.
            Assert.Equal(food - 300, Resource(player, "food"));

            Program.Tap("Btn_conscription_imm");
            Assert.True(AUIManager.IsDialogOpen("soldierConscriptionQView"));
            Program.Tap("Btn_soldierconscription");

            // The quick screen finishes the waiting 30 and frees the troop.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count >= 78
                && ArmyTroopManager.Instance.ArmyTroopDict[1].State == TroopState.Free, 10f));
            Assert.False(AUIManager.IsDialogOpen("soldierConscriptionQView"));
            // The server's city holds 50 + 30 = 80 ready soldiers.
            Assert.Equal(80, CityArmy(player, "Army_1", 0));
            // Finishing early takes no more food than the 300 already spent.
            Assert.Equal(food - 300, Resource(player, "food"));
        }

        [Fact]
        public void AConscriptionEndsWhenItsTimeIsUpAndQuickConscriptionIsBoundByTheReserve()
        {
            GameServer.Player player = LogIn();
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict["Army_1"] = 2;
            ArmyTroopProto.SendConscriptionRequest(0, dict);
            // A timed conscription of 2 ends on its own: 50 + 2 = 52, with nothing left in
            // consNumber.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 52
                && ANetModulesDataAtlas.userArmys["Army_1"].consNumber == 0, 10f));

            lock (Players.sync)
            {
                // The server's quick conscription reserve is cut to 3.
                player.conscriptionRemain = 3;
            }
            // The request for 4 is over the reserve and is refused whole, so only the request for
            // 3 below adds soldiers.
            Conscript("Army_1", 4);
            Conscript("Army_1", 3);
            // 52 + 3 = 55, and the reserve is used up.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 55, 10f));
            Assert.Equal(0, ANetModulesDataAtlas.userInfo.ConscriptionRemain);
        }

        [Fact]
        public void AnEmptyTroopSlotPicksASoldierKindFromTheSelectList()
        {
            LogIn();
            Program.Tap("btn_soldierBtn");
            // tran_queue2 holds slot 2, empty at the start.
            Program.Tap("tran_queue2/ArmyTroopSoldierSelectCell(Clone)/btn_click");
            Assert.True(AUIManager.IsDialogOpen("soldierSelectView"));
            // The select list's cells are named by index and fill over frames; cell 1 is the
            // Chariot.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("list_grid").transform.Find("1") != null, 5f));
            Assert.Equal("Chariot", TestGame.Find("list_grid").transform.Find("1").GetComponent<ArmyTroopSoldierSelectCell>()._SoldierNameText.text);

            Program.Tap("list_grid/1/btn_click");

            // Choosing the Chariot puts Army_2 in troop 1 slot 2 and closes the list.
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == "Army_2", 10f));
            Assert.False(AUIManager.IsDialogOpen("soldierSelectView"));
            // Slot 2 then shows a soldier info cell instead of the select cell.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tran_queue2").GetComponentInChildren<ArmyTroopSoldierInfoCellView>() != null, 5f));
        }

        [Fact]
        public void PuttingASoldierKindInATroopSlotShowsItInTheTroop()
        {
            LogIn();
            // An empty slot reads as "" rather than null.
            Assert.Equal("Army_1", ArmyTroopManager.Instance.GetArmyId(1, 1));
            Assert.Equal("", ArmyTroopManager.Instance.GetArmyId(1, 2));

            // The arguments are the kind, the troop and the slot.
            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 1, 2);
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == "Army_2"
                && ANetModulesDataAtlas.userArmys["Army_2"].troopSlotId == 2, 10f));

            // Taking the kind off clears the slot and sets the card's troop back to 0.
            ArmyTroopProto.EquipOffSoliderFromTroop("Army_2");
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == ""
                && ANetModulesDataAtlas.userArmys["Army_2"].troopId == 0, 10f));
        }

        [Fact]
        public void TheExchangeScreenMovesASoldierKindToAnotherTroop()
        {
            LogIn();
            Program.Tap("btn_soldierBtn");
            Program.Tap("Btn_Exchange");
            Assert.True(AUIManager.IsDialogOpen("soldierExchangeView"));
            // A cell's third holder shows slot 1: Army_1 in troop 1, the free slot of troop 2.
            Program.Tap("list_grid/0/troops/troops_3_arm/ArmyTroopGroupCell(Clone)/toggle");
            // The first tap picks Army_1's slot in troop 1, and the second picks troop 2's free
            // slot as the target.
            Program.Tap("list_grid/1/troops/troops_3_arm/ArmyTroopGroupCell(Clone)/toggle");

            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(2, 1) == "Army_1"
                && ArmyTroopManager.Instance.GetArmyId(1, 1) == "", 10f));
            // Troop 2's row now shows Army_1's 50 soldiers.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("list_grid").transform.Find("1/troops/attributes_troop_num").GetComponent<Text>().text == "50", 5f));
            // closed, it stops listening to the troop events
            Program.Tap("ArmyTroopExchangeView(Clone)/btn_close");
            Assert.False(AUIManager.IsDialogOpen("soldierExchangeView"));
        }

        [Fact]
        public void PuttingASoldierKindInALockedSlotIsRefused()
        {
            LogIn();
            // Troop 2 has only its first slot unlocked.
            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 2, 3);
            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 2, 1);

            // Waiting on the accepted slot 1 also covers the earlier refusal to slot 3, whose
            // answer comes first.
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(2, 1) == "Army_2", 10f));
            Assert.Equal("", ArmyTroopManager.Instance.GetArmyId(2, 3));
        }

        [Fact]
        public void ConscriptingSoldiersSpendsTheirCostAndFillsTheCardAndTroop()
        {
            GameServer.Player player = LogIn();
            long food = Resource(player, "food");
            long oil = Resource(player, "oil");
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            // Client and server agree on the starting count before anything is sent.
            Assert.Equal(start, CityArmy(player, "Army_1", 0));

            Conscript("Army_1", 20);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 20
                && ArmyTroopManager.Instance.ArmyTroopDict[1].ArmyCount == start + 20, 10f));
            // The quick conscription's tip is shown on the general tips view.
            Assert.Equal("Quick conscription done.", ViewGeneralTipsLogic.Instance.textContent.text);
            // 20 soldiers at 10 food and 5 oil each: 200 food and 100 oil.
            Assert.Equal(food - 200, Resource(player, "food"));
            Assert.Equal(oil - 100, Resource(player, "oil"));
            Assert.Equal(start + 20, CityArmy(player, "Army_1", 0));
        }

        [Fact]
        public void ConscriptingMoreThanTheCardHoldsOrThanTheCityCanPayIsRefused()
        {
            GameServer.Player player = LogIn();
            long food = Resource(player, "food");
            int limit = ANetModulesDataAtlas.userArmys["Army_1"].limitCount;
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;

            // One soldier past the card's limit is refused.
            Conscript("Army_1", limit - start + 1);
            // A count of zero is refused.
            Conscript("Army_1", 0);
            lock (Players.sync)
            {
                // The server's metal is set to 5, which is not enough for one Army_2 soldier.
                player.cities[0].resources["metal"] = 5;
            }
            Conscript("Army_2", 1);
            // A request that passes, answered after the refused ones.
            Conscript("Army_1", 3);

            // Only the request for 3 passes: start + 3, and 3 × 10 = 30 food.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 3, 10f));
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_2"].count);
            Assert.Equal(food - 30, Resource(player, "food"));
            // The refused Army_2 request takes no metal.
            Assert.Equal(5, Resource(player, "metal"));
        }

        [Fact]
        public void TheSoldierCardOfATroopDismissesSoldiersAndAdvancesTheCard()
        {
            GameServer.Player player = LogIn();
            Program.Tap("btn_soldierBtn");
            Program.Tap("btn_help");
            Assert.True(AUIManager.IsDialogOpen("soldierCardDetailView"));
            // The card shows its soldiers over the card's limit.
            Assert.Equal("50/200", TestGame.Find("num2").GetComponent<Text>().text);
            // the soldier's properties at its rank
            Transform properties = TestGame.Find("soldierProperty_list").transform;
            // The property list fills over frames, so its third entry is waited for.
            Assert.True(TestGame.RunUntil(() => properties.Find("list/2") != null, 5f));
            Assert.Equal("Durability", properties.Find("list/2/property_name").GetComponent<Text>().text);
            Assert.Equal("100", properties.Find("list/2/property_value").GetComponent<Text>().text);

            Program.Tap("btn_operation");
            Program.Tap("btn_fired");
            Assert.True(AUIManager.IsDialogOpen("selectNumber"));
            // TypeText takes the field's name, then the text.
            Program.TypeText("select_num 7");
            Program.Tap("btn_sure");
            // 50 - 7 = 43, on the card and in the server's city.
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("selectNumber")
                && TestGame.Find("num2").GetComponent<Text>().text == "43/200", 10f));
            Assert.Equal(43, CityArmy(player, "Army_1", 0));
            Program.Tap("soldierOperationView(Clone)/btn_close");

            // A new player's 25 fragments pay the first rank up (20).
            Program.Tap("btn_Advanced");
            Assert.True(AUIManager.IsDialogOpen("soldierAdvancedView"));
            Program.Tap("New1000soldierAdvancedView(Clone)/btn_Advanced");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("soldierAdvancedSuccessfullyView"), 10f));
            Assert.Equal(1, ANetModulesDataAtlas.userArmys["Army_1"].cardRank);
            // 25 fragments less the 20 for the first rank leaves 5.
            Assert.Equal(5, Fragments(player, "Frag_1"));
        }

        [Fact]
        public void TheArmyBackpackListsTheCardsAndTheFragments()
        {
            LogIn();
            Program.Tap("btn_skillBtn");
            Program.Tap("add_exp");
            Assert.True(AUIManager.IsDialogOpen("SoldierBackPackView"));
            // the cards' order comes from an unstable sort: the Chariot's cell is found by its name
            Transform chariot = null;
            Assert.True(TestGame.RunUntil(() =>
            {
                foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
                {
                    Text text = go.GetComponent<Text>();
                    if (go.name.StartsWith("soldier_name") && go.activeInHierarchy && text != null && text.text == "Chariot")
                    {
                        chariot = go.transform.parent;
                    }
                }
                return chariot != null;
            }, 5f));

            // The cell's button is named after the cell's suffix: a cell "cell_bg2" has
            // "btn_click2".
            Program.Tap("list/" + chariot.parent.name + "/" + chariot.name + "/btn_click" + chariot.name.Substring("cell_bg".Length));
            Assert.True(AUIManager.IsDialogOpen("soldierCardDetailView"));
            // The Chariot card holds no soldiers out of a limit of 100.
            Assert.Equal("0/100", TestGame.Find("num2").GetComponent<Text>().text);
            Program.Tap("New1000soldierOperationView(Clone)/btn_close");

            FragmentData fragment = FragmentManager.Instance.GetFragmentData("Frag_1");
            int cell = FragmentManager.Instance.fragmentList.IndexOf(fragment);
            // Fragments lie in rows of 4: for example, index 5 gives row 1, "cell_bg12" and
            // "btn_click12".
            Program.Tap("fgment_list/" + cell / 4 + "/cell_bg1" + (cell % 4 + 1) + "/btn_click1" + (cell % 4 + 1));
            Assert.True(AUIManager.IsDialogOpen("soldierFragmentSourceView"));
            Transform info = AUIManager.openedDialogs["soldierFragmentSourceView"].transform;
            Assert.Equal("Infantry fragment", info.Find("name").GetComponent<Text>().text);
            // A new account's 25 Frag_1 fragments.
            Assert.Equal("25", info.Find("num_number").GetComponent<Text>().text);
        }

        [Fact]
        public void TheForceDetailCountsTheCitysSoldiersAndWounded()
        {
            GameServer.Player player = LogIn();
            lock (Players.sync)
            {
                GameServer.Army wounded = new GameServer.Army();
                wounded.id = "Army_1";
                wounded.count = 7;
                wounded.state = 2;
                // The wounded entry (state 2) is added on the server only; the client learns of it
                // when the city is sent again.
                player.cities[0].armies["Army_1"].Add(wounded);
            }
            // A conscription sends the city again.
            Conscript("Army_1", 1);
            // 50 + 1 = 51 ready soldiers.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 51, 10f));

            Program.Tap("btn_soldierBtn");
            Program.Tap("btn_forceDetail");
            Assert.True(AUIManager.IsDialogOpen("forceDetail"));
            Transform view = AUIManager.openedDialogs["forceDetail"].transform;
            // The force count holds only the ready 51, and the 7 wounded are shown apart from
            // them.
            Assert.Equal("51", view.Find("force_num").GetComponent<Text>().text);
            Assert.Equal("7", view.Find("woundedSoldier").GetComponent<Text>().text);
            Assert.Equal("51", view.Find("force_list/0/soldierInCity").GetComponent<Text>().text);
        }

        static int Studied(GameServer.Player player, string skillId)
        {
            lock (Players.sync)
            {
                int studied;
                // A skill never studied reads as 0, because TryGetValue leaves the out value at
                // its default.
                player.armySkillStudy.TryGetValue(skillId, out studied);
                return studied;
            }
        }

        // As LTSkillProto.SendInstruction_SkillOperation sends it, for Army_1.
        static void SkillOperation(byte op, string skillId, int slot)
        {
            ANetManager.SocketGameSend((writer) =>
            {
                // The message id comes first, then the operation byte, the skill and the army.
                writer.WriteInt32(242);
                writer.WriteByte(op);
                writer.WriteString16(skillId);
                writer.WriteString16("Army_1");
                // Only op 0, putting the skill on, carries a slot; the other ops send none.
                if (op == 0)
                {
                    writer.WriteInt32(slot);
                }
            }, null);
        }

        [Fact]
        public void AnActiveArmySkillIsPutInACardsSkillSlotOnceAndTakenOff()
        {
            GameServer.Player player = LogIn();
            // Volley studied from the 10 skill fragments it takes (as SkillFragmentStudyView sends it); its push follows.
            bool pushed = false;
            // The listener is added before the send so the push cannot arrive unheard, and it is
            // removed once the push has come.
            Action<string> onSkill = (id) => pushed = true;
            EventDispatcher.AddEventListener("SkillDataChanged", onSkill);
            ANetManager.SocketGameSend((writer) =>
            {
                // Message 240 carries the skill, a count, the fragment kind and the 10 fragments
                // spent.
                writer.WriteInt32(240);
                writer.WriteString16("armySkill_1");
                writer.WriteInt32(1);
                writer.WriteString16("skillFragment_1");
                writer.WriteInt32(10);
            }, null);
            Assert.True(TestGame.RunUntil(() => pushed, 10f));
            EventDispatcher.RemoveEventListener("SkillDataChanged", onSkill);
            // The server records 10 studied for the skill.
            Assert.Equal(10, Studied(player, "armySkill_1"));

            Program.Tap("btn_soldierBtn");
            Program.Tap("btn_help");
            Program.Tap("btn_skilladd1");
            Assert.True(AUIManager.IsDialogOpen("SkillSelectView"));
            // The first tap picks a list entry, which then fills row 1 with skill cells to tap.
            Program.Tap("SkillSelectView(Clone)/list_grid/0");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("SkillCell(Clone)") != null, 5f));
            Program.Tap("SkillSelectView(Clone)/list_grid/1/c0/SkillCell(Clone)/skillbtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SkillDetailView"), 5f));
            Program.Tap("Btn_equip");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].GetSkillSlot("armySkill_1") != null, 10f));
            // The skill sits in slot 1, the slot whose add button was tapped.
            Assert.Equal(1, ANetModulesDataAtlas.userArmys["Army_1"].GetSkillSlot("armySkill_1").index);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("text_skillname1") != null, 5f));
            Assert.Equal("Volley", TestGame.Find("text_skillname1").GetComponent<Text>().text);

            // Once a card; then off.
            SkillOperation(0, "armySkill_1", 2);
            SkillOperation(1, "armySkill_1", -1);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].GetSkillSlot("armySkill_1") == null, 10f));
            lock (Players.sync)
            {
                // After the take-off, all three of the server card's skill slots are empty.
                Assert.Equal(new string[] { "", "", "" }, player.cards[0].skills);
            }
        }

        [Fact]
        public void DismissingSoldiersTakesThemFromTheCityAndTheCard()
        {
            GameServer.Player player = LogIn();
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;

            ChooseFire("Army_1", 5);
            // ArmyFire reads the instance that ChooseFire set.
            ViewSelectNumberLogic.ArmyFire();

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start - 5, 10f));
            Assert.Equal(start - 5, CityArmy(player, "Army_1", 0));
        }

        [Fact]
        public void DismissingMoreSoldiersThanThereAreIsRefused()
        {
            GameServer.Player player = LogIn();
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;

            // One more than the card holds, and then zero, are both refused; only the dismissal of
            // 1 passes.
            ChooseFire("Army_1", start + 1);
            ViewSelectNumberLogic.ArmyFire();
            ChooseFire("Army_1", 0);
            ViewSelectNumberLogic.ArmyFire();
            ChooseFire("Army_1", 1);
            ViewSelectNumberLogic.ArmyFire();

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start - 1, 10f));
            // start - 1 on the card and in the server's city.
            Assert.Equal(start - 1, CityArmy(player, "Army_1", 0));
        }

        [Fact]
        public void SpeedingUpASoldierUpgradeWithGoldFinishesIt()
        {
            GameServer.Player player = LogIn();
            int gold;
            lock (Players.sync)
            {
                gold = player.money;
                GameServer.Army upgrading = new GameServer.Army();
                upgrading.id = "Army_1";
                upgrading.count = 10;
                upgrading.state = 88;
                // An entry of 10 upgrading soldiers (state 88) is added with a 120 second timer.
                upgrading.timer = new TimerState("SOLDIERUPGRADE", Players.Now(), 120);
                player.cities[0].armies["Army_1"].Add(upgrading);
            }
            // A conscription sends the city again, with the upgrading soldiers.
            Conscript("Army_1", 1);
            // 50 + 1 = 51 ready soldiers, sent with the upgrading entry.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 51, 10f));

            Program.Tap("btn_soldierBtn");
            Program.Tap("btn_help");
            Program.Tap("btn_operation");
            Assert.True(AUIManager.IsDialogOpen("soldierOperationView"));
            Program.Tap("btn_speedup_gold");

            // Speeding up moves the 10 upgrading soldiers into the ready ones: 51 + 10 = 61.
            Assert.True(TestGame.RunUntil(() => CityArmy(player, "Army_1", 0) == 61, 10f));
            Assert.Equal(0, CityArmy(player, "Army_1", 88));
            lock (Players.sync)
            {
                // Finishing the 120 second upgrade cost 2 gold.
                Assert.Equal(gold - 2, player.money);
            }
            Program.Tap("soldierOperationView(Clone)/btn_close");
        }

        [Fact]
        public void SpeedingUpWithoutAnUpgradeOrGoldChangesNothing()
        {
            GameServer.Player player = LogIn();
            lock (Players.sync)
            {
                // The player is left with 1 gold, and Army_2 is given a 600 second upgrade.
                player.money = 1;
                GameServer.Army upgrading = new GameServer.Army();
                upgrading.id = "Army_2";
                upgrading.count = 10;
                upgrading.state = 88;
                upgrading.timer = new TimerState("SOLDIERUPGRADE", Players.Now(), 600);
                player.cities[0].armies["Army_2"] = new List<GameServer.Army> { upgrading };
            }
            ViewSoldierOperationLogic.selectedArmy = ADataAtlasManager.GetDataWithTypeById<global::Army>("Army_1");
            // Army_1 has no upgrade under way, so its speed-up is refused.
            ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();
            ViewSoldierOperationLogic.selectedArmy = ADataAtlasManager.GetDataWithTypeById<global::Army>("Army_2");
            // Army_2's speed-up is refused on gold: the 10 soldiers stay upgrading and the gold
            // stays at 1.
            ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();
            // Answered after the two above.
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            Conscript("Army_1", 1);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 1, 10f));
            Assert.Equal(10, CityArmy(player, "Army_2", 88));
            lock (Players.sync)
            {
                Assert.Equal(1, player.money);
            }
        }

        /// <summary>
        /// Fragments held on the server and, as an items push leaves them, by the client.
        /// </summary>
        static void GiveFragments(GameServer.Player player, string id, long count)
        {
            // The database id is derived from the player id, so the server item and the client
            // entry share it: player 7 gives 900007.
            long dataBaseId = 900000 + player.id;
            lock (Players.sync)
            {
                ItemState item = new ItemState();
                item.dataBaseId = dataBaseId;
                item.id = id;
                item.count = count;
                item.itemType = 6;
                player.items.Add(item);
            }
            // The client's copy is written directly, and OnItemChange then lets the screens that
            // listen re-read it.
            ANetModulesDataAtlas.userInfo.itemDic[dataBaseId] = new GameItem(dataBaseId, id, count, ZaldeVexConst.ItemType.fragment);
            ANotifications.OnItemChange();
        }

        static long Fragments(GameServer.Player player, string id)
        {
            lock (Players.sync)
            {
                ItemState item = Items.Find(player, id);
                // A kind the player does not hold counts as 0.
                return item == null ? 0 : item.count;
            }
        }

        [Fact]
        public void RankingUpACardSpendsItsFragmentsAndShowsTheSuccess()
        {
            GameServer.Player player = LogIn();
            ViewCardDetailLogic.currentArmy = ANetModulesDataAtlas.userArmys["Army_1"];
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_1"].cardRank);

            // The first argument 1 ranks the card up; 0 activates it.
            ViewCardDetailLogic.AdvanceArmy(1, "Army_1");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].cardRank == 1, 10f));
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("soldierAdvancedSuccessfullyView"), 5f));
            Assert.Equal("Infantry", TestGame.Find("soldier_name").GetComponent<Text>().text);
            // 25 - 20 = 5 fragments left.
            Assert.Equal(5, Fragments(player, "Frag_1"));
        }

        [Fact]
        public void RankingUpWithTooFewFragmentsOrPastTheLastRankIsRefused()
        {
            GameServer.Player player = LogIn();
            // 19 Frag_2 fragments is one short of the 20 a rank costs.
            GiveFragments(player, "Frag_2", 19);
            // Army_2 has a level: it can't be activated again; 19 fragments are too few for its next rank.
            ViewCardDetailLogic.AdvanceArmy(0, "Army_2");
            // Ranking up with 19 fragments is refused, like the activation just before it.
            ViewCardDetailLogic.AdvanceArmy(1, "Army_2");
            // Answered after the two above.
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            Conscript("Army_1", 1);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 1, 10f));
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_2"].cardRank);
            // Both refusals leave the card at rank 0, the 19 fragments untouched and no success
            // screen.
            Assert.Equal(19, Fragments(player, "Frag_2"));
            Assert.False(AUIManager.IsDialogOpen("soldierAdvancedSuccessfullyView"));
        }
    }
}
