/*
 * A static notification hub: game code calls a raise method such as OnGoldChange or
 * OnBuildingStateChange when something changes, and that method invokes every handler currently
 * attached to the matching delegate. When nothing is attached, the call does nothing. Handlers
 * attach in two ways: through C# events, which outside code can only add to or remove from, or
 * through public static Action fields, which any code can also overwrite or invoke directly. All
 * handler lists are static, so a subscriber stays referenced until it detaches. The bind-result
 * path is the only one that does more than forward: after notifying subscribers it closes dialogs,
 * refreshes open account views and updates the city map.
 */
using Framework;
using System;
using UnityEngine;

/// <summary>
/// Multicast handlers run in the order they were added, and an exception thrown by one handler
/// stops the rest and propagates back to whoever called the raise method.
/// </summary>
public static class ANotifications
{
	/// <summary>
	/// The parameterless delegate types share the same shape but are distinct types, so a method
	/// group fits any of them while an existing delegate instance of one type cannot be attached to
	/// another type's event.
	/// </summary>
	public delegate void OnGameLoadedHandler();

	public delegate void OnGoldChangeHandler();

	public delegate void OnResouceChangeHandler(string resouceID);

	public delegate void OnResouceChangeOnceHandler();

	/// <summary>
	/// The raise method passes both arguments through unchanged; it reads neither the ID nor the
	/// GameObject.
	/// </summary>
	public delegate void OnBuildingStateChangeHandler(long dateBaseID, GameObject buildingGO);

	public delegate void OnItemChangeHandler();

	public delegate void OnPackageChangeHandler();

	public delegate void OnChatChangeHandler();

	public delegate void OnPowerChangeHandler();

	public delegate void OnDialogActiveChangedHandler(Framework.Dialog dialog, bool isActive);

	public delegate void OnFavoriteCoordChangedHandler();

	public delegate void OnVipChangedHandler();

	public delegate void OnNewHUDHeadChangedHandler();

	public delegate void OnUserLevelUpHandler();

	/// <summary>
	/// Declared as an event, so code outside this class can only use += and -= on it and cannot
	/// raise it directly; the OnGameLoaded method below is the way to raise it.
	/// </summary>
	public static event ANotifications.OnGameLoadedHandler onGameLoaded;

	public static void OnGameLoaded()
	{
		// The null check is needed because invoking a delegate with no handlers throws
		// NullReferenceException; every raise method in this class uses the same guard.
		if (ANotifications.onGameLoaded != null)
		{
			ANotifications.onGameLoaded();
		}
	}

	public static event ANotifications.OnGoldChangeHandler onGoldChange;

	public static void OnGoldChange()
	{
		if (ANotifications.onGoldChange != null)
		{
			ANotifications.onGoldChange();
		}
	}

	public static event ANotifications.OnResouceChangeHandler onResouceChange;

	public static void OnResouceChange(string resouceID)
	{
		if (ANotifications.onResouceChange != null)
		{
			ANotifications.onResouceChange(resouceID);
		}
	}

	public static event ANotifications.OnResouceChangeOnceHandler onResouceOnceChange;

	public static void OnResouceOnceChange()
	{
		if (ANotifications.onResouceOnceChange != null)
		{
			ANotifications.onResouceOnceChange();
		}
	}

	public static event ANotifications.OnBuildingStateChangeHandler onBuildingStateChange;

	public static void OnBuildingStateChange(long dateBaseID, GameObject buildingGO)
	{
		if (ANotifications.onBuildingStateChange != null)
		{
			ANotifications.onBuildingStateChange(dateBaseID, buildingGO);
		}
	}

	public static event ANotifications.OnItemChangeHandler onItemChange;

	public static void OnItemChange()
	{
		if (ANotifications.onItemChange != null)
		{
			ANotifications.onItemChange();
		}
	}

	public static event ANotifications.OnPackageChangeHandler onPackageChange;

	public static void OnPackageChange()
	{
		if (ANotifications.onPackageChange != null)
		{
			ANotifications.onPackageChange();
		}
	}

	public static event ANotifications.OnChatChangeHandler onChatChange;

