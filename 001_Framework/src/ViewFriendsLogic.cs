/*
 * Runs the friends dialog: game friends and applicants through FriendBase and a SimpleListView,
 * and Facebook friends through FacebookHelper and a ListView. While the dialog is enabled, it
 * listens for friend notifications and redraws the list, clearing the pending add and remove id
 * lists on each redraw. Facebook friends gather in fbFriends, and RefreshFacebookFriends pushes
 * them to the adapter. Agree, refuse and delete act on selectedCellID parsed as a numeric joyID.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友界面：游戏好友与申请（FriendBase），Facebook 好友（FacebookHelper）
/// </summary>
public class ViewFriendsLogic : UIViewDataBind
{
    private static ViewFriendsLogic instance;

    public static ViewFriendsLogic Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// 当前操作的好友格子：好友的 joyID
    /// </summary>
    public static string selectedCellID = string.Empty;

    public List<string> addFriendIDs = new List<string>();

    public List<string> removeFriendIDs = new List<string>();

    public List<FBFriend> fbFriends = new List<FBFriend>();

    private SimpleListView friendsList;

    private ListView fbFriendsList;

    private GameObject bindFacebookButton;

    private InputField inputFriend;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribed on enable and removed on disable, so a hidden dialog doesn't redraw and
        // re-enabling doesn't add the handlers twice.
        ANotifications.OnFriendsUpdatedHandler += RefreshFriends;
        ANotifications.OnFriendOperationsUpdatedHandler += RefreshFriends;
        RequestFriends();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnFriendsUpdatedHandler -= RefreshFriends;
        ANotifications.OnFriendOperationsUpdatedHandler -= RefreshFriends;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "list_friends":
                friendsList = dataBind.GetComponentInChildren<SimpleListView>();
                friendsList.SetAdapter(friendsList.gameObject.GetComponent<ViewGameFriendsAdapter>());
                friendsList.Fill(null);
                break;
            case "list_fbfriends":
                fbFriendsList = dataBind.GetComponentInChildren<ListView>();
                // Only the first bind adds the adapter; later binds reuse it instead of stacking
                // components.
                if (fbFriendsList.Adapter == null)
                {
                    fbFriendsList.Adapter = fbFriendsList.gameObject.AddComponent<ViewFBFriendsAdapter>();
                }
                break;
            case "btn_bindfacebook":
                bindFacebookButton = dataBind.gameObject;
                break;
            case "input_friend":
                inputFriend = dataBind.GetComponent<InputField>();
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        UpdateButtons();
        RequestInvitalbeFriends();
    }

    void RequestFriends()
    {
        FriendBase.RequestFriendsAndApplicants();
        // Also redraws at once from the data already held.
        RefreshFriends();
    }

    void RefreshFriends()
    {
        if (friendsList != null)
        {
            friendsList.Refresh(null);
        }
        addFriendIDs.Clear();
        removeFriendIDs.Clear();
    }

    public void RefreshByCellID(string cellID)
    {
        // Ignores cellID and redraws the whole list.
        RefreshFriends();
    }

    /// <summary>
    /// 没绑定 Facebook 时才显示绑定按钮
    /// </summary>
    public void UpdateButtons()
    {
        if (bindFacebookButton != null)
        {
            bindFacebookButton.SetActive(!ExternalAccount.IsFaceBookBinded());
        }
    }

    public void RequestInvitalbeFriends()
    {
        fbFriends.Clear();
        // Asks Facebook only when the account is bound and logged in; otherwise the just-emptied
        // list is pushed, leaving the Facebook list blank.
        if (ExternalAccount.IsFaceBookBinded() && FacebookHelper.Instance.IsLoggedIn())
        {
            FacebookHelper.Instance.RequestInvitalbeFriends();
        }
        else
        {
            RefreshFacebookFriends();
        }
    }

    public void AddFacebookFriends(FBFriend friend)
    {
        // Keyed by friend id: a repeated id replaces the stored entry in place, and a new id is
        // appended.
        for (int i = 0; i < fbFriends.Count; i++)
        {
            if (fbFriends[i].id == friend.id)
            {
                fbFriends[i] = friend;
                return;
            }
        }
        fbFriends.Add(friend);
    }

    public void RefreshFacebookFriends()
    {
        if (ViewFBFriendsAdapter.Instance != null)
        {
            // Passes the list itself, so later changes to fbFriends, such as Clear, reach the
            // adapter too.
            ViewFBFriendsAdapter.Instance.fbFriends = fbFriends;
        }
        if (fbFriendsList != null)
        {
            fbFriendsList.RefreshData(null);
        }
    }

    public void InviteFBFriends()
    {
        FacebookHelper.Instance.MobieAppInvite();
    }

    /// <summary>
    /// 按输入的玩家 id 或名字申请加为游戏好友
    /// </summary>
    public void AddGameFriend()
    {
        // A null field or blank text sends nothing; the text is trimmed, and the field is cleared
        // before the request.
        string who = inputFriend == null || inputFriend.text == null ? "" : inputFriend.text.Trim();
        if (who.Length == 0)
        {
            return;
        }
        inputFriend.text = "";
        FriendBase.RequestAdd("game", who);
    }

    public void AgreeFriend()
    {
        long joyID;
        // A selectedCellID that doesn't parse as a long sends nothing.
        if (long.TryParse(selectedCellID, out joyID))
        {
            FriendBase.RequestAgree(joyID);
        }
    }

    public void RefuseFriend()
    {
        long joyID;
        if (long.TryParse(selectedCellID, out joyID))
        {
            FriendBase.RequestRefuse(joyID);
        }
    }

    public void RemoveByCellID()
    {
        long joyID;
        if (long.TryParse(selectedCellID, out joyID))
        {
            FriendBase.RequestDelete(joyID);
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
