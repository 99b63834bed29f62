/*
 * Tests the client's alliance screens against the server running in the same process. Each test
 * registers a fresh account, opens the alliance list from the HUD, founds or joins an alliance,
 * and checks both the client's UnionInfo data and the server's Union and Player records. Other
 * players and alliances are made directly on the server under GameServer.Players.sync. Changes
 * made that way reach the client only through the server's pushes, so tests wait for them with
 * RunUntil. Server rules are also called directly with requests the screens would not send. Names
 * come from one shared counter so that alliances of different tests do not collide.
 */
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
        /// <summary>
        /// Shared by Unique and UniqueShort. It is static, so it keeps growing over every test of
        /// the class in a run even though xUnit makes a new instance for each test.
        /// </summary>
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
            // Prefix, the last five digits of the clock's ticks, then the counter: ticks ending in
            // 12345 with serial 7 give "Lions123457". Leading zeros of the ticks part drop, so the
            // length varies.
            return prefix + (DateTime.Now.Ticks % 100000) + serial;
        }

        static string UniqueShort()
        {
            // Counted, not drawn: three random letters met an earlier alliance's now and then, and the server refused them.
            serial++;
            // With the leading "Z", the two counted letters give 36 × 36 = 1296 short names before
            // they repeat; serial 37 gives 37 / 36 % 36 = 1 and 37 % 36 = 1, so "ZBB".
            const string digits = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return "Z" + digits[serial / 36 % 36] + digits[serial % 36];
        }

        static GameServer.Player ServerPlayer(long id)
        {
            lock (GameServer.Players.sync)
            {
                // The lookup is under the lock; the caller reads the record outside it.
                return GameServer.Players.FindPlayer(id);
            }
        }

        // An alliance of a player that the server makes itself (another player of the game).
        static GameServer.Union OtherAlliance(string name, string shortName, string recruitCondition)
        {
            lock (GameServer.Players.sync)
            {
                // A fresh account for the leader, named uniquely so that no other test meets it.
                GameServer.Account account = new GameServer.Account();
                account.uname = Unique("leader");
                GameServer.Player leader = GameServer.Players.NewPlayer(account, GameServer.Players.servers[0].serverId, GameServer.Players.Now());
                // The leader becomes members[0] of the new alliance, which later tests read as the
                // leader.
                GameServer.Union union = GameServer.Alliance.Create(leader, name, shortName);
                // An empty condition lets players join at once; a condition string such as the one
                // the recruit screen writes makes them apply instead.
                union.recruitCondition = recruitCondition;
                return union;
            }
        }

        // Registers a new account and reaches the HUD, then opens the alliance list from the HUD's button.
        static void OpenAllianceList()
        {
            TestGame.RegisterAndLogIn("ally");
            // The tip "Registration successful".
            if (Active("tips_text"))
            {
                // The registration tip would cover the HUD's button.
                Program.Tap("btn_ok");
            }
            // The list shows each alliance's distance on the world map, whose size the world map sets when it loads.
            MapTool.worldMapCalcWidth = GameServer.GameRules.worldCalcWidth;

            Program.Tap("btn_uni");
            Assert.True(AUIManager.IsDialogOpen("allianceListView"));
            // The list pops up its "join an alliance" advice over itself.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceJoinView"), 5f));
            // Dialogs show under their prefab name with "(Clone)", as Unity names instances.
            Program.Tap("allianceJoinView(Clone)/btn_close");
        }

        // Founds an alliance from the list screen and comes to its main screen (allianceView); gives the server's alliance.
        static GameServer.Union FoundAlliance()
        {
            OpenAllianceList();
            // Opens the found screen from the list's panel_found.
            Program.Tap("panel_found/btn_found");
            Program.TypeText("name_input " + Unique("Lions"));
            Program.TypeText("declaration_input " + UniqueShort());
            // "yes" and "yes (1)" are the marks that the name and the short name were accepted;
            // the found button is tapped only after both.
            Assert.True(TestGame.RunUntil(() => Active("yes") && Active("yes (1)"), 5f));
            Program.Tap("btn_declaration");
            // Waits for both the union id from the server and the success tip.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId != 0 && Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            lock (GameServer.Players.sync)
            {
                // The server's alliance, looked up by the id the client got. The dialog left open
                // is allianceView, where most tests go on.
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
                // The new player is on the first server and in no alliance.
                return GameServer.Players.NewPlayer(account, GameServer.Players.servers[0].serverId, GameServer.Players.Now());
            }
        }

        // another player joins the alliance; the client has both members
        static GameServer.Player JoinedMember(GameServer.Union union)
        {
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                // Joined on the server directly; the client sees it only when the server tells it.
                GameServer.Alliance.Join(other, union);
            }
            // Two members means the founder plus this one, so the helper expects an alliance with
            // only its founder.
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 2, 5f));
            return other;
        }

        static string TextIn(string dialog, string child)
        {
            // Looks under the dialog's instance, so a child name shared with other dialogs still
            // resolves to this one.
            return TestGame.Find(dialog + "(Clone)").transform.Find(child).GetComponent<Text>().text;
        }

        static bool Active(string name)
        {
            // Presence is judged by TestGame.Find returning an object.
            return TestGame.Find(name) != null;
        }

        static bool TipShows(string text)
        {
            // The tip is present and shows exactly this text.
            return Active("tips_text") && TestGame.Find("tips_text").GetComponent<Text>().text == text;
        }

        [Fact]
        public void FoundingAnAllianceCostsGoldAndOpensTheAllianceView()
        {
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");
            Assert.True(AUIManager.IsDialogOpen("allianceFoundView"));
            // Founding costs 300 gold; an account starts with 500, as the money checks below show.
            Assert.Equal("300", TestGame.Find("gold_num").GetComponent<Text>().text);
            string name = Unique("Wolves");
            string shortName = UniqueShort();

            Program.TypeText("name_input " + name);
            // The short name is typed in lower case; the field shows it in upper case.
            Program.TypeText("declaration_input " + shortName.ToLower());
            Assert.True(TestGame.RunUntil(() => Active("yes") && Active("yes (1)"), 5f));
            Assert.Equal(shortName, TestGame.Find("declaration_input").GetComponent<InputField>().text);
            Assert.True(TestGame.Find("btn_declaration").GetComponent<Button>().interactable);
            Program.Tap("btn_declaration");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId != 0, 5f));
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            // Money on the server falls at once from 500 to 200; the client's copy is waited for.
            Assert.Equal(500 - 300, me.money);
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == 500 - 300, 5f));
            Assert.Equal(me.unionId, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Equal(name, UnionInfo.UserUnion.unionName);
            // The founder's rank is 1.
            Assert.Equal(1, UnionInfo.UserUnion.GetUserSelf().rank);

            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            Assert.False(AUIManager.IsDialogOpen("allianceListView"));
            // The title is "[SHORT]Name", and 1/50 counts the founder of 50 places.
            Assert.Equal("[" + shortName + "]" + name, TextIn("allianceView", "alliance_name"));
            Assert.Equal("1/50", TextIn("allianceView", "num_member"));
        }

        [Fact]
        public void AnEmptyOrTakenNameIsRefusedAndTheFoundButtonStaysGrey()
        {
            // An alliance that already holds the name and short name to be refused.
            GameServer.Union other = OtherAlliance(Unique("Taken"), UniqueShort(), "");
            OpenAllianceList();
            Program.Tap("panel_found/btn_found");

            // No text after the field name empties it; an empty name gets the "no" mark.
            Program.TypeText("name_input");
            Assert.True(TestGame.RunUntil(() => Active("no"), 5f));
            Program.TypeText("name_input " + other.name);
            Program.TypeText("declaration_input " + other.shortName);
            // "no (1)" marks the taken short name, and "no" still marks the name.
            Assert.True(TestGame.RunUntil(() => Active("no (1)"), 5f));
            Assert.True(Active("no"));
            Assert.False(TestGame.Find("btn_declaration").GetComponent<Button>().interactable);

            // A tap on the grey button sends nothing; ten frames and both sides still show no
            // alliance.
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
                // Only the server's money is lowered to 100, below the 300 cost; the client still
                // shows 500, so its screen lets the request go.
                GameServer.Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId).money = 100;
            }
            bool answered = false;
            bool founded = true;
            // Type 2 is the found request's reply; the handler records whether it succeeded.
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
            // The found screen stays open after the refusal.
            Assert.True(AUIManager.IsDialogOpen("allianceFoundView"));
        }

        [Fact]
        public void SearchingFindsAnAllianceAndJoiningMakesThePlayerAMember()
        {
            GameServer.Union other = OtherAlliance(Unique("Bears"), UniqueShort(), "");
            OpenAllianceList();

            // The search is typed in lower case and still finds the alliance's name.
            Program.TypeText("input_search " + other.name.ToLower());
            Program.Tap("allianceListView(Clone)/btn_search");
            // Waits until the single result is listed on screen.
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("alliance_name"), 5f));
            Assert.Equal(other.name, TestGame.Find("alliance_name").GetComponent<Text>().text);
            // The leader alone fills 1 of 50 places.
            Assert.Equal("1/50", TestGame.Find("member").GetComponent<Text>().text);
            Program.Tap("Button_join");

            // Join puts the player in the alliance with no leader's approval.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == other.id, 5f));
            Assert.Equal(2, other.members.Count);
            // A joined member gets rank 5.
            Assert.Equal(5, UnionInfo.UserUnion.GetUserSelf().rank);
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            // The main screen counts the leader and the new member.
            Assert.Equal("2/50", TextIn("allianceView", "num_member"));
        }

        [Fact]
        public void AnAllianceWithARecruitConditionTakesAnApplicationInstead()
        {
            GameServer.Union other = OtherAlliance(Unique("Hawks"), UniqueShort(), "getBuilding('uid','0','CityCenter')>=5&&getFight('uid')>=1000");
            OpenAllianceList();

            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            // With a condition, the result row has an apply button in place of the join button.
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("Button_apply"), 5f));
            Assert.False(Active("Button_join"));
            Program.Tap("Button_apply");

            long me = ANetModulesDataAtlas.userInfo.joyId;
            // The client's copy of the result lists this player among the applicants.
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult[0].applyUserIDList.Contains(me), 5f));
            Assert.Contains(me, other.applies);
            Assert.Equal(0, ANetModulesDataAtlas.userInfo.unionId);
            // The server lists the application, and the player is not a member.
            Assert.Single(other.members);
        }
        [Fact]
        public void TheMembersListShowsEachMemberUnderItsRank()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = JoinedMember(union);

            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_myAlliance/btn_myAlliance");
            // The member count of 2/50 shows the info screen has the server's data.
            Assert.True(TestGame.RunUntil(() => Active("btn_member") && TextIn("allianceInfoCheckView", "num_member") == "2/50", 5f));
            Program.Tap("allianceInfoCheckView(Clone)/btn_member");
            // The leader shows at the top (heronameleft); no member row exists until a group
            // opens.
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
                // The application is made on the server; the leader's client sees it only through
                // the server's push.
                GameServer.Alliance.Apply(other, union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.applyInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_manage");
            // The manage screen counts one pending application.
            Assert.Equal("1", TestGame.Find("apply_num").GetComponent<Text>().text);
            Program.Tap("btn_apply_group/btn_apply");
            Assert.True(AUIManager.IsDialogOpen("allianceApplyListView"));
            Assert.Equal(other.name, TestGame.Find("player_name").GetComponent<Text>().text);
            // Agreeing makes the applicant a member on both sides and empties both application
            // lists.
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
            // The leader, alone in the alliance, dissolves it from item_dismiss.
            Program.Tap("item_dismiss/dismiss");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == 0, 5f));
            Assert.Equal(0, ServerPlayer(ANetModulesDataAtlas.userInfo.joyId).unionId);
            lock (GameServer.Players.sync)
            {
                // The server no longer finds the alliance.
                Assert.Null(GameServer.Alliance.Find(union.id));
            }
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            // The tip's button closes the alliance screens.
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
            // Joins as a plain member of an alliance without a condition.
            Program.Tap("Button_join");
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));

            Program.Tap("allianceView(Clone)/btn_manage");
            // A plain member may not dissolve it.
            Assert.Null(TestGame.Find("dismiss"));
            Program.Tap("item_quit/btn_quit");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.unionId == 0, 5f));
            // Only the leader is left in the alliance on the server.
            Assert.Single(other.members);
            Assert.Equal(0, ServerPlayer(ANetModulesDataAtlas.userInfo.joyId).unionId);
        }
        // Starts an upgrade of the player's first building on the server (its timer runs 10 minutes).
        static GameServer.Building StartUpgrade(GameServer.Player player)
        {
            lock (GameServer.Players.sync)
            {
                // The player's first building in their first city; its timers are cleared so that
                // the upgrade timer is the only one.
                GameServer.Building building = player.cities[0].buildings[0];
                building.timers.Clear();
                // A "build" timer started now for 600 seconds.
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
                // A call for help gives a non-null result; the same call again gives null.
                Assert.NotNull(GameServer.Alliance.AskHelp(other, other.cities[0].id, building.dataBaseId));
                // One call for one run of the timer.
                Assert.Null(GameServer.Alliance.AskHelp(other, other.cities[0].id, building.dataBaseId));
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_help");
            Assert.True(AUIManager.IsDialogOpen("allianceHelpView"));
            Assert.Equal(other.name, TestGame.Find("player_name").GetComponent<Text>().text);
            // No one has helped yet: 0 of 5 helps.
            Assert.Equal("0/5", TestGame.Find("help_num").GetComponent<Text>().text);
            // Other members' calls have a help-all button.
            Assert.True(Active("btn_helpAll"));
            // "0/btn_help" is the help button of the first row.
            Program.Tap("0/btn_help");

            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1 && UnionInfo.UserUnion.helperInfoList[0].helperSize == 1, 5f));
            // The server records this player among the helpers of the call.
            Assert.Contains(ANetModulesDataAtlas.userInfo.joyId, union.helps[0].helpers);
            // One help takes helpSeconds off the timer's 600 seconds.
            Assert.Equal(600 - GameServer.Alliance.helpSeconds, building.timers[0].last);
            // Helped once: the call leaves this player's list.
            Assert.Empty(UnionInfo.UserUnion.GetUnionHelperList());
            // The screen shows its empty text instead of the row.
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
                // The player asks for help on their own building.
                Assert.NotNull(GameServer.Alliance.AskHelp(me, me.cities[0].id, building.dataBaseId));
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.helperInfoList.Count == 1, 5f));

            Program.Tap("allianceView(Clone)/btn_help");
            Assert.Equal(me.name, TestGame.Find("player_name").GetComponent<Text>().text);
            // No help-all button, and the row's own help button, found through help_num's parent,
            // is hidden.
            Assert.False(Active("btn_helpAll"));
            Assert.False(TestGame.Find("help_num").transform.parent.Find("btn_help").gameObject.activeSelf);
        }
        [Fact]
        public void AnotherAlliancesInformationAndMembersOpenFromTheSearchList()
        {
            GameServer.Union other = OtherAlliance(Unique("Owls"), UniqueShort(), "");
            // The alliance's first member is its leader.
            GameServer.Player leader = ServerPlayer(other.members[0].playerId);
            OpenAllianceList();
            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("btn_alliance"), 5f));
            // btn_alliance in the result row opens that alliance's info screen.
            Program.Tap("btn_alliance");

            Assert.True(AUIManager.IsDialogOpen("allianceInfoCheckView"));
            // The title is waited for, since the info comes from the server after the screen
            // opens.
            Assert.True(TestGame.RunUntil(() => TextIn("allianceInfoCheckView", "alliance_name") == "[" + other.shortName + "]" + other.name, 5f));
            Assert.Equal(leader.name, TextIn("allianceInfoCheckView", "name_allianceMaster"));
            Assert.Equal("1/50", TextIn("allianceInfoCheckView", "num_member"));
            // A player outside the alliance is offered an apply button.
            Assert.True(Active("btn_applyJoin"));
            Program.Tap("allianceInfoCheckView(Clone)/btn_member");
            Assert.True(TestGame.RunUntil(() => Active("heronameleft"), 5f));
            // The member list of that alliance shows its leader at the top.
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
            // A leader with another member taps dissolve; fifteen frames give the refusal time to
            // come back.
            Program.Tap("item_dismiss/dismiss");
            Program.RunFrames(15);

            Assert.Equal(union.id, ANetModulesDataAtlas.userInfo.unionId);
            Assert.Equal(2, union.members.Count);
            // Both sides keep the alliance and its two members, and the manage screen stays open.
            Assert.True(AUIManager.IsDialogOpen("allianceManageView"));
        }

        // Opens the member list of the player's alliance and the card of its plain member (the last group).
        static void OpenMemberCard()
        {
            Program.Tap("allianceView(Clone)/btn_manage");
            // Needs the alliance view open and exactly two members, as JoinedMember leaves them.
            Program.Tap("item_myAlliance/btn_myAlliance");
            Assert.True(TestGame.RunUntil(() => Active("btn_member") && TextIn("allianceInfoCheckView", "num_member") == "2/50", 5f));
            Program.Tap("allianceInfoCheckView(Clone)/btn_member");
            Assert.True(TestGame.RunUntil(() => Active("heronameleft"), 5f));
            // Opens the plain members' group; btn_cell is then the row of the one plain member.
            Program.Tap("member_list/content/5");
            Program.Tap("btn_cell");
            Assert.True(AUIManager.IsDialogOpen("allianceMemberInfoView"));
        }

        [Fact]
        public void TheLeaderAppointsAMemberMinister()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = JoinedMember(union);
            OpenMemberCard();
            Program.Tap("btn_appoint");
            Assert.True(AUIManager.IsDialogOpen("allianceAppointOffice"));
            // btn_General appoints the member to rank 3, as the server check shows.
            Program.Tap("btn_General");

            Assert.True(TestGame.RunUntil(() => TipShows("Appointed."), 5f));
            Assert.Equal(3, union.Member(other.id).rank);
            Program.Tap("btn_ok");
            // The tip's button closes both the appoint screen and the member card.
            Assert.False(AUIManager.IsDialogOpen("allianceAppointOffice"));
            Assert.False(AUIManager.IsDialogOpen("allianceMemberInfoView"));
            // GetLeader(3) lists the members of rank 3 from the client's data.
            Assert.Equal(3, UnionInfo.UserUnion.GetLeader(3)[0].rank);
        }

        [Fact]
        public void TheLeaderRemovesAMember()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = JoinedMember(union);
            OpenMemberCard();
            // Removing sends straight to the server; no tip is waited for.
            Program.Tap("btn_expel");

            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 1, 5f));
            Assert.Single(union.members);
            // The removed player's record on the server has no alliance.
            Assert.Equal(0, other.unionId);
        }

        [Fact]
        public void APlainMemberMayNotAppointOrRemove()
        {
            GameServer.Union other = OtherAlliance(Unique("Crows"), UniqueShort(), "");
            GameServer.Player member = OtherPlayer();
            long leaderId = other.members[0].playerId;
            lock (GameServer.Players.sync)
            {
                // A plain member joined on the server before this player comes in, so the client
                // ends with three members.
                GameServer.Alliance.Join(member, other);
            }
            OpenAllianceList();
            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("Button_join"), 5f));
            Program.Tap("Button_join");
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.memberList.Count == 3, 5f));

            // Sent straight from UnionInfo, not from the screens: appoint the member to rank 2,
            // remove the leader, remove the member.
            UnionInfo.SendAppointMessage(2, member.id);
            UnionInfo.SendKickMemberMessage(leaderId);
            UnionInfo.SendKickMemberMessage(member.id);
            Program.RunFrames(15);
            // Runs the game a second more so that any reply would have arrived; the result is
            // ignored.
            TestGame.RunUntil(() => false, 1f);
            // All three requests were refused: the member keeps rank 5 and no one left.
            Assert.Equal(5, other.Member(member.id).rank);
            Assert.Equal(3, other.members.Count);
        }

        [Fact]
        public void TheLeaderSetsARecruitConditionAndLettersAreRefused()
        {
            GameServer.Union union = FoundAlliance();
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_allianceSet/btn_allianceSet");
            Program.Tap("btn_recruit");
            Assert.True(AUIManager.IsDialogOpen("alliance_recruit"));
            Button save = TestGame.Find("btn_save").GetComponent<Button>();
            // Save stays grey until the limits are typed.
            Assert.False(save.interactable);

            Program.Tap("btn_off");
            // With a letter in it the whole text is refused and the field is left empty.
            Program.TypeText("levelInput 5x");
            Assert.Equal("", TestGame.Find("levelInput").GetComponent<InputField>().text);
            Assert.False(save.interactable);
            Program.TypeText("levelInput 5");
            Program.TypeText("powerInput 1000");
            // Save turns interactable once both numbers are typed.
            Assert.True(save.interactable);
            Program.Tap("btn_save");

            Assert.True(TestGame.RunUntil(() => TipShows("Recruitment changed."), 5f));
            // Level 5 and power 1000 are written into the condition string the server keeps.
            Assert.Equal("getBuilding('uid','0','CityCenter')>=5&&getFight('uid')>=1000", union.recruitCondition);
            // The client reads the level limit back out of the condition.
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.recruitLimitLevel == 5, 5f));
            Program.Tap("btn_ok");
            Assert.False(AUIManager.IsDialogOpen("alliance_recruit"));

            // a field left empty keeps the saved limit that its placeholder shows
            Program.Tap("btn_recruit");
            Program.Tap("btn_off");
            // Only the power is typed; the empty level field keeps 5.
            Program.TypeText("powerInput 2000");
            Program.Tap("btn_save");
            Assert.True(TestGame.RunUntil(() => union.recruitCondition == "getBuilding('uid','0','CityCenter')>=5&&getFight('uid')>=2000", 5f));
        }

        // Opens the invitation screen from the manage screen and searches players by name.
        static void SearchToInvite(string name)
        {
            Program.Tap("allianceView(Clone)/btn_manage");
            // From the manage screen's item_invite.
            Program.Tap("item_invite/Btn_allianceInvite");
            Assert.True(AUIManager.IsDialogOpen("allianceInvitationView"));
            Program.TypeText("name_input " + name);
            Program.Tap("allianceInvitationView(Clone)/btn_search");
            // Waits for a row with exactly the searched name, then opens that player's card.
            Assert.True(TestGame.RunUntil(() => Active("player_name") && TestGame.Find("player_name").GetComponent<Text>().text == name, 5f));
            Program.Tap("btn_cell");
            Assert.True(AUIManager.IsDialogOpen("alliancePlayerInfoView"));
        }

        [Fact]
        public void TheLeaderInvitesAPlayerFoundByName()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = OtherPlayer();
            SearchToInvite(other.name);
            Assert.Equal(other.name, TextIn("alliancePlayerInfoView", "player_name"));
            Program.Tap("btn_invitation");

            Assert.True(TestGame.RunUntil(() => TipShows("Invitation sent."), 5f));
            // The server lists the player among the alliance's invitations.
            Assert.True(TestGame.RunUntil(() => union.invites.Contains(other.id), 5f));
            Program.Tap("btn_ok");
            // The tip's button closes the player's card.
            Assert.False(AUIManager.IsDialogOpen("alliancePlayerInfoView"));
        }

        [Fact]
        public void AMemberOfAnotherAllianceCannotBeInvited()
        {
            // The other alliance is made first; its leader is the player to invite.
            GameServer.Union other = OtherAlliance(Unique("Lynx"), UniqueShort(), "");
            GameServer.Player leader = ServerPlayer(other.members[0].playerId);
            GameServer.Union union = FoundAlliance();
            SearchToInvite(leader.name);
            // No invitation button for a player already in an alliance.
            Assert.False(Active("btn_invitation"));
            // Sent straight to the server as well; it adds no invitation.
            UnionInfo.SendInviteMessage(leader.id);
            TestGame.RunUntil(() => false, 1f);
            Assert.Empty(union.invites);
        }

        // From the alliance screen: the science list, then the donation screen of the first science.
        static void OpenScienceDonation()
        {
            Program.Tap("allianceView(Clone)/btn_donate");
            Assert.True(AUIManager.IsDialogOpen("allianceScience_store"));
            // The first science of the list is "Harvest".
            Assert.Equal("Harvest", TestGame.Find("science_name").GetComponent<Text>().text);
            Program.Tap("btn_science");
            Assert.True(AUIManager.IsDialogOpen("allianceScience_donate"));
        }

        [Fact]
        public void DonatingToAScienceGivesItExperienceAndTheMemberARank()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            OpenScienceDonation();
            // Research_num reads experience over the experience of the level: 0 of 100.
            Assert.Equal("0/100", TextIn("allianceScience_donate", "panel_bg/Research_num"));
            // btn_research_1 is the first kind of donation.
            Program.Tap("btn_research_1");

            // One donation gives 10 experience, takes 1000 food from 5000, and adds 10 to the
            // member's score and to today's donation count.
            Assert.True(TestGame.RunUntil(() => TextIn("allianceScience_donate", "panel_bg/Research_num") == "10/100", 5f));
            Assert.Equal(10, union.sciences[0].exp);
            Assert.Equal(10, union.Member(me.id).score);
            Assert.Equal(5000 - 1000, me.cities[0].resources["food"]);
            Assert.Equal(10, UnionInfo.UserUnion.GetUserSelf().scienceDonationDaily);

            // Closes the donation screen directly, not by its button.
            AUIManager.CloseDialog("allianceScience_donate");
            Program.Tap("btn_rank");
            Assert.True(AUIManager.IsDialogOpen("alliance_donateList"));
            // The contribution list shows this player with 10.
            Assert.Equal(me.name, TestGame.Find("hero_name").GetComponent<Text>().text);
            Assert.Equal("10", TestGame.Find("num_contribute").GetComponent<Text>().text);
        }

        [Fact]
        public void ADonationNeedsItsResource()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            // Only the client's food drops to 500, below the 1000 the donation takes, so its
            // screen asks to buy the rest with gold.
            ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic["food"] = 500;
            OpenScienceDonation();
            Program.Tap("btn_research_1");
            Assert.True(TestGame.RunUntil(() => TipShows("Not enough resources. Buy what is missing with gold?"), 5f));
            lock (GameServer.Players.sync)
            {
                // The server also gets 500 food, and its Donate refuses; the science gains
                // nothing.
                me.cities[0].resources["food"] = 500;
                Assert.False(GameServer.Alliance.Donate(me, union.sciences[0].id, 1));
            }
            Assert.Equal(0, union.sciences[0].exp);
        }

        [Fact]
        public void TheLeaderRaisesAFullScience()
        {
            GameServer.Union union = FoundAlliance();
            lock (GameServer.Players.sync)
            {
                // Experience is set to 300 on the server and pushed, so the client sees the
                // science as full.
                union.sciences[0].exp = 300;
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList.Count == 1 && UnionInfo.UserUnion.scienceList[0].curExp == 300, 5f));
            Program.Tap("allianceView(Clone)/btn_donate");
            // btn_research of a full science opens the upgrade screen.
            Program.Tap("btn_research");
            Assert.True(AUIManager.IsDialogOpen("allianceScience_upgrade"));
            // The next level is 1, so the science is at level 0.
            Assert.Equal("1", TextIn("allianceScience_upgrade", "num_nextLevel"));
            Program.Tap("btn_upgrade");

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("allianceScience_upgrade"), 5f));
            // The server records which science is rising.
            Assert.Equal(union.sciences[0].id, union.levelUpScience);
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList[0].isLevelUp, 5f));
            // Its time is up: the next push brings the new level.
            lock (GameServer.Players.sync)
            {
                // Moving the timer's start back 60 seconds makes it run out; the next push
                // finishes the level.
                union.levelUpTimer.start -= 60;
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList[0].level == 1, 5f));
            // The new level starts from 0 experience.
            Assert.Equal(0, union.sciences[0].exp);
        }

        [Fact]
        public void AScienceLevelUpEndsOnItsOwnWhenItsTimeIsUp()
        {
            GameServer.Union union = FoundAlliance();
            // The level's time is read before it is changed, to put it back.
            long seconds = GameServer.Alliance.scienceSeconds[0];
            lock (GameServer.Players.sync)
            {
                union.sciences[0].exp = 300;
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList.Count == 1 && UnionInfo.UserUnion.scienceList[0].curExp == 300, 5f));
            // The table is static and shared by every test, so it is restored in the finally block
            // whatever happens.
            GameServer.Alliance.scienceSeconds[0] = 1;
            try
            {
                // The request is sent straight from UnionInfo.
                UnionInfo.SendScienceLevelUpMessage(union.sciences[0].id);
                Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList[0].isLevelUp, 5f));
                Program.Tap("allianceView(Clone)/btn_donate");
                Assert.True(Active("panel_upgrading"));
                // While the science rises, the store shows it upgrading, not unlocked or at its
                // maximum.
                Assert.False(Active("Panel_unlock") || Active("Panel_max"));
                AUIManager.CloseDialog("allianceScience_store");
                // nothing is asked: the server ends it when its time is up and pushes the sciences
                Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList[0].level == 1 && !UnionInfo.UserUnion.scienceList[0].isLevelUp, 5f));
            }
            finally
            {
                // Restores the level's time for the tests that follow.
                GameServer.Alliance.scienceSeconds[0] = seconds;
            }
        }

        [Fact]
        public void RaisingAFullScienceFromItsDonationScreenClosesTheWaitingSpinner()
        {
            GameServer.Union union = FoundAlliance();
            lock (GameServer.Players.sync)
            {
                // 250 experience, short of full.
                union.sciences[0].exp = 250;
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.scienceList.Count == 1 && UnionInfo.UserUnion.scienceList[0].curExp == 250, 5f));
            OpenScienceDonation();
            // the gold donation fills it: the screen offers the level-up
            Program.Tap("btn_research_3");
            Assert.True(TestGame.RunUntil(() => Active("panel_lvlUp"), 5f));
            Program.Tap("panel_lvlUp/btn_upgrade");
            // Raising opens the waiting spinner until the reply.
            Assert.True(AUIManager.IsDialogOpen("SpinnerSun"));

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("allianceScience_donate"), 5f));
            Assert.Equal(union.sciences[0].id, union.levelUpScience);
            // The reply closes the donation screen and the spinner too.
            Assert.False(AUIManager.IsDialogOpen("SpinnerSun"));
        }

        [Fact]
        public void APlainMemberCannotRaiseAScience()
        {
            GameServer.Union other = OtherAlliance(Unique("Moles"), UniqueShort(), "");
            GameServer.Player member = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(member, other);
                // The science is full before the player joins, so the client sees it so.
                other.sciences[0].exp = 300;
            }
            OpenAllianceList();
            Program.TypeText("input_search " + other.name);
            Program.Tap("allianceListView(Clone)/btn_search");
            Assert.True(TestGame.RunUntil(() => UnionInfo.searchUnionResult.Count == 1 && Active("Button_join"), 5f));
            Program.Tap("Button_join");
            Assert.True(TestGame.RunUntil(() => Active("tips_text"), 5f));
            Program.Tap("btn_ok");
            Program.Tap("allianceView(Clone)/btn_donate");
            Program.Tap("btn_research");
            // A plain member's screen has no upgrade button.
            Assert.False(Active("btn_upgrade"));
            // Sent straight to the server, and refused: no science is rising.
            UnionInfo.SendScienceLevelUpMessage(other.sciences[0].id);
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal("", other.levelUpScience);
        }

        // Founds an alliance whose founder has the contribution given, and opens its store.
        static GameServer.Union OpenStore(long score)
        {
            GameServer.Union union = FoundAlliance();
            lock (GameServer.Players.sync)
            {
                // The founder is members[0]; their contribution is set and pushed.
                union.members[0].score = score;
                GameServer.Alliance.PushToMembers(union);
            }
            // Waits for the client to show the score and the two goods of the store.
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.GetUserSelf().score == score && UnionInfo.shopGoodsInfoList.Count == 2, 5f));
            Program.Tap("allianceView(Clone)/btn_store");
            Assert.True(AUIManager.IsDialogOpen("alliance_store"));
            return union;
        }

        [Fact]
        public void AMemberBuysInTheStoreWithHisContributionAndSeesTheRecord()
        {
            GameServer.Union union = OpenStore(100);
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            // Items the player may already hold, or 0.
            long had = GameServer.Items.Find(me, "steel_1") != null ? GameServer.Items.Find(me, "steel_1").count : 0;
            Assert.Equal("Steel ingot", TestGame.Find("item_name1").GetComponent<Text>().text);
            // Steel ingot costs 20.
            Assert.Equal("20", TestGame.Find("item_prize_num1").GetComponent<Text>().text);
            Program.Tap("panel_itemcell1/btn_itemcell1");
            Assert.True(AUIManager.IsDialogOpen("alliance_storeBuy"));
            Program.TypeText("num_input 2");
            // Two of them cost 2 × 20 = 40.
            Assert.Equal("40", TextIn("alliance_storeBuy", "prize_num"));
            Program.Tap("btn_buy");

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("alliance_storeBuy"), 5f));
            Assert.False(AUIManager.IsDialogOpen("SpinnerSun"));
            // 100 − 40 = 60 contribution left.
            Assert.Equal(60, union.Member(me.id).score);
            // The alliance's stock of the good falls by two, and the player's item count rises by
            // two.
            Assert.Equal(GameServer.Alliance.goodsStock - 2, union.goods["steel_1"]);
            Assert.Equal(had + 2, GameServer.Items.Find(me, "steel_1").count);
            Assert.Equal("60", TextIn("alliance_store", "num_allianceHonor"));
            // The store's screen shows the new score and stock.
            Assert.Equal((GameServer.Alliance.goodsStock - 2).ToString(), TestGame.Find("item_num1").GetComponent<Text>().text);

            Program.Tap("btn_record");
            Assert.True(AUIManager.IsDialogOpen("alliance_buyRecord"));
            // The record names the buyer, count and good.
            Assert.Equal(me.name + " bought 2 Steel ingot", TestGame.Find("text_record").GetComponent<Text>().text);
        }

        [Fact]
        public void GoodsAboveTheAlliancesLevelOrPriceCannotBeBought()
        {
            GameServer.Union union = OpenStore(10);
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            // modify_userName needs alliance level 2.
            Assert.True(Active("panel_suo2"));
            Program.Tap("panel_itemcell1/btn_itemcell1");
            // A score of 10 is below the price of 20, so buy stays grey.
            Assert.False(TestGame.Find("btn_buy").GetComponent<Button>().interactable);
            lock (GameServer.Players.sync)
            {
                // The server refuses the same buy; with 1000 contribution the locked good is still
                // refused at level 1.
                Assert.Null(GameServer.Alliance.Buy(me, "steel_1", 1));
                union.members[0].score = 1000;
                Assert.Null(GameServer.Alliance.Buy(me, "modify_userName", 1));
            }
            // The stock is unchanged.
            Assert.Equal(GameServer.Alliance.goodsStock, union.goods["steel_1"]);
        }

        [Fact]
        public void TheLeaderRaisesTheAllianceWithItsPoints()
        {
            GameServer.Union union = FoundAlliance();
            lock (GameServer.Players.sync)
            {
                // 600 points on the server, pushed to the client.
                union.donation = 600;
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.donation == 600, 5f));
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_upgrade/btn_upgrade");
            Assert.True(AUIManager.IsDialogOpen("allianceUpgradeView"));
            // The next level allows 60 members.
            Assert.Equal("60", TestGame.Find("num_memberMAX2").GetComponent<Text>().text);
            Assert.True(TestGame.Find("allianceUpgradeView(Clone)").transform.Find("panel_upgrade/btn_upgrade").GetComponent<Button>().interactable);
            Program.Tap("panel_upgrade/btn_upgrade");

            Assert.True(TestGame.RunUntil(() => TipShows("The alliance rose a level."), 5f));
            Assert.Equal(2, union.level);
            // Rising to level 2 costs 500 of the 600 points, so 100 remain.
            Assert.Equal(100, union.donation);
            // The client sees the new level and size.
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.level == 2 && UnionInfo.UserUnion.maxSize == 60, 5f));
            Program.Tap("btn_ok");
            Assert.False(AUIManager.IsDialogOpen("allianceUpgradeView"));
        }

        [Fact]
        public void TooFewPointsLeaveTheUpgradeGrey()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_upgrade/btn_upgrade");
            // After founding, the points fall short and the button is grey.
            Assert.False(TestGame.Find("allianceUpgradeView(Clone)").transform.Find("panel_upgrade/btn_upgrade").GetComponent<Button>().interactable);
            lock (GameServer.Players.sync)
            {
                // The server refuses too, and the level stays 1.
                Assert.False(GameServer.Alliance.LevelUp(me));
            }
            Assert.Equal(1, union.level);
        }

        [Fact]
        public void AMemberOpensAnAllianceGiftAndClearsAnExpiredOne()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            lock (GameServer.Players.sync)
            {
                // A gift of box_starter that lasts 3600 seconds.
                GameServer.Alliance.AddGift(union, "box_starter", 3600);
            }
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.unionGiftSet.gifts.Count == 1, 5f));
            long had = GameServer.Items.Find(me, "box_starter") != null ? GameServer.Items.Find(me, "box_starter").count : 0;
            Program.Tap("allianceView(Clone)/btn_gift");
            Assert.True(AUIManager.IsDialogOpen("allianceGiftView"));
            Assert.True(Active("Btn_open"));
            Program.Tap("Btn_open");

            // The opened gift leaves the list and the open button goes.
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.unionGiftSet.gifts.Count == 0 && !Active("Btn_open"), 5f));
            Assert.Equal(had + 1, GameServer.Items.Find(me, "box_starter").count);
            // The alliance's gift experience grew by one gift's worth.
            Assert.Equal(GameServer.Alliance.giftExp, union.giftExp);

            // A gift whose time is up can only be cleared.
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.AddGift(union, "box_starter", 3600);
                // The second gift's start moves back 7200 seconds, past its 3600, so it has run
                // out.
                union.Gifts(me.id)[0].timer.start -= 7200;
                // Opening it is refused; the push lets the client show it as expired.
                Assert.Null(GameServer.Alliance.OpenGifts(me, new System.Collections.Generic.List<string> { union.Gifts(me.id)[0].id }));
                GameServer.Alliance.PushToMembers(union);
            }
            Assert.True(TestGame.RunUntil(() => Active("Btn_clear"), 5f));
            Program.Tap("Btn_clear");
            Assert.True(TestGame.RunUntil(() => UnionInfo.UserUnion.unionGiftSet.gifts.Count == 0, 5f));
            // Clearing removes it without adding an item.
            Assert.Empty(union.Gifts(me.id));
            Assert.Equal(had + 1, GameServer.Items.Find(me, "box_starter").count);
        }

        [Fact]
        public void FoodDonatedFillsTheAllianceTaskAndAMemberTakesItsBox()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Program.Tap("allianceView(Clone)/btn_task");
            Assert.True(AUIManager.IsDialogOpen("allianceTaskView"));
            Assert.True(TestGame.RunUntil(() => Active("heroName"), 5f));
            Assert.Equal("Stock the granary", TestGame.Find("heroName").GetComponent<Text>().text);
            // The task shows progress out of 5000.
            Assert.Equal("0/5000", TestGame.Find("number_slider").GetComponent<Text>().text);
            AUIManager.CloseDialog("allianceTaskView");

            // A food donation to the science counts for the task.
            OpenScienceDonation();
            // A food donation of 1000 fills the first box's step, so one prize is ready.
            Program.Tap("btn_research_1");
            Assert.True(TestGame.RunUntil(() => UnionTask.availablePrizeCount == 1, 5f));
            Assert.Equal(1000, union.taskProgress);
            AUIManager.CloseDialog("allianceScience_donate");
            AUIManager.CloseDialog("allianceScience_store");

            long had = GameServer.Items.Find(me, "steel_1") != null ? GameServer.Items.Find(me, "steel_1").count : 0;
            Program.Tap("allianceView(Clone)/btn_task");
            // The reopened task screen shows the new progress.
            Assert.True(TestGame.RunUntil(() => Active("number_slider") && TestGame.Find("number_slider").GetComponent<Text>().text == "1000/5000", 5f));
            // Taking the first box opens it on screen and gives one steel ingot.
            Program.Tap("box1/btn_box");
            Assert.True(TestGame.RunUntil(() => UnionTask.availablePrizeCount == 0, 5f));
            Transform cell = TestGame.Find("allianceTaskView(Clone)").transform.Find("Panel_city/store_list/Grid/0");
            Assert.True(cell.Find("giftPanel/box1/image_boxopen").gameObject.activeSelf);
            Assert.Equal(had + 1, GameServer.Items.Find(me, "steel_1").count);
            // the next box, not reached, shows what it holds
            Program.Tap("box2/btn_box");
            // A box not reached opens its contents instead.
            Assert.True(AUIManager.IsDialogOpen("prizeInfo"));
            Assert.Equal("x2", TestGame.Find("prize_item_num").GetComponent<Text>().text);
            lock (GameServer.Players.sync)
            {
                // Taken once; the next box is not reached.
                Assert.Null(GameServer.Alliance.TakeTaskBoxes(me, 0));
                Assert.Null(GameServer.Alliance.TakeTaskBoxes(me, 1));
            }
        }

        [Fact]
        public void TheLeaderChangesTheAllianceFlagForGold()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_checkFlag/btn_checkFlag");
            Assert.True(AUIManager.IsDialogOpen("allianceFlagView"));
            // Changing the flag costs 100 gold.
            Assert.Equal("100", TestGame.Find("num_gold").GetComponent<Text>().text);
            Button revise = TestGame.Find("btn_revise").GetComponent<Button>();
            // Revise stays grey until another flag is chosen.
            Assert.False(revise.interactable);
            Transform grid = TestGame.Find("allianceFlagView(Clone)").transform.Find("flag_list/Grid");
            Transform blue = null;
            // Finds the row whose mapper names allianceFlag_blue; the last match wins.
            for (int i = 0; i < grid.childCount; i++)
            {
                if (grid.GetChild(i).GetComponent<ViewUnionFlagMapper>().flagName == "allianceFlag_blue")
                {
                    blue = grid.GetChild(i);
                }
            }
            // A tap on the row's icon chooses that flag.
            Program.Tap("flag_list/Grid/" + blue.name + "/flag_icon");
            Assert.True(revise.interactable);
            Program.Tap("btn_revise");

            Assert.True(TestGame.RunUntil(() => TipShows("The alliance flag changed."), 5f));
            Assert.Equal("allianceFlag_blue", union.flagIcon);
            // 500 − 300 for founding − 100 for the flag.
            Assert.Equal(500 - 300 - 100, me.money);
            Assert.Equal("allianceFlag_blue", UnionInfo.UserUnion.flagIcon);
            Program.Tap("btn_ok");
            Assert.False(AUIManager.IsDialogOpen("allianceFlagView"));
        }

        [Fact]
        public void TheFlagNeedsGoldAndAnOfficer()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            GameServer.Player member = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(member, union);
                // A plain member is refused; so is the leader with 50 gold, below the 100 cost.
                Assert.False(GameServer.Alliance.ChangeFlag(member, "allianceFlag_blue"));
                me.money = 50;
                Assert.False(GameServer.Alliance.ChangeFlag(me, "allianceFlag_blue"));
            }
            // The flag stays allianceFlag_red and no gold is taken.
            Assert.Equal("allianceFlag_red", union.flagIcon);
            Assert.Equal(50, me.money);
        }

        [Fact]
        public void TheNewsTellWhoJoinedAndLeft()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(other, union);
                // The push brings the news of the join.
                GameServer.Alliance.PushToMembers(union);
            }
            // The news entry holds the player's name as its parameter.
            Assert.True(TestGame.RunUntil(() => UnionInfo.unionNewsList.Count == 1 && UnionInfo.unionNewsList[0].paramsList == other.name, 5f));
            Program.Tap("allianceView(Clone)/btn_news");
            Assert.True(AUIManager.IsDialogOpen("allianceNewsView"));
            Transform cell = TestGame.Find("allianceNewsView(Clone)").transform.Find("news_list/Grid/0");
            Assert.Equal(other.name + " joined the alliance.", cell.Find("Panel_Declaration/info").GetComponent<Text>().text);
        }

        [Fact]
        public void TheVerificationSendsTheAccountAndRefusesAnEmptyOne()
        {
            FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Program.Tap("allianceView(Clone)/btn_manage");
            Program.Tap("item_verification/btn_verification");
            Assert.True(AUIManager.IsDialogOpen("allianceVerificationView"));
            // Sending an empty account is refused with a tip.
            Program.Tap("type1_button");
            Assert.True(TestGame.RunUntil(() => TipShows("Enter the account."), 5f));
            Program.Tap("btn_ok");

            Program.TypeText("inputfield1 lions_official");
            Program.Tap("type1_button");
            // The server keeps the account under that verification's type.
            Assert.True(TestGame.RunUntil(() => me.verifications.ContainsKey("wechat_union"), 5f));
            Assert.Equal("lions_official", me.verifications["wechat_union"].account);
        }

        // Builds the flagpole (Banner) on slot 4 with gold, as the city builds, and opens its country flag screen.
        static BuildingInfo BuildFlagpole()
        {
            // Another prefix than the alliance tests' names.
            TestGame.RegisterAndLogIn("flag");
            if (Active("tips_text"))
            {
                Program.Tap("btn_ok");
            }
            // 04_4 is slot 4 of the city.
            Program.Tap("04_4");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("buildView"), 5f));
            // The third building of the list is the flagpole.
            Program.Tap("list/2/btn_buildCell");
            Program.Tap("btn_buildFast");
            // Built at once for gold; waits for it at level 1.
            Assert.True(TestGame.RunUntil(() => ZaldeVexTools.GetBuildingInfo("Banner") != null && ZaldeVexTools.GetBuildingInfo("Banner").level == 1, 5f));
            Program.Tap("buildView(Clone)/btn_close");
            BuildingInfo banner = ZaldeVexTools.GetBuildingInfo("Banner");
            // Taps its slot by the building's database id to open its menu.
            Program.Tap("slotLayer/" + banner.dataBaseId);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialog"), 5f));
            Program.Tap("btn_countryFlag");
            Assert.True(AUIManager.IsDialogOpen("CountryFlagView"));
            return banner;
        }

        // The reply to the flag request (ViewCountryFlagLogic's result: 0 changed); 255 until it comes.
        static System.Reflection.FieldInfo flagResult = typeof(ViewCountryFlagLogic).GetField("result", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

        [Fact]
        public void TheFlagpoleFliesTheChosenCountryFlag()
        {
            BuildFlagpole();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            Button replace = TestGame.Find("btn_replace").GetComponent<Button>();
            Assert.False(replace.interactable);
            // The change is free.
            Assert.Equal("Free", TestGame.Find("price_replaceflag").GetComponent<Text>().text);
            // the flags but the one flown (the eagle), by their order
            Assert.Equal("United States", TextIn("CountryFlagView", "project_list/Grid/1/btn_cell/name"));
            // Choosing a row enables replace.
            Program.Tap("project_list/Grid/1/btn_cell");
            Assert.True(replace.interactable);
            Program.Tap("btn_replace");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("CountryFlagView"), 5f));
            // The server stores the flag's code.
            Assert.Equal("US", me.nationalFlag);
            // the city flies it on the world map
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            // The map's castle shows the new flag.
            Assert.Equal("US", AWorldMapLogic.instance.myMainCastle.worldObject.GetFlag());
        }

        [Fact]
        public void AFlagNeedsABuiltFlagpole()
        {
            BuildingInfo banner = BuildFlagpole();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            lock (GameServer.Players.sync)
            {
                // The flagpole is removed on the server only; the client still shows its screen.
                me.cities[0].buildings.RemoveAll(b => b.dataBaseId == banner.dataBaseId);
            }
            Program.Tap("project_list/Grid/0/btn_cell");
            // 255 marks "no reply yet", so the wait below sees when the reply lands.
            flagResult.SetValue(null, (byte)255);
            Program.Tap("btn_replace");
            Assert.True(TestGame.RunUntil(() => (byte)flagResult.GetValue(null) != 255, 5f));
            // The reply is 1: refused.
            Assert.Equal(1, (byte)flagResult.GetValue(null));
            Assert.True(AUIManager.IsDialogOpen("CountryFlagView"));
            // The screen stays and the flag is still the first one.
            Assert.Equal("tercel", me.nationalFlag);
        }

        [Fact]
        public void ARallyOnAnotherPlayersCityShowsInTheAllianceWar()
        {
            FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            GameServer.Player enemy = OtherPlayer();
            // The enemy's city, in tile coordinates.
            Vector2 enemyCity = MapTool.Position2Coordinate(enemy.cities[0].position);
            // the rally as the gathering's 5-minute button sets it and the march's confirmation sends it, on the tapped city
            ANetModulesDataAtlas.currentWorldObject = new WorldEmptyLand(enemyCity);
            ViewExpeditionDetailLogic.selectTroop = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[1];
            // A rally with a gathering time of "300", the 5-minute button.
            ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Mass, null, "300", null);
            ViewConfirmExpeditionLogic.Expedition();
            // The troop is busy once the server has it marching.
            Assert.True(TestGame.RunUntil(() => Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[1].BusyInWorld(), 5f));

            // In an alliance, the HUD's button opens allianceView directly.
            Program.Tap("btn_uni");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            Program.Tap("allianceView(Clone)/btn_war");
            Assert.True(AUIManager.IsDialogOpen("allianceWarInfoView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("allianceWarInfoView(Clone)").transform.Find("war_list/Grid/0") != null, 5f));
            Transform cell = TestGame.Find("allianceWarInfoView(Clone)").transform.Find("war_list/Grid/0");
            Assert.Equal(enemy.name, cell.Find("name_target").GetComponent<Text>().text);
            Assert.Equal(string.Format("({0},{1})", (int)enemyCity.x, (int)enemyCity.y), cell.Find("coordinate_target").GetComponent<Text>().text);
            // One of the alliance's troops is gathering.
            Assert.Equal("1", cell.Find("num_Aggregationing_we").GetComponent<Text>().text);
            // the gathering counts down from 5 minutes
            Assert.False(cell.Find("panel_marchTime").gameObject.activeSelf);
            // Within 5 seconds the 300-second gathering shows under four minutes left.
            Assert.True(TestGame.RunUntil(() => cell.Find("panel_aggregationTime/time_Aggregationing").GetComponent<Text>().text.StartsWith("00:04:"), 5f));

            // its detail: the leader's troop in the first of its grids
            Program.Tap("war_list/Grid/0/btn_warInfo");
            Assert.True(AUIManager.IsDialogOpen("allianceWarDetailView"));
            Transform troops = TestGame.Find("allianceWarDetailView(Clone)").transform.Find("troops_list");
            ViewWarInfoTroopsMapper[] grids = troops.GetComponentsInChildren<ViewWarInfoTroopsMapper>();
            // Five troop grids: the first holds the leader's troop, and four are locked.
            Assert.Equal(5, grids.Length);
            Assert.Equal(me.name, grids[0].transform.Find("panel_member/name_player").GetComponent<Text>().text);
            Assert.Equal(4, Array.FindAll(grids, g => g.transform.Find("panel_lock").gameObject.activeSelf).Length);
        }

        [Fact]
        public void ARallyNeedsAnAllianceAnotherAlliancesCityAndAGatheringTime()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            GameServer.Player ally = OtherPlayer();
            GameServer.Player loner = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Alliance.Join(ally, union);
                GameServer.TroopGroupState troop = new GameServer.TroopGroupState();
                // Refused for a target in the same alliance, for a gathering time of 120, and for
                // a leader outside any alliance.
                Assert.False(GameServer.AllianceWar.StartRally(null, me, troop, ally.cities[0].position, "300"));
                Assert.False(GameServer.AllianceWar.StartRally(null, me, troop, loner.cities[0].position, "120"));
                Assert.False(GameServer.AllianceWar.StartRally(null, loner, troop, me.cities[0].position, "300"));
                // No rally of this player or the loner was kept.
                Assert.DoesNotContain(GameServer.AllianceWar.rallies, r => r.leaderId == me.id || r.leaderId == loner.id);
            }
        }

        // Opens the menu of the map's NPC city (as a tap on its tile does) and taps its alliance buildings button.
        static void OpenCityBuildings()
        {
            Program.Tap("btn_world");
            Assert.True(TestGame.RunUntil(() => ASceneManager.Instance.isInWorld && AWorldMapLogic.instance.myMainCastle != null, 10f));
            // The NPC city's tile and its key in the map's cache.
            Vector2 tile = MapTool.Position2Coordinate(GameServer.Kingdom.npcCityPosition);
            long key = MapTool.MakeKey(tile);
            // Asks the map for that one tile and waits until it holds the alliance city.
            AWorldMapLogic.instance.RequestVisibleBuilding((int)tile.x, (int)tile.y, 1, 1);
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.tileInfoDic.ContainsKey(key) && AWorldMapLogic.instance.tileInfoDic[key].worldObject is WorldUnionCity, 5f));
            ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            // The world menu reads the selected object and a tile detail, set here as a tap on the
            // tile would.
            ANetModulesDataAtlas.currentTileDetailInfo = new TileDetailInfo();
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, null);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("modulesDialogWorld"), 5f));
            // The button whose DataBind is module p_NCityFunction; it is tapped by its object's
            // name.
            DataBind button = Array.Find(TestGame.Find("modulesDialogWorld12(Clone)").GetComponentsInChildren<DataBind>(), b => b.isModule && b.moduleID == "p_NCityFunction");
            Program.Tap(button.gameObject.name);
            Assert.True(AUIManager.IsDialogOpen("allianceBuilding_view"));
        }

        [Fact]
        public void TheAlliancesCityListsItsBuildingsAndAMemberBuildsOne()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.WorldObject city;
            lock (GameServer.Players.sync)
            {
                // the alliance holds the map's NPC city, as a member's march takes it (Kingdom.Take)
                GameServer.Kingdom.EnsureCities();
                city = GameServer.World.ObjectAt(GameServer.Kingdom.npcCityPosition);
                // The alliance holds the city.
                city.unionId = union.id;
                // the land of an earlier test's alliance is free again
                GameServer.AllianceLands.buildings.Remove(city.id);
                // 150 points, enough for one depot at 100.
                union.donation = 150;
            }
            // The alliance screen is closed before going to the world.
            Program.Tap("allianceView(Clone)/btn_close");
            OpenCityBuildings();
            Transform view = TestGame.Find("allianceBuilding_view(Clone)").transform;
            Assert.True(TestGame.RunUntil(() => view.Find("panel_lists/list_depot/0") != null, 5f));
            Transform cell = view.Find("panel_lists/list_depot/0");
            Assert.Equal("Alliance DepotLv.1", cell.Find("alliancebuild_name").GetComponent<Text>().text);
            Assert.Equal("100", cell.Find("mark_nmb").GetComponent<Text>().text);
            // The depot costs 100, and its construct panel shows.
            Assert.True(cell.Find("panel_construct").gameObject.activeSelf);

            // the build button places the depot on the city, where it may not stand; the camera over it (as a drag of the
            // map brings it), a drag of it two tiles on, onto the city's land, and the placement's confirmation sends it there
            Program.Tap("panel_lists/list_depot/0/panel_construct/Btn_build");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("ConstructionSureTip"), 5f));
            WorldContructionObject placement = WorldFoundtionGestureEvent.Instance.constructionComponent;
            // Centres the camera on the placed depot, so the drag runs on the screen.
            Vector3 at = placement.dragObj.transform.position;
            Camera.main.transform.position = new Vector3(at.x, at.y, Camera.main.transform.position.z);
            Program.RunFrames(1);
            // The tile two positions on from the city.
            int tile = GameServer.Kingdom.npcCityPosition + 2;
            Vector2 target = MapTool.Position2Coordinate(tile);
            Vector3 from = Camera.main.WorldToScreenPoint(at);
            // Screen point of the target tile plus the placement's offset, moved by the difference
            // between the drag object's world and local positions.
            Vector3 to = Camera.main.WorldToScreenPoint((Vector3)(MapTool.Tile2World(target) + placement.getOffest()) + (at - placement.dragObj.transform.localPosition));
            // Drags by the difference of the two screen points.
            Program.WorldGesture("drag", (int)(to.x - from.x) + " " + (int)(to.y - from.y));
            Assert.Equal(target, WorldFoundtionGestureEvent.Instance.endPlacePos);
            Program.RunFrames(1);
            Program.Tap("ConstructionSureTip(Clone)/Btn_sure");
            // 150 − 100 = 50 points left.
            Assert.True(TestGame.RunUntil(() => union.donation == 50, 5f));
            Program.Tap("allianceBuilding_view(Clone)/btn_close");
            OpenCityBuildings();
            Func<Transform> depot = () => TestGame.Find("allianceBuilding_view(Clone)").transform.Find("panel_lists/list_depot/0");
            // The reopened list shows the depot under construction.
            Assert.True(TestGame.RunUntil(() => depot() != null && depot().Find("panel_construction").gameObject.activeSelf, 5f));
            Assert.StartsWith("00:", depot().Find("panel_construction/building_time").GetComponent<Text>().text);
            // The depot stands on the target tile's row.
            Assert.Equal("Y:" + (int)MapTool.Position2Coordinate(tile).y, depot().Find("panel_coordinate/Coordinate_Y").GetComponent<Text>().text);
        }

        [Fact]
        public void AnAllianceBuildingNeedsTheCityPointsAndAFreeTileOfItsLand()
        {
            GameServer.Union union = FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            GameServer.Player loner = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Kingdom.EnsureCities();
                int cityAt = GameServer.Kingdom.npcCityPosition;
                GameServer.World.ObjectAt(cityAt).unionId = union.id;
                GameServer.AllianceLands.buildings.Remove(GameServer.World.ObjectAt(cityAt).id);
                union.donation = 50;
                // 50 points are short of 100.
                Assert.False(GameServer.AllianceLands.Build(me, cityAt, cityAt + 1, "union_depot"));
                union.donation = 500;
                Assert.False(GameServer.AllianceLands.Build(loner, cityAt, cityAt + 1, "union_depot"));
                // Refused for a player outside the alliance, for a tile nine positions off, and
                // for the city's own tile.
                Assert.False(GameServer.AllianceLands.Build(me, cityAt, cityAt + 9, "union_depot"));
                Assert.False(GameServer.AllianceLands.Build(me, cityAt, cityAt, "union_depot"));
                Assert.True(GameServer.AllianceLands.Build(me, cityAt, cityAt + 1, "union_depot"));
                // one depot a land
                Assert.False(GameServer.AllianceLands.Build(me, cityAt, cityAt + 3, "union_depot"));
                // Only the one built took 100 of the 500.
                Assert.Equal(400, union.donation);
            }
        }

        [Fact]
        public void TakingTheNpcCityGivesTheAllianceAWarReport()
        {
            FoundAlliance();
            GameServer.Player me = ServerPlayer(ANetModulesDataAtlas.userInfo.joyId);
            // no report yet: the war screen's report button opens nothing
            Program.Tap("allianceView(Clone)/btn_war");
            // With no report, the button opens nothing.
            Program.Tap("btn_report");
            Assert.False(AUIManager.IsDialogOpen("allianceWarReportView"));
            Program.Tap("allianceWarInfoView(Clone)/btn_close");

            // the first troop marches on the map's NPC city, held by nobody, from a city four tiles off it
            int home;
            lock (GameServer.Players.sync)
            {
                GameServer.Kingdom.EnsureCities();
                // Nobody holds the city.
                GameServer.World.ObjectAt(GameServer.Kingdom.npcCityPosition).unionId = 0;
                home = me.cities[0].position;
                // Moves the player's city 4 positions off it, and keeps the old position to
                // restore it.
                me.cities[0].position = GameServer.Kingdom.npcCityPosition + 4;
            }
            ANetModulesDataAtlas.currentWorldObject = new WorldEmptyLand(MapTool.Position2Coordinate(GameServer.Kingdom.npcCityPosition));
            ViewExpeditionDetailLogic.selectTroop = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[1];
            // A plain march on the city.
            ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
            ViewConfirmExpeditionLogic.Expedition();
            // The march ends in a report for the alliance.
            Assert.True(TestGame.RunUntil(() => UnionInfo.battleReportList.Count == 1, 10f));
            lock (GameServer.Players.sync)
            {
                // Restores the city's position.
                me.cities[0].position = home;
            }

            // the march closed the alliance's screens: open them again from the HUD
            Program.Tap("btn_uni");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("allianceView"), 5f));
            Program.Tap("allianceView(Clone)/btn_war");
            Program.Tap("btn_report");
            Assert.True(AUIManager.IsDialogOpen("allianceWarReportView"));
            Transform cell = TestGame.Find("allianceWarReportView(Clone)").transform.Find("aid_list/0");
            // The attacker is shown as "[SHORT]name"; the defender is the city, and the result is
            // a victory.
            Assert.Equal("[" + UnionInfo.UserUnion.shortName + "]" + me.name, cell.Find("heroName_attacker").GetComponent<Text>().text);
            Assert.Equal("Iron Hold", cell.Find("heroName_defender").GetComponent<Text>().text);
            Assert.Equal("Victory", cell.Find("attacker_result").GetComponent<Text>().text);
            Assert.False(cell.Find("text_fail_2").gameObject.activeSelf);
        }
    }
}
