// Part of the game's server stand-in: the login (request 1, answered by LoginManager.ReadLogin on the client),
// and the writers of what the client's readers read at login: each writer mirrors, field by field, the reader named
// in its comment.
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public static class Login
    {
        public const int ID = 1;

        /// <summary>
        /// Request: String16 account, String16 password, Int32 serverId.
        /// Reply: Byte result (1 ok, 0 wrong account or password); if ok: Int64 server time (Unix seconds), the user,
        /// the game config, the switches, the player's game settings and verifications, the stamina, Int32 city count and each city.
        /// The account's first login on a server makes its player there.
        /// </summary>
        public static void OnLogin(Session session, ProtocolStream reader)
        {
            string uname = reader.ReadString16();
            string password = reader.ReadString16();
            int serverId = reader.ReadInt32();
            Account account;
            if (!Players.accounts.TryGetValue(uname, out account) || account.password != password)
            {
                Program.Log("login " + uname + ": wrong account or password");
                session.Reply(ID, (w) => w.WriteByte(0));
                return;
            }
            if (account.nextServerId != 0)
            {
                // the account chose another role's server (HttpChangeServer) before going back to the login
                Program.Log("login " + uname + ": to server " + account.nextServerId + " chosen by the account");
                serverId = account.nextServerId;
                account.nextServerId = 0;
            }
            if (Players.FindServer(serverId) == null)
            {
                // The client logs in to server 0 when it has not read the server list: take the first server.
                Program.Log("login " + uname + ": no server " + serverId + ", using " + Players.servers[0].serverId);
                serverId = Players.servers[0].serverId;
            }
            long now = Players.Now();
            Player player = Players.FindPlayer(uname, serverId);
            if (player == null)
            {
                player = Players.NewPlayer(account, serverId, now);
                Program.Log("new player " + player.id + " of " + uname + " on server " + serverId);
            }
            account.currentServerId = serverId;
            Players.RecoverStamina(player, now);
            session.player = player;
            Troops.Ensure(player);
            Program.Log("login " + uname + ": player " + player.id);
            session.Reply(ID, (w) =>
            {
                w.WriteByte(1);
                w.WriteInt64(now);
                WriteUserInfo(w, player, now);
                WriteGameConfig(w);
                WriteGameSwitch(w);
                AccountRequests.WriteGameSettings(w, player.settings);
                AccountRequests.WriteVerifications(w, player, now);
                WriteStamina(w, player, now);
                w.WriteInt32(player.cities.Count);
                foreach (City city in player.cities)
                {
                    WriteCity(w, city, now);
                }
            });
            Items.PushAll(session);
            Troops.PushAll(session, player);
            SoldierSkills.Push(session, player);
            Alliance.PushOnLogin(session);
            Heroes.AfterLogin(session, player);
            Research.PushTechs(session, player);
            Shop.PushChargesShop(session);
            Chat.OnLogin(session);
            Events.AfterLogin(session, player);
            Ruins.PushCopy(session, player);
        }

        /// <summary>
        /// Mirrors BuildingTimer.ReadFromNet (and TransBuildingTimer): String16 type, Int64 start, Int64 last, Int64 now.
        /// </summary>
        public static void WriteBuildingTimer(ProtocolStream w, TimerState timer, long now)
        {
            w.WriteString16(timer.type);
            w.WriteInt64(timer.start);
            w.WriteInt64(timer.last);
            w.WriteInt64(now);
        }

        /// <summary>
        /// Mirrors Framework.UserInfo.ReadFromNet.
        /// </summary>
        public static void WriteUserInfo(ProtocolStream w, Player p, long now)
        {
            w.WriteInt64(p.id);   // joyId
            w.WriteInt64(p.id);   // shortID
            w.WriteInt64(p.unionId);
            w.WriteByte(p.isKing ? (byte)1 : (byte)0);
            w.WriteByte(p.isMayor ? (byte)1 : (byte)0);
            if (p.unionCD != null)
            {
                w.WriteInt32(1);
                WriteBuildingTimer(w, p.unionCD, now);
            }
            else
            {
                w.WriteInt32(0);
            }
            w.WriteInt32(p.countryId);
            w.WriteString16(p.name);
            w.WriteByte(p.gender);
            w.WriteByte(p.iconType);
            if (p.iconType == 0)
            {
                w.WriteByte(p.iconId);
            }
            else if (p.iconType == 1)
            {
                w.WriteString16(p.iconName);
            }
            w.WriteByte((byte)p.level);
            w.WriteInt64(p.exp);
            w.WriteInt16((short)p.stamina);
            w.WriteInt32(p.money);
            w.WriteInt32(p.krypton);
            w.WriteInt32(p.gem);
            w.WriteInt32(p.copper);
            w.WriteInt32(p.silver);
            w.WriteInt32(p.skillPoints);
            w.WriteInt32(p.guides.Count);
            foreach (string guide in p.guides)
            {
                w.WriteString16(guide);
            }
            w.WriteInt32(p.joinedUnionOnce ? 1 : 0);   // the client's isVirgin is (this == 0)
            w.WriteInt32(p.maxExpeditionQueueCount);
            w.WriteInt64(p.createTime);
            w.WriteInt32(p.timeZoneDifference);
            w.WriteInt32(p.attackMonstLimit);
            w.WriteInt32(p.attackMonstCount);
            w.WriteInt32(p.attackMonstBuyLimit);
            if (p.attackMonstTimer != null)
            {
                w.WriteInt32(1);   // attackTimerCount
                WriteBuildingTimer(w, p.attackMonstTimer, now);
            }
            else
            {
                w.WriteInt32(0);
            }
            if (p.expendTimer != null)
            {
                w.WriteInt32(1);   // landExpendable
                WriteBuildingTimer(w, p.expendTimer, now);
            }
            else
            {
                w.WriteInt32(0);
            }
        }

        /// <summary>
        /// Mirrors GameConfig.ReadFromNet.
        /// </summary>
        public static void WriteGameConfig(ProtocolStream w)
        {
            w.WriteInt32(GameRules.unionNameMin);
            w.WriteInt32(GameRules.unionNameMax);
            w.WriteInt32(GameRules.unionShortNameLimit);
            w.WriteInt32(GameRules.unionFlagPrice);
            w.WriteInt32(GameRules.unionAppellationMin);
            w.WriteInt32(GameRules.unionAppellationMax);
            w.WriteString16(GameRules.mapSpeedSlowFactor);
            w.WriteString16(GameRules.expediteSpeedFactor);
            w.WriteInt32(GameRules.fortressLevelLimit);
            w.WriteInt32(GameRules.scoutFactor);
            w.WriteInt32(GameRules.specialBuildQueueCost);
            w.WriteInt32(GameRules.specialBuildQueueTime);
            w.WriteInt32(GameRules.unionInvitationPrice);
            w.WriteInt32(GameRules.StaminaCostMonster);
            w.WriteInt32(GameRules.StaminaCostFuBen);
            w.WriteInt32(GameRules.changeUnionNameCost);
            w.WriteInt32(GameRules.changeUnionShortNameCost);
            w.WriteInt32(GameRules.fortressNameMin);
            w.WriteInt32(GameRules.fortressNameMax);
            w.WriteString16(GameRules.chargeShopTip);
            w.WriteInt32(GameRules.extraAssistanceCount);
            w.WriteInt32(GameRules.extraAssistanceEffect);
            w.WriteString16(GameRules.cureResourceRate);
            w.WriteString16(GameRules.cureTimeRate);
            w.WriteString16(GameRules.soldierPromoteResources);
            w.WriteString16(GameRules.soldierPromoteTimes);
            // RES_RANGE_1, RES_MIN_1, RES_RATE_1 ... RES_RATE_5
            for (int i = 0; i < GameRules.resRange.Length; i++)
            {
                w.WriteString16(GameRules.resRange[i]);
                w.WriteString16(GameRules.resMin[i]);
                w.WriteString16(GameRules.resRate[i]);
            }
            // TIME_RANGE_1, TIME_MIN_1, TIME_RATE_1 ... TIME_RATE_4
            for (int i = 0; i < GameRules.timeRange.Length; i++)
            {
                w.WriteString16(GameRules.timeRange[i]);
                w.WriteString16(GameRules.timeMin[i]);
                w.WriteString16(GameRules.timeRate[i]);
            }
            w.WriteInt32(GameRules.FlagPrice);
            w.WriteInt32(GameRules.playerStrengthConsume);
            w.WriteInt32(GameRules.armyStrengthConsume);
            w.WriteByte(GameRules.fragmentOpen);
            w.WriteInt32(GameRules.fragmentLevel);
            w.WriteString16(GameRules.fragmentTip);
            w.WriteString16(GameRules.transactionRate);
            w.WriteInt32(GameRules.buyAttackMonsterPrice);
        }

        /// <summary>
        /// Mirrors GameSwitch.ReadFromNet: Int32 count, then String16 key, Byte on/off, Int32 value each.
        /// </summary>
        public static void WriteGameSwitch(ProtocolStream w)
        {
            w.WriteInt32(GameRules.switches.Count);
            foreach (Switch s in GameRules.switches)
            {
                w.WriteString16(s.key);
                w.WriteByte(s.on ? (byte)1 : (byte)0);
                w.WriteInt32(s.order);
            }
        }

        /// <summary>
        /// Mirrors Stamina.ReadFormNet (ANetModulesDataAtlas.cs): Int32 current, Int32 max, then the timer of the
        /// point recovering if current &lt; max.
        /// </summary>
        public static void WriteStamina(ProtocolStream w, Player p, long now)
        {
            w.WriteInt32(p.stamina);
            w.WriteInt32(p.staminaMax);
            if (p.stamina < p.staminaMax)
            {
                WriteBuildingTimer(w, new TimerState("STAMINA", p.staminaTime, GameRules.staminaRecoverSeconds), now);
            }
        }

        /// <summary>
        /// Mirrors BuildQueueData.ReadFromNet (and TransBuildQueueData).
        /// </summary>
        public static void WriteBuildQueue(ProtocolStream w, BuildQueue queue, long now)
        {
            w.WriteString16(queue.timerType);
            w.WriteInt64(queue.start);
            w.WriteInt64(queue.last);
            w.WriteInt64(now);
            w.WriteInt64(queue.buildingDataBaseID);
        }

        /// <summary>
        /// Mirrors ArmyTrain.ReadFromNet (the "armytrain" component).
        /// </summary>
        public static void WriteArmyTrain(ProtocolStream w, ArmyTrainState train)
        {
            w.WriteByte((byte)train.state);
            w.WriteString16(train.armyID);
            w.WriteInt32(train.trainCount);
        }

        /// <summary>
        /// Mirrors BuildingInfo.ReadFromNet (and TransBuildingInfo.DeSerialize): its components are a count, then
        /// each one's name and fields.
        /// </summary>
        public static void WriteBuilding(ProtocolStream w, Building b, long now)
        {
            w.WriteInt32(b.cityId);
            w.WriteInt64(b.dataBaseId);
            w.WriteInt64(b.dataBaseId);   // uniqueId
            w.WriteString16(b.buildingID);
            w.WriteByte((byte)b.level);
            w.WriteString16(b.slotId);
            w.WriteByte((byte)b.serverState);
            w.WriteInt32(b.timers.Count);
            foreach (TimerState timer in b.timers)
            {
                WriteBuildingTimer(w, timer, now);
            }
            int components = 0;
            if (b.armyTrain != null)
            {
                components++;
            }
            if (b.research != null)
            {
                components++;
            }
            if (b.production)
            {
                components++;
            }
            if (b.wall != null)
            {
                components++;
            }
            if (b.electrical != null)
            {
                components++;
            }
            if (b.gem != null)
            {
                components++;
            }
            if (b.cure != null)
            {
                components++;
            }
            w.WriteInt32(components);
            if (b.armyTrain != null)
            {
                w.WriteString16("armytrain");
                WriteArmyTrain(w, b.armyTrain);
            }
            if (b.research != null)
            {
                w.WriteString16("research");
                w.WriteByte((byte)b.research.state);
                w.WriteString16(b.research.techID);
            }
            if (b.production)
            {
                w.WriteString16("production");
                CityRequests.WriteProduction(w, b, now);
            }
            if (b.wall != null)
            {
                w.WriteString16("wall");
                CityRequests.WriteWall(w, b.wall);
            }
            if (b.electrical != null)
            {
                w.WriteString16("electrical");
                Nuclear.WriteElectrical(w, b.electrical);
            }
            if (b.gem != null)
            {
                w.WriteString16("gem");
                OrePurifier.WriteGem(w, b, now);
            }
            if (b.cure != null)
            {
                w.WriteString16("cure");
                Hospital.WriteCure(w, b.cure);
            }
        }

        /// <summary>
        /// Mirrors RoleArmy.ReadFromNet (and TransRoleArmy).
        /// </summary>
        public static void WriteRoleArmy(ProtocolStream w, Army army, long now)
        {
            w.WriteString16(army.id);
            w.WriteInt32(army.count);
            w.WriteByte(army.state);
            WriteBuildingTimer(w, army.timer, now);
        }

        /// <summary>
        /// Mirrors CityInfo.ReadFromNet (the fields of TransCityInfo.DeSerialize; after the power, the buildings' power use).
        /// </summary>
        public static void WriteCity(ProtocolStream w, City c, long now)
        {
            w.WriteInt32(c.id);
            w.WriteInt64(c.uid);
            w.WriteInt32(c.position);
            w.WriteInt32(c.allPower);
            w.WriteInt32(Power.Used(c));
            Power.WriteBuildings(w, c);
            w.WriteInt32(c.maxBuildQueueCount);
            w.WriteInt32(c.maxResearchQueueCount);
            w.WriteInt64(c.foodConsuming);
            w.WriteInt32(c.maxMarchCount);
            w.WriteByte((byte)c.fireState);
            for (int i = 0; i < c.maxTrainingCount.Length; i++)
            {
                w.WriteInt32(c.maxTrainingCount[i]);
            }
            w.WriteInt32(c.resources.Count);
            foreach (KeyValuePair<string, long> pair in c.resources)
            {
                w.WriteString16(pair.Key);
                w.WriteInt64(pair.Value);
            }
            w.WriteInt32(c.buildQueues.Count);
            foreach (BuildQueue queue in c.buildQueues)
            {
                WriteBuildQueue(w, queue, now);
            }
            w.WriteInt32(c.researchQueues.Count);
            foreach (BuildQueue queue in c.researchQueues)
            {
                WriteBuildQueue(w, queue, now);
            }
            w.WriteInt32(c.unlockedLands.Count);
            foreach (string land in c.unlockedLands)
            {
                w.WriteString16(land);
            }
            w.WriteInt32(c.buildings.Count);
            foreach (Building building in c.buildings)
            {
                w.WriteInt64(building.dataBaseId);
                WriteBuilding(w, building, now);
            }
            w.WriteInt32(c.armies.Count);
            foreach (KeyValuePair<string, List<Army>> pair in c.armies)
            {
                w.WriteString16(pair.Key);
                w.WriteInt32(pair.Value.Count);
                foreach (Army army in pair.Value)
                {
                    w.WriteByte(army.state);
                    WriteRoleArmy(w, army, now);
                }
            }
        }
    }
}
