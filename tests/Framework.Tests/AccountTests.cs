/*
 * Drives the game client through its settings screen and the screens reached from it, using taps,
 * typed text, key presses and frames, against a server running in the same process. Each test then
 * checks both the client's state and the server's Player and Account records. Every test starts
 * from LoginNewAccount, which registers a fresh account and reaches the HUD, and most then go
 * through OpenSettingsRow to reach one sub-screen. Server records are read under Players.sync, the
 * lock the tests share with the server's code. Waits go through TestGame.RunUntil, whose bool
 * result tells whether the condition came true within the time limit. Dispose closes the socket
 * after every test.
 */
using System;
using System.IO;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Account, settings, language, notices and the debug tools: the settings screen opens from the HUD's btn_setting,
    /// its rows open the other screens; the server stand-in answers.
    /// </summary>
    public class AccountTests : IDisposable
    {
        /// <summary>
        /// After each test: the game's socket is closed, so that the next test's login (of any class) opens its own.
        /// </summary>
        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, so this runs
            // once after every test, pass or fail.
            ANetManager.Close();
        }

        /// <summary>
        /// Registers a new account and logs in to the HUD, as a person does on the login screen.
        /// </summary>
        static string LoginNewAccount()
        {
            // a fresh game forgets what an earlier test's game learnt of its account's bindings
            ViewAccountManagementLogic.currentFBInfo = new FaceBookInfomation();
            // The returned string is the new account's name. It is the key of Players.accounts and
            // the value the login stores under PlayerPrefs "name", so callers use it for both.
            return TestGame.RegisterAndLogIn("acc");
        }

        /// <summary>
        /// Finds the server's record of the role the client is logged in as, by the id the login
        /// gave (userInfo.joyId). The lock is held only for the lookup, so callers that read fields
        /// later, as in RunUntil conditions, read them outside it.
        /// </summary>
        static GameServer.Player ServerPlayer()
        {
            lock (Players.sync)
            {
                return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
            }
        }

        /// <summary>
        /// Needs the HUD on screen. The settings screen is asserted open right after the tap, with
        /// no frame run, while the row's own screen is waited for up to 5.
        /// </summary>
        static void OpenSettingsRow(string row, string dialogName)
        {
            Program.Tap("btn_setting");
            Assert.True(AUIManager.IsDialogOpen("gameSettingView"));
            Program.Tap(row);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen(dialogName), 5f));
        }

        [Fact]
        public void TheSoundSwitchOfTheSettingsIsKeptByTheServer()
        {
            LoginNewAccount();
            Program.Tap("btn_setting");
            Assert.NotNull(TestGame.Find("setting_language"));
            // The value one tap should give: with effects on now the tap turns them off and 0 is
            // expected, otherwise 1.
            int expected = ASoundManager.isAudioEffectOn ? 0 : 1;

            Program.Tap("setting_soundeffect");

            // The client's copy changes at once on the tap, with no reply awaited; only the
            // server's copy is waited for.
            Assert.Equal(expected, ANetModulesDataAtlas.gameSetting.soundeffect);
            Assert.True(TestGame.RunUntil(() => ServerPlayer().settings.soundeffect == expected, 5f));
            // The tag_soundeffect child is expected to show exactly when the setting is 1.
            Assert.Equal(expected == 1, TestGame.Find("setting_soundeffect").transform.Find("tag_soundeffect").gameObject.activeSelf);
        }

        [Fact]
        public void AnAccountsOwnSettingsComeWithItsLoginAndAreSentAgainAsItsOwn()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // The server's record of this account gets sound effects off and notification "1"
                // off before the client logs in again.
                ServerPlayer().settings.soundeffect = 0;
                ServerPlayer().settings.notifications["1"] = false;
            }
            // as another account's game left them
            ANetModulesDataAtlas.gameSetting.soundeffect = 1;
            // Key "2" exists only in the client's table; the single-entry check further down shows
            // that it is not sent along as this account's own.
            ANotificationManager.NotiDict["2"] = true;
            // Goes back to the login screen in the same game, so the client keeps whatever it
            // holds from the session just left.
            Global.instance.GoBackLogin();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 5f));
            Program.Tap("btn_login");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 10f));

            // The 1 left in the client has been replaced by the server's 0 during login.
            Assert.Equal(0, ANetModulesDataAtlas.gameSetting.soundeffect);
            OpenSettingsRow("setting_notification", "messageNotificationView");
            Program.Tap("btn_on");
            // Turning notification "1" on makes the client send its settings. The server ends up
            // with only key "1" and still sound 0, which shows the client sent what it loaded at
            // login, not the leftovers set above.
            Assert.True(TestGame.RunUntil(() => ServerPlayer().settings.notifications["1"], 5f));
            Assert.Single(ServerPlayer().settings.notifications);
            Assert.Equal(0, ServerPlayer().settings.soundeffect);
        }

        [Fact]
        public void ChoosingALanguageAsksFirstAndCancelKeepsIt()
        {
            LoginNewAccount();
            SystemLanguage before = ALocalizeManager.Instance.CurrentLanguage;
            OpenSettingsRow("setting_language", "languageView");
            // the current language's row cannot be chosen
            Transform list = TestGame.Find("language_list").transform;
            // Row 1 is English, the language every test starts in, and its cell is not
            // interactable.
            Assert.Equal("English", list.GetChild(1).Find("language_name").GetComponent<Text>().text);
            Assert.False(list.GetChild(1).Find("language_cell").GetComponent<Button>().interactable);

            // The path "0/language_cell" means the cell under row 0.
            Program.Tap("0/language_cell");
            Assert.True(AUIManager.IsDialogOpen("generalTips_yesORno"));
            Program.Tap("confirm_cancel");
            // Two frames let both the question and the language screen close.
            Program.RunFrames(2);

            // Cancel closes the language screen as well, not only the question.
            Assert.False(AUIManager.IsDialogOpen("languageView"));
            Assert.Equal(before, ALocalizeManager.Instance.CurrentLanguage);
        }

        [Fact]
        public void ChoosingALanguageSetsItTellsTheServerAndRestarts()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_language", "languageView");

            // Row 0 is the first other language, Chinese as the next asserts; confirm_ok accepts
            // the question.
            Program.Tap("0/language_cell");
            Program.Tap("confirm_ok");

            // The client switches at once; the server's copy of the choice is waited for.
            Assert.Equal(SystemLanguage.Chinese, ALocalizeManager.Instance.CurrentLanguage);
            Assert.True(TestGame.RunUntil(() => ServerPlayer().settings.language == "Chinese", 5f));
            // Puts English back, since other tests compare English texts on screen.
            ALocalizeManager.Instance.SetLanguage(SystemLanguage.English);
        }

        [Fact]
        public void AnAccountNotBoundShowsSoAndTheFacebookSignInNeverLogsIn()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_account", "accountManagementView");

            // the server finds no role bound with this player's: the screen says so and asks to bind
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("facebook_binding"), 5f));
            // Panel_no is the "not bound" panel and Panel_have the bound one; only the first
            // exists here.
            Assert.NotNull(TestGame.Find("Panel_no"));
            Assert.Null(TestGame.Find("Panel_have"));
            Assert.Empty(ViewAccountManagementLogic.currentFBInfo.roleInfos);

            // btn_login on the binding screen; five frames give the sign-in time to act.
            Program.Tap("btn_login");
            Program.RunFrames(5);

            Assert.False(FacebookHelper.Instance.IsLoggedIn());
            Assert.NotNull(TestGame.Find("Panel_no"));
            // The server still holds an empty fbId, so nothing was bound.
            Assert.Equal("", ServerAccount().fbId);
        }

        /// <summary>
        /// The Account of the logged-in role, found through the player's account key. ServerPlayer
        /// takes Players.sync again inside this lock; C# locks are re-entrant on the same thread,
        /// so the nested lock does not block.
        /// </summary>
        static Account ServerAccount()
        {
            lock (Players.sync)
            {
                return Players.accounts[ServerPlayer().account];
            }
        }

        [Fact]
        public void ABoundAccountListsItsRolesAndSwitchesToAnotherServer()
        {
            string account = LoginNewAccount();
            long otherId;
            lock (Players.sync)
            {
                // as an earlier Facebook binding left it (the sign-in stand-in never binds), with a role on the second server
                Account bound = Players.accounts[account];
                // A non-empty fbId is what makes the server treat the account as bound here.
                bound.fbId = "fb-" + account;
                // A second role on servers[1]; its id is kept to compare with the role the switch
                // screen picks.
                otherId = Players.NewPlayer(bound, Players.servers[1].serverId, Players.Now()).id;
            }
            OpenSettingsRow("setting_account", "accountManagementView");

            // Two roles: the one made at registration on the first server and the one just added.
            Assert.True(TestGame.RunUntil(() => ViewAccountManagementLogic.currentFBInfo.roleInfos.Count == 2, 5f));
            Assert.NotNull(TestGame.Find("Panel_have"));
            Assert.False(AUIManager.IsDialogOpen("facebook_binding"));
            Assert.NotNull(TestGame.Find("Panel_current"));
            Program.Tap("btn_toggle_roles");
            Assert.True(AUIManager.IsDialogOpen("AccountTips_toggleRoles"));
            // The switch dialog names the other role's server.
            Assert.Equal(Players.servers[1].serverName, TestGame.Find("AccountTips_toggleRoles(Clone)").transform.Find("info_server_name").GetComponent<Text>().text);

            // btn_2 confirms the switch in the dialog.
            Program.Tap("btn_2");

            // The switch leaves the HUD for the login screen.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 5f));
            Assert.False(AUIManager.IsDialogOpen("HUD"));
            // The server's current server of the account has moved to servers[1]; the remembered
            // account name is unchanged, and the chosen role is the one made above.
            Assert.Equal(Players.servers[1].serverId, ServerAccount(account).currentServerId);
            Assert.Equal(account, PlayerPrefs.GetString("name"));
            Assert.Equal(otherId, ViewAccountTipstoggleRoleslogic.roleInfo.uid);
        }

        [Fact]
        public void ABoundAccountMakesANewRoleOnAnotherServer()
        {
            string account = LoginNewAccount();
            lock (Players.sync)
            {
                // Binds the account as above, but with only its first role.
                Players.accounts[account].fbId = "fb-" + account;
            }
            OpenSettingsRow("setting_account", "accountManagementView");
            // one role of two servers: the first row offers a new role
            Assert.True(TestGame.RunUntil(() => ViewAccountManagementLogic.currentFBInfo.roleInfos.Count == 1, 5f));
            // canCreate 1 means the screen offers a new role.
            Assert.Equal(1, ViewAccountManagementLogic.currentFBInfo.canCreate);

            Program.Tap("btn_createNewRoles");
            Assert.True(AUIManager.IsDialogOpen("accountManaSerListView"));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("title_num") != null, 5f));
            Assert.Equal("Roles: 1", TestGame.Find("title_num").GetComponent<Text>().text);
            // Opens the first row of the server list screen.
            Program.Tap("accountManaSerListView(Clone)/listpro/0");
            // the servers newest first: the second server has no role yet
            Assert.Equal(Players.servers[1].serverName, TestGame.Find("servername2").GetComponent<Text>().text);
            Program.Tap("btn_add");
            Assert.True(AUIManager.IsDialogOpen("AccountTips_CNRoles"));
            // Confirms the new role in its dialog.
            Program.Tap("AccountTips_CNRoles(Clone)/btn_2");

            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 5f));
            // The server records servers[1] as the account's next server; the next login makes the
            // role there.
            Assert.True(TestGame.RunUntil(() => ServerAccount(account).nextServerId == Players.servers[1].serverId, 5f));
            Program.Tap("btn_login");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 10f));
            // The account now has two roles, and the one logged in is on servers[1].
            Assert.Equal(2, Players.PlayersOf(account).Count);
            Assert.Equal(Players.servers[1].serverId, ServerPlayer().serverId);
        }

        /// <summary>
        /// The Account by name, for tests that kept the name LoginNewAccount returned.
        /// </summary>
        static Account ServerAccount(string account)
        {
            lock (Players.sync)
            {
                return Players.accounts[account];
            }
        }

        [Fact]
        public void APhoneIsVerifiedWithTheCodeSentToIt()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_certification", "certificationView");

            // TypeText takes the object's name, a space, then the text to put in it.
            Program.TypeText("certification_mobilephone_InputField1 13800138000");
            Program.Tap("button1");
            // Sending the code creates the "phone" verification record on the server.
            Assert.True(TestGame.RunUntil(() => ServerPlayer().verifications.ContainsKey("phone"), 5f));
            VerificationState state = ServerPlayer().verifications["phone"];
            // statetype 1 is the state after the code is sent.
            Assert.Equal(1, state.statetype);
            // sent: the number is kept while the code's time runs
            Assert.True(TestGame.RunUntil(() => !TestGame.Find("certification_mobilephone_InputField1").GetComponent<InputField>().interactable, 5f));

            // Types the code the server generated, read from its record.
            Program.TypeText("certification_mobilephone_InputField2 " + state.code);
            Program.Tap("button2");

            // The record object is polled directly; statetype reaches 2 once the code is accepted.
            Assert.True(TestGame.RunUntil(() => state.statetype == 2, 5f));
            Assert.Equal("13800138000", state.account);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("type2") != null, 5f));
            // The verified screen (type2) shows the number.
            Assert.Equal("13800138000", TestGame.Find("mobilephone_type2_input box1_text").GetComponent<Text>().text);

            // and so it shows after the next login
            Global.instance.GoBackLogin();
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("login"), 5f));
            Program.Tap("btn_login");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 10f));
            // After a new login the screen opens straight in its verified form.
            OpenSettingsRow("setting_certification", "certificationView");
            Assert.NotNull(TestGame.Find("type2"));
        }

        [Fact]
        public void AMalformedPhoneNumberOrAWrongCodeIsRefused()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_certification", "certificationView");

            // Five digits are refused, and so is a number with a letter; only the third,
            // eleven-digit number reaches the server.
            Program.TypeText("certification_mobilephone_InputField1 12345");
            Program.Tap("button1");
            Program.TypeText("certification_mobilephone_InputField1 1380013800a");
            Program.Tap("button1");
            Program.TypeText("certification_mobilephone_InputField1 13800138001");
            Program.Tap("button1");
            Assert.True(TestGame.RunUntil(() => ServerPlayer().verifications.ContainsKey("phone"), 5f));
            VerificationState state = ServerPlayer().verifications["phone"];
            // The record holds the third number.
            Assert.Equal("13800138001", state.account);

            // Picks a code sure to differ from the real one.
            Program.TypeText("certification_mobilephone_InputField2 " + (state.code == "111111" ? "222222" : "111111"));
            Program.Tap("button2");
            Program.TypeText("certification_mobilephone_InputField2 " + state.code);
            // The right code is typed, but the phone field is changed to another number before the
            // tap, so the pair no longer matches the record.
            Program.TypeText("certification_mobilephone_InputField1 13800138002");
            Program.Tap("button2");
            // Only runs the game for half a second; the condition never holds and the result is
            // ignored.
            TestGame.RunUntil(() => false, 0.5f);

            // Neither attempt verified the number; the state is still "code sent".
            Assert.Equal(1, state.statetype);
        }

        [Fact]
        public void ThePrivacyTextIsTheShippedOne()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_privacy", "privacyView");

            // The text must equal privacy.txt under the resources folder's default/config exactly.
            string shipped = File.ReadAllText(Path.Combine(EngineSettings.resourcesFolder, "default", "config", "privacy.txt"));
            Assert.Equal(shipped, TestGame.Find("content").GetComponent<Text>().text);
        }

        [Fact]
        public void APushNotificationSwitchedOffIsKeptByTheServer()
        {
            LoginNewAccount();
            OpenSettingsRow("setting_notification", "messageNotificationView");
            // The first notification row is the one with key "1".
            Assert.Equal("Construction finished", TestGame.Find("news_name").GetComponent<Text>().text);

            Program.Tap("btn_off");

            // The client's table changes at once; the server's entry is waited for.
            Assert.False(ANotificationManager.NotiDict["1"]);
            Assert.True(TestGame.RunUntil(() => ServerPlayer().settings.notifications.ContainsKey("1"), 5f));
            Assert.False(ServerPlayer().settings.notifications["1"]);
            // Switching back on is kept too.
            Program.Tap("btn_on");
            Assert.True(TestGame.RunUntil(() => ServerPlayer().settings.notifications["1"], 5f));
        }

        [Fact]
        public void TheDebugWindowOpensOnItsKeyAndSwitchesTheAccount()
        {
            string account = LoginNewAccount();
            Assert.False(Debug_Window.Instance.ShowWindow);
            // Queues F5 for the next frame; one frame is enough for the debug window to read it.
            Input.keysDown.Add(KeyCode.F5);
            Program.RunFrames(1);
            Assert.True(Debug_Window.Instance.ShowWindow);

            // an optimize item is a switch
            bool before = OptimizeManager.useObjectRecycler;
            ClickDebugButton("优化");
            ClickDebugButton("资源回收");
            Assert.Equal(!before, OptimizeManager.useObjectRecycler);
            // a click on an item folds the menu up again
            ClickDebugButton("优化");
            ClickDebugButton("资源回收");
            Assert.Equal(before, OptimizeManager.useObjectRecycler);

            // switching the account takes "account:password", keeps them for the login and goes back to it
            ClickDebugButton("命令");
            ClickDebugButton("切换账号");
            // GUI.pendingText is taken as the text the window's input field holds on the next
            // click.
            GUI.pendingText = account + "2:secret2";
            ClickDebugButton("确定");
            // Two frames let the switch reach the login screen.
            Program.RunFrames(2);

            Assert.True(AUIManager.IsDialogOpen("login"));
            Assert.False(AUIManager.IsDialogOpen("HUD"));
            // The new name is stored for the login, and its password is put into the login screen.
            Assert.Equal(account + "2", PlayerPrefs.GetString("name"));
            Assert.Equal("secret2", ViewLoginLogic.passwordText);
        }

        [Fact]
        public void BackToLoginFromTheWorldLeavesItSoTheNextAccountOpensItsOwn()
        {
            string account = LoginNewAccount();
            Program.Tap("btn_world");
            // Waits until the world map has the player's own castle.
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.myMainCastle != null, 10f));
            // Keeps the first account's city tile, to find it again as the second account.
            Vector2 firstCity = AWorldMapLogic.instance.myMainCastle.tilePos;
            // The reports list has entries while the first account is logged in.
            Assert.NotEmpty(AChatManager.ReportInfo.chatMsgs);
            Input.keysDown.Add(KeyCode.F5);
            Program.RunFrames(1);
            ClickDebugButton("命令");
            ClickDebugButton("返回登录");
            Program.RunFrames(2);
            Assert.True(AUIManager.IsDialogOpen("login"));
            // the first account's mail goes with it
            Assert.Empty(AChatManager.ReportInfo.chatMsgs);
            Assert.True(ASceneManager.Instance.isInCity);
            Assert.Empty(AWorldMapLogic.instance.tileInfoDic);

            // a second account in the same game opens the world at its city; the first one's city shows its owner
            Program.Tap("btn_register");
            Program.TypeText("input_account " + account + "b");
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
            Program.Tap("btn_world");
            // The second account's city position, from the client's city data, as tile
            // coordinates.
            Vector2 secondCity = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
            // Waits until the map shows the second castle and the camera has stopped.
            Assert.True(TestGame.RunUntil(() => AWorldMapLogic.instance.myMainCastle.tilePos == secondCity && !AWorldMapLogic.cameraIsMoving, 10f));
            Program.Tap("btn_search_coord");
            // The coordinate search screen moves the camera to the first city's tile.
            Program.TypeText("InputField_Xnum " + (int)firstCity.x);
            Program.TypeText("InputField_Ynum " + (int)firstCity.y);
            Program.Tap("btn_go");
            Assert.True(TestGame.RunUntil(() => !AWorldMapLogic.cameraIsMoving, 5f));
            // A tap on the first city's tile opens its info panel.
            Program.WorldGesture("taptile", (int)firstCity.x + " " + (int)firstCity.y);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("Panel_1_name") != null, 5f));
            // The panel names the first account as owner.
            Assert.Equal(account, TestGame.Find("Panel_1_name").GetComponent<Text>().text);
        }

        /// <summary>
        /// Sets the label the debug window treats as clicked on the next frame. The pending click
        /// is expected to be cleared during that frame, so a label still pending fails the test.
        /// </summary>
        static void ClickDebugButton(string label)
        {
            GUI.pendingClick = label;
            Program.RunFrames(1);
            Assert.Null(GUI.pendingClick);
        }
    }
}
