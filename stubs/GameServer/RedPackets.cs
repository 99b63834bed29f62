// Stand-in for the game's server: red packets in the chat. A player puts a red packet item and gold into the world or
// alliance channel (159); the chat gets a message "3<id>" (the client's ViewChatLogic.TEXT_REDPACKET); whoever taps it
// grabs a share (742) once, and the packet's detail (741) lists who got how much.
using System;
using System.Collections.Generic;
using NetLibrary.src;
using System.Text.Json;

namespace GameServer
{
    public static class RedPackets
    {
        public const int CS_REDPACKET_SEND = 159;
        public const int CS_REDPACKET_INFO = 741;
        public const int CS_REDPACKET_ROB = 742;
        public const int SC_REDPACKET_ROLE = 743;

        // the item's type (Item row itemType) and the least gold of a packet (ViewRedPacketSendLogic.GOLDMIN)
        public const int REDPACKET_ITEM_TYPE = 88;
        public const int minGold = 100;

        public const byte RESULT_OK = 0;
        public const byte RESULT_FAIL = 1;

        public class RedPacket
        {
            public long id;
            public long time;
            public Player sender;
            public string itemId;
            public byte channel;
            public long unionId;
            public string greetings;
            public int gold;
            public int count;
            public List<Grab> grabs = new List<Grab>();
        }

        // SmallRedpacket on the client
        public class Grab
        {
            public long uid;
            public string name;
            public long time;
            public long redpacketUid;
            public long redpacketId;
            public int gotGold;
        }

        static JsonSerializerOptions jsonFields = new JsonSerializerOptions { IncludeFields = true };
        static long lastId;
        public static Dictionary<long, RedPacket> packets = new Dictionary<long, RedPacket>();

