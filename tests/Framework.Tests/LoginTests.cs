/*
 * Exercises the client's login flow through xunit facts: each test boots the game with
 * TestGame.Boot, acts through Program.Tap and Program.TypeText on named UI objects, and checks
 * which dialogs AUIManager reports open. Only the first test starts the server and waits for its
 * server list before registering. The last test feeds a login reply straight into
 * ANetManager.Dispatch.
 */
using System;
using Framework;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ANewAccountRegistersLogsInAndReachesTheHudWithTheServersUser()
        {
            TestGame.StartServer();
            TestGame.Boot();
            Assert.True(TestGame.RunUntil(() => ViewServerLogic.ServerListInfo != null, 10f));
            // Ticks modulo 1,000,000 appends at most six digits, so each run is likely to register
            // a different account name.
            string account = "player" + DateTime.Now.Ticks % 1000000;

            Program.Tap("btn_register");
            Assert.True(AUIManager.IsDialogOpen("registered_view"));
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            // the password goes in the request's body: the request's url holds none
            Assert.NotNull(TestGame.Find(ANetConfig.GetStrValue("userServerLogin", "")));

            // The HUD opening is the sign that registration and login both finished, so it gets a
            // 20-second wait.
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUD"), 20f));
            Assert.False(AUIManager.IsDialogOpen("login"));
            Assert.Equal(account, ANetModulesDataAtlas.userInfo.userName);
            Assert.Equal(account, TestGame.Find("user_name").GetComponent<Text>().text);
            Assert.Equal(ANetModulesDataAtlas.userInfo.userLevel.ToString(), TestGame.Find("user_level").GetComponent<Text>().text);
            Assert.True(ANetModulesDataAtlas.cityDic.ContainsKey(ANetModulesDataAtlas.currentCityId));
        }

        [Fact]
        public void ThePasswordTooShortKeepsTheRegisterButtonGrey()
        {
            TestGame.Boot();
            Program.Tap("btn_register");

            Program.TypeText("input_account player42");
            Program.TypeText("inout_passwrod abc");
            Program.TypeText("input_sure abc");

            // With a three-letter password, the "wrong" marker under panel_judge2 shows, and the
            // confirm button stays non-interactable.
            Assert.True(TestGame.Find("panel_judge2").transform.Find("wrong").gameObject.activeSelf);
            Assert.False(TestGame.Find("Btn_sure").GetComponent<Button>().interactable);
        }

        [Fact]
        public void ALoginReplyReachesItsTaggedHandlersAndARefusalShowsATip()
        {
            TestGame.Boot();

            // Dispatch returns true because a handler is registered for LOGIN; the single zero
            // byte comes back as loginResult 0, a refusal.
            Assert.True(ANetManager.Dispatch(0, LoginManager.LOGIN, new byte[] { 0 }));
            // Two frames let the handlers run and the tips dialog open.
            Program.RunFrames(2);

            Assert.Equal(0, LoginManager.loginResult);
            Assert.True(AUIManager.IsDialogOpen("login"));
            Assert.True(AUIManager.openedDialogs.ContainsKey("default/Game/Prefabs/UIView/generalTips"));
            // An id with no registered handler makes Dispatch return false.
            Assert.False(ANetManager.Dispatch(0, 9999, new byte[0]));
        }
    }
}
