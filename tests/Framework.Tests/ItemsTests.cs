/*
 * Drives the game client by taps and typed text, then checks both the client's item state
 * (ANetModulesDataAtlas.userInfo, open dialogs, UI text) and the server's Players data. Each test
 * starts with LogIn, which resets the connection and the client's items, registers a fresh account
 * and waits for its items. Helpers open the backpack use dialog, tap a backpack cell once it
 * exists, read or set a server item count, and walk the commander and storage-box screens to the
 * make and forge dialogs. Every read or write of server players here takes the Players.sync lock.
 */
using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    public class ItemsTests
    {
        /// <summary>
        /// Registers a new account, reaches the HUD and waits for the items the server pushes after the login.
        /// </summary>
        static Player LogIn()
        {
            // A fresh game: no socket of an earlier test's game, no items of its player.
            ANetManager.Close();
            // Clearing matters because the wait below checks Count > 0; items left from an earlier
            // test would satisfy it at once.
            ANetModulesDataAtlas.userInfo.itemDic.Clear();
            string account = TestGame.RegisterAndLogIn("item");
            // Items arriving marks the login as finished; the test fails if none come within the
            // 5f limit.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.itemDic.Count > 0, 5f));
            lock (Players.sync)
            {
                // Find returns null when no player has this account.
                return Players.players.Find(p => p.account == account);
            }
        }

        static void TapBackpackCell(string id)
        {
            // The adapter's cell dictionary fills only once the backpack lays out its cells, so
            // the tap first waits up to 2f for the id; the button path is the cell's GameObject
            // name plus "/btn_cell".
            Assert.True(TestGame.RunUntil(() => ViewBackpackItemAdapter.backpackCellDic.ContainsKey(id), 2f));
            Program.Tap(ViewBackpackItemAdapter.backpackCellDic[id].gameObject.name + "/btn_cell");
        }

        /// <summary>
        /// HUD backpack button, the food prop's cell, then its use (isUse true) or sell button: the use dialog.
        /// </summary>
        static GameItem OpenUseWindow(bool isUse)
        {
            Program.Tap("btn_backpack");
            Assert.True(AUIManager.IsDialogOpen("backpack"));
            TapBackpackCell("food_1000");
            Assert.True(AUIManager.IsDialogOpen("itemMoreInfo"));
            Program.Tap(isUse ? "itemMoreInfo(Clone)/btn_use" : "itemMoreInfo(Clone)/btn_sell");
            Assert.True(AUIManager.IsDialogOpen("generaUseWindow"));
            // Tests keep this reference and read its count after the server replies, to see the
            // client's update.
            return ViewGeneraUseLogic.gameItemInfo;
        }

        static long ServerCount(Player player, string id)
        {
            lock (Players.sync)
            {
                ItemState item = Items.Find(player, id);
                // A missing item reads as 0, so a fully spent item gives zero instead of throwing.
                return item == null ? 0 : item.count;
            }
        }

        [Fact]
        public void UsingTwoResourcePropsFromTheBackpackSpendsThemAndFillsTheCity()
        {
            Player player = LogIn();
            GameItem item = OpenUseWindow(true);
            long before = item.count;
            // The rule's resType names the city resource this prop fills; its starting value is
            // read under the lock.
            string res = Items.rules[item.id].resType;
            long resBefore;
            lock (Players.sync)
            {
                resBefore = player.cities[0].resources[res];
            }

            // Sets the count field to 2 before the use button sends the request.
            Program.TypeText("training_num 2");
            Program.Tap("panel_use/btn_use");

            // The props effect appearing marks the use as done.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("Specialeffects_props(Clone)") != null, 5f));
            // The info line must read "Used <title> x2", where the title is item_title's own text.
            Assert.Equal(string.Format("Used {0} x2", TestGame.Find("item_title").GetComponent<Text>().text), TestGame.Find("text_info").GetComponent<Text>().text);
            Assert.False(AUIManager.IsDialogOpen("generaUseWindow"));
            Assert.Equal(before - 2, item.count);
            Assert.Equal((before - 2).ToString(), TestGame.Find("itemMoreInfo(Clone)").transform.Find("item_num").GetComponent<Text>().text);
            Assert.Equal(before - 2, ServerCount(player, item.id));
            lock (Players.sync)
            {
                // The city gains the rule's effect once per prop; with an effect of 1,000 it must
                // rise by 2,000.
                Assert.Equal(resBefore + 2 * Items.rules[item.id].effect, player.cities[0].resources[res]);
            }
        }

        [Fact]
        public void ACountOutOfRangeIsHeldToWhatThePlayerHasAndTheServerRefusesMore()
        {
            Player player = LogIn();
            GameItem item = OpenUseWindow(true);
            long held = item.count;
            InputField input = TestGame.Find("training_num").GetComponent<InputField>();

            // 99 is more than the player holds, so both the field and useNum are held to the count
            // held.
            Program.TypeText("training_num 99");
            Assert.Equal(held.ToString(), input.text);
            Assert.Equal(held, ViewGeneraUseLogic.useNum);
            // Zero is not clamped up to 1 but also set to the count held.
            Program.TypeText("training_num 0");
            Assert.Equal(held.ToString(), input.text);

            // Calling the send directly with one more than held skips the dialog's clamping, so
            // only the server can refuse.
            ViewGeneraUseLogic.SendUseItemMessage(item.id, held + 1);
            // A condition that never holds makes RunUntil just run the game for 1f so a reply can
            // arrive; its result is not asserted.
            TestGame.RunUntil(() => false, 1f);
            Assert.True(AUIManager.IsDialogOpen("generaUseWindow"));
            // A refused use leaves the dialog open and both counts unchanged.
            Assert.Equal(held, item.count);
            Assert.Equal(held, ServerCount(player, item.id));
        }

        [Fact]
        public void SellingToTheAllianceGivesContributionAndWithoutOneIsRefused()
        {
            Player player = LogIn();
            GameItem item = OpenUseWindow(false);
            long held = item.count;
            // The player has no alliance yet, so this sell must change nothing.
            Program.Tap("panel_sell/btn_sell");
            TestGame.RunUntil(() => false, 1f);
            Assert.True(AUIManager.IsDialogOpen("generaUseWindow"));
            Assert.Equal(held, ServerCount(player, item.id));

            // The member is kept outside the lock so its score can be checked at the end.
            UnionMember member = new UnionMember();
            lock (Players.sync)
            {
                Union union = new Union();
                // The id and names depend on the player id: player 123 gets union 900123, name
                // "Sellers123" and short name "S23", since % binds before +.
                union.id = 900000 + player.id;
                union.name = "Sellers" + player.id;
                union.shortName = "S" + player.id % 100;
                member.playerId = player.id;
                member.rank = 1;
                union.members.Add(member);
                GameServer.Alliance.unions.Add(union);
                // Linking the player to the union is what lets the next sell through.
                player.unionId = union.id;
            }
            Program.Tap("btn_add_num");
            // One tap of the add button makes the shown contribution twice the rule's giftpoints,
            // so two items are sold.
            Assert.Equal(Items.rules[item.id].giftpoints * 2, long.Parse(TestGame.Find("item_nmb").GetComponent<Text>().text));
            Program.Tap("panel_sell/btn_sell");

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("generaUseWindow"), 5f));
            // The client's count update may come after the dialog closes, so it is awaited
            // separately.
            Assert.True(TestGame.RunUntil(() => item.count == held - 2, 2f));
            Assert.Equal(held - 2, ServerCount(player, item.id));
            lock (Players.sync)
            {
                // The contribution lands on the member record added above.
                Assert.Equal(Items.rules[item.id].giftpoints * 2, member.score);
            }
        }

        [Fact]
        public void TheStorageBoxShowsMaterialsAndEquipmentAndPutsOnAndTakesOff()
        {
            Player player = LogIn();
            Program.Tap("btn_storageBox");
            Assert.True(AUIManager.IsDialogOpen("storageBox"));
            Program.Tap("btn_equ");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_equip1") != null, 2f));
            Assert.Equal("10", TestGame.Find("material_list").transform.Find("content/0/panel_cell1/cell_num1").GetComponent<Text>().text);

            Program.Tap("btn_equip1");
            // tag_composed1 appears once the equipment is worn.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tag_composed1") != null, 5f));
            GameItem equipment = ViewStorageBoxEquipAdapter.selectedEquipment;
            Assert.Equal(ZaldeVexConst.EquipState.Equiped, equipment.equipState);
            lock (Players.sync)
            {
                // The server stores the equipped state as 1.
                Assert.Equal(1, Items.Find(player, equipment.databaseId).equipState);
            }

            // The same button takes the equipment off again, and the tag disappears.
            Program.Tap("btn_equip1");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("tag_composed1") == null, 5f));
            Assert.Equal(ZaldeVexConst.EquipState.Unequip, equipment.equipState);
        }
    
        [Fact]
        public void AResourcePropIsUsedFromTheResourcePropsAndTheCityShowsTheFood()
        {
            Player player = LogIn();
            Program.Tap("btn_resProps");
            Assert.True(AUIManager.IsDialogOpen("resPropsView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("prop_name") != null, 2f));
            Assert.Equal("Food 1,000", TestGame.Find("prop_name").GetComponent<Text>().text);
            // The food prop is listed with 5 held.
            Assert.Equal("5", TestGame.Find("prop_num").GetComponent<Text>().text);

            Program.Tap("prop_food_list/content/0/panel_use/btn_use");
            Assert.True(AUIManager.IsDialogOpen("generaUseWindow"));
            Program.TypeText("training_num 3");
            Program.Tap("panel_use/btn_use");

            // 5 held minus 3 used leaves 2; the text is awaited because it refreshes after the
            // reply.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("prop_num") != null && TestGame.Find("prop_num").GetComponent<Text>().text == "2", 5f));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("resPropsView(Clone)").transform.Find("food_num").GetComponent<Text>().text == "8,000", 5f));
            // The server count must match the 2 the list shows.
            Assert.Equal(2, ServerCount(player, "food_1000"));
        }

        [Fact]
        public void ABoxShowsWhatItHoldsAndUsingItGivesThat()
        {
            Player player = LogIn();
            Program.Tap("btn_backpack");
            TapBackpackCell("box_starter");
            // Confirms the cell tapped was the box.
            Assert.Equal("box_starter", ViewItemMoreInfoLogic.gameItemInfo.id);
            Program.Tap("btn_detail");
            Assert.True(AUIManager.IsDialogOpen("showItemDetail"));
            Transform list = TestGame.Find("prize_list").transform.Find("content");
            // The first prize row names the food prop; the second row shows a count of 5.
            Assert.Equal("Food 1,000", list.Find("0/name").GetComponent<Text>().text);
            Assert.Equal("5", list.Find("1/num").GetComponent<Text>().text);
            Program.Tap("showItemDetail(Clone)/btn_close");

            Program.Tap("itemMoreInfo(Clone)/btn_use");
            // No count is typed, so the dialog's default count is sent.
            Program.Tap("panel_use/btn_use");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("Specialeffects_props(Clone)") != null, 5f));
            GameItem box;
            // The used box leaves the client's items, and its contents show up in the client and
            // server counts below.
            Assert.False(ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("box_starter", out box));
            GameItem steel;
            Assert.True(ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("steel_1", out steel));
            Assert.Equal(15, steel.count);
            Assert.Equal(7, ServerCount(player, "food_1000"));
        }

        static void SetServerCount(Player player, string id, long count)
        {
            lock (Players.sync)
            {
                // Items.Find must find the item, or this throws.
                Items.Find(player, id).count = count;
            }
        }

        /// <summary>
        /// Counts client items with this id, so several pieces of the same equipment count
        /// separately.
        /// </summary>
        static int HeldEquipment(string id)
        {
            int n = 0;
            foreach (GameItem item in ANetModulesDataAtlas.userInfo.itemDic.Values)
            {
                if (item.id == id)
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// The commander's equipment: the weapon slot, the list of what can be made for it, a gun's make dialog.
        /// </summary>
        static void OpenEquMake()
        {
            Program.Tap("btn_heroInfo");
            Program.Tap("btn_heroEqu_1");
            Program.Tap("image_icon_btn");
            Program.Tap("EquUnloadView(Clone)/btn_make");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("shop_list") != null, 2f));
            // Picks the list's first row, then the second row's make button, which must open the
            // dialog for the iron gun.
            Program.Tap("shop_list/0");
            Program.Tap("shop_list/1/btn_make");
            Assert.True(AUIManager.IsDialogOpen("EquMakeView"));
            Assert.Equal("Iron gun", TestGame.Find("EquMakeView(Clone)").transform.Find("equip_name").GetComponent<Text>().text);
        }

        [Fact]
        public void AnEquipmentIsMadeFromTheCommanderForSteelAndNotWithTooLittle()
        {
            Player player = LogIn();
            // 4 steel is one short of the 5 the refusal tip asks for.
            SetServerCount(player, "steel_1", 4);
            OpenEquMake();

            Program.Tap("EquMakeView(Clone)/btn_make");
            Assert.True(TestGame.RunUntil(() => ViewGeneralTipsLogic.Instance != null && ViewGeneralTipsLogic.Instance.textContent.text == "Making it takes 5 steel ingots.", 5f));
            Assert.True(AUIManager.IsDialogOpen("EquMakeView"));
            // The refused make leaves the one gun already held.
            Assert.Equal(1, HeldEquipment("equip_arm_1"));

            SetServerCount(player, "steel_1", 10);
            Program.Tap("EquMakeView(Clone)/btn_make");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("EquMakeView"), 5f));
            Assert.Equal(2, HeldEquipment("equip_arm_1"));
            // Making the gun spends 5 of the 10 steel.
            Assert.Equal(5, ServerCount(player, "steel_1"));
        }

        /// <summary>
        /// The storage box's forge: picks the first equipment, then steel for the first count material slots.
        /// </summary>
        static void PickForForge(int count)
        {
            Program.Tap("btn_storageBox");
            Program.Tap("btn_Forging");
            Assert.True(AUIManager.IsDialogOpen("forgingView"));
            Program.Tap("btn_equip");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("equi_list") != null && TestGame.Find("equi_list").transform.Find("content/0") != null, 2f));
            Program.Tap("equi_list/content/0/cell_icon");
            // Each pick waits for the select dialog to close, so the next tap does not land on a
            // closing list.
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("select_equipment"), 2f));
            // Each material slot opens the select list again and takes its first cell, which is
            // the steel here.
            for (int i = 0; i < count; i++)
            {
                Program.Tap("material_" + i);
                Assert.True(TestGame.RunUntil(() => TestGame.Find("equi_list") != null && TestGame.Find("equi_list").transform.Find("content/0") != null, 2f));
                Program.Tap("equi_list/content/0/cell_icon");
                Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("select_equipment"), 2f));
            }
        }

        [Fact]
        public void TheForgeUpgradesAnEquipmentWithTheSteelItTakes()
        {
            Player player = LogIn();
            PickForForge(2);
            GameItem equipment = ViewForgingLogic.selectedEquipment;
            // The bonus line shows the current and the next level's value.
            Assert.Equal("5.00% > 10.00%", TestGame.Find("intensify_list").transform.Find("content/0/attribute_info").GetComponent<Text>().text);
            // The upgrade needs 2 steel, so both material slots are filled.
            Assert.Equal("2", TestGame.Find("num_SteelIngot_need").GetComponent<Text>().text);

            Program.Tap("btn_upgrade");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("EquUpgradeOkView"), 5f));
            Transform cell = TestGame.Find("property_list").transform.Find("content/0");
            Assert.Equal("5.00%", cell.Find("data_propertybefore").GetComponent<Text>().text);
            Assert.Equal("+5.00%", cell.Find("data_propertyafter").GetComponent<Text>().text);
            Assert.Equal("10.00% > 15.00%", TestGame.Find("intensify_list").transform.Find("content/0/attribute_info").GetComponent<Text>().text);
            // After the upgrade, the equipment's material list has three entries.
            Assert.Equal(3, equipment.upgradeMaterialList.Count);
            // 10 steel minus the 2 used leaves 8.
            Assert.Equal(8, ServerCount(player, "steel_1"));
            lock (Players.sync)
            {
                // The server raises the equipment from level 1 to 2.
                Assert.Equal(2, Items.Find(player, equipment.databaseId).level);
            }
        }

        [Fact]
        public void AnUpgradeWithoutAllItsMaterialsIsRefused()
        {
            Player player = LogIn();
            // Only one of the two material slots is filled, so the upgrade must be refused.
            PickForForge(1);
            GameItem equipment = ViewForgingLogic.selectedEquipment;

            Program.Tap("btn_upgrade");
            Assert.True(TestGame.RunUntil(() => ViewGeneralTipsLogic.Instance != null && ViewGeneralTipsLogic.Instance.textContent.text == "Put in the materials the upgrade takes.", 5f));
            Assert.False(AUIManager.IsDialogOpen("EquUpgradeOkView"));
            // Steel stays at 10 and the level at 1.
            Assert.Equal(10, ServerCount(player, "steel_1"));
            lock (Players.sync)
            {
                Assert.Equal(1, Items.Find(player, equipment.databaseId).level);
            }
        }
    }
}