        /// <summary>
        /// Request: String16 itemId, Byte channel, Int64 (unused), Int32 gold, Int32 count, String16 greetings.
        /// The player must hold the item (a red packet) and the gold, the gold at least minGold, the count at least 1 and
        /// below the gold, the alliance channel an alliance. The item and the gold are taken and the chat gets the packet.
        /// Reply: Byte result.
        /// </summary>
        public static void OnSend(Session s, ProtocolStream r)
        {
            string itemId = r.ReadString16();
            byte channel = r.ReadByte();
            r.ReadInt64();
            int gold = r.ReadInt32();
            int count = r.ReadInt32();
            string greetings = r.ReadString16();
            Player p = s.player;
            ItemState item = Items.Find(p, itemId);
            byte result = RESULT_OK;
            if (item == null || item.count <= 0 || !Items.rules.ContainsKey(itemId) || Items.rules[itemId].itemType != REDPACKET_ITEM_TYPE
                || gold < minGold || p.money < gold || count < 1 || count >= gold
                || (channel != Chat.CHANNEL_WORLD && channel != Chat.CHANNEL_ALLIANCE) || (channel == Chat.CHANNEL_ALLIANCE && p.unionId == 0))
            {
                result = RESULT_FAIL;
            }
            else
            {
                item.count--;
                if (item.count == 0)
                {
                    p.items.Remove(item);
                }
                Items.PushItems(s, new List<ItemState> { item });
                p.money -= gold;
                Research.PushCity(s, p, p.cities[0], Players.Now());
                RedPacket packet = new RedPacket();
                packet.id = ++lastId;
                packet.time = Players.Now();
                packet.sender = p;
                packet.itemId = itemId;
                packet.channel = channel;
                packet.unionId = channel == Chat.CHANNEL_ALLIANCE ? p.unionId : 0;
                packet.greetings = greetings;
                packet.gold = gold;
                packet.count = count;
                packets[packet.id] = packet;
                Chat.Post(p, channel, "3" + packet.id);
                PushRole(s);
            }
            Program.Log("red packet of " + gold + " gold in " + count + " from player " + p.id + ": result " + result);
            s.Reply(CS_REDPACKET_SEND, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request: Int64 id. Reply: the packet (Redpacket.ReadFromNet).
        /// </summary>
        public static void OnInfo(Session s, ProtocolStream r)
        {
            RedPacket packet;
            if (!packets.TryGetValue(r.ReadInt64(), out packet))
            {
                return;
            }
            s.Reply(CS_REDPACKET_INFO, (w) => Write(w, packet));
        }

        /// <summary>
        /// Request: Int64 id. A player who may read its channel and has not grabbed it yet gets an even share of what is
        /// left (the last share takes the rest), as gold. Reply: Byte result (0 got a share), then the packet.
        /// </summary>
        public static void OnRob(Session s, ProtocolStream r)
        {
            RedPacket packet;
            if (!packets.TryGetValue(r.ReadInt64(), out packet))
            {
                return;
            }
            Player p = s.player;
            byte result = RESULT_FAIL;
            bool mayRead = packet.unionId == 0 || packet.unionId == p.unionId;
            if (mayRead && packet.grabs.Count < packet.count && !packet.grabs.Exists((g) => g.uid == p.id))
            {
                int left = packet.gold;
                foreach (Grab g in packet.grabs)
                {
                    left -= g.gotGold;
                }
                Grab grab = new Grab();
                grab.uid = p.id;
                grab.name = p.name;
                grab.time = Players.Now();
                grab.redpacketUid = packet.sender.id;
                grab.redpacketId = packet.id;
                grab.gotGold = packet.grabs.Count == packet.count - 1 ? left : left / (packet.count - packet.grabs.Count);
                packet.grabs.Add(grab);
                p.money += grab.gotGold;
                Research.PushCity(s, p, p.cities[0], Players.Now());
                result = RESULT_OK;
                PushRole(s);
            }
            Program.Log("red packet " + packet.id + " grabbed by player " + p.id + ": result " + result);
            s.Reply(CS_REDPACKET_ROB, (w) =>
            {
                w.WriteByte(result);
                Write(w, packet);
            });
        }

        // EasyRedpacket on the client
        public class Easy
        {
            public long redpacketId;
            public string itemId;
        }

        /// <summary>
        /// Push: the player's red packets (RoleRedpacket.ReadFromNet): Int64 gold sent, Int64 gold got, then the packets
        /// sent and those grabbed, each a JSON list of {redpacketId, itemId}, the newest first.
        /// </summary>
        public static void PushRole(Session s)
        {
            long sentGold = 0;
            long gotGold = 0;
            List<Easy> sent = new List<Easy>();
            List<Easy> got = new List<Easy>();
            foreach (RedPacket packet in packets.Values)
            {
                Easy easy = new Easy();
                easy.redpacketId = packet.id;
                easy.itemId = packet.itemId;
                if (packet.sender.id == s.player.id)
                {
                    sentGold += packet.gold;
                    sent.Insert(0, easy);
                }
                Grab grab = packet.grabs.Find((g) => g.uid == s.player.id);
                if (grab != null)
                {
                    gotGold += grab.gotGold;
                    got.Insert(0, easy);
                }
            }
            s.Push(SC_REDPACKET_ROLE, (w) =>
            {
                w.WriteInt64(sentGold);
                w.WriteInt64(gotGold);
                w.WriteString16(JsonSerializer.Serialize(sent, jsonFields));
                w.WriteString16(JsonSerializer.Serialize(got, jsonFields));
            });
        }

        static void Write(ProtocolStream w, RedPacket packet)
        {
            Player sender = packet.sender;
            w.WriteInt64(packet.id);
            w.WriteInt64(packet.time);
            w.WriteInt64(sender.id);
            w.WriteString16(sender.name);
            Players.WriteHead(w, sender);
            w.WriteString16(packet.itemId);
            w.WriteByte((byte)(packet.grabs.Count >= packet.count ? 1 : 0));
            w.WriteByte(packet.channel);
            w.WriteInt64(packet.unionId);
            w.WriteString16(packet.greetings);
            w.WriteInt32(packet.gold);
            w.WriteInt32(packet.count);
            w.WriteString16(JsonSerializer.Serialize(packet.grabs, jsonFields));
        }
    }
}
