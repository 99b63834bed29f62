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
            TestGame.StartServer();
            ANetManager.Close();
            ANetModulesDataAtlas.userArmys.Clear();
            ArmyTroopManager.Instance.ArmyTroopDict.Clear();
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => ViewServerLogic.ServerListInfo != null, 10f));
            string account = "troop" + DateTime.Now.Ticks % 1000000;
            Program.Tap("btn_register");
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD")
                && ArmyTroopManager.Instance.ArmyTroopDict.Count == 3 && ANetModulesDataAtlas.userArmys.ContainsKey("Army_1"), 20f));
            lock (Players.sync)
            {
                return Players.players.Find(p => p.account == account);
            }
        }

        static void Conscript(string armyId, int count)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict[armyId] = count;
            ArmyTroopProto.SendConscriptionRequest(0, dict);
        }

        static long Resource(GameServer.Player player, string res)
        {
            lock (Players.sync)
            {
                return player.cities[0].resources[res];
            }
        }

        static int CityArmy(GameServer.Player player, string id, byte state)
        {
            lock (Players.sync)
            {
                List<GameServer.Army> list;
                if (!player.cities[0].armies.TryGetValue(id, out list))
                {
                    return 0;
                }
                GameServer.Army army = list.Find(a => a.state == state);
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
            Assert.Equal("50", TestGame.Find("text_armyCnt").GetComponent<Text>().text);
            Assert.Equal("Infantry", TestGame.Find("soldier_name").GetComponent<Text>().text);

            Program.Tap("Btn_conscription");
            Assert.True(AUIManager.IsDialogOpen("soldierConscriptionView"));
            // The screen fills the slot up to its limit (150 more), as far as the resources go.
            Assert.Equal("150", TestGame.Find("text_select").GetComponent<Text>().text);
            Program.Tap("Btn_soldierconscription");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == 200, 5f));
            Assert.False(AUIManager.IsDialogOpen("soldierConscriptionView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("text_armyCnt").GetComponent<Text>().text == "200", 2f));
            Assert.Equal(food - 1500, Resource(player, "food"));
        }

        [Fact]
        public void AnEmptyTroopSlotPicksASoldierKindFromTheSelectList()
        {
            LogIn();
            Program.Tap("btn_soldierBtn");
            // tran_queue2 holds slot 2, empty at the start.
            Program.Tap("tran_queue2/ArmyTroopSoldierSelectCell(Clone)/btn_click");
            Assert.True(AUIManager.IsDialogOpen("soldierSelectView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("list_grid").transform.Find("1") != null, 2f));
            Assert.Equal("Chariot", TestGame.Find("list_grid").transform.Find("1").GetComponent<ArmyTroopSoldierSelectCell>()._SoldierNameText.text);

            Program.Tap("list_grid/1/btn_click");

            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == "Army_2", 5f));
            Assert.False(AUIManager.IsDialogOpen("soldierSelectView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tran_queue2").GetComponentInChildren<ArmyTroopSoldierInfoCellView>() != null, 2f));
        }

        [Fact]
        public void PuttingASoldierKindInATroopSlotShowsItInTheTroop()
        {
            LogIn();
            Assert.Equal("Army_1", ArmyTroopManager.Instance.GetArmyId(1, 1));
            Assert.Equal("", ArmyTroopManager.Instance.GetArmyId(1, 2));

            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 1, 2);
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == "Army_2"
                && ANetModulesDataAtlas.userArmys["Army_2"].troopSlotId == 2, 5f));

            ArmyTroopProto.EquipOffSoliderFromTroop("Army_2");
            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(1, 2) == ""
                && ANetModulesDataAtlas.userArmys["Army_2"].troopId == 0, 5f));
        }

        [Fact]
        public void PuttingASoldierKindInALockedSlotIsRefused()
        {
            LogIn();
            // Troop 2 has only its first slot unlocked.
            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 2, 3);
            ArmyTroopProto.EquipOnSoliderToTroop("Army_2", 2, 1);

            Assert.True(TestGame.RunUntil(() => ArmyTroopManager.Instance.GetArmyId(2, 1) == "Army_2", 5f));
            Assert.Equal("", ArmyTroopManager.Instance.GetArmyId(2, 3));
        }

        [Fact]
        public void ConscriptingSoldiersSpendsTheirCostAndFillsTheCardAndTroop()
        {
            GameServer.Player player = LogIn();
            long food = Resource(player, "food");
            long oil = Resource(player, "oil");
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            Assert.Equal(start, CityArmy(player, "Army_1", 0));

            Conscript("Army_1", 20);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 20
                && ArmyTroopManager.Instance.ArmyTroopDict[1].ArmyCount == start + 20, 5f));
            Assert.Equal("Conscription done.", ViewGeneralTipsLogic.Instance.textContent.text);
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

            Conscript("Army_1", limit - start + 1);
            Conscript("Army_1", 0);
            lock (Players.sync)
            {
                player.cities[0].resources["metal"] = 5;
            }
            Conscript("Army_2", 1);
            // A request that passes, answered after the refused ones.
            Conscript("Army_1", 3);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 3, 5f));
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_2"].count);
            Assert.Equal(food - 30, Resource(player, "food"));
            Assert.Equal(5, Resource(player, "metal"));
        }

        [Fact]
        public void DismissingSoldiersTakesThemFromTheCityAndTheCard()
        {
            GameServer.Player player = LogIn();
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;

            ChooseFire("Army_1", 5);
            ViewSelectNumberLogic.ArmyFire();

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start - 5, 5f));
            Assert.Equal(start - 5, CityArmy(player, "Army_1", 0));
        }

        [Fact]
        public void DismissingMoreSoldiersThanThereAreIsRefused()
        {
            GameServer.Player player = LogIn();
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;

            ChooseFire("Army_1", start + 1);
            ViewSelectNumberLogic.ArmyFire();
            ChooseFire("Army_1", 0);
            ViewSelectNumberLogic.ArmyFire();
            ChooseFire("Army_1", 1);
            ViewSelectNumberLogic.ArmyFire();

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start - 1, 5f));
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
                upgrading.id = "Army_2";
                upgrading.count = 10;
                upgrading.state = 88;
                upgrading.timer = new TimerState("SOLDIERUPGRADE", Players.Now(), 120);
                player.cities[0].armies["Army_2"] = new List<GameServer.Army> { upgrading };
            }
            ViewSoldierOperationLogic.selectedArmy = ADataAtlasManager.GetDataWithTypeById<global::Army>("Army_2");

            ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();

            Assert.True(TestGame.RunUntil(() => CityArmy(player, "Army_2", 0) == 10, 5f));
            Assert.Equal(0, CityArmy(player, "Army_2", 88));
            lock (Players.sync)
            {
                Assert.Equal(gold - 2, player.money);
            }
        }

        [Fact]
        public void SpeedingUpWithoutAnUpgradeOrGoldChangesNothing()
        {
            GameServer.Player player = LogIn();
            lock (Players.sync)
            {
                player.money = 1;
                GameServer.Army upgrading = new GameServer.Army();
                upgrading.id = "Army_2";
                upgrading.count = 10;
                upgrading.state = 88;
                upgrading.timer = new TimerState("SOLDIERUPGRADE", Players.Now(), 600);
                player.cities[0].armies["Army_2"] = new List<GameServer.Army> { upgrading };
            }
            ViewSoldierOperationLogic.selectedArmy = ADataAtlasManager.GetDataWithTypeById<global::Army>("Army_1");
            ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();
            ViewSoldierOperationLogic.selectedArmy = ADataAtlasManager.GetDataWithTypeById<global::Army>("Army_2");
            ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();
            // Answered after the two above.
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            Conscript("Army_1", 1);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 1, 5f));
            Assert.Equal(10, CityArmy(player, "Army_2", 88));
            lock (Players.sync)
            {
                Assert.Equal(1, player.money);
            }
        }

        static void GiveFragments(GameServer.Player player, string id, long count)
        {
            lock (Players.sync)
            {
                ItemState item = new ItemState();
                item.dataBaseId = 900000 + player.id;
                item.id = id;
                item.count = count;
                item.itemType = 2;
                player.items.Add(item);
            }
        }

        static long Fragments(GameServer.Player player, string id)
        {
            lock (Players.sync)
            {
                ItemState item = Items.Find(player, id);
                return item == null ? 0 : item.count;
            }
        }

        [Fact]
        public void RankingUpACardSpendsItsFragmentsAndShowsTheSuccess()
        {
            GameServer.Player player = LogIn();
            GiveFragments(player, "Frag_1", 25);
            ViewCardDetailLogic.currentArmy = ANetModulesDataAtlas.userArmys["Army_1"];
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_1"].cardRank);

            ViewCardDetailLogic.AdvanceArmy(1, "Army_1");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].cardRank == 1, 5f));
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("soldierAdvancedSuccessfullyView"), 2f));
            Assert.Equal("Infantry", TestGame.Find("soldier_name").GetComponent<Text>().text);
            Assert.Equal(5, Fragments(player, "Frag_1"));
        }

        [Fact]
        public void RankingUpWithTooFewFragmentsOrPastTheLastRankIsRefused()
        {
            GameServer.Player player = LogIn();
            GiveFragments(player, "Frag_2", 19);
            // Army_2 has a level: it can't be activated again; 19 fragments are too few for its next rank.
            ViewCardDetailLogic.AdvanceArmy(0, "Army_2");
            ViewCardDetailLogic.AdvanceArmy(1, "Army_2");
            // Answered after the two above.
            int start = ANetModulesDataAtlas.userArmys["Army_1"].count;
            Conscript("Army_1", 1);

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == start + 1, 5f));
            Assert.Equal(0, ANetModulesDataAtlas.userArmys["Army_2"].cardRank);
            Assert.Equal(19, Fragments(player, "Frag_2"));
            Assert.False(AUIManager.IsDialogOpen("soldierAdvancedSuccessfullyView"));
        }
    }
}
