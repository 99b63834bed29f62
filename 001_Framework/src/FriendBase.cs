/*
 * Holds static friend, applicant and reward-history lists for the friend system, filled by
 * handlers tagged with Net attributes for incoming messages. Friend operations go out as socket
 * messages whose payload starts with the FRIEND_OPERATION id and an operation-type int. Friend and
 * Applicant derive from FriendBase and each holds a GameFriend read from the stream; Friend also
 * reads three reward records. Operation results are dispatched by type to edit the lists, update
 * ViewFriendsLogic or raise ANotifications events. DEL and REWARD locate their friend through
 * ViewFriendsLogic.selectedCellID, matched against joyID strings by FriendUtils.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendBase
{
    /// <summary>
    /// Per-instance profile; ReadFromNet fills it and the Random factories replace it.
    /// </summary>
    public GameFriend gameFriend = new GameFriend();

    /// <summary>
    /// Shared by all instances; the static handlers below replace or edit these lists, and Clear
    /// empties all three.
    /// </summary>
    public static List<Friend> friends = new List<Friend>();
    public static List<Applicant> applicants = new List<Applicant>();
    public static List<FriendReward> historyRewards = new List<FriendReward>();

    #region friend system
    /// <summary>
    /// Returns true at the first reward anywhere with state 1; returns false for an empty friend
    /// list or when no reward has that state.
    /// </summary>
    public static bool HaveCollectableRewards()
    {
        for (int i = 0; i < friends.Count; i++)
        {
            Friend friend = friends[i];
            for (int j = 0; j < friend.friendRewards.Count; j++)
            {
                if (friend.friendRewards[j].state == 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static void Clear()
    {
        friends.Clear();
        applicants.Clear();
        historyRewards.Clear();
    }

    #region 回复好友信息及申请列表信息

    [Net(NetProtoGroup.GameC2S, (int)ENetworkMessage.FRIEND, (int)FriendOperateType.INFO)]
    public static void ReadFriends(NetStream reader)
    {
        // Payload order is friend count, that many Friend records, applicant count, then that many
        // Applicant records; reading out of this order would shift every later field.
        int friendsLength = reader.ReadInt32();
        friends.Clear();
        for (int i = 0; i < friendsLength; i++)
        {
            Friend friend = new Friend();
            friend.ReadFromNet(reader);
            friends.Add(friend);
        }
        int apsLength = reader.ReadInt32();
        applicants.Clear();
        for (int i = 0; i < apsLength; i++)
        {
            Applicant friend = new Applicant();
            friend.ReadFromNet(reader);
            applicants.Add(friend);
        }

        // History is not read from the stream; it is reset to six blank FriendReward entries.
        historyRewards.Clear();
        for (int i = 0; i < 6; i++)
        {
            FriendReward reward = new FriendReward();
            historyRewards.Add(reward);
        }
    }
    #endregion
    #region 好友列表更新時
    /// <summary>
    /// Carries no payload and only raises the friends-updated notification.
    /// </summary>
    [Net(NetProtoGroup.GameC2S, (int)ENetworkMessage.FRIEND, (int)FriendOperateType.INFO_CHANGE)]
    public static void ReadFriends()
    {
        ANotifications.OnFriendsUpdated();
    }
    #endregion 
    #region 請求好友系統結束
    [Net(NetProtoGroup.GameC2S, (int)ENetworkMessage.FRIEND_OPERATION_RESULT, (int)FriendOperateType.REQ_RESULT)]
    public static void ReadFriendOperationResult(NetStream reader)
    {
        // Every result starts with a result byte and the operation type; the remaining fields
        // depend on both.
        byte operateResult = reader.ReadByte();
        FriendOperateType operateType = (FriendOperateType)reader.ReadInt32();

        // A non-zero result continues only for BIND with a non-zero bindType. In that case the old
        // account is read, AccountSchedule opens, and the switch below still reports the BIND
        // result. Every other type returns here, with CHANGE first reporting empty credentials.
        if (operateResult != 0)
        {
            if (operateType == FriendOperateType.BIND)
            {
                int bindType = reader.ReadInt32();
                if (bindType == 0)
                {
                    return;
                }
                ViewSwitchFBLogic.oldAccount.ReadFromNet(reader);
                ACustomExpression.ShowView(new object[] { "AccountSchedule", "default" });
            }
            else
            {
                if (operateType == FriendOperateType.CHANGE)
                {
                    ANotifications.OnBindedAccountReceived(string.Empty, string.Empty);
                }

                return;
            }
        }
        // Reached with result 0 for any type, or with a non-zero result only for BIND.
        switch (operateType)
        {
            case FriendOperateType.BIND:
                ANotifications.OnBindResultReceived(operateResult);
                break;
            // AGREE carries the new friend's record; it is appended, and its joyID becomes the
            // only id queued for adding in an open friends view.
            case FriendOperateType.AGREE:
                Friend friend = new Friend();
                friend.ReadFromNet(reader);
                friends.Add(friend);
                if (ViewFriendsLogic.Instance != null)
                {
                    ViewFriendsLogic.Instance.addFriendIDs.Clear();
                    ViewFriendsLogic.Instance.addFriendIDs.Add(friend.gameFriend.joyID.ToString());
                }
                break;
            // REFUSE reads nothing more and leaves the applicants list unchanged; the selected
            // cell id is only queued for removal in the view.
            case FriendOperateType.REFUSE:
                if (ViewFriendsLogic.Instance != null)
                {
                    ViewFriendsLogic.Instance.removeFriendIDs.Clear();  
                    ViewFriendsLogic.Instance.removeFriendIDs.Add(ViewFriendsLogic.selectedCellID);
                }
                break;
            // DEL removes the friend whose joyID string equals the selected cell id; without a
            // match neither the list nor the view changes.
            case FriendOperateType.DEL:
                int index;
                if (friends.ContainsID(ViewFriendsLogic.selectedCellID, out index))
                {
                    friends.RemoveAt(index);
                    if (ViewFriendsLogic.Instance != null)
                    {
                        ViewFriendsLogic.Instance.removeFriendIDs.Clear();
                        ViewFriendsLogic.Instance.removeFriendIDs.Add(ViewFriendsLogic.selectedCellID);
                    }
                }
                break;
            // REWARD carries a full updated friend record, which is consumed before the lookup. It
            // replaces the entry at the selected cell's index and refreshes that cell; without a
            // match the record is dropped.
            case FriendOperateType.REWARD:
                friend = new Friend();
                friend.ReadFromNet(reader);
                if (friends.ContainsID(ViewFriendsLogic.selectedCellID, out index))
                {
                    friends[index] = friend;
                    if (ViewFriendsLogic.Instance != null)
                    {
                        ViewFriendsLogic.Instance.RefreshByCellID(ViewFriendsLogic.selectedCellID);
                    }
                }
                break;
            // On result 0 the message carries a username and password, which are stored in
            // PlayerPrefs under "name" and "password" and copied into the login view fields before
            // the game returns to login. Any other result reports bind result 0 and closes
            // AccountSchedule. The spinner is hidden in both cases.
            case FriendOperateType.RETREIVE:
                int result = reader.ReadInt32();
                if (result == 0)
                {
                    string username = reader.ReadString16();
                    string password = reader.ReadString16();
                    PlayerPrefs.SetString("name", username);
                    PlayerPrefs.SetString("password", password);
                    PlayerPrefs.Save();
                    ViewLoginLogic.accountText = username;
                    ViewLoginLogic.passwordText = password;

                    Global.instance.GoBackLogin();
                }
                else
                {
                    ANotifications.OnBindResultReceived(0 );
                    AUIManager.CloseDialog("AccountSchedule");
                }
                AUIManager.SetDialogActive("SpinnerSun", false);
                break;
            case FriendOperateType.CHANGE:
                string userName = reader.ReadString16();
                string passWord = reader.ReadString16();
                ANotifications.OnBindedAccountReceived(userName, passWord);
                break;
            case FriendOperateType.REMOVE:
                ANotifications.OnBindResultReceived(1);
                break;
        }

        // Runs after every result that reaches the switch; the early returns above skip it.
        historyRewards.Clear();
        for (int i = 0; i < 6; i++)
        {
            FriendReward reward = new FriendReward();
            historyRewards.Add(reward);
        }
    }
    #endregion

    #region 好友系統結束初始化啟動
    /// <summary>
    /// Carries no payload and only raises the operations-updated notification.
    /// </summary>
    [Net(NetProtoGroup.GameC2S, (int)ENetworkMessage.FRIEND_OPERATION_RESULT, (int)FriendOperateType.REQ_RESULT_EVENT)]
    public static void ReadFriendOperationResultEvent()
    {
        ANotifications.OnFriendOperationsUpdated();
    }
    #endregion 
    #endregion

    #region class iner use

    /// <summary>
    /// Reads only the GameFriend fields; Friend overrides this to read its rewards after them.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        gameFriend.ReadFromNet(reader);
    }
    #endregion

    #region send message

    /// <summary>
    /// After the two ids, fields are written as server instance id, app name, app user name, app
    /// user id, username, then password; the second delegate only logs.
    /// </summary>
    public static void RequestBind(int serverInstanceId, string appName, string appUserName, string appUserID, string username, string password) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.BIND);
            writer.WriteInt32(serverInstanceId);
            writer.WriteString16(appName);
            writer.WriteString16(appUserName);
            writer.WriteString16(appUserID);
            writer.WriteString16(username);
            writer.WriteString16(password);
        }, () => {
            ADebug.Log("FB请求绑定");
        });
    }

    /// <summary>
    /// Writes the same leading fields as RequestBind, without the credentials, under the REMOVE
    /// type.
    /// </summary>
    public static void RequestUnbind(int serverInstanceId, string appName, string appUserName, string appUserID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.REMOVE);
            writer.WriteInt32(serverInstanceId);
            writer.WriteString16(appName);
            writer.WriteString16(appUserName);
            writer.WriteString16(appUserID);
        }, () => {
        });
    }

    /// <summary>
    /// Writes the same fields as RequestBind under TO_LOGIN, plus a trailing int param.
    /// </summary>
    public static void RequestSwitchAccount(int serverInstanceId, string appName, string appUserName, string appUserID, string username, string password, int param) {
	    ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.TO_LOGIN);
	        writer.WriteInt32(serverInstanceId);
	        writer.WriteString16(appName);
	        writer.WriteString16(appUserName);
	        writer.WriteString16(appUserID);
	        writer.WriteString16(username);
	        writer.WriteString16(password);
	        writer.WriteInt32(param);
        }, () => {
        });
    }

    /// <summary>
    /// FIND request carrying the server instance id and the three app identity strings, without
    /// credentials.
    /// </summary>
    public static void RequestBindedAccount(int serverInstanceId, string appName, string appUserName, string appUserID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.FIND);
	        writer.WriteInt32(serverInstanceId);
	        writer.WriteString16(appName);
	        writer.WriteString16(appUserName);
	        writer.WriteString16(appUserID);
        }, () => {
        });
    }

    /// <summary>
    /// Sends only the message and INFO ids, with no further fields.
    /// </summary>
    public static void RequestFriendsAndApplicants() {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.INFO);
        }, () => {
        });
    }

    /// <summary>
    /// ADD names the target by app name and app user id strings, whereas AGREE, REFUSE and DEL send
    /// a 64-bit joyID.
    /// </summary>
    public static void RequestAdd(string appName, string appUserID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.ADD);
            writer.WriteString16(appName);
            writer.WriteString16(appUserID);
        }, () => {
        });
    }

    public static void RequestAgree(long joyID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.AGREE);
            writer.WriteInt64(joyID);
        }, () => {
        });
    }

    public static void RequestRefuse(long joyID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.REFUSE);
            writer.WriteInt64(joyID);
        }, () => {
        });
    }

    public static void RequestDelete(long joyID) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.DEL);
            writer.WriteInt64(joyID);
        }, () => {
        });
    }

    /// <summary>
    /// rewardIndex is written as a 32-bit int after the 64-bit joyID.
    /// </summary>
    public static void RequestCollectingReward(long joyID, int rewardIndex) {
        ANetManager.SocketGameSend((NetStream writer) => {
            writer.WriteInt32((int)ENetworkMessage.FRIEND_OPERATION);
            writer.WriteInt32((int)FriendOperateType.REWARD);
            writer.WriteInt64(joyID);
            writer.WriteInt32(rewardIndex);
        }, () => {
        });
    }
    #endregion
}
public class Applicant : FriendBase
{
    /// <summary>
    /// Builds an applicant around a randomly generated GameFriend, without reading network data.
    /// </summary>
    public static Applicant Random()
    {
        Applicant applicant = new Applicant
        {
            gameFriend = GameFriend.Random()
        };

        return applicant;
    }
}

public class Friend : FriendBase
{
    #region class iner use
    public List<FriendReward> friendRewards = new List<FriendReward>();
    #endregion

    /// <summary>
    /// Reads the base GameFriend, then exactly three FriendReward records. The list is cleared
    /// first, so reading into a reused object doesn't accumulate rewards.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);

        friendRewards.Clear();
        for (int i = 0; i < 3; i++)
        {
            FriendReward rewardItem = new FriendReward();
            rewardItem.ReadFromNet(reader);
            friendRewards.Add(rewardItem);
        }
    }


    /// <summary>
    /// Random counterpart of ReadFromNet: a random profile plus three random rewards, matching the
    /// three read from the stream.
    /// </summary>
    public static Friend Random()
    {
        Friend friend = new Friend();
        friend.gameFriend = GameFriend.Random();
        for (int i = 0; i < 3; i++)
        {
            friend.friendRewards.Add(FriendReward.Random());
        }

        return friend;
    }
}

public class FriendReward
{
    public string rewardID;
    public int state;

    public void ReadFromNet(NetStream reader)
    {
        rewardID = reader.ReadString16();
        state = reader.ReadInt32();
    }

    /// <summary>
    /// The reward id is fixed; the state comes from ZaldeVexTools.RandomNumber(3), cast to int.
    /// </summary>
    public static FriendReward Random()
    {
        FriendReward reward = new FriendReward
        {
            rewardID = "1",
            state = (int)ZaldeVexTools.RandomNumber(3)
        };

        return reward;
    }
}

public class GameFriend
{
    public long joyID;
    public string name;
    public int cityLevel;
    public int fight;
    public int iconType;
    public string iconID;

    /// <summary>
    /// Wire order is joyID, name, iconType, iconID, cityLevel, fight; the two icon fields come
    /// before cityLevel, unlike the declaration order.
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        joyID = reader.ReadInt64();
        name = reader.ReadString16();
        iconType = reader.ReadInt32();
        iconID = reader.ReadString16();
        cityLevel = reader.ReadInt32();
        fight = reader.ReadInt32();
    }

    /// <summary>
    /// Random name and joyID come from ZaldeVexTools; the icon type is NOT_CUSTOM and level and
    /// fight are fixed at 1.
    /// </summary>
    public static GameFriend Random()
    {
        GameFriend gameFriend = new GameFriend
        {
            name = ZaldeVexTools.RandomString(5),
            joyID = ZaldeVexTools.RandomNumber(6),
            iconID = "1",
            iconType = (int)FriendIconType.NOT_CUSTOM,
            cityLevel = 1,
            fight = 1,
        };

        return gameFriend;
    }
}

public static class FriendUtils
{
    /// <summary>
    /// Linear scan comparing each joyID's decimal string with candidateID; returns the first match,
    /// or null.
    /// </summary>
    public static Friend GetFriendByID(this List<Friend> friends, string candidateID)
    {
        for (int i = 0; i < friends.Count; i++)
        {
            Friend friend = friends[i];
            if (friend.gameFriend.joyID.ToString() == candidateID)
            {
                return friend;
            }
        }

        return null;
    }

    /// <summary>
    /// Same string match as GetFriendByID but returns the index, or -1 when absent; the DEL and
    /// REWARD handlers use it to remove or replace an entry.
    /// </summary>
    public static bool ContainsID(this List<Friend> friends, string candidateID, out int index)
    {
        for (int i = 0; i < friends.Count; i++)
        {
            Friend friend = friends[i];
            if (friend.gameFriend.joyID.ToString() == candidateID)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    /// <summary>
    /// Applicant version of ContainsID, with the same matching and the same -1 result.
    /// </summary>
    public static bool ContainsID(this List<Applicant> applicants, string candidateID, out int index)
    {
        for (int i = 0; i < applicants.Count; i++)
        {
            Applicant applicant = applicants[i];
            if (applicant.gameFriend.joyID.ToString() == candidateID)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }
}
