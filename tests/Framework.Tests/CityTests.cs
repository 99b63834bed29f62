/*
 * Drives the client through its own UI to test the city end to end. Each test logs in a new
 * account, taps map objects and dialog buttons through Program.Tap, and polls with
 * TestGame.RunUntil until the client's copy of the city in ANetModulesDataAtlas shows the server's
 * answer. Server-side Players data is read or changed under the Players.sync lock, which lets a
 * test set resources, gold or production times before the client acts. The helpers map slot ids to
 * the current city's BuildingInfo entries, so every assertion reads the client's latest copy.
 * xUnit builds a new instance for every test and disposes it afterwards.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The city map and its buildings: build on a free slot, upgrade, speed up (free and with gold), cancel, remove,
    /// collect a resource building's output, unlock a locked area, burn nuclear fuel in the reactor, against the server stand-in.
    /// </summary>
    public class CityTests : IDisposable
    {
        /// <summary>
        /// xUnit calls this after every test in the class, and closing ANetManager ends the
        /// connection that the test's login opened.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// Every test starts here, so each runs on a new account with the same starting city, and
        /// the fixed numbers the tests assert (5000 food, 2000 metal, 500 gold) rest on that. The
        /// 20-second wait for CityMapManager.instance keeps any tap from running before the city
        /// map exists.
        /// </summary>
        static void LoginNewAccount()
        {
            TestGame.RegisterAndLogIn("city");
            Assert.True(TestGame.RunUntil(() => CityMapManager.instance != null, 20f));
        }

        /// <summary>
        /// Returns the server's first city for the player with the client's joyId. Callers that
        /// change it hold Players.sync.
        /// </summary>
        static GameServer.City ServerCity()
        {
            return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).cities[0];
        }

        /// <summary>
        /// Looks the city up on every call rather than keeping it, because a push replaces the
        /// CityInfo object in cityDic (WaitForPush relies on that); a reference held across a push
        /// would go stale.
        /// </summary>
        static CityInfo City()
        {
            return ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        }

        /// <summary>
        /// The key must be present in resouceDic; a missing resource name throws instead of reading
        /// as zero.
        /// </summary>
        static long Resource(string key)
        {
            return City().resouceDic[key];
        }

        /// <summary>
        /// A linear scan over the city's buildings that returns the first one on the slot. It
        /// returns null when the slot is empty, which tests use both to wait for a new building to
        /// appear and to prove a build was refused.
        /// </summary>
        static BuildingInfo BuildingOn(string slotId)
        {
            foreach (BuildingInfo info in City().buildingDataDic.Values)
            {
                if (info.slotId == slotId)
                {
                    return info;
                }
            }
            return null;
        }

        // taps the building on the map (named by its dataBaseId under the slot layer)
        static void TapBuilding(string slotId)
        {
            // a building takes one tap a second
            Assert.True(TestGame.RunUntil(() => ButtonBuilding.clickTime <= 0, 2f));
            // The map object is named by the building's dataBaseId under slotLayer, so the
            // building must already exist; an empty slot makes BuildingOn return null and this
            // line throws.
            Program.Tap("slotLayer/" + BuildingOn(slotId).dataBaseId);
        }

        // the building's function list, then one of its buttons
        static void TapModule(string slotId, string button)
        {
            // The building's own tap opens the modules dialog, which lists its function buttons.
            TapBuilding(slotId);
            // Waiting for the button as well as the dialog keeps Tap from getting a name that is
            // not in the scene yet.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog") && TestGame.Find(button) != null, 5f));
            Program.Tap(button);
        }

        static ArmyTrain Training(string slotId)
        {
            // Slot 2 is the new player's barracks. The cast throws if its "armytrain" entry holds
            // another component type.
            return (ArmyTrain)BuildingOn(slotId).componentDic["armytrain"];
        }

        // a new player's barracks holds trained soldiers: tapping it collects them
        static void CollectTroops()
        {
            TapBuilding("2");
            // The barracks starts in state 2 (trained soldiers waiting), and collecting returns it
            // to 0.
            Assert.True(TestGame.RunUntil(() => Training("2").state == 0, 5f));
        }

        static void WaitForPush()
        {
            // Callers send the request first and then call this. The reference comparison turns
            // true as soon as any push replaces the city, which is the only sign left when the
            // server refuses and nothing else changes.
            CityInfo before = City();
            Assert.True(TestGame.RunUntil(() => City() != before, 5f));
        }

        [Fact]
        public void TheCityMapShowsTheBuildingsOfTheCity()
        {
            LoginNewAccount();
            Assert.NotNull(BuildingOn("1"));
            Assert.NotNull(TestGame.Find("cityMap(Clone)"));
            // A building's object is parented directly to slotLayer, the path TapBuilding relies
            // on.
            Assert.Equal("slotLayer", TestGame.Find(BuildingOn("1").dataBaseId.ToString()).transform.parent.name);
            // the free slots show where to build
            Assert.NotNull(TestGame.Find("03_3").transform.Find("buildAreadEffect(Clone)"));
        }

        [Fact]
        public void ABuildOnAFreeSlotSpendsItsCostAndTheFreeSpeedUpEndsIt()
        {
            LoginNewAccount();
            // 03_3 is a free slot; tapping it opens the build view for the building that goes
            // there, a Farm.
            Program.Tap("03_3");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            Assert.Equal("Farm", TestGame.Find("building_name").GetComponent<Text>().text);

            Program.Tap("btn_build");
            Assert.True(TestGame.RunUntil(() => BuildingOn("3") != null, 5f));
            // A new building starts at level 0 and reaches level 1 only when its build ends.
            Assert.Equal(0, BuildingOn("3").level);
            Assert.Equal(4800, Resource("oil"));
            // Metal drops from the starting 2000 to 1900, so the Farm costs 100 metal.
            Assert.Equal(1900, Resource("metal"));
            // The first build queue now holds the new building's id. It is set back to 0 when the
            // queue is free, as asserted below.
            Assert.Equal(BuildingOn("3").dataBaseId, City().buildQueueList[0].buildingDataBaseID);
            // 20 seconds: within the free time
            Assert.Equal(2, BuildingOn("3").serverState);
            Assert.NotNull(TestGame.Find(BuildingOn("3").dataBaseId.ToString()));

            Program.Tap("btn_close");
            // Tapping a building in serverState 2 finishes it for free rather than opening its
            // menu.
            TapBuilding("3");
            Assert.True(TestGame.RunUntil(() => BuildingOn("3").level == 1, 5f));
            Assert.Equal(0, BuildingOn("3").serverState);
            Assert.Equal(0, City().buildQueueList[0].buildingDataBaseID);
        }

        [Fact]
        public void AnUpgradeFromTheLevelUpDialogAndTheGoldSpeedUp()
        {
            LoginNewAccount();
            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Assert.Equal("Command Center", TestGame.Find("build_name").GetComponent<Text>().text);
            // The ten minutes shown here are the 600 seconds priced by TimeGold below.
            Assert.Equal("00:10:00", TestGame.Find("building_duration").GetComponent<Text>().text);
            Assert.Equal("Barracks Lv.1", TestGame.Find("text_need_buildname").GetComponent<Text>().text);

            Program.Tap("btn_training");
            // serverState 1 marks a running upgrade; the level stays at 1 until it ends.
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));
            // The Command Center upgrade costs 1000 food and 1000 oil, taking food from 5000 to
            // 4000.
            Assert.Equal(4000, Resource("food"));
            Assert.Equal(4000, Resource("oil"));
            Assert.Equal(1, BuildingOn("1").level);

            int gold = ANetModulesDataAtlas.userInfo.money;
            TapModule("1", "btn_accGold");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").level == 2, 5f));
            // The gold speed-up charges the server's price for the whole remaining 600 seconds,
            // because it is pressed at once.
            Assert.Equal(gold - CityRequests.TimeGold(600), ANetModulesDataAtlas.userInfo.money);
            Assert.Equal(0, City().buildQueueList[0].buildingDataBaseID);
        }

        [Fact]
        public void CancellingAnUpgradeGivesTheCostBack()
        {
            LoginNewAccount();
            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));

            TapModule("1", "btn_cancel");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 0, 5f));
            // Food returns to the full 5000, so cancelling refunds the whole cost.
            Assert.Equal(5000, Resource("food"));
            Assert.Equal(1, BuildingOn("1").level);
            Assert.Equal(0, City().buildQueueList[0].buildingDataBaseID);
        }

        [Fact]
        public void ARemovalStartsAndCanBeCancelled()
        {
            LoginNewAccount();
            // The removal is started only once the barracks' trained soldiers are collected.
            CollectTroops();
            TapModule("2", "btn_remove");
            // A nonzero building state from AUILogic shows that the removal timer is running.
            Assert.True(TestGame.RunUntil(() => AUILogic.GetBuildingState(0, BuildingOn("2").dataBaseId, "") != 0, 5f));
            Assert.Equal("REMOVE", BuildingOn("2").TimerArray[0].type);

            TapModule("2", "btn_cancelRemove");
            // Cancelling drops the REMOVE timer and leaves the barracks standing.
            Assert.True(TestGame.RunUntil(() => BuildingOn("2").TimerArray.Length == 0, 5f));
            Assert.NotNull(BuildingOn("2"));
        }

        [Fact]
        public void AResourceBuildingBuiltWithGoldIsCollected()
        {
            LoginNewAccount();
            Program.Tap("04_4");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            // btn_buildFast pays gold to finish at once, so the building reaches level 1 without a
            // queue wait.
            Program.Tap("btn_buildFast");
            Assert.True(TestGame.RunUntil(() => BuildingOn("4") != null && BuildingOn("4").level == 1, 5f));
            Assert.True(BuildingOn("4").componentDic.ContainsKey("production"));
            Program.Tap("btn_close");
            // nothing ready yet: a tap opens its menu
            TapModule("4", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("levelUpDialog(Clone)/btn_close");

            // an hour of output waits in the farm
            lock (Players.sync)
            {
                GameServer.Player me = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                // Moves the start of production back an hour under the lock, so the server sees
                // 3600 seconds of output waiting.
                me.cities[0].buildings.Find(b => b.slotId == "4").productionSince -= 3600;
                // Schedule is called for this player's online session with 0. After that the
                // client's production state is expected to turn 1, meaning output is ready.
                CityRequests.Schedule(GameServer.Chat.online.Find(o => o.player == me), 0);
            }
            Assert.True(TestGame.RunUntil(() => ((Production)BuildingOn("4").componentDic["production"]).state == 1, 5f));
            long food = Resource("food");
            TapBuilding("4");
            Assert.True(TestGame.RunUntil(() => Resource("food") > food, 5f));
            // The range allows a few seconds of real time on top of the hour moved back, so the
            // farm makes about one food a second here.
            Assert.InRange(Resource("food") - food, 3600, 3610);
        }

        [Fact]
        public void AnUpgradeLackingResourcesBuysThemWithGoldAfterAsking()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // The server and client copies are both set to 500, so the dialog and the server
                // agree on the shortfall.
                ServerCity().resources["food"] = 500;
            }
            City().resouceDic["food"] = 500;
            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation"), 5f));
            // The upgrade needs 1000 food, so 500 is missing, and its price is what the
            // confirmation dialog must show.
            int price = ZaldeVexTools.ResourceChgMoney("food", 500);
            Assert.Equal(price.ToString(), TestGame.Find("prize_accelerate").GetComponent<Text>().text);

            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));
            // The starting 500 gold pays for the missing food.
            Assert.Equal(500 - price, ANetModulesDataAtlas.userInfo.money);
            // Food ends at 0 because both the 500 held and the 500 bought are spent.
            Assert.Equal(0, Resource("food"));
        }

        [Fact]
        public void ABuildWithTooFewResourcesIsRefused()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // Only the server's oil is cut. The client's Resource("oil") reads 100 only after
                // the refusal's push carries it.
                ServerCity().resources["oil"] = 100;
            }
            Program.Tap("03_3");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            Program.Tap("btn_build");
            WaitForPush();
            Assert.Null(BuildingOn("3"));
            Assert.Equal(100, Resource("oil"));
            // Metal stays at 2000: a refused build spends nothing.
            Assert.Equal(2000, Resource("metal"));
        }

        [Fact]
        public void AnUpgradeWhileTheBuildQueueIsBusyIsRefused()
        {
            LoginNewAccount();
            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));

            // the barracks can't start while the command center holds the only queue
            ANetModulesDataAtlas.currentBuilding = BuildingOn("2");
            ViewLevelUpLogic.SendLevelUpMessage(0);
            WaitForPush();
            Assert.Equal(1, BuildingOn("2").level);
            Assert.Equal(0, BuildingOn("2").serverState);
            // Food stays at 4000, so only the Command Center's cost was taken.
            Assert.Equal(4000, Resource("food"));
        }

        [Fact]
        public void ALockedAreaIsUnlockedForGold()
        {
            LoginNewAccount();
            // Slot 06_6 lies in the locked area land1 and has no map object until it is unlocked.
            Assert.Null(TestGame.Find("06_6"));
            Program.Tap("openable");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation"), 5f));
            Assert.Equal("100", TestGame.Find("prize_accelerate").GetComponent<Text>().text);

            Program.Tap("btn_accelerate");
            Assert.True(TestGame.RunUntil(() => City().unlockBaselandList.Contains("land1"), 5f));
            Assert.False(AUIManager.IsDialogOpen("secondConfirmation"));
            // The unlock price of 100 comes out of the starting 500 gold.
            Assert.Equal(400, ANetModulesDataAtlas.userInfo.money);
            Assert.NotNull(TestGame.Find("06_6"));
            // The "openable" marker goes once its area is unlocked, so it cannot be bought twice.
            Assert.Null(TestGame.Find("openable"));
        }

        [Fact]
        public void AnAreaIsNotUnlockedWithTooLittleGold()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // 50 gold is below the 100 the unlock costs.
                Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 50;
            }
            Program.Tap("openable");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation"), 5f));
            Program.Tap("btn_accelerate");
            WaitForPush();
            Assert.DoesNotContain("land1", City().unlockBaselandList);
            Assert.Equal(50, ANetModulesDataAtlas.userInfo.money);
            Assert.Null(TestGame.Find("06_6"));
        }

        [Fact]
        public void TheServerPricesTimeAsTheClientDoes()
        {
            LoginNewAccount();
            // The sample runs from 30 seconds past a day, so each range of the price curve is
            // compared.
            foreach (long seconds in new long[] { 30, 600, 7200, 100000 })
            {
                Assert.Equal(ZaldeVexTools.TimeChgMoney(seconds), CityRequests.TimeGold(seconds));
            }
        }

        [Fact]
        public void TrainedSoldiersAreCollectedFromTheBarracks()
        {
            LoginNewAccount();
            Assert.Equal(2, Training("2").state);
            // The city begins with 50 defending Army_1 soldiers and 10 more waiting in the
            // barracks.
            Assert.Equal(50, City().roloArmyDic["Army_1"][ZaldeVexConst.ArmyState.defend].count);
            CollectTroops();
            Assert.True(TestGame.RunUntil(() => City().roloArmyDic["Army_1"][ZaldeVexConst.ArmyState.defend].count == 60, 5f));
            // Collecting empties the barracks, so trainCount returns to 0.
            Assert.Equal(0, Training("2").trainCount);
        }

        [Fact]
        public void ASecondBuilderIsHiredFromTheHUDAndBuildsBesideTheFirst()
        {
            LoginNewAccount();
            Program.Tap("btn_hire");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("hudHireView"), 5f));
            Assert.Equal("Hire a second builder for 100 gold.", TestGame.Find("prompt_text").GetComponent<Text>().text);
            Program.Tap("btn_buy");
            // A second entry in buildQueueList is the hired builder's queue.
            Assert.True(TestGame.RunUntil(() => City().buildQueueList.Count == 2, 5f));
            Assert.Equal(400, ANetModulesDataAtlas.userInfo.money);
            // The HUD shows the hired builder's time left, just under two days once it starts
            // counting.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("time").GetComponent<Text>().text.StartsWith("1d 23:59"), 5f));
            Program.Tap("btn_close");

            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));
            Program.Tap("03_3");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            Program.Tap("btn_build");
            Assert.True(TestGame.RunUntil(() => BuildingOn("3") != null, 5f));
            // each queue counts down the work it holds
            Assert.True(TestGame.RunUntil(() => QueueCountdown("FOREVER").StartsWith("00:09:") && QueueCountdown("QUEUE").StartsWith("00:00:"), 5f));
        }

        static string QueueCountdown(string queue)
        {
            // Finds the countdown Text under the queue's build_queue_ object; it throws if that
            // queue's object is absent.
            return TestGame.Find("build_queue_" + queue).transform.Find("countdown").GetComponent<Text>().text;
        }

        [Fact]
        public void ABuilderIsNotHiredWithTooLittleGold()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 50;
            }
            Program.Tap("btn_hire");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("hudHireView"), 5f));
            Program.Tap("btn_buy");
            WaitForPush();
            // The city keeps its single starting queue.
            Assert.Single(City().buildQueueList);
            Assert.Equal(50, ANetModulesDataAtlas.userInfo.money);
            Program.Tap("btn_close");
            // Closing the hire view clears its static Instance.
            Assert.True(TestGame.RunUntil(() => ViewHUDHireLogic.Instance == null, 5f));
        }

        [Fact]
        public void WithEveryBuilderBusyTheUpgradeOffersTheBuilderItemThatHiresTheSecond()
        {
            LoginNewAccount();
            // The code grants the builder item, hireQueueItem, which the wait below looks for in
            // the player's items.
            ViewCodeInputLogic.SendCode("BUILDER", 1);
            GameItem builder;
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(CityRequests.hireQueueItem, out builder), 5f));
            TapModule("1", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => BuildingOn("1").serverState == 1, 5f));

            // Slot 5 is the tech center; with the only builder busy, its upgrade offers the
            // builder item instead of starting.
            TapModule("5", "btn_levelUp");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
            Program.Tap("btn_training");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("CityBuffPropView") && TestGame.Find("buffProp_num") != null, 5f));
            Assert.Equal("Second builder, 2 days", TestGame.Find("buffProp_name").GetComponent<Text>().text);
            Assert.Equal("1", TestGame.Find("buffProp_num").GetComponent<Text>().text);
            // Using the item hires the second queue, which shows as a second entry in
            // buildQueueList.
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => City().buildQueueList.Count == 2, 5f));

            // none left: the view shows its gold price; bought with it, it hires the builder two days more
            Assert.True(TestGame.RunUntil(() => TestGame.Find("prize_buy") != null, 5f));
            Assert.Equal("100", TestGame.Find("prize_buy").GetComponent<Text>().text);
            Program.Tap("btn_buyAndUse");
            // Buying and using spends 100 of the 500 gold.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == 400, 5f));
            lock (Players.sync)
            {
                // The hired queue's time is twice specialBuildQueueTime, one span from the item
                // and one from the purchase.
                Assert.Equal(2L * GameRules.specialBuildQueueTime, ServerCity().buildQueues.Find(q => q.timerType == CityRequests.hiredQueueType).last);
            }
        }

        static Wall TheWall()
        {
            // Slot 7 is the wall, whose "wall" component holds the defense value.
            return (Wall)BuildingOn("7").componentDic["wall"];
        }

        [Fact]
        public void TheDamagedWallIsRepairedAndTheFireIsPutOut()
        {
            LoginNewAccount();
            TapModule("7", "btn_defense");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("defenseView"), 5f));
            // The new city's wall starts damaged at 850 of 1000, and the city is on fire.
            Assert.Equal("850/1000", TestGame.Find("city_defense").GetComponent<Text>().text);
            Assert.Equal("The city is burning!", TestGame.Find("title_bgm1_text").GetComponent<Text>().text);

            Program.Tap("btn_addDefense");
            // One repair adds 50 defense.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("city_defense").GetComponent<Text>().text == "900/1000", 5f));
            // the next repair waits for the REPAIR timer
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_addDefense") == null && TestGame.Find("addDefense_time") != null, 5f));
            // A repair sent straight to the server during the REPAIR wait is refused, so the value
            // stays at 900.
            ViewDefenseLogic.SendEnhanceDefenseMessage(1, 0);
            WaitForPush();
            Assert.Equal(900, TheWall().value);

            Program.Tap("btn_burningTime");
            Assert.True(TestGame.RunUntil(() => City().fireState == 0, 5f));
            // Putting the fire out costs 50 of the 500 gold.
            Assert.Equal(450, ANetModulesDataAtlas.userInfo.money);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("title_bgm1_text").GetComponent<Text>().text == "The city is not burning.", 5f));
            Program.Tap("btn_close");
            Assert.True(TestGame.RunUntil(() => ViewDefenseLogic.instance == null, 5f));
        }

        [Fact]
        public void TheFireIsNotPutOutWithTooLittleGold()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // 40 gold is below the 50 that putting out the fire costs.
                Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 40;
            }
            ViewDefenseLogic.SendOutFireMessage();
            WaitForPush();
            Assert.Equal(1, City().fireState);
            Assert.Equal(40, ANetModulesDataAtlas.userInfo.money);
        }
        static Electrical Reactor()
        {
            // Slot 8 is the reactor, whose "electrical" component holds its state.
            return (Electrical)BuildingOn("8").componentDic["electrical"];
        }

        [Fact]
        public void NuclearFuelRunsTheReactorOnceTheTechCenterIsAtLevel10()
        {
            LoginNewAccount();
            // below level 10 the reactor only says what opens it
            TapBuilding("8");
            // The reactor answers a tap with a tip and not with its modules dialog.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tips_text") != null, 5f));
            Assert.False(AUIManager.IsDialogOpen("modulesDialog"));
            Program.Tap("btn_ok");
            // Each pass speeds the tech center up one level, from 1 to 10, waiting for that level
            // before the next tap.
            for (int level = 2; level <= 10; level++)
            {
                TapModule("5", "btn_levelUp");
                Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("levelUpDialog"), 5f));
                Program.Tap("btn_fastUp");
                Assert.True(TestGame.RunUntil(() => BuildingOn("5").level == level, 5f));
            }

            TapModule("8", "btn_nuclearFuel");
            // The fuel dialog opens with the 3 fuel the player holds as its count; reactor state 6
            // means it is not running yet.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("useWithNuclearFuel") && TestGame.Find("training_num").GetComponent<InputField>().text == "3", 5f));
            Assert.Equal(6, Reactor().state);
            Program.TypeText("training_num 2");
            Program.Tap("btn_use");
            Assert.True(TestGame.RunUntil(() => Reactor().state == 3, 5f));
            // Two fuel burn for 7200 seconds, 3600 each, as the single-fuel burn in the next test
            // shows.
            Assert.Equal(7200, BuildingOn("8").TimerArray[0].last);
            // While burning, the reactor adds its power to the city's starting power.
            Assert.Equal(GameRules.startPower + Nuclear.reactorPower, City().allPower);
            // The dialog count drops to the 1 fuel left.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("training_num").GetComponent<InputField>().text == "1", 5f));
            // the fuel's time counts down
            Assert.True(TestGame.RunUntil(() => TestGame.Find("time").GetComponent<Text>().text.StartsWith("01:59"), 3f));
        }

        [Fact]
        public void NoMoreFuelIsBurntThanIsHeld()
        {
            LoginNewAccount();
            long reactor = BuildingOn("8").dataBaseId;
            // Asks to burn 4 fuel while only 3 are held.
            ViewGeneraUseLogic.SendUseItemMessage("nuclear_fuel", 4, 0, reactor);
            // the server answers in order: once the next use has burnt, the first was refused
            ViewGeneraUseLogic.SendUseItemMessage("nuclear_fuel", 1, 0, reactor);
            Assert.True(TestGame.RunUntil(() => Reactor().state == 3, 5f));
            // Only the single fuel burnt, giving one 3600-second timer.
            Assert.Equal(3600, BuildingOn("8").TimerArray[0].last);
            // Two of the three fuel remain, so the refused request took none.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.itemDic.Values.Single((item) => item.id == "nuclear_fuel").count == 2, 5f));
        }
    }
}
