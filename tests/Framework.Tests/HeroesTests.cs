/*
 * Logs in a fresh account for each test, opens the commander screens by taps in the order a person
 * would, and checks both the client's data in ANetModulesDataAtlas and the server's Player record
 * read under Players.sync. The helpers chain: LoginNewAccount waits for the skill push,
 * OpenHeroInfoView and OpenSkills open the screens from the HUD, and OpenRename and OpenSkill go
 * one level deeper. Tests cover renaming, the head picture, learning and resetting hero skills,
 * studying skills from fragments, using a HUD skill and the commander card. Some tests change
 * server records directly or send a raw request to check refusals the screens would not send;
 * waits on RunUntil(() => false, t) let a fixed time pass so any answer could arrive.
 */
using System;
using Framework;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// The hero (commander): rename (57), head picture (58) and hero skills (learn 48, reset 47, the push 10048).
    /// The screens open as a person opens them: the HUD's btn_heroInfo, then the commander screen's buttons.
    /// </summary>
    public class HeroesTests : IDisposable
    {
        // each test logs in on a connection of its own, and leaves none open for the next
        public void Dispose()
        {
            ANetManager.Close();
        }

        /// <summary>
        /// Returns the account name, which the server also gives the player as his name until a
        /// rename, as the low-gold test checks.
        /// </summary>
        static string LoginNewAccount()
        {
            // the connection of the test before is not this run's
            ANetManager.Close();
            string account = TestGame.RegisterAndLogIn("hero");
            // the hero's skills come in a push right after the login
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.roleSkillInfo.skillPointDic.Count == 2, 5f));
            return account;
        }

        static GameServer.Player ServerPlayer()
        {
            // The lock covers only the lookup; callers that change the returned player take
            // Players.sync again.
            lock (Players.sync)
            {
                return Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
            }
        }

        /// <summary>
        /// Two levels: the HUD's btn_heroInfo opens hero_info, whose own btn_heroInfo is reached
        /// through its "(Clone)" path so the HUD's button of the same name is not tapped again.
        /// </summary>
        static void OpenHeroInfoView()
        {
            Program.Tap("btn_heroInfo");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("hero_info"), 5f));
            Program.Tap("hero_info(Clone)/btn_heroInfo");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("heroInfo_view"), 5f));
        }

        static void OpenRename()
        {
            OpenHeroInfoView();
            Program.Tap("btn_rename");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("heroInfo_rename"), 5f));
        }

        static Button RenameButton()
        {
            // Looked up under the rename dialog so the commander screen's own btn_rename is not
            // found instead.
            return TestGame.Find("heroInfo_rename(Clone)").transform.Find("btn_rename").GetComponent<Button>();
        }

        /// <summary>
        /// panel_judge holds "right" and "wrong" marks; returns false while the panel is absent and
        /// throws if the named mark is missing.
        /// </summary>
        static bool Judged(string mark)
        {
            GameObject judge = TestGame.Find("panel_judge");
            return judge != null && judge.transform.Find(mark).gameObject.activeSelf;
        }

        static void OpenSkills()
        {
            Program.Tap("btn_heroInfo");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("hero_info"), 5f));
            Program.Tap("btn_skill");
            // The city_1 node appearing is taken as the skill tree having been built.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("heroSkill_city_1") != null, 5f));
        }

        static void OpenSkill(string skillId)
        {
            // Taps the info button inside the skill's tree node and checks the learning screen
            // opened for that very skill.
            Program.Tap(skillId + "/SkillTreeVertex/btn_skllInfo1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("heroSkill_learning"), 5f));
            Assert.Equal(skillId, ViewHeroSkillLearnLogic.instance.skill.id);
        }

        static int Level(string skillId)
        {
            RoleSkill roleSkill;
            // A skill the client holds no entry for counts as level 0.
            return ANetModulesDataAtlas.roleSkillInfo.TryGetRoleSkillWithSkillID(skillId, out roleSkill) ? roleSkill.skillLevel : 0;
        }

        [Fact]
        public void TheHeroIsRenamedForGoldAfterTheServerFindsTheNameFree()
        {
            LoginNewAccount();
            OpenRename();
            // The rename costs 200 gold; after it the account has 300, so a new account starts
            // with 500.
            Assert.Equal("200", TestGame.Find("prize_num").GetComponent<Text>().text);
            // Built from the clock's ticks so reruns against the same server seldom meet a name
            // already taken; the modulo keeps it short.
            string name = "Cmd" + DateTime.Now.Ticks % 100000;

            Program.TypeText("name_input " + name);
            // The "right" mark appears only after the server has checked the name, hence the wait.
            Assert.True(TestGame.RunUntil(() => Judged("right"), 5f));
            Assert.True(RenameButton().interactable);
            Program.Tap("heroInfo_rename(Clone)/btn_rename");

            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.userName == name, 5f));
            Assert.Equal(300, ANetModulesDataAtlas.userInfo.money);
            Assert.False(AUIManager.IsDialogOpen("heroInfo_rename"));
            Assert.Equal(name, TestGame.Find("user_name").GetComponent<Text>().text);
            Assert.Equal(name, TestGame.Find("heroName").GetComponent<Text>().text);
            Assert.Equal(name, ServerPlayer().name);
            Assert.Equal(300, ServerPlayer().money);
        }

        [Fact]
        public void AnEmptyOrShortNameIsRefusedBeforeAnyRequest()
        {
            LoginNewAccount();
            OpenRename();

            // Judged at once without waiting, so an empty name and the three letters "abc" are
            // refused on the client before any request.
            Program.TypeText("name_input ");
            Assert.True(Judged("wrong"));
            Assert.False(RenameButton().interactable);
            Program.TypeText("name_input abc");
            Assert.True(Judged("wrong"));
            Assert.False(RenameButton().interactable);
        }

        [Fact]
        public void ANameThatAnotherPlayerHasIsTaken()
        {
            LoginNewAccount();
            string other = "Taken" + DateTime.Now.Ticks % 100000;
            lock (Players.sync)
            {
                Account account = new Account();
                account.uname = other;
                // A second player on the same server holding the name, which the check for the
                // typed name must find.
                GameServer.Player player = Players.NewPlayer(account, ServerPlayer().serverId, Players.Now());
            }
            OpenRename();

            Program.TypeText("name_input " + other);
            Assert.True(TestGame.RunUntil(() => Judged("wrong"), 5f));
            Assert.False(Judged("right"));
            Assert.False(RenameButton().interactable);
        }

        [Fact]
        public void ARenameWithTooLittleGoldChangesNothing()
        {
            string account = LoginNewAccount();
            OpenRename();
            Program.TypeText("name_input Poor" + DateTime.Now.Ticks % 100000);
            Assert.True(TestGame.RunUntil(() => Judged("right"), 5f));
            // Gold is cut only after the name is judged free, so only the rename request itself
            // meets the shortfall.
            lock (Players.sync)
            {
                ServerPlayer().money = 50;
            }

            Program.Tap("heroInfo_rename(Clone)/btn_rename");
            Program.RunFrames(1);
            // Lets a second pass so any answer to the refused rename would have arrived before the
            // checks.
            TestGame.RunUntil(() => false, 1f);

            Assert.Equal(account, ServerPlayer().name);
            Assert.Equal(50, ServerPlayer().money);
            Assert.Equal(account, ANetModulesDataAtlas.userInfo.userName);
        }

        [Fact]
        public void TheHeadPictureChangesToTheChosenOne()
        {
            LoginNewAccount();
            OpenHeroInfoView();
            Program.Tap("btn_replace");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("heroInfo_changeHeadView"), 5f));
            // The first picture starts selected and the change button stays grey until another is
            // picked.
            Assert.True(TestGame.Find("heroInfo_changeHeadView(Clone)").transform.Find("list/0/select").gameObject.activeSelf);
            Assert.False(TestGame.Find("btn_ChangingImage").GetComponent<Button>().interactable);

            // The third entry of the list, index 2, leads to iconId 3 on both client and server.
            Program.Tap("2/heroPicSelect");
            Assert.True(TestGame.Find("btn_ChangingImage").GetComponent<Button>().interactable);
            Program.Tap("btn_ChangingImage");

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("heroInfo_changeHeadView"), 5f));
            Assert.Equal(3, ANetModulesDataAtlas.userInfo.iconId);
            Assert.Equal(3, ServerPlayer().iconId);
        }

        [Fact]
        public void AHeroSkillIsLearnedAndUpgradedForSkillPoints()
        {
            LoginNewAccount();
            OpenSkills();
            // A new account holds 3 skill points.
            Assert.Equal("3", TestGame.Find("num_skillPoint").GetComponent<Text>().text);
            OpenSkill("heroSkill_army_1");
            Assert.Equal("0", TestGame.Find("num_beforeLv").GetComponent<Text>().text);

            Program.Tap("btn_learn");
            // the screen shows the new level once it has handled the answer (a frame after the data)
            Assert.True(TestGame.RunUntil(() => TestGame.Find("num_beforeLv").GetComponent<Text>().text == "1", 5f));
            Assert.Equal(1, Level("heroSkill_army_1"));
            Program.Tap("btn_learn");
            // The fight tree's total shows 2 after the second learn.
            Assert.True(TestGame.RunUntil(() => TestGame.Find("num_skillType_fight").GetComponent<Text>().text == "2", 5f));

            Assert.Equal(2, Level("heroSkill_army_1"));
            // 3 points less the 2 spent on two levels leaves 1, on the client and the server
            // alike.
            Assert.Equal(1, ANetModulesDataAtlas.userInfo.leftSkillPoints);
            Assert.Equal("1", TestGame.Find("num_skillPoint").GetComponent<Text>().text);
            Assert.Equal(2, ServerPlayer().roleSkills["heroSkill_army_1"]);
            Assert.Equal(1, ServerPlayer().skillPoints);
        }

        [Fact]
        public void ALockedSkillIsRefusedAndWithoutPointsTheLearnButtonIsGrey()
        {
            LoginNewAccount();
            OpenSkills();
            Assert.NotNull(TestGame.Find("heroSkill_army_2").transform.Find("SkillTreeVertex/panel_locked"));
            Assert.True(TestGame.Find("heroSkill_army_2").transform.Find("SkillTreeVertex/panel_locked").gameObject.activeSelf);
            OpenSkill("heroSkill_army_2");
            Program.Tap("btn_learn");
            // A second for the refused answer; level, server record and points must all stay
            // unchanged.
            TestGame.RunUntil(() => false, 1f);
            Assert.Equal(0, Level("heroSkill_army_2"));
            Assert.False(ServerPlayer().roleSkills.ContainsKey("heroSkill_army_2"));
            Assert.Equal(3, ServerPlayer().skillPoints);

            // Points are changed only on the client and the screen is refreshed, so this checks
            // the grey button without any request.
            ANetModulesDataAtlas.userInfo.leftSkillPoints = 0;
            ViewHeroSkillLearnLogic.instance.RefreashDialog();
            Assert.False(TestGame.Find("btn_learn").GetComponent<Button>().interactable);
        }

        [Fact]
        public void ResettingATreeGivesItsPointsBack()
        {
            LoginNewAccount();
            OpenSkills();
            OpenSkill("heroSkill_city_1");
            Program.Tap("btn_learn");
            Assert.True(TestGame.RunUntil(() => Level("heroSkill_city_1") == 1, 5f));
            Program.Tap("heroSkill_learning(Clone)/btn_close");
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("heroSkill_learning"), 5f));

            // heroSkill_city_1 belongs to the develop tree, whose total falls back to 0 after the
            // reset.
            Program.Tap("btn_reset_develop");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("num_skillType_develop").GetComponent<Text>().text == "0", 5f));
            Assert.Equal(3, ANetModulesDataAtlas.userInfo.leftSkillPoints);
            Assert.Equal(0, Level("heroSkill_city_1"));
            Assert.Equal(3, ServerPlayer().skillPoints);
            // No hero skill is left on the server, so the reset removed the one learned.
            Assert.Empty(ServerPlayer().roleSkills);
        }

        static void OpenSkillCollection()
        {
            // Waits for the fragment list to be filled before the collection is opened.
            Assert.True(TestGame.RunUntil(() => FragmentManager.Instance.fragmentList.Count > 0, 5f));
            Program.Tap("btn_skillBtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SkillGroupView"), 5f));
            // Opens the first group of the collection.
            Program.Tap("list_grid/0");
        }

        [Fact]
        public void TheSkillCollectionShowsTheSkillsByTypeAndASkillsDetail()
        {
            LoginNewAccount();
            OpenSkillCollection();

            Assert.Equal("Battle skills", TestGame.Find("list_grid").transform.Find("0/title").GetComponent<Text>().text);
            Assert.Equal("Volley", TestGame.Find("text_name").GetComponent<Text>().text);
            Assert.Equal("0%", TestGame.Find("text_progress").GetComponent<Text>().text);
            Program.Tap("skillbtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SkillDetailView"), 5f));
            Assert.Equal("Deals <color=#FF4200FF>10%</color> more damage", TestGame.Find("skillinfo1").GetComponent<Text>().text);
            Assert.NotNull(TestGame.Find("btn_study"));
        }

        [Fact]
        public void ASkillIsStudiedFromSkillFragments()
        {
            LoginNewAccount();
            OpenSkillCollection();
            Program.Tap("skillbtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SkillDetailView"), 5f));
            Program.Tap("btn_study");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("btn_click11") != null, 5f));
            // The new account holds 15 fragments; the max button below takes 10 of them, leaving
            // the 5 checked after the study.
            Assert.Equal("15", TestGame.Find("cell_num11").GetComponent<Text>().text);
            Program.Tap("btn_click11");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("SkillFragmentStudyView"), 5f));

            Program.Tap("btn_add_max");
            Assert.Equal("10", TestGame.Find("InputField").GetComponent<InputField>().text);
            Program.Tap("btn_use");

            // the push of the skill, now active, closes the study screen (SkillStudyView's SkillDataChanged)
            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("SkillStudyView"), 5f));
            Assert.Equal(10, ServerPlayer().armySkillStudy["armySkill_1"]);
            Assert.Equal(5, Items.Find(ServerPlayer(), "skillFragment_1").count);
            // The client's item entry is keyed by the server's stack dataBaseId, so the same stack
            // is compared on both sides.
            long stack = Items.Find(ServerPlayer(), "skillFragment_1").dataBaseId;
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.itemDic[stack].count == 5, 5f));
            Assert.Contains(FragmentManager.Instance.fragmentList, (fragment) => fragment.id == "skillFragment_1" && fragment.count == 5);
        }

        [Fact]
        public void FragmentsOfASkillAlreadyActiveOrNotHeldAreNotTaken()
        {
            LoginNewAccount();
            GameServer.Player player = ServerPlayer();
            lock (Players.sync)
            {
                // The skill is set to 10 before the request, the level the study test reaches, so
                // this request meets a skill already full.
                player.armySkillStudy["armySkill_1"] = 10;
            }
            // the study request as SkillFragmentStudyView writes it: the skill is full, and a fragment that is not held
            ANetManager.SocketGameSend((writer) =>
            {
                // Request 240: the skill id, a count of 2 pairs, then each fragment id with its
                // amount; food_1000 is named with 1 in the pair.
                writer.WriteInt32(240);
                writer.WriteString16("armySkill_1");
                writer.WriteInt32(2);
                writer.WriteString16("skillFragment_1");
                writer.WriteInt32(5);
                writer.WriteString16("food_1000");
                writer.WriteInt32(1);
            });
            TestGame.RunUntil(() => false, 1f);

            Assert.Equal(10, player.armySkillStudy["armySkill_1"]);
            // The fragments and the food item keep their counts, so the refused study took
            // nothing.
            Assert.Equal(15, Items.Find(player, "skillFragment_1").count);
            Assert.Equal(5, Items.Find(player, "food_1000").count);
        }

        /// <summary>
        /// Learns heroSkill_city_2 to level 1, the skill the HUD's skill screen uses.
        /// </summary>
        static void LearnHudSkill()
        {
            OpenSkills();
            OpenSkill("heroSkill_city_2");
            Program.Tap("btn_learn");
            Assert.True(TestGame.RunUntil(() => Level("heroSkill_city_2") == 1, 5f));
        }

        [Fact]
        public void ALearnedSkillIsUsedFromTheHudAndTakesEffect()
        {
            LoginNewAccount();
            LearnHudSkill();
            Program.Tap("btn_citySkill");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUDSkillView"), 5f));
            Program.Tap("btn_cell");
            Assert.Equal("Bumper harvest", TestGame.Find("skill_cell_name").GetComponent<Text>().text);
            Assert.True(TestGame.Find("Btn_use").GetComponent<Button>().interactable);

            Program.Tap("Btn_use");

            RoleSkill roleSkill = null;
            // Waits until the client's copy of the skill reports the effecting state.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.roleSkillInfo.TryGetRoleSkillWithSkillID("heroSkill_city_2", out roleSkill)
                && roleSkill.skillState == SkillState.effecting, 5f));
            Assert.True(ServerPlayer().roleSkillTimers.ContainsKey("heroSkill_city_2"));
            // Once in effect the use button goes grey and the cooldown label reads "In effect:".
            Assert.True(TestGame.RunUntil(() => !TestGame.Find("Btn_use").GetComponent<Button>().interactable, 5f));
            Assert.Equal("In effect:", TestGame.Find("CD_text").GetComponent<Text>().text);
        }

        [Fact]
        public void AHudSkillNotLearnedCannotBeUsed()
        {
            LoginNewAccount();
            Program.Tap("btn_citySkill");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("HUDSkillView"), 5f));
            Assert.True(TestGame.Find("panel_lock").activeSelf);
            Program.Tap("btn_cell");
            Assert.False(TestGame.Find("Btn_use").GetComponent<Button>().interactable);

            // what the server says to the request all the same
            ViewHUDSkillLogic.UseSkill();
            TestGame.RunUntil(() => false, 1f);
            Assert.False(ServerPlayer().roleSkillTimers.ContainsKey("heroSkill_city_2"));
        }

        [Fact]
        public void TheCommanderCardShowsHisStatisticsByTitleAndTheMedalsHeEarned()
        {
            LoginNewAccount();
            lock (Players.sync)
            {
                // One stage of the build achievement is marked claimed so the honour wall has a
                // badge to show.
                ServerPlayer().honorsClaimed["honor_build"] = 1;
            }
            OpenHeroInfoView();
            // the server's answer (321) fills the effect list: a title a group, opened by a tap
            Assert.True(TestGame.RunUntil(() => TestGame.Find("eff_list").transform.childCount == 5, 5f));
            Assert.Equal("Development", TestGame.Find("eff_list").transform.Find("2/soldierInCity_text").GetComponent<Text>().text);
            Assert.Null(TestGame.Find("project_num"));
            // Tapping the group row at index 2 opens its entries below it, the first at index 3.
            Program.Tap("eff_list/2");
            Assert.Equal("Buildings", TestGame.Find("eff_list").transform.Find("3/project_name").GetComponent<Text>().text);
            lock (Players.sync)
            {
                // The building count shown must equal the server's count of buildings in the first
                // city.
                Assert.Equal(ServerPlayer().cities[0].buildings.Count.ToString(), TestGame.Find("eff_list").transform.Find("3/project_num").GetComponent<Text>().text);
            }
            // the honour wall: the achievement with a stage claimed shines
            Assert.True(TestGame.RunUntil(() => TestGame.Find("honor_list").transform.Find("0/badge_tx").gameObject.activeSelf, 5f));
        }
    }
}
