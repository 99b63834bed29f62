/*
 * Drives the client through a monster battle, the Hospital's menu and its treatment screen,
 * checking the client's data and the server's player records, the latter read under Players.sync.
 * WoundedInABattle registers a fresh account, sets the city's food, sends the march request
 * directly, waits for the Hospital's ready mark, and returns the expected number of wounded.
 * TapModule and OpenTreatment open the Hospital's menu and then one of its screens, and every test
 * goes through them before tapping inside. The tests cover a full heal sped up with gold, a
 * partial heal priced, timed and ended with a prop, and two refused heals.
 */
using System;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Healing at the Hospital (ViewTreatmentLogic, the server stand-in's Hospital.cs): a battle leaves wounded soldiers,
    /// the Hospital's menu lists them, they are healed for a share of their conscription cost and time, against the
    /// server stand-in.
    /// </summary>
    public class HealingTests : IDisposable
    {
        /// <summary>
        /// Closes the connection that the test's own registration opened, so the next test logs in
        /// on a new one.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// The lock covers only the lookup; callers that read or write the returned player's fields
        /// take Players.sync again themselves.
        /// </summary>
        static GameServer.Player Me()
        {
            lock (Players.sync)
            {
                return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
            }
        }

        /// <summary>
        /// Returns the first building in the client's current city whose buildingID is "Hospital",
        /// or null while the city data holds none; WoundedInABattle waits on that null before going
        /// on.
        /// </summary>
        static BuildingInfo Hospital()
        {
            foreach (BuildingInfo info in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].buildingDataDic.Values)
            {
                if (info.buildingID == "Hospital")
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The Hospital's scene object is named by its dataBaseId; this throws if that object or
        /// its "ready" child is missing, so it is only polled once the city map is up.
        /// </summary>
        static bool Ready()
        {
            return TestGame.Find(Hospital().dataBaseId.ToString()).transform.Find("ready").gameObject.activeSelf;
        }

        static string TextOf(string name)
        {
            return TestGame.Find(name).GetComponent<Text>().text;
        }

        /// <summary>
        /// Checks for null first, so it can be polled while no tip is on screen.
        /// </summary>
        static bool TipShown(string text)
        {
            GameObject tip = TestGame.Find("tips_text");
            return tip != null && tip.GetComponent<Text>().text == text;
        }

        // A new game whose troop 1 fights the monster nearest home (the march request, 16); the city's food first set to
        // food. Gives the soldiers wounded: half of those lost.
        static int WoundedInABattle(long food)
        {
            // The account name is not used; each call starts a new player with fresh troops and an
            // empty Hospital.
            TestGame.RegisterAndLogIn("heal");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null && Hospital() != null, 20f));
            GameServer.Player me = Me();
            int home;
            int level;
            lock (Players.sync)
            {
                home = me.cities[0].position;
                me.cities[0].resources["food"] = food;
            }
            // The target is the cell at offset (2, 8) inside the 10 by 10 block holding home: home
            // at x 37, y 54 gives 37 / 10 * 10 + 2 = 32 and 54 / 10 * 10 + 8 = 58, since integer
            // division drops the remainder.
            int x = World.X(home) / 10 * 10 + 2;
            int y = World.Y(home) / 10 * 10 + 8;
            World.MonsterAt(x, y, out level);
            // Losses are half of monsterSoldiersPerLevel times the monster's level, capped by the
            // first card's count: a per-level value of 20 at level 3 gives 30, or the card's count
            // if that is smaller.
            int lost = Math.Min(me.cards[0].count, Reports.monsterSoldiersPerLevel * level / 2);
            // Writes the march request by hand, field by field: request 16, troop "1", the home
            // cell, the target cell as x + y * worldCalcWidth, the monster expedition type, then
            // two empty strings.
            ANetManager.SocketGameSend((NetStream writer) =>
            {
                writer.WriteInt32(16);
                writer.WriteString16("1");
                writer.WriteInt32(home);
                writer.WriteInt32(x + y * GameRules.worldCalcWidth);
                writer.WriteByte((byte)ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster);
                writer.WriteString16("");
                writer.WriteString16("");
            });
            // The ready mark is what the test takes as the wounded having reached the Hospital.
            Assert.True(TestGame.RunUntil(Ready, 15f));
            // Half the losses, rounded down: 30 lost gives 15 wounded, 31 also gives 15.
            return lost / 2;
        }

        // the Hospital's menu, then one of its buttons (a building takes one tap a second)
        static void TapModule(string button)
        {
            // Waits for ButtonBuilding's click timer to run out, so the tap on the building is not
            // dropped.
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            Program.Tap("slotLayer/" + Hospital().dataBaseId);
            // Waits for the named button as well as the dialog, since tapping a button not yet in
            // the scene would fail.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog") && TestGame.Find(button) != null, 5f));
            Program.Tap(button);
        }

        static void OpenTreatment()
        {
            TapModule("btn_cure");
            // Waits for the slider too, so the row and its buttons exist before the test types or
            // taps.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TreatmentVIew") && TestGame.Find("select_slider") != null, 5f));
        }

        [Fact]
        public void WoundedSoldiersAreHealedAtTheHospitalAndAreBackInTheirTroop()
        {
            int wounded = WoundedInABattle(5000);
            // Read after the battle and before the heal, so a finished heal must give exactly
            // soldiers + wounded.
            int soldiers = ANetModulesDataAtlas.userArmys["Army_1"].count;
            OpenTreatment();
            Assert.Equal(wounded.ToString(), TextOf("num_injured"));

            Program.Tap("btn_all");
            Assert.True(TestGame.RunUntil(() => TextOf("num_select") == wounded.ToString(), 5f));
            Program.Tap("btn_treatment");
            // The Hospital's serverState moves to 6 once the heal is accepted and the treatment
            // screen closes.
            Assert.True(TestGame.RunUntil(() => Hospital().serverState == 6, 5f));
            Assert.False(AUIManager.IsDialogOpen("TreatmentVIew"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find(Hospital().dataBaseId.ToString()).transform.Find("work") != null
                && TestGame.Find(Hospital().dataBaseId.ToString()).transform.Find("work").gameObject.activeSelf, 5f));

            // The menu is closed and opened again to reach the gold speed-up button.
            Program.Tap("modulesDialog(Clone)/btn_close");
            TapModule("btn_accGold");
            Assert.True(TestGame.RunUntil(() => Hospital().serverState == 0 && !Ready(), 5f));
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userArmys["Army_1"].count == soldiers + wounded, 5f));
            // No soldier is left wounded in the Hospital after a full heal.
            Assert.Equal(0, ViewTreatmentLogic.armySum("Hospital"));
        }

        [Fact]
        public void AHealCostsItsShareOfTheConscriptionCostAndTimeOnceWhileItLastsAndAPropEndsIt()
        {
            // Food 5000 leaves room for the 15 the heal costs.
            int wounded = WoundedInABattle(5000);
            int soldiers = ANetModulesDataAtlas.userArmys["Army_1"].count;
            OpenTreatment();
            // 3 soldiers of food 10 and oil 5 each at half the cost (oil 7.5 rounded up), in 60 x their 1 second each
            Program.TypeText("0/soldier_num 3");
            // The third argument shows the actual cost text if the wait times out.
            Assert.True(TestGame.RunUntil(() => TextOf("treatment_cost") == "food 15, oil 8", 5f), TextOf("treatment_cost"));
            Assert.Equal("00:03:00", TextOf("treatment_time"));

            Program.Tap("btn_treatment");
            Assert.True(TestGame.RunUntil(() => Hospital().serverState == 6, 5f));
            lock (Players.sync)
            {
                GameServer.City city = Me().cities[0];
                // Food 4985 is the 5000 set less the 15 shown; the 180 second CURE timer is the
                // 00:03:00 shown.
                Assert.Equal(4985, city.resources["food"]);
                Assert.Equal(4992, city.resources["oil"]);
                Assert.Equal(180, city.GetBuilding("Hospital").timers.Find((t) => t.type == "CURE").last);
            }

            // the others wait: the Hospital heals one group at a time
            Program.Tap("modulesDialog(Clone)/btn_close");
            OpenTreatment();
            Program.TypeText("0/soldier_num 1");
            Program.Tap("btn_treatment");
            // A second heal while one runs is refused with this tip.
            Assert.True(TestGame.RunUntil(() => TipShown("They cannot be healed now."), 5f));
            lock (Players.sync)
            {
                // Food stays at 4985, so the refused request took nothing.
                Assert.Equal(4985, Me().cities[0].resources["food"]);
            }

            // a healing speed-up of 5 minutes ends it: those 3 are back, the others still wounded
            Program.Tap("TreatmentView(Clone)/btn_close");
            Program.Tap("modulesDialog(Clone)/btn_close");
            TapModule("btn_accProps");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("AcceWithPropsDialog") && TestGame.Find("btn_selected") != null, 5f));
            // Picks the first prop in the list.
            Program.Tap("0/btn_selected");
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => Hospital().serverState == 0 && ANetModulesDataAtlas.userArmys["Army_1"].count == soldiers + 3, 5f));
            // Only the 3 in treatment came back; the rest stay counted in the Hospital.
            Assert.Equal(wounded - 3, ViewTreatmentLogic.armySum("Hospital"));
        }

        [Fact]
        public void AHealWithNothingPickedOrTooFewResourcesIsRefused()
        {
            // Food 10 cannot pay for healing everyone, which the second refusal below relies on.
            WoundedInABattle(10);
            OpenTreatment();
            // Tapped with no soldier picked yet.
            Program.Tap("btn_treatment");
            Assert.True(TestGame.RunUntil(() => TipShown("Pick the soldiers to heal first."), 5f));

            Program.Tap("btn_all");
            Program.Tap("btn_treatment");
            Assert.True(TestGame.RunUntil(() => TipShown("Not enough resources to heal them."), 5f));
            // Lets half a second pass so a late answer would have changed the Hospital's state
            // before it is checked.
            TestGame.RunUntil(() => false, 0.5f);
            Assert.Equal(0, Hospital().serverState);
            Assert.True(AUIManager.IsDialogOpen("TreatmentVIew"));
        }
    }
}
