// Part of the game's server stand-in: the game socket (settings "gameServer", host:port on 127.0.0.1) and its framing.
// A frame is an Int32 length (big-endian) then that many bytes:
//   client to server: Int32 message id, then the request's fields;
//   server to client: Byte channel (0 = reply to a request, 1 = push), Int32 message id, then the message.
// Each request id has its handler in SocketServer.handlers; a request with no handler is logged and not answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetLibrary.src;

namespace GameServer
{
    public delegate void RequestHandler(Session session, ProtocolStream reader);

    public static class SocketServer
    {
        public const byte ChannelReply = 0;
        public const byte ChannelPush = 1;

        // request id -> its handler
        public static Dictionary<int, RequestHandler> handlers = new Dictionary<int, RequestHandler>
        {
            { Login.ID, Login.OnLogin },
            { Guides.CS_GUIDE_COMPLETED, Guides.OnGuideCompleted },
            { World.CS_VISIBLE_OBJECTS, World.OnVisibleObjects },
            { World.CS_SMALL_MAP, World.OnSmallMap },
            { World.CS_TILE_DETAIL, World.OnTileDetail },
            { World.CS_ABANDON_TILE, World.OnAbandonTile },
            { World.CS_GARRISON_LEVEL_UP_OR_DISCARD, World.OnGarrisonLevelUpOrDiscard },
            { World.CS_MOVE_CITY, World.OnMoveCity },
            { World.CS_MANORS, World.OnManors },
            { World.CS_MANOR_OUTPUT, World.OnManorOutput },
            { Marches.CS_OCCUPY, Marches.OnOccupy },
            { Marches.CS_RETREAT, Marches.OnRetreat },
            { Favorites.CS_FAVORITE, Favorites.OnFavorite },
            { Events.CS_REDEEM_CODE, Events.OnRedeemCode },
            { Kingdom.CS_KINGDOM_INFO, Kingdom.OnKingdomInfo },
            { Events.CS_SCENE_EVENT_REWARD, Events.OnSceneEventReward },
            { Events.CS_SIGN_IN_REWARD, Events.OnSignIn },
            { Events.CS_DAILY_ONLINE_REWARD, Events.OnDailyOnlineReward },
            { Events.CS_ACTIVITY_DETAIL_INFO, Events.OnActivityDetail },
            { Events.CS_ACTIVITY_REWARD, Events.OnActivityReward },
            { Tasks.CS_TASK_REWARD, Tasks.OnTaskReward },
            { Events.CS_BUY_STAMINA, Events.OnBuyStamina },
            { Events.CS_RANK_GET, Events.OnRankGet },
            { Events.CS_TURN_START, Events.OnTurnStart },
            { Events.CS_CHEST_SHUFFLE, Events.OnChestShuffle },
            { Events.CS_CHEST_TURN_CARD, Events.OnChestTurnCard },
            { Events.CS_CHEST_GIVE_UP, Events.OnChestGiveUp },
            { Tasks.CS_DAILY_TASK_REWARD, Tasks.OnDailyTaskReward },
            { Tasks.CS_HONOR_WALL, Tasks.OnHonorWall },
            { Tasks.CS_HONOR_REWARD, Tasks.OnHonorReward },
            { CityRequests.CS_BUILD, CityRequests.OnBuild },
            { CityRequests.CS_LEVEL_UP, CityRequests.OnLevelUp },
            { CityRequests.CS_ACCELERATE, CityRequests.OnAccelerate },
            { CityRequests.CS_CANCEL_BUILD, CityRequests.OnCancelBuild },
            { CityRequests.CS_CANCEL_LEVEL_UP, CityRequests.OnCancelLevelUp },
            { CityRequests.CS_REMOVE, CityRequests.OnRemove },
            { CityRequests.CS_CANCEL_REMOVE, CityRequests.OnCancelRemove },
            { CityRequests.CS_COLLECT, CityRequests.OnCollect },
            { CityRequests.CS_UNLOCK_LAND, CityRequests.OnUnlockLand },
            { CityRequests.CS_COLLECT_TROOPS, CityRequests.OnCollectTroops },
            { CityRequests.CS_HIRE_QUEUE, CityRequests.OnHireQueue },
            { CityRequests.CS_REPAIR_WALL, CityRequests.OnRepairWall },
            { CityRequests.CS_PUT_OUT_FIRE, CityRequests.OnPutOutFire },
            { Nuclear.CS_AUTO_LOADING, Nuclear.OnAutoLoading },
            { Power.CS_POWER_REGULATE, Power.OnRegulate },
            { OrePurifier.CS_GEM, OrePurifier.OnGem },
            { OrePurifier.CS_BUY_GEM_GRID, OrePurifier.OnBuyGemGrid },
            { OrePurifier.CS_REMOVE_GEM, OrePurifier.OnRemoveGem },
            { Research.CS_RESEARCH, Research.OnResearch },
            { Research.CS_CANCEL_RESEARCH, Research.OnCancel },
            { Troops.CS_TROOP_OPERATION, Troops.OnTroopOperation },
            { Troops.CS_CONSCRIPTION, Troops.OnConscription },
            { Troops.CS_ARMY_FIRE, Troops.OnArmyFire },
            { Hospital.CS_CURE, Hospital.OnCure },
            { Troops.CS_SOLDIER_UPGRADE_SPEEDUP, Troops.OnSoldierUpgradeSpeedUp },
            { Troops.CS_ADVANCE_CARD, Troops.OnAdvanceCard },
            { Troops.CS_SKILL_OPERATION, Troops.OnSkillOperation },
            { SoldierSkills.CS_UNLOCK_SOLDIER, SoldierSkills.OnUnlockSoldier },
            { SoldierSkills.CS_RESET_SOLDIER_POINTS, SoldierSkills.OnResetSoldierPoints },
            { Shop.CS_BUY_RECHARGES_SHOP_ITEM, Shop.OnBuyRechargesShopItem },
            { Shop.CS_BLACK_MARKET, Shop.OnBlackMarket },
            { Shop.CS_MONTH_CARD_INFO, Shop.OnMonthCardInfo },
            { Shop.CS_MONTH_CARD_BUY, Shop.OnMonthCardBuy },
            { Shop.CS_MONTH_CARD_RECEIVE, Shop.OnMonthCardReceive },
            { Items.USE_ITEM, SpeedUp.OnUseItem },
            { SpeedUp.CS_OTHER_PLAYER_DETAIL, SpeedUp.OnPlayerDetail },
            { Items.EQUIP_ON_OR_UNLOAD, Items.OnEquip },
            { Items.EQUIP_MAKE, Items.OnMake },
            { Items.EQUIP_REFIT, Items.OnRefit },
            { Heroes.CS_RENAME, Heroes.OnRename },
            { Heroes.CS_IMAGE_CHANGE, Heroes.OnChangeHead },
            { Heroes.CS_SKILL_LEARN, Heroes.OnSkillLearn },
            { Heroes.CS_SKILL_RESET, Heroes.OnSkillReset },
            { Heroes.CS_SKILL_STUDY, Heroes.OnSkillStudy },
            { Heroes.CS_SKILL_USE, Heroes.OnSkillUse },
            { AccountRequests.GameSettingId, AccountRequests.OnGameSetting },
            { AccountRequests.SignId, AccountRequests.OnSign },
            { AccountRequests.CheckCodeId, AccountRequests.OnCheckCode },
            { Alliance.CS_CREATE_UNION, Alliance.OnCreate },
            { Alliance.CS_UNION_UI, Alliance.OnUnionUI },
            { Alliance.CS_UNION_TASK, Alliance.OnTask },
            { CountryFlag.CS_CHANGE_FLAG, CountryFlag.OnChangeCountryFlag },
            { AllianceWar.CS_UNION_BATTLE_INFOS, AllianceWar.OnBattleInfos },
            { AllianceLands.CS_UNION_BUILDING_OPERATE, AllianceLands.OnBuildingOperate },
            { Chat.CS_CHAT_SEND, Chat.OnSend },
            { Chat.CS_CHAT_HISTORY, Chat.OnHistory },
            { Chat.CS_MAIL_REWARD, Chat.OnMailReward },
            { Chat.CS_MAIL_OPERATE, Chat.OnMailOperate },
            { Chat.CS_GM_MAIL, Chat.OnGMMail },
            { Reports.CS_REPORT_GET, Reports.OnGetReport },
            { Reports.CS_CHAT_TRANSLATE, Reports.OnTranslate },
            { ChatGroups.CS_CHAT_GROUP, ChatGroups.OnGroup },
            { ChatGroups.CS_SEARCH_USER, ChatGroups.OnSearch },
            { ChatGroups.CS_GROUP_RENAME, ChatGroups.OnRename },
            { RedPackets.CS_REDPACKET_SEND, RedPackets.OnSend },
            { RedPackets.CS_REDPACKET_INFO, RedPackets.OnInfo },
            { RedPackets.CS_REDPACKET_ROB, RedPackets.OnRob },
            { BlockList.CS_SHIELD_CANCEL, BlockList.OnCancel },
            { BlockList.CS_SHIELD_ADD, BlockList.OnAdd },
            { BlockList.CS_SHIELD_LIST, BlockList.OnList },
            { Friends.CS_FRIEND_OPERATION, Friends.OnOperation },
        };

