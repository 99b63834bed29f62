// Part of the game's server stand-in: the recharge shop, the black market and the month card.
//   push SC_CHARGES_SHOP after the login: the recharge shop's rows (read by ListViewForChargesShop.ReadChargesShop);
//   request 43 (ViewBackpackLogic.BuyRechargesShopItem): a real-money purchase: NEVER paid, nothing is given;
//   request 309 (ViewBlackMarketLogic, answered by BlackMarketOperateHandler): sub-command 0 list, 1 buy with gold, 2 refresh with gold;
//   requests 169 (month card info), 170 (buy a month card: real money, never paid), 171 (claim a month card's daily gold).
// Each writer mirrors, field by field, the reader named in its comment.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A player's shop state: the black market's goods and refresh timer, and the month cards.
    /// </summary>
    public class ShopState
    {
        public List<BlackMarketGoods> market = new List<BlackMarketGoods>();
        public BlackMarketGoods superDiscount;
        public TimerState marketTimer;
        public int marketRefreshes;
        // days left on the small / big month card (none is ever sold: a month card is bought with real money)
        public int smallMonthCardDays;
        public int bigMonthCardDays;
        // the day (Unix seconds / 86400) of the last daily claim of each card
        public long smallClaimDay = -1;
        public long bigClaimDay = -1;
    }

    public class BlackMarketGoods
    {
        public string blackMarketId;
        public string goodsType;
        public string goodsId;
        public string goodsData;
        public string costType;
        public int cost;
        public int count;

        public BlackMarketGoods(string blackMarketId, string goodsType, string goodsId, string goodsData, string costType, int cost, int count)
        {
            this.blackMarketId = blackMarketId;
            this.goodsType = goodsType;
            this.goodsId = goodsId;
            this.goodsData = goodsData;
            this.costType = costType;
            this.cost = cost;
            this.count = count;
        }
    }

    public static class Shop
    {
        public const int CS_BUY_RECHARGES_SHOP_ITEM = 43;
        public const int CS_BLACK_MARKET = 309;
        public const int CS_MONTH_CARD_INFO = 169;
        public const int CS_MONTH_CARD_BUY = 170;
        public const int CS_MONTH_CARD_RECEIVE = 171;
        public const int SC_CHARGES_SHOP = 10043;

        public const byte RESULT_OK = 0;
        public const byte RESULT_NOT_PAID = 1;
        public const byte RESULT_NOT_ENOUGH_GOLD = 2;
        public const byte RESULT_NO_GOODS = 3;
        public const byte RESULT_CANNOT_RECEIVE = 4;

        public const int marketRefreshGold = 50;
        public const long marketRefreshSeconds = 4 * 3600;
        public const int smallMonthCardGold = 100;
        public const int bigMonthCardGold = 300;

        // The black market's stock: Blackshop id, goods type, goods id, goods data (the amount), cost type, gold, count.
        // A refresh puts up four of them, starting one further along each time.
        public static BlackMarketGoods[] marketStock = new BlackMarketGoods[]
        {
            new BlackMarketGoods("bm_1", "item", "food_1000", "1", "money", 100, 1),
            new BlackMarketGoods("bm_2", "item", "metal_1000", "1", "money", 300, 1),
            new BlackMarketGoods("bm_3", "item", "oil_1000", "2", "money", 150, 1),
            new BlackMarketGoods("bm_4", "item", "steel_1", "5", "money", 800, 1),
            new BlackMarketGoods("bm_5", "item", "food_1000", "3", "money", 250, 1),
        };
        public static BlackMarketGoods superStock = new BlackMarketGoods("bm_super", "item", "metal_1000", "2", "money", 200, 1);

        // The recharge shop's banners: banner id, prefab, image, then each product: product id, name, what it gives, price.
        // "hot": the month cards (one MCBanner: small card, big card); "gold": gold packs (ChargeShopBannerGold).
        public static string[][] hotBanners = new string[][]
        {
            new string[] { "monthCard", "MCBanner", "monthcard", "com.standin.monthcard.small", "monthcard_small", "goldcoin:300", "4.99",
                "com.standin.monthcard.big", "monthcard_big", "goldcoin:900", "14.99" },
        };
        public static string[][] goldBanners = new string[][]
        {
            new string[] { "gold_1", "ChargesShopsBanner3", "goldpack_1", "com.standin.gold1", "gold_pack_1", "goldcoin:500,additongoldcoin:50", "4.99" },
            new string[] { "gold_2", "ChargesShopsBanner3", "goldpack_2", "com.standin.gold2", "gold_pack_2", "goldcoin:1200,additongoldcoin:200", "9.99" },
        };

        /// <summary>
        /// Push SC_CHARGES_SHOP, mirrors ChargesShopData.ReadFromNet: Int32 isHeadFreeze, Int32 block count, each RowBlock
        /// (String16 blockId, Int32 blockType, Int32 height, String16 condition, Int32 change delay, Int32 banner count,
        /// each Banner: String16 id, prefab, image, adsImage, condition, Int32 limitNum, String16 limitTime, Int32 count,
        /// each ShopChargeInfo: String16 productId, name, data, price, currency, point, params, isFirstDouble);
        /// then the month cards (MonthCardInfo.ReadFromNet), which the shop's month card banner shows.
        /// </summary>
        public static void PushChargesShop(Session s)
        {
            s.Push(SC_CHARGES_SHOP, (w) =>
            {
                w.WriteInt32(1);
                w.WriteInt32(2);
                WriteBlock(w, "hot", hotBanners);
                WriteBlock(w, "gold", goldBanners);
                WriteMonthCardInfo(w, s.player.shop, Players.Now() / 86400);
            });
        }

        static void WriteBlock(ProtocolStream w, string blockId, string[][] banners)
        {
            w.WriteString16(blockId);
            w.WriteInt32(0);
            w.WriteInt32(160);
            w.WriteString16("");
            w.WriteInt32(0);
            w.WriteInt32(banners.Length);
            foreach (string[] b in banners)
            {
                w.WriteString16(b[0]);
                w.WriteString16(b[1]);
                w.WriteString16(b[2]);
                w.WriteString16("");
                w.WriteString16("");
                w.WriteInt32(0);
                w.WriteString16("");
                int products = (b.Length - 3) / 4;
                w.WriteInt32(products);
                for (int i = 0; i < products; i++)
                {
                    w.WriteString16(b[3 + i * 4]);
                    w.WriteString16(b[4 + i * 4]);
                    w.WriteString16(b[5 + i * 4]);
                    w.WriteString16(b[6 + i * 4]);
                    w.WriteString16("USD");
                    w.WriteString16(b[0] + "_" + i);
                    w.WriteString16("state:0");
                    w.WriteString16("0");
                }
            }
        }

        /// <summary>
        /// Request 43: String16 bannerId, String16 productId. A real-money purchase: never paid. The client's code has no
        /// reader for an answer, so none is sent; nothing is given.
        /// </summary>
        public static void OnBuyRechargesShopItem(Session s, ProtocolStream r)
        {
            string bannerId = r.ReadString16();
            string productId = r.ReadString16();
            Program.Log("recharge of player " + s.player.id + " (" + bannerId + ", " + productId + "): not paid");
        }

        /// <summary>
        /// Request 309: Byte sub-command (0 list, 1 buy: String16 blackMarketId, 2 refresh).
        /// Reply, mirrors BlackMarketOperateHandler: Byte result (0 ok); if ok: Byte sub-command and the market
        /// (ReadBlackMarketInfo: the super discount, Int32 refresh gold, the timer, Int32 count, each goods).
        /// </summary>
        public static void OnBlackMarket(Session s, ProtocolStream r)
        {
            Player p = s.player;
            long now = Players.Now();
            byte sub = r.ReadByte();
            byte result = RESULT_OK;
            ShopState shop = p.shop;
            if (shop.marketTimer == null || now >= shop.marketTimer.start + shop.marketTimer.last)
            {
                FillMarket(shop, now);
            }
            if (sub == 1)
            {
                string id = r.ReadString16();
                BlackMarketGoods goods = FindGoods(shop, id);
                if (goods == null || goods.count <= 0)
                {
                    result = RESULT_NO_GOODS;
                }
                else if (p.money < goods.cost)
                {
                    result = RESULT_NOT_ENOUGH_GOLD;
                }
                else
                {
                    p.money -= goods.cost;
                    goods.count--;
                    GiveGoods(s, goods);
                }
                Program.Log("black market buy " + id + " by player " + p.id + ": result " + result + ", gold " + p.money);
            }
            else if (sub == 2)
            {
                if (p.money < marketRefreshGold)
                {
                    result = RESULT_NOT_ENOUGH_GOLD;
                }
                else
                {
                    p.money -= marketRefreshGold;
                    shop.marketRefreshes++;
                    FillMarket(shop, now);
                }
                Program.Log("black market refresh by player " + p.id + ": result " + result + ", gold " + p.money);
            }
            s.Reply(CS_BLACK_MARKET, (w) =>
            {
                w.WriteByte(result);
                if (result != RESULT_OK)
                {
                    return;
                }
                w.WriteByte(sub);
                WriteGoods(w, shop.superDiscount);
                w.WriteInt32(marketRefreshGold);
                Login.WriteBuildingTimer(w, shop.marketTimer, now);
                w.WriteInt32(shop.market.Count);
                foreach (BlackMarketGoods goods in shop.market)
                {
                    WriteGoods(w, goods);
                }
            });
            if (result == RESULT_OK && sub != 0)
            {
                CityRequests.PushCity(s, p.cities[0], now);
            }
        }

        static void FillMarket(ShopState shop, long now)
        {
            shop.market.Clear();
            for (int i = 0; i < 4; i++)
            {
                BlackMarketGoods g = marketStock[(shop.marketRefreshes + i) % marketStock.Length];
                shop.market.Add(new BlackMarketGoods(g.blackMarketId, g.goodsType, g.goodsId, g.goodsData, g.costType, g.cost, g.count));
            }
            BlackMarketGoods sg = superStock;
            shop.superDiscount = new BlackMarketGoods(sg.blackMarketId, sg.goodsType, sg.goodsId, sg.goodsData, sg.costType, sg.cost, sg.count);
            shop.marketTimer = new TimerState("MARKET_REFRESH", now, marketRefreshSeconds);
        }

        static BlackMarketGoods FindGoods(ShopState shop, string id)
        {
            if (shop.superDiscount != null && shop.superDiscount.blackMarketId == id)
            {
                return shop.superDiscount;
            }
            foreach (BlackMarketGoods goods in shop.market)
            {
                if (goods.blackMarketId == id)
                {
                    return goods;
                }
            }
            return null;
        }

        /// <summary>
        /// The bought goods go to the backpack (pushed as Items.PushItems).
        /// </summary>
        static void GiveGoods(Session s, BlackMarketGoods goods)
        {
            ItemState item = Items.Give(s.player, goods.goodsId, long.Parse(goods.goodsData));
            Items.PushItems(s, new List<ItemState> { item });
        }

        /// <summary>
        /// Mirrors BlackMarketInnerInfo.ReadFromNet: String16 id, goods type, goods id, goods data, cost type, cost; Int32 count.
        /// </summary>
        static void WriteGoods(ProtocolStream w, BlackMarketGoods goods)
        {
            w.WriteString16(goods.blackMarketId);
            w.WriteString16(goods.goodsType);
            w.WriteString16(goods.goodsId);
            w.WriteString16(goods.goodsData);
            w.WriteString16(goods.costType);
            w.WriteString16(goods.cost.ToString());
            w.WriteInt32(goods.count);
        }

        /// <summary>
        /// Request 169. Reply: Byte result (0), then the month cards (MonthCardInfo.ReadFromNet).
        /// </summary>
        public static void OnMonthCardInfo(Session s, ProtocolStream r)
        {
            long today = Players.Now() / 86400;
            s.Reply(CS_MONTH_CARD_INFO, (w) =>
            {
                w.WriteByte(RESULT_OK);
                WriteMonthCardInfo(w, s.player.shop, today);
            });
        }

        /// <summary>
        /// Request 170: Int32 type (1 small, 0 big). A month card is bought with real money: never paid.
        /// Reply: Byte result.
        /// </summary>
        public static void OnMonthCardBuy(Session s, ProtocolStream r)
        {
            int type = r.ReadInt32();
            Program.Log("month card " + type + " for player " + s.player.id + ": not paid");
            s.Reply(CS_MONTH_CARD_BUY, (w) => w.WriteByte(RESULT_NOT_PAID));
        }

        /// <summary>
        /// Request 171: Int32 type (1 small, 0 big): the card's gold of the day, once a day while the card has days left.
        /// Reply: Byte result; if ok, the month cards (MonthCardInfo.ReadFromNet).
        /// </summary>
        public static void OnMonthCardReceive(Session s, ProtocolStream r)
        {
            int type = r.ReadInt32();
            Player p = s.player;
            ShopState shop = p.shop;
            long today = Players.Now() / 86400;
            byte result = RESULT_CANNOT_RECEIVE;
            if (type == 1 && shop.smallMonthCardDays > 0 && shop.smallClaimDay != today)
            {
                shop.smallClaimDay = today;
                shop.smallMonthCardDays--;
                p.money += smallMonthCardGold;
                result = RESULT_OK;
            }
            else if (type == 0 && shop.bigMonthCardDays > 0 && shop.bigClaimDay != today)
            {
                shop.bigClaimDay = today;
                shop.bigMonthCardDays--;
                p.money += bigMonthCardGold;
                result = RESULT_OK;
            }
            Program.Log("month card " + type + " claim by player " + p.id + ": result " + result + ", gold " + p.money);
            s.Reply(CS_MONTH_CARD_RECEIVE, (w) =>
            {
                w.WriteByte(result);
                if (result == RESULT_OK)
                {
                    WriteMonthCardInfo(w, shop, today);
                }
            });
        }

        /// <summary>
        /// Mirrors MonthCardInfo.ReadFromNet: big card (String16 name, Int32 days, Int32 reward, Int32 gold, Int32 canReceive,
        /// String16 desc), then the small card likewise.
        /// </summary>
        static void WriteMonthCardInfo(ProtocolStream w, ShopState shop, long today)
        {
            w.WriteString16("monthcard_big");
            w.WriteInt32(shop.bigMonthCardDays);
            w.WriteInt32(bigMonthCardGold);
            w.WriteInt32(bigMonthCardGold);
            w.WriteInt32(shop.bigMonthCardDays > 0 && shop.bigClaimDay != today ? 1 : 0);
            w.WriteString16("monthcard_desc");
            w.WriteString16("monthcard_small");
            w.WriteInt32(shop.smallMonthCardDays);
            w.WriteInt32(smallMonthCardGold);
            w.WriteInt32(smallMonthCardGold);
            w.WriteInt32(shop.smallMonthCardDays > 0 && shop.smallClaimDay != today ? 1 : 0);
            w.WriteString16("monthcard_desc");
        }
    }
}
