/*
 * Drives the client through chat, mail, friends, blocking, chat groups, red packets and march
 * reports, checking each against the in-process GameServer. Most tests start from OpenChat, which
 * registers a new account and opens the chat from the HUD. Other players are created only on the
 * server through OtherPlayer, and server state is seeded or read under Players.sync. The server's
 * message, friend and group lists are static and shared across tests, so Unique makes texts and
 * names that an earlier test's data cannot match. Client changes are awaited with
 * TestGame.RunUntil. RunUntil(() => false, t) only lets time pass before asserting that nothing
 * changed.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Chat (HUD btn_chat -> chat_mainView: world and alliance channels) and the mail box's system mail and the reports
    /// that marches bring (a battle with a monster, a gathering), against the server stand-in.
    /// </summary>
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// Static, so it keeps counting across tests in one run.
        /// </summary>
        static int serial;

        public void Dispose()
        {
            ANetManager.Close();
        }

        static string Unique(string prefix)
        {
            // The counter is bumped before use, so two calls within the same clock tick still give
            // different strings. For example, "other" becomes "other" + (Ticks mod 100000) +
            // serial.
            serial++;
            return prefix + (DateTime.Now.Ticks % 100000) + serial;
        }

        // Registers a new account, reaches the HUD and opens the chat from the HUD's button; gives the server's player.
        static GameServer.Player OpenChat()
        {
            // an earlier test's game may have left the chat in a group, and its reports
            AChatManager.currentGroupId = 0;
            // Clearing the client's report list makes Report and WelcomeMail find only what this
            // game receives.
            AChatManager.ReportInfo.chatMsgs.Clear();
            TestGame.RegisterAndLogIn("talker");
            // A tip left up after login is dismissed before the HUD's chat button is tapped.
            if (TestGame.Find("tips_text") != null)
            {
                Program.Tap("btn_ok");
            }
            Program.Tap("btn_chat");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_mainView"), 5f));
            lock (GameServer.Players.sync)
            {
                // The client's joyId is the server player's id, which ties the two sides together.
                return GameServer.Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
            }
        }

        static int MessagesOf(long speakerId)
        {
            lock (GameServer.Players.sync)
            {
                // Counts this speaker's messages across every channel and mailbox in the server's
                // shared list.
                return GameServer.Chat.messages.FindAll((m) => m.speakerId == speakerId).Count;
            }
        }

        // A cell of the chat list showing the text.
        static bool Shows(string panel, string text)
        {
            // Looks only under the panel's content. Text must match exactly, so callers pass the
            // text without its leading kind character.
            Transform content = TestGame.Find("chat_mainView(Clone)").transform.Find(panel + "/content");
            foreach (Text t in content.GetComponentsInChildren<Text>())
            {
                if (t.text == text)
                {
                    return true;
                }
            }
            return false;
        }

        static GameServer.Player OtherPlayer()
        {
            lock (GameServer.Players.sync)
            {
                GameServer.Account account = new GameServer.Account();
                account.uname = Unique("other");
                // A player that exists only on the server, with no client of its own, created on
                // the first server at the current time.
                return GameServer.Players.NewPlayer(account, GameServer.Players.servers[0].serverId, GameServer.Players.Now());
            }
        }

        [Fact]
        public void AWorldMessageIsSentAndShownInTheWorldChannel()
        {
            GameServer.Player me = OpenChat();
            string text = Unique("hello world ");
            // TypeText takes the object name, a space, then the text to type. The text is Unique
            // so that only this message can match.
            Program.TypeText("input_chat " + text);
            Program.Tap("btn_send");
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", text), 5f));
            Assert.Equal(1, MessagesOf(me.id));
            // A sent message clears the input field.
            Assert.Equal("", TestGame.Find("input_chat").GetComponent<InputField>().text);
        }

        [Fact]
        public void AnEmptyMessageIsNotSent()
        {
            GameServer.Player me = OpenChat();
            // The input holds only spaces, which the client does not send.
            Program.TypeText("input_chat    ");
            Program.Tap("btn_send");
            TestGame.RunUntil(() => false, 0.5f);
            Assert.Equal(0, MessagesOf(me.id));
            // The server drops one too (the client sends the kind character before the text).
            AChatManager.SendChatMsg(ZaldeVexConst.CHANNEL_WORLD, 0, ViewChatLogic.TEXT_NORMAL + " ");
            TestGame.RunUntil(() => false, 0.5f);
            Assert.Equal(0, MessagesOf(me.id));
        }

        [Fact]
        public void AnotherPlayersWorldMessageIsPushedToTheOpenChat()
        {
            OpenChat();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                // "0" is the normal-text kind character; the cell shows the text without it.
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_WORLD, "0hi from " + other.name);
            }
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", "hi from " + other.name), 5f));
        }

        [Fact]
        public void AllianceChatReachesOnlyTheAlliance()
        {
            GameServer.Player me = OpenChat();
            // Without an alliance the alliance channel takes nothing.
            Program.Tap("tab_union");
            Assert.Equal("Alliance", TestGame.Find("title").GetComponent<Text>().text);
            Program.TypeText("input_chat nobody hears");
            Program.Tap("btn_send");
            TestGame.RunUntil(() => false, 0.5f);
            // Without an alliance, nothing is stored on the server for this speaker.
            Assert.Equal(0, MessagesOf(me.id));

            lock (GameServer.Players.sync)
            {
                // Creating the alliance on the server gives me a unionId, which the client uses on
                // the next send.
                GameServer.Alliance.Create(me, Unique("Owls"), "OWL");
            }
            string text = Unique("hello allies ");
            Program.TypeText("input_chat " + text);
            Program.Tap("btn_send");
            Assert.True(TestGame.RunUntil(() => Shows("panel_union", text), 5f));
            lock (GameServer.Players.sync)
            {
                GameServer.Chat.Message sent = GameServer.Chat.messages.Find((m) => m.speakerId == me.id);
                Assert.Equal(GameServer.Chat.CHANNEL_ALLIANCE, sent.channel);
                // The stored message must carry the alliance channel and the sender's alliance id.
                Assert.Equal(me.unionId, sent.unionId);
            }
            // Another player's alliance message is not pushed to a player of another alliance.
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                // The other player gets a different alliance, so its alliance message must not
                // reach me.
                GameServer.Alliance.Create(other, Unique("Bats"), "BAT");
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_ALLIANCE, "0secret of " + other.name);
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_WORLD, "0public of " + other.name);
            }
            Program.Tap("tab_world");
            // The world message was posted after the secret one. Once the world message shows, the
            // secret one would already have arrived if it had been pushed.
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", "public of " + other.name), 5f));
            Assert.DoesNotContain(AChatManager.UnionChatInfo.chatMsgs, (c) => c.msgText == "0secret of " + other.name);
        }
    

        // Registers a new account, reaches the HUD and opens the mail box from the HUD's button; gives the server's player.
        static GameServer.Player OpenMail()
        {
            // Opens the chat first only to reuse its login, then closes it for the HUD's mail
            // button.
            GameServer.Player me = OpenChat();
            Program.Tap("chat_mainView(Clone)/btn_close");
            Program.Tap("btn_mail");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mail_view"), 5f));
            return me;
        }

        // The player's welcome mail as the client holds it (null when it is not there).
        static ChatInfo.Chat WelcomeMail(GameServer.Player me)
        {
            long msgId;
            lock (GameServer.Players.sync)
            {
                // The first server message owned by the player is taken to be the welcome mail.
                // Find gives null if there is none, and reading msgId then throws.
                msgId = GameServer.Chat.messages.Find((m) => m.ownerId == me.id).msgId;
            }
            return AChatManager.ReportInfo.chatMsgs.Find((c) => c.msgId == msgId);
        }

        [Fact]
        public void TheWelcomeMailIsListedAndItsGoldIsCollectedOnce()
        {
            GameServer.Player me = OpenMail();
            Assert.Equal("Welcome, commander", TestGame.Find("mail_view(Clone)").transform.Find("panel_system/content/0/cell_scroll/grid/mail_Title").GetComponent<Text>().text);
            // IsHaveItem reports the mail as still holding its gold.
            Assert.True(ViewMailLogic.IsHaveItem(WelcomeMail(me)));
            int gold = ANetModulesDataAtlas.userInfo.money;
            Program.Tap("btn_getAll");
            // Collect all pays welcomeMailGold once; the mail then holds nothing.
            Assert.True(TestGame.RunUntil(() => ANetModulesDataAtlas.userInfo.money == gold + GameServer.Chat.welcomeMailGold, 5f));
            Assert.False(ViewMailLogic.IsHaveItem(WelcomeMail(me)));
            // A second collect gives nothing more.
            Program.Tap("btn_getAll");
            TestGame.RunUntil(() => false, 0.5f);
            lock (GameServer.Players.sync)
            {
                // After a second collect the server's gold still shows only the one payment.
                Assert.Equal(gold + GameServer.Chat.welcomeMailGold, me.money);
            }
        }

        [Fact]
        public void SelectedMailsAreDeletedOnTheServerToo()
        {
            GameServer.Player me = OpenMail();
            Program.Tap("btn_edit");
            Program.Tap("btn_selectAll");
            long msgId = WelcomeMail(me).msgId;
            Program.Tap("btn_deleteAll");
            // The client removes the mail at once, before any server reply.
            Assert.DoesNotContain(AChatManager.ReportInfo.chatMsgs, (c) => c.msgId == msgId);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("text_remind") != null, 2f));
            // The server's deletion is awaited separately, until no message owned by the player
            // remains.
            Assert.True(TestGame.RunUntil(() =>
            {
                lock (GameServer.Players.sync)
                {
                    return !GameServer.Chat.messages.Exists((m) => m.ownerId == me.id);
                }
            }, 5f));
        }
    

        // Opens the friends screen from the HUD's button (the account registered and logged in by OpenChat).
        static void OpenFriends()
        {
            // Called after OpenChat, so the open chat is closed first to reach the HUD's friends
            // button.
            Program.Tap("chat_mainView(Clone)/btn_close");
            Program.Tap("btn_friends");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("friendsView"), 5f));
        }

        static string FriendCell(int index, string child)
        {
            return "friendsView(Clone)/list_friends/content/" + index + "/" + child;
        }

        // The object at a path from the root of a screen ("friendsView(Clone)/...") or null.
        static GameObject At(string path)
        {
            // The first segment is found by name anywhere, the rest with Transform.Find under it.
            // Inactive objects count as absent. A path without a slash makes Substring throw.
            int slash = path.IndexOf('/');
            GameObject root = TestGame.Find(path.Substring(0, slash));
            Transform found = root != null ? root.transform.Find(path.Substring(slash + 1)) : null;
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        static bool ServerFriends(GameServer.Player a, GameServer.Player b)
        {
            lock (GameServer.Players.sync)
            {
                // A friendship counts only when each side lists the other.
                return GameServer.Friends.friends.ContainsKey(a.id) && GameServer.Friends.friends[a.id].Contains(b.id)
                    && GameServer.Friends.friends.ContainsKey(b.id) && GameServer.Friends.friends[b.id].Contains(a.id);
            }
        }

        static bool ServerApplied(GameServer.Player from, GameServer.Player to)
        {
            lock (GameServer.Players.sync)
            {
                // Applications are keyed by the receiving player's id and hold the applicants'
                // ids.
                return GameServer.Friends.applicants.ContainsKey(to.id) && GameServer.Friends.applicants[to.id].Contains(from.id);
            }
        }

        [Fact]
        public void AnApplicationIsAgreedAndBothAreFriends()
        {
            GameServer.Player me = OpenChat();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                Assert.True(GameServer.Friends.Apply(other, me));
            }
            OpenFriends();
            // cells: 0 "My friends", 1 "Friend requests", 2 the applicant, 3 "Facebook friends"
            Assert.True(TestGame.RunUntil(() => At(FriendCell(2, "btn_agree")) != null, 5f));
            Assert.Equal(other.name, At(FriendCell(2, "cell_name")).GetComponent<Text>().text);
            Program.Tap(FriendCell(2, "btn_agree"));
            // Once agreed, the applicant moves up to the friends section at cell 1 with a delete
            // button.
            Assert.True(TestGame.RunUntil(() => At(FriendCell(1, "btn_delete")) != null, 5f));
            Assert.Equal(other.name, At(FriendCell(1, "cell_name")).GetComponent<Text>().text);
            Assert.True(ServerFriends(me, other));
            Assert.False(ServerApplied(other, me));
            // The client's own application list is emptied too, not just the server's.
            Assert.Empty(FriendBase.applicants);
        }

        [Fact]
        public void ARefusedApplicationIsGoneAndAFriendIsDeleted()
        {
            GameServer.Player me = OpenChat();
            GameServer.Player applicant = OtherPlayer();
            GameServer.Player friend = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Friends.Apply(applicant, me);
                GameServer.Friends.Apply(friend, me);
                // Two crossing applications make the pair friends, as the next assertion expects.
                GameServer.Friends.Apply(me, friend);
            }
            Assert.True(ServerFriends(me, friend));
            OpenFriends();
            // cells: 0, 1 the friend, 2 "Friend requests", 3 the applicant, 4
            Assert.True(TestGame.RunUntil(() => At(FriendCell(3, "btn_refuse")) != null, 5f));
            Program.Tap(FriendCell(3, "btn_refuse"));
            // Refusing clears the application on the server and in the client without making a
            // friendship.
            Assert.True(TestGame.RunUntil(() => !ServerApplied(applicant, me) && FriendBase.applicants.Count == 0, 5f));
            Assert.False(ServerFriends(me, applicant));
            Program.Tap(FriendCell(1, "btn_delete"));
            // Deleting ends the friendship on both sides, and the client's friend list becomes
            // empty.
            Assert.True(TestGame.RunUntil(() => !ServerFriends(me, friend) && FriendBase.friends.Count == 0, 5f));
            Assert.Null(At(FriendCell(1, "btn_delete")));
        }

        [Fact]
        public void AFoundPlayerGetsTheApplicationAndWrongNamesAreRefused()
        {
            GameServer.Player me = OpenChat();
            GameServer.Player other = OtherPlayer();
            OpenFriends();
            Program.TypeText("input_friend " + other.name);
            Program.Tap("btn_addFriend");
            // Searching by name sends an application the server records for the other player.
            Assert.True(TestGame.RunUntil(() => ServerApplied(me, other), 5f));
            // Again, oneself, no one, an empty input: nothing changes.
            Program.TypeText("input_friend " + other.id);
            Program.Tap("btn_addFriend");
            Program.TypeText("input_friend " + me.name);
            Program.Tap("btn_addFriend");
            Program.TypeText("input_friend nobody" + other.id);
            Program.Tap("btn_addFriend");
            Program.TypeText("input_friend   ");
            Program.Tap("btn_addFriend");
            TestGame.RunUntil(() => false, 0.5f);
            lock (GameServer.Players.sync)
            {
                // After the repeat by id, oneself, an unknown name and blank input, exactly one
                // application is still on record, and the player has received none.
                Assert.Single(GameServer.Friends.applicants[other.id]);
                Assert.False(GameServer.Friends.applicants.ContainsKey(me.id) && GameServer.Friends.applicants[me.id].Count > 0);
            }
        }

        [Fact]
        public void EmojiCodesAreAddedToTheMessageAndTheLastIsDeletedWhole()
        {
            OpenChat();
            Program.Tap("btn_expression");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_emojiView"), 5f));
            Program.TypeText("input_chat hi");
            Program.Tap("emoji_list/0");
            Program.Tap("emoji_list/1");
            // Each emoji tapped appends its bracketed code at the end of the typed text.
            Assert.Equal("hi[smile][laugh]", TestGame.Find("input_chat").GetComponent<InputField>().text);
            Program.Tap("btn_deleteEmoji");
            Program.Tap("btn_deleteEmoji");
            // not an emoji: one character
            Program.Tap("btn_deleteEmoji");
            // The first two deletes remove "[laugh]" and "[smile]" whole; the third removes only
            // the "i" of "hi".
            Assert.Equal("h", TestGame.Find("input_chat").GetComponent<InputField>().text);
        }

        [Fact]
        public void AnotherPlayerIsBlockedFromTheChatAndTakenOffTheBlockList()
        {
            GameServer.Player me = OpenChat();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_WORLD, "0first from " + other.name);
            }
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", "first from " + other.name), 5f));
            // they_chatBg is another speaker's message bubble, which opens the operations dialog.
            Program.Tap("they_chatBg");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_operationView"), 5f));
            Assert.Equal("Block", TestGame.Find("text_2").GetComponent<Text>().text);
            Program.Tap("Btn_2");
            // Blocking is recorded on the server, where BlockList keys the blocker first.
            Assert.True(TestGame.RunUntil(() => Blocked(me, other), 5f));
            // the blocked player's next message does not come
            lock (GameServer.Players.sync)
            {
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_WORLD, "0second from " + other.name);
            }
            TestGame.RunUntil(() => false, 0.5f);
            // A negative check: after half a second the blocked player's message must still be
            // missing.
            Assert.False(Shows("panel_world", "second from " + other.name));

            Program.Tap("chat_mainView(Clone)/btn_close");
            Program.Tap("btn_setting");
            Program.Tap("setting_shield");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("hero_name") != null, 5f));
            Assert.Equal(other.name, TestGame.Find("hero_name").GetComponent<Text>().text);
            Program.Tap("btn_cancel");
            // Unblocking from settings removes the server entry and the name from the block list.
            Assert.True(TestGame.RunUntil(() => !Blocked(me, other) && TestGame.Find("hero_name") == null, 5f));
        }

        static bool Blocked(GameServer.Player me, GameServer.Player other)
        {
            lock (GameServer.Players.sync)
            {
                return GameServer.BlockList.Blocks(me.id, other.id);
            }
        }

        [Fact]
        public void AMessageToTheGameMastersIsKeptAndAnEmptyOneIsNotSent()
        {
            GameServer.Player me = OpenChat();
            Program.Tap("chat_mainView(Clone)/btn_close");
            Program.Tap("btn_mail");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mail_view"), 5f));
            Program.Tap("btn_gm");
            Program.Tap("btn_sendGM");
            // An empty message only shows a tip and sends nothing.
            Assert.True(TipShown("Write what you want to tell us first."));
            string text = Unique("the mine is stuck ");
            Program.TypeText("InputField_content " + text);
            Program.Tap("btn_sendGM");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("secondConfirmation_normal"), 5f));
            lock (GameServer.Players.sync)
            {
                // The server keeps each message as name, a fixed tag in parentheses, a colon and
                // the text.
                Assert.Contains(me.name + " (andriod_game_hjlm): " + text, GameServer.Chat.gmMails);
            }
        }

        [Fact]
        public void WithoutAFacebookSignInTheFriendsScreenOffersOnlyTheInvitationAndTheBinding()
        {
            OpenChat();
            OpenFriends();
            // no Facebook friends: only the list's invitation cell
            Assert.True(TestGame.RunUntil(() => TestGame.Find("panel_add") != null, 5f));
            Assert.Null(TestGame.Find("panel_friend"));
            Program.Tap("btn_bindfacebook");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("facebook_Invitation"), 5f));
            Program.Tap("joinBtn");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("facebook_binding") && !AUIManager.IsDialogOpen("facebook_Invitation"), 5f));
        }

        // Two other players found by a name part: a group of three made from the chat's add-member screen.
        static GameServer.ChatGroups.Group MakeGroupOfThree(GameServer.Player me)
        {
            string part = Unique("mate");
            // Both players share the unique part, suffixed "a" and "b", so one search finds them
            // both.
            foreach (string suffix in new string[] { "a", "b" })
            {
                GameServer.Player other = OtherPlayer();
                lock (GameServer.Players.sync)
                {
                    other.name = part + suffix;
                }
            }
            Program.Tap("btn_addMember");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_AddMemberView"), 5f));
            Program.TypeText("search_input " + part);
            Program.Tap("btn_search");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("player_name") != null, 5f));
            // Rows 2 and 3 of the search list are selected as the two members.
            Program.Tap("list/2/toggle_selected");
            Program.Tap("list/3/toggle_selected");
            Program.Tap("btn_ok");
            // The client enters the new group by setting currentGroupId, and the add-member screen
            // closes.
            Assert.True(TestGame.RunUntil(() => AChatManager.currentGroupId != 0 && !AUIManager.IsDialogOpen("chat_AddMemberView"), 5f));
            lock (GameServer.Players.sync)
            {
                // The server's groups are keyed by the id the client now holds.
                return GameServer.ChatGroups.groups[AChatManager.currentGroupId];
            }
        }

        [Fact]
        public void AGroupIsMadeFromFoundPlayersItsMessagesStayInItAndItIsRenamed()
        {
            GameServer.Player me = OpenChat();
            GameServer.ChatGroups.Group group = MakeGroupOfThree(me);
            // Three members: the creator and the two selected players.
            Assert.Equal(3, group.members.Count);
            // The chat switches to the group panel in place of the world panel.
            Assert.True(TestGame.Find("panel_group") != null && TestGame.Find("panel_world") == null);

            Program.TypeText("input_chat hello group");
            Program.Tap("btn_send");
            Assert.True(TestGame.RunUntil(() => Shows("panel_group", "hello group"), 5f));
            lock (GameServer.Players.sync)
            {
                GameServer.Chat.Message m = GameServer.Chat.messages.FindLast((x) => x.speakerId == me.id);
                // The stored message carries the group id, which keeps it within the group.
                Assert.Equal(group.id, m.groupId);
            }

            Program.Tap("btn_addMember");
            Program.Tap("chat_AddMemberView(Clone)/btn_rename");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_groupRenameView"), 5f));
            // too short: refused on the screen
            Program.TypeText("name_input abc");
            Assert.True(TestGame.Find("wrong") != null);
            Program.TypeText("name_input Friends");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("right") != null, 5f));
            Program.Tap("chat_groupRenameView(Clone)/btn_rename");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("title").GetComponent<Text>().text == "Friends", 5f));
            lock (GameServer.Players.sync)
            {
                // The new name reaches the server's group and the screen's title.
                Assert.Equal("Friends", group.name);
            }
        }

        // The chat's expression button, the red packet page and its packet: the send screen.
        static void OpenRedPacketSend()
        {
            Program.Tap("btn_expression");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_emojiView"), 5f));
            Program.Tap("btn_redPacket");
            Program.Tap("btn_redpacketCell");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_redpacketSendView"), 5f));
        }

        static int RecordRows()
        {
            GameObject list = TestGame.Find("record_list");
            // Counts grab records as children of record_list, giving 0 while the list is not
            // there.
            return list == null ? 0 : list.transform.childCount;
        }

        static bool TipShown(string text)
        {
            foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
            {
                // Only an active tips_text with exactly this text counts.
                if (go.name == "tips_text" && go.activeInHierarchy && go.GetComponent<Text>().text == text)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the player's gold and, through packets, the count of redpacket_1 items, read
        /// together under one lock.
        /// </summary>
        static int GoldAndPackets(GameServer.Player p, out long packets)
        {
            lock (GameServer.Players.sync)
            {
                GameServer.ItemState item = GameServer.Items.Find(p, "redpacket_1");
                packets = item == null ? 0 : item.count;
                return p.money;
            }
        }

        [Fact]
        public void ARedPacketGoesToTheWorldChannelAndItsRecordListsWhoGrabbedIt()
        {
            GameServer.Player me = OpenChat();
            long packets;
            int gold = GoldAndPackets(me, out packets);
            OpenRedPacketSend();
            Program.TypeText("input1 200");
            Program.TypeText("inputyouidea Happy new year");
            Program.Tap("btn_send");

            Assert.True(TestGame.RunUntil(() => !AUIManager.IsDialogOpen("chat_redpacketSendView"), 5f));
            Assert.True(TestGame.RunUntil(() => TestGame.Find("chat_meRedPacketCell(Clone)") != null, 5f));
            long left;
            // Sending uses the 200 gold and one red packet item.
            Assert.Equal(gold - 200, GoldAndPackets(me, out left));
            Assert.Equal(packets - 1, left);

            Program.Tap("btn_redpacket");
            Assert.True(TestGame.RunUntil(() => RecordRows() == 1, 5f));
            Assert.Equal("Happy new year", TestGame.Find("greetings").GetComponent<Text>().text);
            // The packet has 10 shares, and the sender's own grab is the first of them.
            Assert.Equal("1/10", TestGame.Find("got_num").GetComponent<Text>().text);
            // ten shares of 200: one is 20
            Assert.Equal("20", TestGame.Find("getgoldnum").GetComponent<Text>().text);
            // Traced: 200 spent, then one share of 200 / 10 = 20 grabbed back, which is gold minus
            // 180.
            Assert.Equal(gold - 180, GoldAndPackets(me, out left));

            // my red packets: what I sent and what I got
            Program.Tap("chat_redpacketRecordView(Clone)/btn_close");
            Program.Tap("btn_expression");
            Program.Tap("btn_redpacketRecord");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_redpacketMyRecordView"), 5f));
            Assert.Equal("200", TestGame.Find("allgoldsendnum").GetComponent<Text>().text);
            // The totals screen shows 200 sent and 20 received.
            Assert.Equal("20", TestGame.Find("allgoldgetnum").GetComponent<Text>().text);
            Assert.NotNull(TestGame.Find("panel_redpacket1"));
        }

        [Fact]
        public void ARedPacketNeedsAGreetingAndTheGoldAndIsGrabbedOncePerPlayer()
        {
            GameServer.Player me = OpenChat();
            long packets;
            int gold = GoldAndPackets(me, out packets);
            OpenRedPacketSend();
            // no greeting: a tip, nothing sent
            Program.TypeText("inputyouidea ");
            Program.Tap("btn_send");
            Assert.True(TipShown("Write a greeting first."));
            // more gold than the player has: the server refuses, the screen stays
            Program.TypeText("inputyouidea Good luck");
            // One more gold than the player holds; the server refuses and nothing is spent.
            Program.TypeText("input1 " + (gold + 1));
            Program.Tap("btn_send");
            TestGame.RunUntil(() => false, 0.5f);
            Assert.True(AUIManager.IsDialogOpen("chat_redpacketSendView"));
            long left;
            Assert.Equal(gold, GoldAndPackets(me, out left));
            Assert.Equal(packets, left);

            Program.TypeText("input1 100");
            Program.Tap("btn_send");
            Assert.True(TestGame.RunUntil(() => TestGame.Find("chat_meRedPacketCell(Clone)") != null, 5f));
            Program.Tap("btn_redpacket");
            Assert.True(TestGame.RunUntil(() => RecordRows() == 1, 5f));
            Program.Tap("chat_redpacketRecordView(Clone)/btn_close");
            // the second grab gets nothing
            Program.Tap("btn_redpacket");
            Assert.True(TestGame.RunUntil(() => TipShown("Nothing left for you in this red packet."), 5f));
            // Traced: 100 sent, then one share of 100 / 10 = 10 grabbed once. The second grab adds
            // nothing.
            Assert.Equal(gold - 100 + 10, GoldAndPackets(me, out left));
        }
            // ---- reports: a march on a monster (a battle report), a gathering march home (a resource report) ----

        // The server's player of this game, and its city's position.
        static GameServer.Player Me(out int home)
        {
            lock (GameServer.Players.sync)
            {
                // The server player matched by the client's joyId. Its first city's position is
                // the march's starting point.
                GameServer.Player me = GameServer.Players.FindPlayer(ANetModulesDataAtlas.userInfo.joyId);
                home = me.cities[0].position;
                return me;
            }
        }

        // The map's tile nearest home (a monster's or a field's: its x ends in xEnd, y in yEnd).
        static int Near(int home, int xEnd, int yEnd)
        {
            // Rounds home's x and y down to a multiple of 10 and adds the given end digits. For
            // example, home at x 123, y 47 with ends 2 and 8 gives x 122, y 48, and position 122 +
            // 48 * worldCalcWidth.
            int x = GameServer.World.X(home) / 10 * 10 + xEnd;
            int y = GameServer.World.Y(home) / 10 * 10 + yEnd;
            return x + y * GameServer.GameRules.worldCalcWidth;
        }

        // The march request as the troop select's confirm sends it (16): troop 1 from home to the target.
        static void March(int home, int target, ViewConfirmExpeditionLogic.ExpeditionType type)
        {
            // Fields are written in the order the server reads them: request 16, troop "1", start
            // position, target position, the expedition type as a byte, then two empty strings.
            ANetManager.SocketGameSend((NetStream writer) =>
            {
                writer.WriteInt32(16);
                writer.WriteString16("1");
                writer.WriteInt32(home);
                writer.WriteInt32(target);
                writer.WriteByte((byte)type);
                writer.WriteString16("");
                writer.WriteString16("");
            });
        }

        static ChatInfo.Chat Report(byte reportType)
        {
            // The first report of that type in the client's report list, or null.
            return AChatManager.ReportInfo.chatMsgs.Find((c) => c.reportType == reportType);
        }

        /// <summary>
        /// Finds by object name anywhere and throws if the object is missing.
        /// </summary>
        static string TextOf(string name)
        {
            return TestGame.Find(name).GetComponent<Text>().text;
        }

        /// <summary>
        /// The info button of the first report cell in the report list.
        /// </summary>
        const string fightCell = "panel_list/content/0/cell_scroll/grid/panel_FightReportMail/btn_info2";

        [Fact]
        public void AMarchOnAMonsterFightsAndItsReportIsReadInTheMail()
        {
            OpenChat();
            Program.Tap("chat_mainView(Clone)/btn_close");
            int home;
            GameServer.Player me = Me(out home);
            int soldiers = me.cards[0].count;
            int level;
            int monster = Near(home, 2, 8);
            GameServer.World.MonsterAt(GameServer.World.X(monster), GameServer.World.Y(monster), out level);
            // Traced: theirs is monsterSoldiersPerLevel times level, and the loss is half of that,
            // capped at the player's own soldiers. For example, at 40 per level and level 3,
            // theirs is 120 and lost is min(soldiers, 60).
            int theirs = GameServer.Reports.monsterSoldiersPerLevel * level;
            int lost = Math.Min(soldiers, theirs / 2);
            March(home, monster, ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster);
            // Waits for a type 5 report, allowing 15 seconds for the march to arrive and fight.
            Assert.True(TestGame.RunUntil(() => Report(5) != null, 15f));
            Assert.Equal(soldiers - lost, me.cards[0].count);

            Program.Tap("btn_mail");
            Program.Tap("btn_monsterReport");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mailListView"), 5f));
            string cell = "mailListView(Clone)/panel_list/content/0/cell_scroll/grid/";
            Assert.Equal("Battle with Rebels", At(cell + "mail_content").GetComponent<Text>().text);
            // The title must say Victory only when the player's soldiers outnumber the monster's.
            Assert.Contains(soldiers > theirs ? "Victory" : "Defeat", At(cell + "mail_Title").GetComponent<Text>().text);
            Program.Tap(fightCell);
            Assert.True(TestGame.RunUntil(() => TestGame.Find("Name_enemy") != null && TextOf("Name_enemy") == "Rebels", 5f));
            Assert.Equal(me.name, TextOf("Name_me"));
            Assert.Equal(soldiers.ToString(), TextOf("fightNumzong_me"));
            // The report shows the player's starting total and the loss in the form "(-lost)".
            Assert.Equal("(-" + lost + ")", TextOf("fightNumlost_me"));
            Assert.Equal(theirs.ToString(), TextOf("fightNumzong_enemy"));
        }

        [Fact]
        public void AGatheringMarchBringsItsLoadHomeWithAResourceReport()
        {
            OpenChat();
            Program.Tap("chat_mainView(Clone)/btn_close");
            int home;
            GameServer.Player me = Me(out home);
            int field = Near(home, 5, 3);
            int level;
            string row = GameServer.World.ResourceFieldAt(GameServer.World.X(field), GameServer.World.Y(field), out level);
            // The resource kind is the row name before "_lv". For example, a row "food_lv2" gives
            // "food", the key into the city's resources.
            string kind = row.Substring(0, row.IndexOf("_lv"));
            long had = me.cities[0].resources[kind];
            int load = me.cards[0].count * GameServer.Reports.loadPerSoldier;
            // the troop stays on the field until its load is full (here in a second), then comes home by itself
            int perSecond = GameServer.Gathering.perSecond;
            // The gathering rate is static and shared. Setting it to a full load fills the troop
            // in one second, and finally restores it even when the wait fails.
            GameServer.Gathering.perSecond = load;
            try
            {
                March(home, field, ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
                Assert.True(TestGame.RunUntil(() => Report(8) != null, 20f));
            }
            finally
            {
                GameServer.Gathering.perSecond = perSecond;
            }
            // The full load is added to the city's stock of that kind.
            Assert.Equal(had + load, me.cities[0].resources[kind]);

            Program.Tap("btn_mail");
            Program.Tap("btn_resReport");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mail_resourceReportView"), 5f));
            Assert.Equal("Lv." + level, TextOf("text_level"));
            Assert.Equal(load.ToString(), TextOf("text_resNum"));
        }

        [Fact]
        public void ASharedReportOpensFromTheChatAndAGoneOneIsRefused()
        {
            OpenChat();
            Program.Tap("chat_mainView(Clone)/btn_close");
            int home;
            GameServer.Player me = Me(out home);
            GameServer.Chat.Message mail;
            lock (GameServer.Players.sync)
            {
                // A hand-built type 5 mail whose attacker is this player at home and whose
                // defender is a level 1 monster two positions further on.
                mail = GameServer.Chat.Mail(me, 5, "", "{\"attacker\":{\"uid\":" + me.id + ",\"n\":\"" + me.name + "\",\"p\":" + home
                    + ",\"t\":[{\"a\":\"Army_1\",\"c\":50,\"d\":20}]},\"defender\":{\"uid\":0,\"n\":\"monster_lv1\",\"p\":" + (home + 2)
                    + ",\"t\":[]},\"isMonster\":true,\"result\":1}");
            }
            Assert.True(TestGame.RunUntil(() => Report(5) != null, 5f));
            Program.Tap("btn_mail");
            Program.Tap("btn_monsterReport");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mailListView"), 5f));
            Program.Tap(fightCell);
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mail_fightReportView"), 5f));
            Program.Tap("btn_share");
            // Sharing posts to the world channel a message of kind "1" followed by the mail's id.
            Assert.True(TestGame.RunUntil(() => AChatManager.WorldChatInfo.chatMsgs.Exists((c) => c.msgText == "1" + mail.msgId), 5f));
            Program.Tap("mail_fightReportView(Clone)/btn_close");
            Program.Tap("mailListView(Clone)/btn_close");
            Program.Tap("mail_view(Clone)/btn_close");

            // in the chat: the shared report, opened from its message
            Program.Tap("btn_chat");
            // The shared report appears in the chat as "[Battle report]".
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", "[Battle report]"), 5f));
            // my_chatBg is this player's own message bubble.
            Program.Tap("my_chatBg");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_operationView"), 5f));
            Assert.Equal("Battle report", TextOf("text_1"));
            Program.Tap("Btn_1");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("mail_fightReportView") && TestGame.Find("Name_me") != null
                && TextOf("Name_me") == me.name, 5f));
            Program.Tap("mail_fightReportView(Clone)/btn_close");

            // deleted since: the server has no report to give
            lock (GameServer.Players.sync)
            {
                // The mail is removed on the server, so the next request for the shared report
                // finds nothing.
                GameServer.Chat.messages.Remove(mail);
            }
            Program.Tap("my_chatBg");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_operationView"), 5f));
            Program.Tap("Btn_1");
            Assert.True(TestGame.RunUntil(() => TipShown("This report is no longer there."), 5f));
            // The report view stays closed and only a tip is shown.
            Assert.False(AUIManager.IsDialogOpen("mail_fightReportView"));
        }

        [Fact]
        public void ATranslationComesBackAsTheMessageWasWrittenForThereIsNoService()
        {
            OpenChat();
            GameServer.Player other = OtherPlayer();
            lock (GameServer.Players.sync)
            {
                GameServer.Chat.Post(other, GameServer.Chat.CHANNEL_WORLD, "0bonjour de " + other.name);
            }
            Assert.True(TestGame.RunUntil(() => Shows("panel_world", "bonjour de " + other.name), 5f));
            Program.Tap("they_chatBg");
            Assert.True(TestGame.RunUntil(() => AUIManager.IsDialogOpen("chat_operationView"), 5f));
            Assert.Equal("Translate", TextOf("text_1"));
            Program.Tap("Btn_1");
            ChatInfo.Chat chat = AChatManager.WorldChatInfo.chatMsgs.Find((c) => c.speakerId == other.id);
            // Translation returns the text unchanged and marks the chat for showing it.
            Assert.True(TestGame.RunUntil(() => chat.translate == "bonjour de " + other.name, 5f));
            Assert.True(chat.isNeedDisplayTrans);
            Assert.True(Shows("panel_world", "bonjour de " + other.name));
        }
    }
}