        /// <summary>
        /// Listens on the "gameServer" address and serves each connection on a thread of its own.
        /// </summary>
        public static void Run()
        {
            string address = NetConfig.Get("gameServer");
            int colon = address.LastIndexOf(':');
            TcpListener listener = new TcpListener(IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1)));
            listener.Start();
            Program.Log("socket on " + address);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Session session = new Session(client);
                Thread thread = new Thread(session.Serve);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }

    /// <summary>
    /// One connection of a client, and the player who logged in on it (null before the login).
    /// </summary>
    public class Session
    {
        public Player player;

        TcpClient client;
        NetworkStream stream;
        readonly object sendLock = new object();

        public Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Serve()
        {
            Program.Log("connection from " + client.Client.RemoteEndPoint);
            try
            {
                while (true)
                {
                    byte[] head = ReadExactly(4);
                    int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    ProtocolStream reader = new ProtocolStream(ReadExactly(length));
                    int id = reader.ReadInt32();
                    RequestHandler handler;
                    if (!SocketServer.handlers.TryGetValue(id, out handler))
                    {
                        Program.Log("unhandled request " + id);
                        continue;
                    }
                    try
                    {
                        lock (Players.sync)
                        {
                            handler(this, reader);
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log("request " + id + " failed: " + e);
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
            }
            Program.Log("connection closed" + (player != null ? " (player " + player.id + ")" : ""));
            client.Close();
        }

        byte[] ReadExactly(int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }

        /// <summary>
        /// The reply to request id: write puts the message's fields.
        /// </summary>
        public void Reply(int id, Action<ProtocolStream> write)
        {
            Send(SocketServer.ChannelReply, id, write);
        }

        /// <summary>
        /// A push (id 10000 and up) that the client did not ask for.
        /// </summary>
        public void Push(int id, Action<ProtocolStream> write)
        {
            Send(SocketServer.ChannelPush, id, write);
        }

        public void Send(byte channel, int id, Action<ProtocolStream> write)
        {
            ProtocolStream body = new ProtocolStream();
            body.WriteByte(channel);
            body.WriteInt32(id);
            write(body);
            byte[] payload = body.ToArray();
            ProtocolStream frame = new ProtocolStream();
            frame.WriteInt32(payload.Length);
            frame.WriteBytes(payload);
            byte[] bytes = frame.ToArray();
            try
            {
                lock (sendLock)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                Program.Log("send " + id + " failed: connection closed");
            }
        }
    }
}
