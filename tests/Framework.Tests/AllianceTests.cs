using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Alliances: found one (HUD btn_uni -> allianceListView -> allianceFoundView), search and join or apply, members.
    /// Other players are the server's own, made in the test.
    /// </summary>
    public class AllianceTests : IDisposable
    {
        static int serial;

        // Each test's game leaves no connection behind for the next test's game to reuse.
        public void Dispose()
        {
            ANetManager.Close();
        }

        // A name no other test of this run uses; a short name of three letters.
        static string Unique(string prefix)
        {
            serial++;
            return prefix + (DateTime.Now.Ticks % 100000) + serial;
        }

        static string UniqueShort()
        {
            serial++;
            long n = DateTime.Now.Ticks / 10 + serial * 7919;
            string s = "";
            for (int i = 0; i < 3; i++)
            {
                s += (char)('A' + (int)(n % 26));
                n /= 26;
            }
            return s;
        }

        static GameServer.Player ServerPlayer(long id)
        {
            lock (GameServer.Players.sync)
            {
                return GameServer.Players.FindPlayer(id);
            }
        }

        // An alliance of a player that the server makes itself (another player of the game).
        static GameServer.Union OtherAlliance(string name, string shortName, string recruitCondition)
        {
            lock (GameServer.Players.sync)
            {
                GameServer.Account account = new GameServer.Account();
                account.uname = Unique("leader");
                GameServer.Player leader = GameServer.Players.NewPlayer(account, GameServer.Players.servers[0].serverId, GameServer.Players.Now());
                GameServer.Union union = GameServer.Alliance.Create(leader, name, shortName);
                union.recruitCondition = recruitCondition;
                return union;
            }
        }

        // Registers a new account and reaches the HUD, then opens the alliance list from the HUD's button.
        static void OpenAllianceList()
        {
            TestGame.StartServer();
            // A fresh game: the socket of an earlier test's game would be reused by the login, with no one reading it.
            ANetManager.Close();
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => ViewServerLogic.ServerListInfo != null, 10f));
            Program.Tap("btn_register");
            Program.TypeText("input_account " + Unique("ally"));
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
            // The tip "Registration successful".
            if (Active("tips_text"))
            {
                Program.Tap("btn_ok");
            }
            // The list shows each alliance's distance on the world map, whose size the world map sets when it loads.
            MapTool.worldMapCalcWidth = GameServer.GameRules.worldCalcWidth;

            Program.Tap("btn_uni");
            Assert.True(AUIManager.IsDialogOpen("allianceListView"));
            // The list pops up its "join an alliance" advice over itself.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceJoinView"), 5f));
            Program.Tap("allianceJoinView(Clone)/btn_close");
        }

        // Founds an alliance from the list screen and comes to its main screen (allianceView); gives the server's alliance.
        static GameServer.Union FoundAlliance()
        {
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");
            Program.TypeText("name_input " + Unique("Lions"));
            Program.TypeText("declaration_input " + UniqueShort());
            Assert.True(TestGame.RunUntil(() => Active("yes") && Active("yes (1)"), 5f));
            Program.Tap("btn_declaration");
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId != 0 && Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            lock (GameServer.Players.sync)
            {
                return GameServer.Alliance.Find(ANetModulesDataAtlas.userInfo.unionId);
            }
        }

        // Another player of the server, made by the server itself.
        static GameServer.Player OtherPlayer()
        {
            lock (GameServer.Players.sync)
            {
                GameServer.Account account = new GameServer.Account();
                account.uname = Unique("other");
                return GameServer.Players.NewPlayer(account, GameServer.Players.servers[0].serverId, GameServer.Players.Now());
            }
        }

        static string TextIn(string dialog, string child)
        {
            return TestGame.Find(dialog + "(Clone)").transform.Find(child).GetComponent<Text>().text;
        }

        static bool Active(string name)
        {
            return TestGame.Find(name) != null;
        }

        [Fact]
        public void FoundingAnAllianceCostsGoldAndOpensTheAllianceView()
        {
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");
            Assert.True(AUIManager.IsDialogOpen("allianceFoundView"));
            Assert.Equal("300", TestGame.Find("gold_num").GetComponent<Text>().text);
            string name = Unique("Wolves");
            string shortName = UniqueShort();

            Program.TypeText("name_input " + name);
            Program.TypeText("declaration_input " + shortName.ToLower());
            Assert.True(TestGame.RunUntil(() => Active("yes") && Active("yes (1)"), 5f));
            Assert.Equal(shortName, TestGame.Find("declaration_input").GetComponent<InputField>().text);
            Assert.True(TestGame.Find("btn_declaration").GetComponent<Button>().interactable);
            Program.Tap("btn_declaration");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId != 0, 5f));
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Assert.Equal(500 - 300, me.money);
            Assert.Equal(me.unionId, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Equal(name, UnionInfo.UserUnion.unionName);
            Assert.Equal(1, UnionInfo.UserUnion.GetUserSelf().rank);

            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            Assert.False(AUIManager.IsDialogOpen("allianceListView"));
            Assert.Equal("[" + shortName + "]" + name, TextIn("allianceView", "alliance_name"));
            Assert.Equal("1/50", TextIn("allianceView", "num_member"));
        }

        [Fact]
        public void AnEmptyOrTakenNameIsRefusedAndTheFoundButtonStaysGrey()
        {
            GameServer.Union other = OtherAlliance(Unique("Taken"), UniqueShort(), "");
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");

            Program.TypeText("name_input");
            Assert.True(TestGame.RunUntil(() => Active("no"), 5f));
            Program.TypeText("name_input " + other.name);
            Program.TypeText("declaration_input " + other.shortName);
            Assert.True(TestGame.RunUntil(() => Active("no (1)"), 5f));
            Assert.True(Active("no"));
            Assert.False(TestGame.Find("btn_declaration").GetComponent<Button>().interactable);

            Program.Tap("btn_declaration");
            Program.RunFrames(10);
            Assert.Equal(0, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Equal(0, ServerPlayer(ANetModulesDataAtlas.userInfo.joyId).unionId);
        }

        [Fact]
        public void FoundingWithTooLittleGoldIsRefused()
        {
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");
            lock (GameServer.Players.sync)
            {
                GameServer.Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 100;
            }
            bool answered = false;
            bool founded = true;
            UnionInfo.OnCreateUnionAction += (type, ok) =>
            {
                if (type == 2)
                {
                    answered = true;
                    founded = ok;
                }
            };

            Program.TypeText("name_input " + Unique("Poor"));
            Program.TypeText("declaration_input " + UniqueShort());
            Assert.True(TestGame.RunUntil(() => Active("yes") && Active("yes (1)"), 5f));
            Program.Tap("btn_declaration");

            Assert.True(TestGame.RunUntil(() => answered, 5f));
            Assert.False(founded);
            Assert.Equal(0, ANetModulesDataAtlas.userInfo.unionId);
            Assert.True(AUIManager.IsDialogOpen("allianceFoundView"));
        }

        [Fact]
        public void SearchingFindsAnAllianceAndJoiningMakesThePlayerAMember()
        {
            GameServer.Union other = OtherAlliance(Unique("Bears"), UniqueShort(), "");
            OpenAllianceList();

            Program.TypeText("input_search " + other.name.ToLower());
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("alliance_name"), 5f));
            Assert.Equal(other.name, TestGame.Find("alliance_name").GetComponent<Text>().text);
            Assert.Equal("1/50", TestGame.Find("member").GetComponent<Text>().text);
            Program.Tap("Button_join");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == other.id, 5f));
            Assert.Equal(2, other.members.Count);
            Assert.Equal(5, UnionInfo.UserUnion.GetUserSelf().rank);
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            Assert.Equal("2/50", TextIn("allianceView", "num_member"));
        }

        [Fact]
        public void AnAllianceWithARecruitConditionTakesAnApplicationInstead()
        {
            GameServer.Union other = OtherAlliance(Unique("Hawks"), UniqueShort(), "getBuilding('uid','0','CityCenter')>=5&&getFight('uid')>=1000");
            OpenAllianceList();

            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("Button_apply"), 5f));
            Assert.False(Active("Button_join"));
            Program.Tap("Button_apply");

            long me = ANetModulesDataAtlas.userInfo.joyId;
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult[0].applyUserIDList.Contains(me), 5f));
            Assert.Contains(me, other.applies);
            Assert.Equal(0, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Single(other.members);
        }
        [Fact]
        public void TheMembersListShowsEachMemberUnderItsRank()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(other, union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 2, 5f));

            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_myAlliance/btn_myAlliance");
            Assert.True(TestGame.RunUntil(() => Active("btn_member") && TextIn("allianceInfoCheckView", "num_member") == "2/50", 5f));
            Program.Tap("allianceInfoCheckView(Clone)/btn_member");
            Assert.True(TestGame.RunUntil(() => Active("heronameleft"), 5f));
            Assert.Equal(ANetModulesDataAtlas.userInfo.userName, TestGame.Find("heronameleft").GetComponent<Text>().text);
            Assert.Null(TestGame.Find("member_name"));

            // The last group, the plain members, opens with a tap on its title.
            Program.Tap("member_list/content/5");
            Transform members = TestGame.Find("allianceMemberView(Clone)").transform.Find("member_list/content/5");
            Assert.Equal("Member", members.Find("class_name").GetComponent<Text>().text);
            Assert.Equal(other.name, TestGame.Find("member_name").GetComponent<Text>().text);
        }

        [Fact]
        public void TheLeaderTakesAnApplicationFromTheApplicationList()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Apply(other, union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.applyInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_manage");
            Assert.Equal("1", TestGame.Find("apply_num").GetComponent<Text>().text);
            Program.Tap("btn_apply_group/btn_apply");
            Assert.True(AUIManager.IsDialogOpen("allianceApplyListView"));
            Assert.Equal(other.name, TestGame.Find("player_name").GetComponent<Text>().text);
            Program.Tap("Btn_agree");

            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 2, 5f));
            Assert.Equal(union.id, other.unionId);
            Assert.Empty(union.applies);
            Assert.Empty(UnionInfo.UserUnion.applyInfoList);
        }

        [Fact]
        public void AMemberLeavesAndALeaderAloneDissolvesTheAlliance()
        {
            GameServer.Union union = FoundAlliance();
            Program.Tap("allianceView(Clone)/btn_manage");
            // A leader cannot leave while he leads: his quit button is hidden; he dissolves instead.
            Assert.Null(TestGame.Find("btn_quit"));
            Program.Tap("item_dismiss/dismiss");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == 0, 5f));
            Assert.Equal(0, ServerPlayer(ANetModulesDataAtlas.userInfo.joyId).unionId);
            lock (GameServer.Players.sync)
            {
                Assert.Null(GameServer.Alliance.Find(union.id));
            }
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("allianceView"), 5f));
            Assert.False(AUIManager.IsDialogOpen("allianceManageView"));
        }

        [Fact]
        public void AMemberLeavesTheAlliance()
        {
            GameServer.Union other = OtherAlliance(Unique("Foxes"), UniqueShort(), "");
            OpenAllianceList();
            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("Button_join"), 5f));
            Program.Tap("Button_join");
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));

            Program.Tap("allianceView(Clone)/btn_manage");
            // A plain member may not dissolve it.
            Assert.Null(TestGame.Find("dismiss"));
            Program.Tap("item_quit/btn_quit");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == 0, 5f));
            Assert.Single(other.members);
            Assert.Equal(0, ServerPlayer(ANetModulesDataAtlas.userInfo.joyId).unionId);
        }
        // Starts an upgrade of the player's first building on the server (its timer runs 10 minutes).
        static GameServer.Building StartUpgrade(GameServer.Player player)
        {
            lock (GameServer.Players.sync)
            {
                GameServer.Building building = player.cities[0].buildings[0];
                building.timers.Clear();
                building.timers.Add(new GameServer.TimerState("build", GameServer.Players.Now(), 600));
                return building;
            }
        }

        [Fact]
        public void HelpingAMemberShortensHisUpgradeAndTakesHisCallOffTheList()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = OtherPlayer();
            GameServer.Building building = StartUpgrade(other);
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(other, union);
                Assert.NotNull(GameServer.Alliance.AskHelp(other, other.cities[0].id, building.dataBaseId));
                // One call for one run of the timer.
                Assert.Null(GameServer.Alliance.AskHelp(other, other.cities[0].id, building.dataBaseId));
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_help");
            Assert.True(AUIManager.IsDialogOpen("allianceHelpView"));
            Assert.Equal(other.name, TestGame.Find("player_name").GetComponent<Text>().text);
            Assert.Equal("0/5", TestGame.Find("help_num").GetComponent<Text>().text);
            Assert.True(Active("btn_helpAll"));
            Program.Tap("0/btn_help");

            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1 && UnionInfo.UserUnion.helperInfoList[0].helperSize == 1, 5f));
            Assert.Contains(ANetModulesDataAtlas.userInfo.joyId, union.helps[0].helpers);
            Assert.Equal(600 - GameServer.Alliance.helpSeconds, building.timers[0].last);
            // Helped once: the call leaves this player's list.
            Assert.Empty(UnionInfo.UserUnion.GetUnionHelperList());
            Assert.True(TestGame.RunUntil(() => !Active("player_name") && Active("text_nohelp"), 5f));
        }

        [Fact]
        public void APlayersOwnCallForHelpHasNoHelpButton()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            GameServer.Building building = StartUpgrade(me);
            lock (GameServer.Players.sync)
            {
                Assert.NotNull(GameServer.Alliance.AskHelp(me, me.cities[0].id, building.dataBaseId));
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_help");
            Assert.Equal(me.name, TestGame.Find("player_name").GetComponent<Text>().text);
            Assert.False(Active("btn_helpAll"));
            Assert.False(TestGame.Find("help_num").transform.parent.Find("btn_help").gameObject.activeSelf);
        }
        [Fact]
        public void AnotherAlliancesInformationAndMembersOpenFromTheSearchList()
        {
            GameServer.Union other = OtherAlliance(Unique("Owls"), UniqueShort(), "");
            GameServer.Player leader = ServerPlayer(other.members[0].playerId);
            OpenAllianceList();
            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("btn_alliance"), 5f));
            Program.Tap("btn_alliance");

            Assert.True(AUIManager.IsDialogOpen("allianceInfoCheckView"));
            Assert.True(TestGame.RunUntil(() => TextIn("allianceInfoCheckView", "alliance_name") == "[" + other.shortName + "]" + other.name, 5f));
            Assert.Equal(leader.name, TextIn("allianceInfoCheckView", "name_allianceMaster"));
            Assert.Equal("1/50", TextIn("allianceInfoCheckView", "num_member"));
            Assert.True(Active("btn_applyJoin"));
            Program.Tap("allianceInfoCheckView(Clone)/btn_member");
            Assert.True(TestGame.RunUntil(() => Active("heronameleft"), 5f));
            Assert.Equal(leader.name, TestGame.Find("heronameleft").GetComponent<Text>().text);
        }
        [Fact]
        public void ALeaderWithMembersCannotDissolveTheAlliance()
        {
            GameServer.Union union = FoundAlliance();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(OtherPlayer(), union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 2, 5f));
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_dismiss/dismiss");
            Program.RunFrames(15);

            Assert.Equal(union.id, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Equal(2, union.members.Count);
            Assert.True(AUIManager.IsDialogOpen("allianceManageView"));
        }
    }
}
