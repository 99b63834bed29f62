// Part of the game's server stand-in: the player's items (backpack and storage box). Requests 13 (use an item,
// answered by ViewGeneraUseLogic.ItemUseHandler), the sale of an item to the alliance (sub-command 25 of the alliance
// request, answered by UnionInfo.ReadUnionUI) and 34 (put an equipment on or take it off, answered by
// ViewStorageBoxLogic.EquipOnOrUnloadHandler), 35 (make an equipment, ViewEquMakeLogic.EquMakeHandler) and 36 (upgrade one
// with materials, ViewEquRefitLogic.EquRefitHandler); the push SC_ITEMS (UserItems.ReadItems) of the stacks that changed,
// and the city (CityRequests.PushCity) after a resource prop fills it.
// Each writer mirrors, field by field, the reader named in its comment.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Items
    {
        public const int USE_ITEM = 13;
        public const int EQUIP_ON_OR_UNLOAD = 34;
        public const int EQUIP_MAKE = 35;
        public const int EQUIP_REFIT = 36;
        public const byte UNION_UI_SALE_ITEM = 25;
        public const int SC_ITEMS = 10010;

        /// <summary>
        /// What an item does, as its Item row says (itemType, resType, effectAfterUse, giftpoints).
        /// </summary>
        public class ItemRule
        {
            public byte kind;          // 0 props, 1 equipment, 2 material
            public int itemType;       // ItemType of a prop: 1 add_resource
            public string resType;     // the resource a prop adds
            public long effect;        // how much one adds
            public long giftpoints;    // alliance contribution for one sold
            public int equipType;      // an equipment's slot (Equip row)
            public string[][] box;     // what a box prop (itemType 4) holds: id, count (its Itembox row)

            public ItemRule(byte kind, int itemType, string resType, long effect, long giftpoints, int equipType)
            {
                this.kind = kind;
                this.itemType = itemType;
                this.resType = resType;
                this.effect = effect;
                this.giftpoints = giftpoints;
                this.equipType = equipType;
            }
        }

        public static Dictionary<string, ItemRule> rules = new Dictionary<string, ItemRule>
        {
            { "food_1000", new ItemRule(0, 1, "food", 1000, 10, 0) },
            { "vip_day_1", new ItemRule(0, Events.vipDayItemType, "", 1, 0, 0) },
            { "redpacket_1", new ItemRule(0, RedPackets.REDPACKET_ITEM_TYPE, "", 0, 0, 0) },
            { "oil_1000", new ItemRule(0, 1, "oil", 1000, 10, 0) },
            { "metal_1000", new ItemRule(0, 1, "metal", 1000, 20, 0) },
            { "steel_1", new ItemRule(2, 0, "", 0, 0, 0) },
            { "equip_arm_1", new ItemRule(1, 0, "", 0, 0, 1) },
            { "equip_head_1", new ItemRule(1, 0, "", 0, 0, 3) },
            { "box_starter", new ItemRule(0, 4, "", 0, 0, 0) { box = new string[][] { new string[] { "food_1000", "2" }, new string[] { "steel_1", "5" } } } },
            { "skillFragment_1", new ItemRule(6, 0, "", 0, 0, 0) },   // a skill fragment (Heroes.OnSkillStudy)
            { "Frag_1", new ItemRule(6, 0, "", 0, 0, 0) },   // a card's fragment (Troops.rankUpCost)
            { "add_physicalStrength_50", new ItemRule(0, 0, "", 50, 0, 0) },   // a lucky chest's stamina box (Events.chestItems)
            { CityMove.MOVE_ITEM, new ItemRule(0, 0, "", 0, 0, 0) },   // moves the city (CityMove)
        };

        // What an equipment gives (a Buff row id) for each of its levels; its top level (the forge has three material slots).
        public static Dictionary<string, string[]> equipBuffs = new Dictionary<string, string[]>
        {
            { "equip_arm_1", new string[] { "buff_troopAttack", "0.05" } },
            { "equip_head_1", new string[] { "buff_troopDefence", "0.03" } },
        };
        public const int EQUIP_MAX_LEVEL = 3;
        // Making an equipment takes this many of this material; upgrading one from level L takes L+1 of it.
        public const string EQUIP_MATERIAL = "steel_1";
        public const long EQUIP_MAKE_COST = 5;

        // A new player's items: id, count.
        public static string[][] startItems = new string[][]
        {
            new string[] { "food_1000", "5" },
            new string[] { "oil_1000", "3" },
            new string[] { "metal_1000", "2" },
            new string[] { "steel_1", "10" },
            new string[] { "equip_arm_1", "1" },
            new string[] { "equip_head_1", "1" },
            new string[] { "box_starter", "1" },
            new string[] { "skillFragment_1", "15" },
            new string[] { "Frag_1", "25" },
            new string[] { "redpacket_1", "2" },
        };

        public static void GiveStartItems(Player p)
        {
            foreach (string[] start in startItems)
            {
                Give(p, start[0], long.Parse(start[1]));
            }
        }

        /// <summary>
        /// Adds count of the item to its stack (a new stack if none, or an equipment); gives the stack.
        /// </summary>
        public static ItemState Give(Player p, string id, long count)
        {
            ItemState item = Find(p, id);
            if (item == null || item.itemType == 1)
            {
                item = new ItemState();
                item.dataBaseId = Players.NextDataBaseId();
                item.id = id;
                item.itemType = rules.ContainsKey(id) ? rules[id].kind : (byte)0;
                item.level = 1;
                p.items.Add(item);
            }
            item.count += count;
            return item;
        }

        public static ItemState Find(Player p, string id)
        {
            foreach (ItemState item in p.items)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static ItemState Find(Player p, long dataBaseId)
        {
            foreach (ItemState item in p.items)
            {
                if (item.dataBaseId == dataBaseId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes count of the stack away (the stack goes at 0) and pushes the change.
        /// </summary>
        public static void Take(Session s, ItemState item, long count)
        {
            item.count -= count;
            if (item.count <= 0)
            {
                item.count = 0;
                s.player.items.Remove(item);
            }
            PushItems(s, new List<ItemState> { item });
        }

        /// <summary>
        /// Push SC_ITEMS, mirrors UserItems.ReadItems: Int32 count, then each stack as GameItem.ReadFromNet reads it
        /// (Int64 databaseId, String16 id, Int64 count, Byte itemType) and Byte equipState; a count of 0 takes the stack away.
        /// </summary>
        public static void PushItems(Session s, List<ItemState> items)
        {
            s.Push(SC_ITEMS, (w) =>
            {
                w.WriteInt32(items.Count);
                foreach (ItemState item in items)
                {
                    w.WriteInt64(item.dataBaseId);
                    w.WriteString16(item.id);
                    w.WriteInt64(item.count);
                    w.WriteByte(item.itemType);
                    w.WriteByte(item.equipState);
                    if (item.itemType == 1)
                    {
                        WriteEquipment(w, item);
                    }
                }
            });
        }

        /// <summary>
        /// After an equipment's equipState in SC_ITEMS: its buffs at its level and at the next (Int32 count, then each
        /// String16 buff id, String16 effect), then the materials its upgrade takes (Int32 count, String16 each).
        /// </summary>
        static void WriteEquipment(ProtocolStream w, ItemState item)
        {
            string[] buff = equipBuffs[item.id];
            bool top = item.level >= EQUIP_MAX_LEVEL;
            w.WriteInt32(1);
            w.WriteString16(buff[0]);
            w.WriteString16(BuffEffect(buff[1], item.level));
            w.WriteInt32(top ? 0 : 1);
            if (!top)
            {
                w.WriteString16(buff[0]);
                w.WriteString16(BuffEffect(buff[1], item.level + 1));
            }
            int materials = top ? 0 : item.level + 1;
            w.WriteInt32(materials);
            for (int i = 0; i < materials; i++)
            {
                w.WriteString16(EQUIP_MATERIAL);
            }
        }

        static string BuffEffect(string perLevel, int level)
        {
            return (decimal.Parse(perLevel, System.Globalization.CultureInfo.InvariantCulture) * level).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// After the login reply: every item the player holds.
        /// </summary>
        public static void PushAll(Session s)
        {
            PushItems(s, new List<ItemState>(s.player.items));
        }

        /// <summary>
        /// Request 13: String16 item id, Int64 count, Byte isUseGold, Int64 target. Uses count of the held item
        /// (a resource prop adds effect x count of its resource to the first city; a box gives what it holds, count times).
        /// Reply: Byte result (0 ok, 1 no such item or count out of range), if 0 String16 item id.
        /// </summary>
        public static void OnUse(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            long count = r.ReadInt64();
            byte isUseGold = r.ReadByte();
            r.ReadInt64();
            Player p = s.player;
            ItemState item = Find(p, id);
            ItemRule rule;
            if (isUseGold != 0 || item == null || count < 1 || count > item.count || !rules.TryGetValue(id, out rule) || rule.kind != 0)
            {
                Program.Log("use " + id + " x" + count + ": refused");
                s.Reply(USE_ITEM, (w) => w.WriteByte(1));
                return;
            }
            List<ItemState> got = new List<ItemState>();
            if (rule.itemType == 4)
            {
                foreach (string[] content in rule.box)
                {
                    got.Add(Give(p, content[0], long.Parse(content[1]) * count));
                }
            }
            if (rule.itemType == 1)
            {
                City city = p.cities[0];
                long have;
                city.resources.TryGetValue(rule.resType, out have);
                city.resources[rule.resType] = have + rule.effect * count;
            }
            Take(s, item, count);
            if (rule.itemType == Events.vipDayItemType)
            {
                Events.ActivateVip(s, p, rule.effect * count);
            }
            if (got.Count > 0)
            {
                PushItems(s, got);
            }
            if (rule.itemType == 1)
            {
                CityRequests.PushCity(s, p.cities[0], Players.Now());
            }
            Program.Log("use " + id + " x" + count + ": " + item.count + " left");
            s.Reply(USE_ITEM, (w) =>
            {
                w.WriteByte(0);
                w.WriteString16(id);
            });
        }

        /// <summary>
        /// Alliance sub-command 25 (after the sub-command byte): String16 item id, Int32 count. Gives count of the item to
        /// the player's alliance; the player's member score grows by giftpoints x count.
        /// Reply (CS_UNION_UI): Byte result (0 ok, 1 not in an alliance, no such item or count out of range), if 0 Byte 25.
        /// </summary>
        public static void OnSale(Session s, ProtocolStream r)
        {
            string id = r.ReadString16();
            int count = r.ReadInt32();
            Player p = s.player;
            ItemState item = Find(p, id);
            Union union = Alliance.Find(p.unionId);
            UnionMember member = union == null ? null : union.Member(p.id);
            ItemRule rule;
            if (member == null || item == null || count < 1 || count > item.count || !rules.TryGetValue(id, out rule))
            {
                Program.Log("sell " + id + " x" + count + ": refused");
                s.Reply(Alliance.CS_UNION_UI, (w) => w.WriteByte(1));
                return;
            }
            member.score += rule.giftpoints * count;
            Take(s, item, count);
            Program.Log("sell " + id + " x" + count + ": " + item.count + " left, score " + member.score);
            s.Reply(Alliance.CS_UNION_UI, (w) =>
            {
                w.WriteByte(0);
                w.WriteByte(UNION_UI_SALE_ITEM);
            });
        }

        /// <summary>
        /// Request 34: Int64 equipment databaseId, Byte 1 put on / 0 take off. Putting one on takes off the one
        /// in the same slot. Reply: Byte result (0 ok, 1 no such equipment).
        /// </summary>
        public static void OnEquip(Session s, ProtocolStream r)
        {
            long dataBaseId = r.ReadInt64();
            byte on = r.ReadByte();
            Player p = s.player;
            ItemState item = Find(p, dataBaseId);
            if (item == null || item.itemType != 1)
            {
                s.Reply(EQUIP_ON_OR_UNLOAD, (w) => w.WriteByte(1));
                return;
            }
            List<ItemState> changed = new List<ItemState>();
            if (on == 1)
            {
                int slot = rules[item.id].equipType;
                foreach (ItemState other in p.items)
                {
                    if (other != item && other.itemType == 1 && other.equipState == 1 && rules[other.id].equipType == slot)
                    {
                        other.equipState = 0;
                        changed.Add(other);
                    }
                }
            }
            item.equipState = on == 1 ? (byte)1 : (byte)0;
            changed.Add(item);
            PushItems(s, changed);
            Program.Log("equip " + item.id + (on == 1 ? " on" : " off"));
            s.Reply(EQUIP_ON_OR_UNLOAD, (w) => w.WriteByte(0));
        }

        /// <summary>
        /// Request 35: Int32 city id, String16 Equip id. Makes the equipment (level 1) for EQUIP_MAKE_COST of EQUIP_MATERIAL.
        /// Reply: Byte result (0 ok, 1 no such equipment, 2 too few materials), if 0 Int64 the new equipment's databaseId.
        /// </summary>
        public static void OnMake(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            string id = r.ReadString16();
            Player p = s.player;
            ItemState material = Find(p, EQUIP_MATERIAL);
            byte result = !equipBuffs.ContainsKey(id) ? (byte)1 : material == null || material.count < EQUIP_MAKE_COST ? (byte)2 : (byte)0;
            Program.Log("make " + id + ": " + result);
            if (result != 0)
            {
                s.Reply(EQUIP_MAKE, (w) => w.WriteByte(result));
                return;
            }
            Take(s, material, EQUIP_MAKE_COST);
            ItemState made = Give(p, id, 1);
            PushItems(s, new List<ItemState> { made });
            s.Reply(EQUIP_MAKE, (w) =>
            {
                w.WriteByte(0);
                w.WriteInt64(made.dataBaseId);
            });
        }

        /// <summary>
        /// Request 36: Int32 city id, Int64 equipment databaseId, Int32 count, Int64 each picked material's databaseId
        /// (a stack may come more than once). The materials must be what the upgrade takes (WriteEquipment); they are
        /// spent and the equipment goes up a level. Reply: Byte result (0 ok, 1 no such equipment or at its top level,
        /// 2 not the materials it takes).
        /// </summary>
        public static void OnRefit(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            long dataBaseId = r.ReadInt64();
            int count = r.ReadInt32();
            Dictionary<long, long> picked = new Dictionary<long, long>();
            for (int i = 0; i < count; i++)
            {
                long materialId = r.ReadInt64();
                long n;
                picked.TryGetValue(materialId, out n);
                picked[materialId] = n + 1;
            }
            Player p = s.player;
            ItemState equipment = Find(p, dataBaseId);
            byte result = 0;
            if (equipment == null || equipment.itemType != 1 || equipment.level >= EQUIP_MAX_LEVEL)
            {
                result = 1;
            }
            else if (count != equipment.level + 1)
            {
                result = 2;
            }
            foreach (KeyValuePair<long, long> pair in picked)
            {
                ItemState material = Find(p, pair.Key);
                if (material == null || material.id != EQUIP_MATERIAL || material.count < pair.Value)
                {
                    result = result == 0 ? (byte)2 : result;
                }
            }
            Program.Log("refit " + dataBaseId + ": " + result);
            if (result == 0)
            {
                foreach (KeyValuePair<long, long> pair in picked)
                {
                    Take(s, Find(p, pair.Key), pair.Value);
                }
                equipment.level++;
                PushItems(s, new List<ItemState> { equipment });
            }
            s.Reply(EQUIP_REFIT, (w) => w.WriteByte(result));
        }
    }
}
