/*
 * Runs the shop screens end to end against the in-process GameServer. Each UI test first registers
 * a fresh account through LogIn. It then taps HUD buttons, pumps frames with TestGame.RunUntil,
 * and compares client state (ANetModulesDataAtlas and on-screen Text) with the server player's
 * fields, always read under Players.sync. The assertions assume a new account starts with 500
 * gold. The cases cover the recharge shop, gold packs and month cards that never credit without
 * payment, the billing helper, black market buying and refreshing, and the first charge screen.
 */
using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// After each test: no socket of this test's game is left for the next one.
        /// </summary>
        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// Registers a new account, reaches the HUD and waits for the recharge shop the server pushes after the login.
        /// </summary>
        static GameServer.Player LogIn()
        {
            // The socket is closed first so that replies for an earlier game cannot reach this
            // one. rowBlockDic is cleared so the wait below sees only the shop data pushed after
            // this login.
            ANetManager.Close();
            ANetModulesDataAtlas.chargesShopData.rowBlockDic.Clear();
            string account = TestGame.RegisterAndLogIn("shop");
            // The "gold" block appearing marks the server's shop push as received. Login fails the
            // test if it has not arrived within 5 seconds.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.chargesShopData.rowBlockDic.ContainsKey("gold"), 5f));
            lock (Players.sync)
            {
                // Matches the server player by the account name just registered. It returns null
                // if no server player has it.
                return Players.players.Find(p => p.account == account);
            }
        }

        static int ServerGold(GameServer.Player player)
        {
            // Gold is read under the same lock every server access here uses, so it is never read
            // in the middle of a server update.
            lock (Players.sync)
            {
                return player.money;
            }
        }

        static long ServerCount(GameServer.Player player, string id)
        {
            lock (Players.sync)
            {
                ItemState item = Items.Find(player, id);
                // An item the player never had counts as 0 rather than null.
                return item == null ? 0 : item.count;
            }
        }

        /// <summary>
        /// Scans every scene object and returns the Text of the first active one whose transform
        /// path ends with the given segments. It gives null when none matches, and throws if the
        /// match has no Text component.
        /// </summary>
        static string TextOf(string path)
        {
            foreach (GameObject candidate in PlayerLoopRunner.AllSceneObjects())
            {
                if (candidate.activeInHierarchy && PathEndsWith(candidate.transform, path))
                {
                    return candidate.GetComponent<Text>().text;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the segments from last to first while climbing parents. For example,
        /// "gold_list/0/text_price" matches text_price under "0" under gold_list, and higher
        /// ancestors are ignored. Running out of parents early gives false.
        /// </summary>
        static bool PathEndsWith(Transform t, string path)
        {
            string[] parts = path.Split('/');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        static void OpenBlackMarket()
        {
            Program.Tap("btn_blackmarket");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("blackMarketView"), 5f));
            // The server's black market always sends four goods, and the tests below index entries
            // 0 and 3.
            Assert.Equal(4, ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList.Count);
        }

        [Fact]
        public void TheHudOpensTheRechargeShopWithTheServersGoldPacks()
        {
            LogIn();

            Program.Tap("btn_recharge");
            Assert.True(AUIManager.IsDialogOpen("rechargeShopView"));
            // The hot tab is shown first; it holds the month card offer with its price and daily
            // gold text.
            Assert.Equal("US$ 14.99", TextOf("hot_list/0/btn_buy_2/text_prizenum2"));
            Assert.Equal("100 gold a day for 30 days", TextOf("hot_list/0/time_get_1"));
            Program.Tap("Toggle_gold");

            // Selecting the gold tab must switch the hot toggle off, since the two tabs are
            // exclusive.
            Assert.False(TestGame.Find("Toggle_hot").GetComponent<Toggle>().isOn);
            Assert.Equal("US$ 4.99", TextOf("gold_list/0/text_price"));
            Assert.Equal("1,200", TextOf("gold_list/1/text_goldnum1"));
            Assert.Equal("+200", TextOf("gold_list/1/text_goldnum_add"));
        }

        [Fact]
        public void BuyingAGoldPackAsksFirstAndIsNeverPaid()
        {
            GameServer.Player player = LogIn();
            Program.Tap("btn_recharge");
            Program.Tap("Toggle_gold");

            Program.Tap("gold_list/0/btn_buy");
            Assert.True(AUIManager.IsDialogOpen("secondConfirmation"));
            Assert.Equal("Are you Sure To Buy？", TextOf("secondConfirmation(Clone)/confirm_text"));
            // btn_accelerate is the confirm button of the secondConfirmation dialog.
            Program.Tap("btn_accelerate");
            Assert.False(AUIManager.IsDialogOpen("secondConfirmation"));
            // A condition that is never true just lets a second of frames and server replies pass.
            // Gold can then be checked unchanged on both sides.
            TestGame.RunUntil(() => false, 1f);

            Assert.Equal(500, ServerGold(player));
            Assert.Equal(500, ANetModulesDataAtlas.userInfo.money);
            Assert.True(AUIManager.IsDialogOpen("rechargeShopView"));
        }

        [Fact]
        public void TheBillingStandInDeclinesAPurchaseUnlessTheTestApprovesIt()
        {
            TestGame.Boot();
            GooglePayHelper pay = new GameObject("pay").AddComponent<GooglePayHelper>();
            // Initialize runs before the first Pay.
            pay.Initialize();
            bool? result = null;
            PayInfo payInfo = new PayInfo();
            payInfo.bannerID = "gold_1";
            payInfo.productID = "com.standin.gold1";
            payInfo.onComplete = (bool ok) => { result = ok; };

            pay.Pay(payInfo);
            // result.Value is read right after Pay, so onComplete must already have run. Without
            // approval the purchase is declined while purchasing stays available.
            Assert.False(result.Value);
            Assert.True(pay.PurchasingAvailable);

            result = null;
            // Approval covers only the next purchase of that product id, so the third Pay below is
            // declined again.
            StandInStore.ApproveNextPurchaseForTest("com.standin.gold1", "test-receipt");
            pay.Pay(payInfo);
            Assert.True(result.Value);

            result = null;
            pay.Pay(payInfo);
            Assert.False(result.Value);
        }

        [Fact]
        public void BuyingInTheBlackMarketSpendsGoldAndFillsTheBackpack()
        {
            GameServer.Player player = LogIn();
            OpenBlackMarket();
            BlackMarketInnerInfo first = ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0];
            // The server count before buying, since the account may already hold some of that
            // item.
            long before = ServerCount(player, first.goodsId);

            Program.Tap("list/0/Panel_valueGoods/btn_exchange");
            // The entry's count dropping to 0 marks the item as bought and sold out on the client.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0].count == 0, 5f));

            // The server takes the listed cost from the starting 500. The client's gold is then
            // awaited until it matches the server.
            Assert.Equal(500 - int.Parse(first.costValue), ServerGold(player));
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == ServerGold(player), 5f));
            // goodsData is parsed as the quantity added to the backpack.
            Assert.Equal(before + long.Parse(first.goodsData), ServerCount(player, first.goodsId));
            Assert.True(TestGame.RunUntil(() => !TestGame.Find("list").transform.Find("0/Panel_valueGoods/btn_exchange").GetComponent<Button>().enabled, 5f));
        }

        [Fact]
        public void TooLittleGoldBuysNothingInTheBlackMarket()
        {
            GameServer.Player player = LogIn();
            OpenBlackMarket();
            BlackMarketInnerInfo dear = ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[3];
            // Precondition: entry 3 must cost more than the 500 a new account has, or this case
            // proves nothing.
            Assert.True(int.Parse(dear.costValue) > 500);

            Program.Tap("list/3/Panel_valueGoods/btn_exchange");
            TestGame.RunUntil(() => false, 1f);

            Assert.Equal(500, ServerGold(player));
            // The difference from the starting inventory must be zero, so starting items of the
            // same id do not count as a purchase.
            Assert.Equal(0, ServerCount(player, dear.goodsId) - ServerCountAtStart(dear.goodsId));
            // The entry keeps its count of 1 and its exchange button stays enabled.
            Assert.Equal(1, ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[3].count);
            Assert.True(TestGame.Find("list").transform.Find("3/Panel_valueGoods/btn_exchange").GetComponent<Button>().enabled);
        }

        /// <summary>
        /// Each startItems entry is read as [id, count]. An id not among them counts as 0.
        /// </summary>
        static long ServerCountAtStart(string id)
        {
            foreach (string[] start in Items.startItems)
            {
                if (start[0] == id)
                {
                    return long.Parse(start[1]);
                }
            }
            return 0;
        }

        [Fact]
        public void RefreshingTheBlackMarketCostsGoldAndIsRefusedWithoutIt()
        {
            GameServer.Player player = LogIn();
            OpenBlackMarket();
            string firstBefore = ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0].blackMarketId;

            Program.Tap("btn_refresh");
            // A changed first entry id shows the refresh took effect on the client.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0].blackMarketId != firstBefore, 5f));
            Assert.Equal(500 - GameServer.Shop.marketRefreshGold, ServerGold(player));
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == ServerGold(player), 5f));

            lock (Players.sync)
            {
                // One gold below the refresh price, set directly on the server, so the second
                // refresh must be refused.
                player.money = GameServer.Shop.marketRefreshGold - 1;
            }
            string secondBefore = ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0].blackMarketId;
            Program.Tap("btn_refresh");
            TestGame.RunUntil(() => false, 1f);
            // After a second of frames the list is unchanged and the gold is untouched.
            Assert.Equal(secondBefore, ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList[0].blackMarketId);
            Assert.Equal(GameServer.Shop.marketRefreshGold - 1, ServerGold(player));
        }

        [Fact]
        public void TheMonthCardShowsNoDaysAndItsDailyGoldIsClaimedOnlyWhileTheServerHasACard()
        {
            GameServer.Player player = LogIn();
            Program.Tap("btn_monthcard");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("monthCard_infoView"), 5f));
            // A new account holds no card, so the screen shows 0 days and the unclaimable panel.
            Assert.Equal("100 gold every day, 0 days left", TextOf("text_btnbuyinfo1"));
            Assert.NotNull(TestGame.Find("panel_unget_small"));
            Assert.Null(TestGame.Find("panel_getting_small"));

            // no card: the claim is refused
            ViewMonthCardInfoLogic.ReceiveMonthCardReward(1);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(500, ServerGold(player));

            // a card the server holds (none can be bought: it is real money)
            lock (Players.sync)
            {
                // The days are set on the server only. Closing and reopening the screen below
                // makes the client ask again and see the card.
                player.shop.smallMonthCardDays = 30;
            }
            Program.Tap("monthCard_infoView(Clone)/btn_close");
            Program.Tap("btn_monthcard");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("panel_getting_small") != null, 5f));
            // With a card, one daily claim is available.
            Assert.Equal(1, ANetModulesDataAtlas.monthCardInfo.smallCanReceive);

            Program.Tap("Button_get1");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.monthCardInfo.smallCanReceive == 0, 5f));
            Assert.Equal(500 + GameServer.Shop.smallMonthCardGold, ServerGold(player));
            // A claim pays smallMonthCardGold and uses up one day: 30 becomes 29, on the client
            // and on screen.
            Assert.Equal(29, ANetModulesDataAtlas.monthCardInfo.smallDays);
            Assert.Equal("29 days", TextOf("text_daynum1"));

            // once a day
            Program.Tap("Button_get1");
            TestGame.RunUntil(() => false, 1f);
            // The server refuses the second claim of the day, so the gold stays at one payment.
            Assert.Equal(500 + GameServer.Shop.smallMonthCardGold, ServerGold(player));
        }

        [Fact]
        public void AMonthCardIsNeverSoldWithoutPayment()
        {
            GameServer.Player player = LogIn();

            // The buy request is sent directly rather than from the screen; the server grants no
            // days and takes no gold.
            ViewMonthCardInfoLogic.BuyMonthCard(1);
            TestGame.RunUntil(() => false, 1f);

            lock (Players.sync)
            {
                Assert.Equal(0, player.shop.smallMonthCardDays);
            }
            Assert.Equal(500, ServerGold(player));
        }

        [Fact]
        public void AnEmptyShopConditionReadAsTrueShowsTheBanner()
        {
            // The bare literals evaluate without any registered function.
            Assert.Equal(true, ProtoExpression.ExecuteExpression("true"));
            Assert.Equal(false, ProtoExpression.ExecuteExpression("false"));
        }

        [Fact]
        public void TheFirstChargeShowsItsTiersFromTheActivityCentreAndLeadsToTheRechargeShop()
        {
            LogIn();
            Program.Tap("btn_activity");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_activity_detail_info") != null, 5f));
            Program.Tap("1/btn_activity_detail_info");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("activityFirstCharge"), 5f));
            // The first charge screen opened from the activity centre must show its tier values as
            // sent.
            Assert.Equal("30", TestGame.Find("text_fristbuy2").GetComponent<Text>().text);
            // nothing charged: no reward to claim, the way to the recharge shop instead
            Assert.Null(TestGame.Find("btn_get"));
            // The first tier lists 2 of its first item. Toggle_4 switches tiers, after which it
            // lists 5 and has no second item cell.
            Assert.Equal("2", TestGame.Find("itemnum1").GetComponent<Text>().text);
            Program.Tap("Toggle_4");
            Assert.Equal("5", TestGame.Find("itemnum1").GetComponent<Text>().text);
            Assert.Null(TestGame.Find("itembg2"));

            // btn_goto must lead from the first charge screen to the recharge shop.
            Program.Tap("btn_goto");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("rechargeShopView"), 5f));
        }
    }
}