	public static void OnChatChange()
	{
		if (ANotifications.onChatChange != null)
		{
			ANotifications.onChatChange();
		}
	}

	public static event ANotifications.OnPowerChangeHandler onPowerChange;

	public static void OnPowerChange()
	{
		if (ANotifications.onPowerChange != null)
		{
			ANotifications.onPowerChange();
		}
	}

	public static event ANotifications.OnDialogActiveChangedHandler onDialogActiveChanged;

	public static void OnDialogActiveChanged(Framework.Dialog dialog, bool isActive)
	{
		if (ANotifications.onDialogActiveChanged != null)
		{
			ANotifications.onDialogActiveChanged(dialog, isActive);
		}
	}

	public static event ANotifications.OnFavoriteCoordChangedHandler onFavoriteCoordChanged;

	public static void OnFavoriteCoordChanged()
	{
		if (ANotifications.onFavoriteCoordChanged != null)
		{
			ANotifications.onFavoriteCoordChanged();
		}
	}

	/// <summary>
	/// A plain public field rather than an event, so any code can use = here and silently replace
	/// every existing subscriber, set it to null, or invoke it without going through
	/// OnHonorWallChanged.
	/// </summary>
	public static Action OnHonorWallChangedHandler;

	public static void OnHonorWallChanged()
	{
		if (ANotifications.OnHonorWallChangedHandler != null)
		{
			ANotifications.OnHonorWallChangedHandler();
		}
	}

	public static Action OnBuildQueueChangedHandler;

	public static void OnBuildQueueChanged()
	{
		if (ANotifications.OnBuildQueueChangedHandler != null)
		{
			ANotifications.OnBuildQueueChangedHandler();
		}
	}

	public static Action OnUserHeadChangedHandler;

	public static void OnUserHeadChanged()
	{
		if (ANotifications.OnUserHeadChangedHandler != null)
		{
			ANotifications.OnUserHeadChangedHandler();
		}
	}

	public static Action OnUserNameChangedHandler;

	public static void OnUserNameChanged()
	{
		if (ANotifications.OnUserNameChangedHandler != null)
		{
			ANotifications.OnUserNameChangedHandler();
		}
	}

	public static Action OnOutsideTroopsChangedHandler;

	public static void OnOutsideTroopsChanged()
	{
		if (ANotifications.OnOutsideTroopsChangedHandler != null)
		{
			ANotifications.OnOutsideTroopsChangedHandler();
		}
	}

	public static Action OnMarchMaxCountChangedHandler;

	public static void OnMarchMaxCountChanged()
	{
		if (ANotifications.OnMarchMaxCountChangedHandler != null)
		{
			ANotifications.OnMarchMaxCountChangedHandler();
		}
	}

	public static Action OnLittleMapChangedHandler;

	public static void OnLittleMapChanged()
	{
		if (ANotifications.OnLittleMapChangedHandler != null)
		{
			ANotifications.OnLittleMapChangedHandler();
		}
	}

	public static event ANotifications.OnVipChangedHandler onVipChanged;

	public static void OnVipChanged()
	{
		if (ANotifications.onVipChanged != null)
		{
			ANotifications.onVipChanged();
		}
	}

	public static event ANotifications.OnNewHUDHeadChangedHandler onNewHUDHeadChanged;

	public static void OnNewHUDHeadChanged()
	{
		if (ANotifications.onNewHUDHeadChanged != null)
		{
			ANotifications.onNewHUDHeadChanged();
		}
	}

	public static event ANotifications.OnUserLevelUpHandler onUserLevelUp;

	public static void OnUserLevelUp()
	{
		if (ANotifications.onUserLevelUp != null)
		{
			ANotifications.onUserLevelUp();
		}
	}

	public static Action OnUserInfoChangedHandler;

	public static void OnUserInfoChanged()
	{
		if (ANotifications.OnUserInfoChangedHandler != null)
		{
			ANotifications.OnUserInfoChangedHandler();
		}
	}

	public static Action OnAttackMeTroopChangedHandler;

	public static void OnAttackMeTroopChanged()
	{
		if (ANotifications.OnAttackMeTroopChangedHandler != null)
		{
			ANotifications.OnAttackMeTroopChangedHandler();
		}
	}

