/*
 * Boots the game through TestGame.Boot, which makes the first scene and runs five frames, and then
 * checks four things. The first is the login dialog with its inputs and buttons. The second is a
 * Module row run by UIViewDataBind.DoModule against the player's money. The third is a View row
 * opened as a dialog, bound and closed. The fourth is the data atlas's lookups by type and id.
 * Each test boots its own game before it touches the UI or the data.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheFirstSceneOpensTheLoginScreenWithItsInputsAndButtons()
        {
            TestGame.Boot();

            Assert.True(AUIManager.IsDialogOpen("login"));
            Assert.NotNull(ViewLoginLogic.instance);
            Assert.NotNull(TestGame.Find("input_account").GetComponent<InputField>());
            Assert.NotNull(TestGame.Find("input_password").GetComponent<InputField>());
            Assert.NotNull(TestGame.Find("btn_login").GetComponent<Button>());
        }

        [Fact]
        public void AModuleRowRunsItsConditionThenItsOperationsThroughTheExpressionFunctions()
        {
            TestGame.Boot();
            // The condition is true only above 100 money. The if, else and finally lists each hide
            // one login button, so each branch leaves a different button missing.
            Module module = new Module();
            module.id = "test_module";
            module.conditions = "IsMoneyGT('100')";
            module.operationIf = new List<string> { "HideUINode(login,btn_register)" };
            module.operationElse = new List<string> { "HideUINode(login,btn_server)" };
            module.operationFinally = new List<string> { "HideUINode(login,btn_login)" };
            // The row is stored in the atlas's original data under the same id that DoModule is
            // then called with.
            ADataAtlasManager.GetOriginalDataWithType<Module>()[module.id] = module;

            // 50 is not above 100, so the else list hides btn_server and the finally list hides
            // btn_login, while btn_register stays.
            ANetModulesDataAtlas.userInfo.money = 50;
            UIViewDataBind.DoModule("test_module");
            Assert.Null(TestGame.Find("btn_server"));
            Assert.NotNull(TestGame.Find("btn_register"));
            Assert.Null(TestGame.Find("btn_login"));

            // At 500 the condition holds, so this time the if list hides btn_register.
            ANetModulesDataAtlas.userInfo.money = 500;
            UIViewDataBind.DoModule("test_module");
            Assert.Null(TestGame.Find("btn_register"));
        }

        [Fact]
        public void ADialogOpensFromItsViewRowBindsItsDataBindsAndCloses()
        {
            TestGame.Boot();
            View view = ADataAtlasManager.GetDataWithTypeById<View>("registered_view");

            // The dialog is opened by the row's path and uID, yet it is then known by the row id
            // "registered_view"; two frames let its binding run before the checks.
            Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
            Program.RunFrames(2);

            Assert.True(AUIManager.IsDialogOpen("registered_view"));
            // ViewRegLogic's Bind hides the three judge panels and StartEnd greys the confirm button
            Assert.Null(TestGame.Find("panel_judge1"));
            Assert.False(TestGame.Find("Btn_sure").GetComponent<Button>().interactable);

            AUIManager.CloseDialog("registered_view");
            // Ten frames pass before the close is checked, so the dialog and its Btn_sure are gone
            // from the scene by then.
            Program.RunFrames(10);
            Assert.False(AUIManager.IsDialogOpen("registered_view"));
            Assert.Null(TestGame.Find("Btn_sure"));
        }

        [Fact]
        public void TheDataAtlasFindsRowsByTypeAndId()
        {
            TestGame.Boot();

            Assert.Equal("default/Game/Prefabs/UIView/", ADataAtlasManager.GetDataWithTypeById<View>("login").path);
            Assert.Equal("English", ADataAtlasManager.GetDataWithTypeById<Languagelist>("2").name);
            // An unknown id gives null rather than throwing.
            Assert.Null(ADataAtlasManager.GetDataWithTypeById<View>("no_such_view"));
            Assert.True(ADataAtlasManager.GetDataWithType<View>().ContainsKey("serverView"));
        }
    }
}
