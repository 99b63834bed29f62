using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The attacks on monsters: each march on one uses an attack, they come back by their timer, and the monster's attack
    /// detail buys one (231) for gold while fewer than the limit are left.
    /// </summary>
    public class MonsterAttackTests : IDisposable
    {
        public void Dispose()
        {
            ANetManager.Close();
        }

        static GameServer.Player me;
        static int monster;

        static void OpenWorld()
        {
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            lock (Players.sync)
            {
                me = Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                int home = me.cities[0].position;
                monster = World.X(home) / 10 * 10 + 2 + (World.Y(home) / 10 * 10 + 8) * GameRules.worldCalcWidth;
            }
        }

        // the monster's menu, its attack, troop 1: the attack detail
        static void OpenAttackDetail()
        {
            Vector2 tile = MapTool.Position2Coordinate(monster);
            long key = MapTool.MakeKey(tile);
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(key), 5f));
            ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("g1_btn0") != null, 5f));
            Program.Tap("g1_btn0");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("TroopSelectView"), 5f));
            Program.Tap("0/troops/btn_click");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("enemyInfo"), 5f));
            Assert.Equal("Attack the rebels", TestGame.Find("title").GetComponent<Text>().text);
        }

        static void Buy()
        {
            Program.Tap("rebelArmy_btn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SecondConfirmView"), 5f));
            Assert.Equal("Buy one attack for " + GameRules.buyAttackMonsterPrice + " gold?", TestGame.Find("text_info").GetComponent<Text>().text);
            Program.Tap("btn_sure");
        }

        [Fact]
        public void AnAttackOnAMonsterIsUsedAndOneIsBoughtFromItsAttackDetail()
        {
            string account = TestGame.RegisterAndLogIn("attack");
            OpenWorld();
            OpenAttackDetail();
            Assert.Equal("10/10", TestGame.Find("rebelArmy_right").GetComponent<Text>().text);
            Assert.Null(TestGame.Find("rebelArmy_btn"));
            int soldiers = me.cards[0].count;
            Program.Tap("Btn1");
            Assert.True(TestGame.RunUntil(() => me.attackMonstCount == 9, 5f));
            Assert.True(TestGame.RunUntil(() => me.troops[0].state == 0, 20f));
            // home again, with the soldiers that it had (the battle may have cost them all)
            lock (Players.sync)
            {
                me.cards[0].count = soldiers;
            }

            // the next login's user info has it, with the timer of the next one back
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 10f));
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.Tap("btn_login");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
            OpenWorld();
            OpenAttackDetail();
            Assert.Equal("9/10", TestGame.Find("rebelArmy_right").GetComponent<Text>().text);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("rebelArmy_time").GetComponent<Text>().text.StartsWith("00:0"), 3f));
            int gold = ANetModulesDataAtlas.userInfo.money;
            Buy();
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == gold - GameRules.buyAttackMonsterPrice, 5f));
            Assert.Equal(10, me.attackMonstCount);

            // without the gold it is refused
            lock (Players.sync)
            {
                me.money = GameRules.buyAttackMonsterPrice - 1;
                me.attackMonstCount = 9;
            }
            Buy();
            Assert.False(TestGame.RunUntil(() => me.attackMonstCount != 9 || me.money != GameRules.buyAttackMonsterPrice - 1, 2f));
        }

        // the march on the monster as the attack detail sends it (16)
        static void March()
        {
            ANetManager.SocketGameSend(delegate(NetStream writer)
            {
                writer.WriteInt32(16);
                writer.WriteString16("1");
                writer.WriteInt32(me.cities[0].position);
                writer.WriteInt32(monster);
                writer.WriteByte((byte)ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster);
                writer.WriteString16("");
                writer.WriteString16("");
            });
        }

        [Fact]
        public void WithNoAttackLeftNoTroopGoesTillOneComesBackAndNoBuyPastTheLimit()
        {
            TestGame.RegisterAndLogIn("attack");
            OpenWorld();
            lock (Players.sync)
            {
                me.attackMonstCount = 0;
                me.attackMonstTimer = new TimerState("ATTACK_MONSTER", Players.Now() - 10, MonsterAttacks.recoverSeconds);
                me.attackMonstBuyLimit = 0;
            }
            ANetManager.SocketGameSend((NetStream writer) => writer.WriteInt32(MonsterAttacks.CS_BUY_ATTACK_MONSTER));
            March();
            Assert.False(TestGame.RunUntil(() => me.troops[0].state != 0 || me.attackMonstCount != 0, 2f));
            Assert.Equal(GameRules.startGold, me.money);

            // the timer's time is up: one is back, and the march uses it
            lock (Players.sync)
            {
                me.attackMonstTimer.start -= MonsterAttacks.recoverSeconds;
            }
            March();
            Assert.True(TestGame.RunUntil(() => me.troops[0].state == 1, 5f));
            Assert.Equal(0, me.attackMonstCount);
        }
    }
}