	public static Action OnItemUsedHandler;

	public static void OnItemUsed()
	{
		if (ANotifications.OnItemUsedHandler != null)
		{
			ANotifications.OnItemUsedHandler();
		}
	}

	/// <summary>
	/// The byte is forwarded as given; how its values are read is left entirely to the subscribers.
	/// </summary>
	public static Action<byte> OnNameValidatedHandler;

	public static void OnNameValidated(byte result)
	{
		if (ANotifications.OnNameValidatedHandler != null)
		{
			ANotifications.OnNameValidatedHandler(result);
		}
	}

	public static Action<int> OnFightReduceHandler;

	public static void OnFightReduced(int state)
	{
		if (ANotifications.OnFightReduceHandler != null)
		{
			ANotifications.OnFightReduceHandler(state);
		}
	}

	public static Action OnMainCastleBuffChangedHandler;

	public static void OnMainCastleBuffChanged()
	{
		if (ANotifications.OnMainCastleBuffChangedHandler != null)
		{
			ANotifications.OnMainCastleBuffChangedHandler();
		}
	}

	/// <summary>
	/// Both the troop object and the battle type byte are forwarded without checks, so a null troop
	/// reaches the handlers unchanged.
	/// </summary>
	public static Action<WorldExpeditionTroop, byte> OnExpeditionChangedHandler;

	public static void OnExpeditionChanged(WorldExpeditionTroop expeditionTroop, byte battletype)
	{
		if (ANotifications.OnExpeditionChangedHandler != null)
		{
			ANotifications.OnExpeditionChangedHandler(expeditionTroop, battletype);
		}
	}

	public static Action<long> OnWorldMapObjectRemovedHandler;

	public static void OnWorldMapObjectRemoved(long databaseID)
	{
		if (ANotifications.OnWorldMapObjectRemovedHandler != null)
		{
			ANotifications.OnWorldMapObjectRemovedHandler(databaseID);
		}
	}

	public static Action<int> OnWorldMapObjectChangedHandler;

	public static void OnWorldMapObjectChanged(int position1D)
	{
		if (ANotifications.OnWorldMapObjectChangedHandler != null)
		{
			ANotifications.OnWorldMapObjectChangedHandler(position1D);
		}
	}

	public static Action OnExpeditionStartedHandler;

	public static void OnExpeditionStarted()
	{
		if (ANotifications.OnExpeditionStartedHandler != null)
		{
			ANotifications.OnExpeditionStartedHandler();
		}
	}

	public static Action OnTroopRetreatedHandler;

	public static void OnTroopRetreated()
	{
		if (ANotifications.OnTroopRetreatedHandler != null)
		{
			ANotifications.OnTroopRetreatedHandler();
		}
	}

	/// <summary>
	/// The remaining notifications go back to the event style, so these handlers can only be added
	/// or removed from outside the class.
	/// </summary>
	public static event Action OnKingdomInfoReceivedHandler;

	public static void OnKingdomInfoReceived()
	{
		if (ANotifications.OnKingdomInfoReceivedHandler != null)
		{
			ANotifications.OnKingdomInfoReceivedHandler();
		}
	}

	public static event Action OnFriendsUpdatedHandler;

	public static void OnFriendsUpdated()
	{
		if (ANotifications.OnFriendsUpdatedHandler != null)
		{
			ANotifications.OnFriendsUpdatedHandler();
		}
	}

	public static event Action OnFriendOperationsUpdatedHandler;

	public static void OnFriendOperationsUpdated()
	{
		if (ANotifications.OnFriendOperationsUpdatedHandler != null)
		{
			ANotifications.OnFriendOperationsUpdatedHandler();
		}
	}

	public static event Action<byte> OnBindResultReceivedEvent;

	/// <summary>
	/// Subscribers run first, then the general follow-up runs whether or not any subscriber is
	/// attached; if a subscriber throws, the follow-up is skipped.
	/// </summary>
	public static void OnBindResultReceived(byte result)
	{
		if (ANotifications.OnBindResultReceivedEvent != null)
		{
			ANotifications.OnBindResultReceivedEvent(result);
		}
		// Called last, so every subscriber has already seen the result before any dialogs are
		// closed or views refreshed.
		ANotifications.OnBindResultReceivedGeneralEvent(result);
	}

	/// <summary>
	/// Public, so calling it directly performs the follow-up work without notifying subscribers. A
	/// result of 0 is handled as success; any other value only takes the logging branch, and every
	/// step after the if/else runs for all results.
	/// </summary>
	public static void OnBindResultReceivedGeneralEvent(byte result)
	{
		if (result == 0)
		{
			// Success is reported to AdjustManager before the tip is shown and any dialogs are
			// closed.
			AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN");
			ADebug.Log("绑定成功！", new object[0]);
			ACommonDialogUtils.Instance.ShowInternationalTip("msg_bind_succeed", null, null, "");
			// Each view is touched only when its static Instance is set, and the dialog is then
			// closed by its string name through AUIManager.
			if (ViewFacebookInvitation.Instance != null)
			{
				AUIManager.CloseDialog("facebook_Invitation");
			}
			if (ViewFacebookBindingLogic.Instance != null)
			{
				AUIManager.CloseDialog("facebook_binding");
			}
		}
		else
		{
			ADebug.Log("绑定失败或解绑！", new object[0]);
		}
		// From here on the steps run for success and failure alike, so the account views also
		// update after a failed bind or an unbind.
		if (ViewBindExternalAccountLogic.Instance != null)
		{
			ViewBindExternalAccountLogic.Instance.UpdateButton();
		}
		if (ViewExternalAccountLogic.Instance != null)
		{
			// Data is refreshed before the buttons are updated within this view.
			ViewExternalAccountLogic.Instance.RefreshDataBind();
			ViewExternalAccountLogic.Instance.UpdateButtons();
		}
		if (ViewFriendsLogic.Instance != null)
		{
			ViewFriendsLogic.Instance.UpdateButtons();
			// Besides updating its buttons, the friends view issues a new request for invitable
			// friends on every bind result.
			ViewFriendsLogic.Instance.RequestInvitalbeFriends();
		}
		// Runs unconditionally, as the final step, for every result value.
		CityMapManager.RefreshSocialCenterPickTarget();
	}

	public static event Action OnPhoneBindReceivedEvent;

	public static void OnPhoneBindResultReceived()
	{
		if (ANotifications.OnPhoneBindReceivedEvent != null)
		{
			ANotifications.OnPhoneBindReceivedEvent();
		}
	}

	public static event Action<string, string> OnBindedAccountReceivedEvent;

	/// <summary>
	/// Username and password strings go straight to the subscribers; nothing is stored or checked
	/// here.
	/// </summary>
	public static void OnBindedAccountReceived(string username, string password)
	{
		if (ANotifications.OnBindedAccountReceivedEvent != null)
		{
			ANotifications.OnBindedAccountReceivedEvent(username, password);
		}
	}

	public static event Action<byte> OnVerificationReceivedEvent;

	/// <summary>
	/// The verification result byte is forwarded unchanged and, unlike the bind result, triggers no
	/// follow-up work in this class.
	/// </summary>
	public static void OnVerificationReceived(byte result)
	{
		if (ANotifications.OnVerificationReceivedEvent != null)
		{
			ANotifications.OnVerificationReceivedEvent(result);
		}
	}

	public static event Action OnChangeFlagEvent;

	/// <summary>
	/// Flag, army and troop changes carry no data, so subscribers must read the current state from
	/// elsewhere when notified.
	/// </summary>
	public static void OnChangeFlagReceived()
	{
		if (ANotifications.OnChangeFlagEvent != null)
		{
			ANotifications.OnChangeFlagEvent();
		}
	}

	public static event Action OnChangeArmyEvent;

	public static void OnChangeArmyReceived()
	{
		if (ANotifications.OnChangeArmyEvent != null)
		{
			ANotifications.OnChangeArmyEvent();
		}
	}

	public static event Action OnChangeTroopEvent;

	public static void OnChangeTroopReceived()
	{
		if (ANotifications.OnChangeTroopEvent != null)
		{
			ANotifications.OnChangeTroopEvent();
		}
	}
}
