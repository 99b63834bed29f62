/*
 * Static handlers that UI definitions call by name: each takes an object[] of arguments and
 * returns an object that is used either as a condition (a boolean) or as the result of an action
 * (mostly 0). The handlers keep no state of their own. Conditions read shared static state that
 * must be set before the call, such as the clicked chat message in ViewChatLogic.clickChatInfo,
 * the selected world object in ANetModulesDataAtlas.currentWorldObject and the open group in
 * AChatManager.currentGroupId. Most handlers first hand a name and the expected argument names to
 * ProtoExpression.CheckArgCount. The two map-jump handlers close overlapping dialogs and convert a
 * tile to a world position; when the player is in the city view, they switch to the world view
 * before moving the camera.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

/// <summary>
/// custom_expression
/// </summary>
public static partial class ACustomExpression
{
	#region ViewChat

	public static object ExecuteChatCopy(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteChatCopy",args);
		// The first character of msgText acts as a type marker, which the report checks below
		// compare against "0", "1" and "2", so it is cut off before copying. Example: "0hello"
		// copies "hello". An empty msgText makes Substring throw, so the clicked message must hold
		// at least one character.
		ViewChatLogic.Copy(ViewChatLogic.clickChatInfo.msgText.Substring(1, ViewChatLogic.clickChatInfo.msgText.Length - 1));
		return 0;
	}
	
	public static object ExecuteChatShield(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteChatShield", args);
		// The blocked user is the speaker of the message last clicked, not anyone passed in args.
		ViewShieldindUsersLogic.AddUserToBlackList(ViewChatLogic.clickChatInfo.speakerId);
		return 0;
	}

	public static object ChatType(object[] args)
	{
		ProtoExpression.CheckArgCount("ChatType", args, "type");

		// The argument is compared as text, so both a boxed 0 and the string "0" select this
		// branch. Type "0" is shown to everyone, including the player's own messages.
		if (args[0].ToString() == "0")
		{
			return true;
		}
		else if (args[0].ToString() == "9")
		{
			// For type "9", all four tests must hold: the message is someone else's, msgType is 0,
			// the text marker is "0", and the channel is not 3. Substring(0,1) needs a non-empty
			// msgText.
			return ANetModulesDataAtlas.userInfo.joyId != ViewChatLogic.clickChatInfo.speakerId && ViewChatLogic.clickChatInfo.msgType == 0 && ViewChatLogic.clickChatInfo.msgText.Substring(0,1) == "0" && ViewChatLogic.clickChatInfo.channel != 3;
		}else
		{
			// Every other type value only requires that the message was not sent by the current
			// player.
			return ANetModulesDataAtlas.userInfo.joyId != ViewChatLogic.clickChatInfo.speakerId;
		}
	}

	public static object ChatIsNeedTrans(object[] args)
	{
		ProtoExpression.CheckArgCount("ChatIsNeedTrans", args);
		// The result is inverted: true means the translated text is not being shown yet.
		return !ViewChatLogic.clickChatInfo.isNeedDisplayTrans;
	}

	public static object DontHaveAlliance(object[] args)
	{
		ProtoExpression.CheckArgCount("DontHaveAlliance", args);
		// A zero alliance id on the clicked message stands for a speaker with no alliance.
		return 0L == ViewChatLogic.clickChatInfo.Alliance;
	}
	#endregion

	public static object HaveFightReport(object[] args)
	{
		ProtoExpression.CheckArgCount("HaveFightReport", args);
		// Reads the same one-character marker that ExecuteChatCopy strips: "1" here, "2" in
		// HaveZCReport.
		return ViewChatLogic.clickChatInfo.msgText.Substring(0,1) == "1";
	}

	public static object HaveZCReport(object[] args)
	{
		ProtoExpression.CheckArgCount("HaveZCReport", args);
		return ViewChatLogic.clickChatInfo.msgText.Substring(0,1) == "2";
	}

	public static object HaveJJReport(object[] args)
	{
		ProtoExpression.CheckArgCount("HaveJJReport", args);
		// Returns false for every message, whatever the clicked chat info holds.
		return false;
	}

	public static object MyOrThey(object[] args)
	{
		ProtoExpression.CheckArgCount("MyOrThey", args);
		// True when the clicked message was sent by the current player, which is the opposite of
		// the test in ChatType's default branch.
		return ANetModulesDataAtlas.userInfo.joyId == ViewChatLogic.clickChatInfo.speakerId;
	}
	public static object ExecuteShareReport(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteShareReport", args);
		ViewMailLogic.ShareReport();
		return 0;
	}
	public static object ExecuteSendAllianceGroupMail(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteSendAllianceGroupMail", args);
		ViewUnionNoticeLogic.SendUnionNotice();
		return 0;
	}

	public static object ExecutePlayVoice(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecutePlayVoice", args);
		ViewChatLogic.GetVoiceFromServer();
		return 0;
	}

	//打开 按钮组
	public static object OpenInputState(object[] args)
	{
		ProtoExpression.CheckArgCount("OpenInputState", args);
		ViewChatLogic.OpenOrCloseBtnGroup();
		return 0;
	}

	/// <summary>
	///  切换为键盘
	/// </summary>
	public static object ChangeKeyboard(object[] args)
	{
		ProtoExpression.CheckArgCount("ChangeKeyboard", args);
		ViewChatLogic.TurnToKeyboard();
		return 0;
	}

	/// <summary>
	///  切换为语音
	/// </summary>
	public static object ChangeVoice(object[] args)
	{
		ProtoExpression.CheckArgCount("ChangeVoice", args);
		ViewChatLogic.TurnToVoice();
		return 0;
	}

	/// <summary>
	///  切换为公告
	/// </summary>
	public static object ChangeNotice(object[] args)
	{
		ProtoExpression.CheckArgCount("ChangeNotice", args);
		ViewChatLogic.TurnToNotice();
		return 0;
	}

	public static object GroupRename(object[] args)
	{
		ProtoExpression.CheckArgCount("GroupRename", args);
		AChatManager.SendNameChangeChatGroup (AChatManager.currentGroupId);
		return 0;
	}
	/// <summary>
	/// 删除表情
	/// </summary>
	public static object DeleteEmoji(object[] args)
	{
		ProtoExpression.CheckArgCount("DeleteEmoji", args);
		ViewEmojiLogic.DelEmoji ();
		return 0;
	}
	public static object AddEmojiToChat(object[] args)
	{
		ProtoExpression.CheckArgCount("AddEmojiToChat", args);
		ViewEmojiLogic.AddEmojiToChat ();
		return 0;
	}
	/// <summary>
	/// 发送聊天消息
	/// </summary>
	public static object SendChat(object[] args)
	{
		ProtoExpression.CheckArgCount("SendChat", args);
		// A currentGroupId of 0 means no group is open, so the message goes to world chat. Any
		// non-zero id sends it to that group.
		if(AChatManager.currentGroupId == 0) {
			ViewChatLogic.SendWorldChatMsg ();
		} else {
			//发送群聊天
			ViewChatLogic.SendGroupChatMsg ();
		}
		return 0;
	}

	/// <summary>
	/// 发送删除邮件消息
	/// </summary>
	public static object ExecuteDeleteMail(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteDeleteMail", args);
		// The current group and report are cleared only when the delete succeeds, so a failed
		// delete keeps the mail view on the same item. isGroup is reset in both cases, so the next
		// delete starts from the report case again.
		if(ViewMailLogic.DeleteReportOrGroup(ViewMailLogic.isGroup)) {
			AChatManager.currentGroupId = 0;
			AChatManager.currentReportId =0;
			AChatManager.currentReportCellMapper=null;
		}
		ViewMailLogic.isGroup = false;
		return 0;
	}

	/// <summary>
	/// 发送User搜索消息
	/// </summary>
	public static object ExecuteUserSearch(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteUserSearch", args);
		ViewAddMemberLogic.SendSearchMessage ();
		return 0;
	}

	/// <summary>
	/// 打开关闭已邀请
	/// </summary>
	public static object OpenOrCloseHaveIn(object[] args)
	{
		ProtoExpression.CheckArgCount("OpenOrCloseHaveIn", args);
		ViewSearchListAdapter. instance.OpenOrCloseAlreadyIn ();
		return 0;
	}

	public static object NewMessage(object[] args)
	{
		ProtoExpression.CheckArgCount("NewMessage", args);
		AChatManager.GoEnd ();
		return 0;
	}

	public static object IsFirst(object[] args)
	{
		ProtoExpression.CheckArgCount("IsFirst", args);
		// True only before a ViewChatLogic instance exists, meaning the chat view has not been
		// created yet.
		if(ViewChatLogic.instance != null) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// 退出群聊
	/// </summary>
	public static object QuitGroup(object[] args)
	{
		ProtoExpression.CheckArgCount("QuitGroup", args);
		// With no open group (id 0), no exit request is sent.
		if (AChatManager.currentGroupId != 0) {
			AChatManager.SendExitChatGroup (AChatManager.currentGroupId);
		}
		return 0;
	}

	public static object DetermineAddMember(object[] args)
	{
		ProtoExpression.CheckArgCount("determineAddMember", args);
		// Without an open group, the members gathered in tempGroupMembersId form a new group.
		// Otherwise the pending members are added to the current group. Unlike most actions here,
		// this returns true rather than 0.
		if (AChatManager.currentGroupId == 0) {
			AChatManager.SendCreatChatGroup(ViewAddMemberLogic.tempGroupMembersId);
		}else{
			AChatManager.SendOtherEnterChatGroup();
		}
		return true;
	}

	/// <summary>
	/// 同意加入联盟
	/// </summary>
	public static object ExecuteApplyJoinAlliance(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteApplyJoinAlliance", args);
		// The agree and refuse handlers send the same message and differ only in the flag: 0 here,
		// 1 in ExecuteRefuseJoinAlliance. Both close the invitation dialog afterwards.
		ViewAllianceInviteLogic.SendAgreeToJoinAlliance (0);
		AUIManager.CloseDialog ("mail_AllianceInvitationView");
		return 0;
	}
	public static object FoundNewCohort(object[] args)
	{
		ProtoExpression.CheckArgCount("FoundNewCohort", args);
		AChatManager.SendMailToPartner ();
		return 0;
	}
	/// <summary>
	/// 拒绝加入联盟
	/// </summary>
	public static object ExecuteRefuseJoinAlliance(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteRefuseJoinAlliance", args);
		ViewAllianceInviteLogic.SendAgreeToJoinAlliance (1);
		AUIManager.CloseDialog ("mail_AllianceInvitationView");
		return 0;
	}

	/// <summary>
	/// 邮件标记重要
	/// </summary>
	public static object ExecuteLockReport(object[] args)
	{
		ProtoExpression.CheckArgCount("ExecuteLockReport", args);
		ViewMailLogic.CollectReport ();
		return 0;
	}
	
	#region 自定义expression 

	public static object Coordjump(object[] args){
		// These panels are closed first so that none of them covers the map once the camera moves.
		AUIManager.CloseDialog("AllianceWarView");
		AUIManager.CloseDialog("allianceWarInfoView");
		AUIManager.CloseDialog("allianceView");
		AUIManager.CloseDialog("allianceBuilding_view");
		AUIManager.CloseDialog("allianceCityView");
		AUIManager.CloseDialog("gameAnnouncementView");
		
		Vector2 pos2D = MapTool.Tile2World (ANetModulesDataAtlas.selectedCoordinate) ;
		// The camera keeps its current z, so only its x/y position changes.
		Vector3 pos3D = new Vector3(pos2D.x, pos2D.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);
		
		if (ASceneManager.Instance.isInCity) {
			
			// In the city view, the HUD buttons are swapped and the camera move is passed as a
			// callback. It therefore runs only once Switch2World has finished, never against the
			// city scene.
			HideUINode (new string[2]{"HUD","worldButton"});
			ShowUINode (new string[2]{"HUD","cityButton"});
			ASceneManager.Instance.Switch2World (delegate() {
				ViewHUDLogic.Instance.LetsGoHome(pos3D, pos2D, true, false, null, true);
			}, false);
		} else {
			ViewHUDLogic.Instance.LetsGoHome(pos3D, pos2D, true, false, null, true);
		}
		return 0;
	}

	//隐藏/显示界面上的节点：(界面名, 节点名)
	public static object HideUINode(params object[] args){
		// Callers pass a string[]; array covariance lets it bind directly as args, so args[0] is
		// the view name and args[1] the node name. A non-string element becomes null through "as".
		AUIManager.HideUINode(args[0] as string, args[1] as string);
		return 0;
	}

	public static object ShowUINode(params object[] args){
		AUIManager.ShowUINode(args[0] as string, args[1] as string);
		return 0;
	}

	public static object Jump2CoordianteFromChat(object[] args){
		
		// A coordinate outside the map only shows the "not_in_range" tip. No dialog is closed and
		// the camera does not move.
		if (!MapTool.IsTileOutOfBound (AChatManager.gotoCoordinate)) {
			
			AUIManager.CloseDialog ("HUD_more");
			AUIManager.CloseDialog ("mail_view");
			AUIManager.CloseDialog ("chat_mainView");
			AUIManager.CloseDialog ("mail_system");
			AUIManager.CloseDialog ("mail_fightReportView");
			AUIManager.CloseDialog ("radar_view");
			AUIManager.CloseDialog ("radarInfo_view");
			AUIManager.CloseDialog ("mailListView");
			AUIManager.CloseDialog ("mail_ReportView");
			
			var coor = AChatManager.gotoCoordinate;
			// The cast to int truncates toward zero, so a tile of 12.7 becomes 12 before clamping.
			int x = (int)coor.x;
			int y = (int)coor.y;
			// Clamps x and y into [bufferDistance, size + 1 - bufferDistance] so the view stays
			// away from the map edge. Example: with bufferDistance 5 and width 100, x = 2 becomes
			// 5 and x = 99 becomes 96.
			if (x < ATiledMap.bufferDistance) {
				x = ATiledMap.bufferDistance;
			}
			if (y < ATiledMap.bufferDistance) {
				y = ATiledMap.bufferDistance;
			}
			if (x > ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance) {
				x = ATiledMap.Instance.worldMap.width + 1 - ATiledMap.bufferDistance;
			}
			if (y > ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance) {
				y = ATiledMap.Instance.worldMap.height + 1 - ATiledMap.bufferDistance;
			}
			coor = new Vector2 (x, y);
			Vector2 pos2D = MapTool.Tile2World (coor);
			Vector3 pos3D = new Vector3 (	pos2D.x, pos2D.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);
			
			if (ASceneManager.Instance.isInCity) {
				HideUINode (new string[2]{"HUD","worldButton"});
				ShowUINode (new string[2]{"HUD","cityButton"});
				ASceneManager.Instance.Switch2World (delegate() {
					ViewHUDLogic.Instance.LetsGoHome (pos3D, pos2D, true, false, null, true);
				}, false);
			} else {
				ViewHUDLogic.Instance.LetsGoHome (pos3D, pos2D, true, false, null, true);
			}
		} else {
			ACommonDialogUtils.Instance.ShowInternationalTip("not_in_range");
		}
		return 0;
	}

	//是否有驻军
	public static object HaveGarrison(object[] args)
	{
		// True when the selected world object reports at least one garrison troop. A null list
		// counts as none.
		List <WorldTroop> listWorldTroop = ANetModulesDataAtlas.currentWorldObject.GetGarrisonInfoListZhuFang ();
		if (listWorldTroop != null && listWorldTroop.Count > 0) {
			return true;
		} else {
			return false;
		}
	}
	
	//迁城
	public static object RequestMove2NewCity(object[] args)
	{
		WorldMovingCity.RequestMove2NewCity ();
		return 0;
	}

	//是否拥有迁城道具
	public static object IsMoveCityItemEnough(object[] args)
		{
		GameItem item;
		// Only whether the item entry exists is checked. The item's quantity is not read.
		return ANetModulesDataAtlas.userInfo.TryGetItemWithItemId ("Accurate_Chronosphere", out item);
	}

	public static object IsCoordInBlackLand(object[] args)
	{

		// Scans each union city on the small map and returns true on the first one whose view
		// rectangle, centred on the city's tile, contains the tile where the gesture ended. An
		// empty list gives false.
		for(int index = 0;index <ViewSmallMapLogic.unionCityList.Count;index ++)
		{
			LittleUnionCity unionCity = ViewSmallMapLogic.unionCityList[index];
			Vector2 turePosition = MapTool.Position2Coordinate(unionCity.littleTilePosition);
			Npccity cityInfo = ADataAtlasManager.GetDataWithTypeById<Npccity>(unionCity.fixedID);
			// viewrange is read as "width:height", for example "7:5". int.Parse throws if either
			// part is not a number.
			string[] viewArray = cityInfo.viewrange.Split(':');
			int viewWidth = int.Parse(viewArray[0]);
			int viewHeigth = int.Parse(viewArray[1]);
			if(MapTool.IsCoordInRange(WorldFoundtionGestureEvent.Instance.endPlacePos,turePosition,viewWidth,viewHeigth))
			{
				return true;
			}
		}

		return false;
	}
	//取消要塞建造

	public static object CancelBuild(object[] args)
	{
		int pos = MapTool.Coordinate2Position (ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);

		if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS) {
			// The second argument is 1 for a fortress and 0 for every other building type. The
			// position is the object's tile converted to a linear map position.
			AWorldMapLogic.instance.RequestCancelBuilding(pos,1);
		}else{
			AWorldMapLogic.instance.RequestCancelBuilding(pos,0);
		}
		return 0;
	}
	

	// 废墟重置
	public static object ReplicaReset(object[] args){
		ProtoExpression.CheckArgCount ("ReplicaReset", args);
		ViewRuinsMapLogic.RuinsReset ();
		return 0;
	}
	
	// 废墟重置状态
	public static object IsFree(object[] args)
	{
		ProtoExpression.CheckArgCount ("IsFree", args);
		// Passes the ruins logic's answer through unchanged.
		return ViewRuinsMapLogic.IsFree ();
	}
	//废墟挑战

	public static object ExecuteChallenge(object[] args)
	{
		ProtoExpression.CheckArgCount ("ExecuteChallenge", args);
		ViewRuinsMapLogic.RuinsChallenge (RuinsType.RELIC_CHALLENGE);
		return 0;
	}

	//是否存在战争大厅
	public static object IsWarLobbyExists(object[] args)
	{
		ProtoExpression.CheckArgCount ("IsWarLobbyExists", args);
		// A level above 0 means the building exists. A level of 0 is treated as not built.
		int warLobbyLevels = ZaldeVexTools.GetBuildingLevelWithBuildingId ("WarLobby");
		return warLobbyLevels > 0;
	}

	//是否有破盾
	public static object IsDestroyShield (object[] args)
	{
		ProtoExpression.CheckArgCount ("IsDestroyShield", args);
		bool enemyBelong = ANetModulesDataAtlas.currentWorldObject.GetBelong () == WorldBaseObject.WorldObjectBelong.emeny;
		bool isUnionCity = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY;
		// The protection flag is reported only when the target is an enemy or a union city. Any
		// other target gives false whatever the flag holds.
		if (enemyBelong || isUnionCity) {
			return ANetModulesDataAtlas.isInProtectionBuffOn;
		}
		return false;
	}

	/// <summary>
	/// 收藏境地确认
	/// </summary>
	public static object CoordCollectconfirm(object[] args)
	{
		ProtoExpression.CheckArgCount ("CoordCollectconfirm", args);
		var ins = ViewAddFavoriteCoordLogic.Instance;
		// Validation failures return 1 and leave the dialog open. Only a request that passes both
		// checks closes it and returns 0.
		if(ins.coordinateType == CoordinateType.NONE) {
			ACommonDialogUtils.Instance.ShowInternationalTip("select_coordinate_type");
			return 1;
		}
		if(ins.coordinateName == "") {
			ACommonDialogUtils.Instance.ShowInternationalTip("input_coordinate_name");
			return 1;
		}
		FavoriteCoordinate.RequestAddingFavoriteCoord (ins.coordinatePosition, ins.coordinateName, ins.coordinateIconID, ins.coordinateType);
		AUIManager.CloseDialog ("CoordinateAddFavoritesView");

		return 0;
	}

	//图标驻军状态
	public static object AtlasTroopsMoveState(object[] args)
	{
		ProtoExpression.CheckArgCount ("AtlasTroopsMoveState", args,"state");
		// Unboxing requires args[0] to be a boxed int. A string such as "0" throws here, unlike
		// OwnerState, which parses the text. The selected object must be a WorldExpeditionLine;
		// any other type gives null and fails at the next line.
		int state = (int)args[0];
		var ins = ANetModulesDataAtlas.currentWorldObject as WorldExpeditionLine;

		if (state == 0) {
			// State 0 asks whether the current player is on this expedition line, state 1 asks the
			// reverse, and any other state gives false.
			return ins.linkExpedition.Contains(ANetModulesDataAtlas.userInfo.joyId);
		} else if( state == 1) {
			return !ins.linkExpedition.Contains(ANetModulesDataAtlas.userInfo.joyId);
		}
		return false;
	}

	//部队是否返回
	public static object IsTroopGoHome(object[] args)
	{
		ProtoExpression.CheckArgCount ("IsTroopGoHome", args);
		var ins = ANetModulesDataAtlas.currentWorldObject as WorldExpeditionLine;
		string x = ins.linkExpedition.countdownInfo.type;
		// Only these three countdown types count as returning home. Any other type, marching
		// outward included, gives false.
		if (x == "BACKCITY" || x == "BACKSPY" || x == "BACKFORTRESS") {
			return true;
		}

		return false;
	}

	//城市归属
	public static object CityOwner(object[] args)
	{
		ProtoExpression.CheckArgCount ("CityOwner", args,"state");
		var state = (int)args [0];
		// A hard cast, so a selected object that is not a WorldPlayerCity throws
		// InvalidCastException instead of returning false.
		var ins = (WorldPlayerCity)ANetModulesDataAtlas.currentWorldObject;
		switch (state) {
		case 0:
			return ins.GetBelong() == WorldBaseObject.WorldObjectBelong.mine;
		case 1:
			return ins.GetBelong() == WorldBaseObject.WorldObjectBelong.allys;
		case 2:
			// State 2 groups enemy and natural owners, state 3 matches every owner, and state 4
			// matches the player's own and allied cities.
			return ins.GetBelong() == WorldBaseObject.WorldObjectBelong.emeny || ins.GetBelong () == WorldBaseObject.WorldObjectBelong.natural;
		case 3:
			return true;
		case 4:
			return ins.GetBelong () == WorldBaseObject.WorldObjectBelong.mine || ins.GetBelong () == WorldBaseObject.WorldObjectBelong.allys;
		default:
			return false;
		}
	}
	// 驻军状态
	public static object GarrisonState(object[] args)
	{
		ProtoExpression.CheckArgCount ("GarrisonState", args,"state");
		var state = (int)args [0];
		// Every state, the default included, returns false. The argument still has to be a boxed
		// int for the cast above.
		switch (state) {
		case 0:
			return false;
		case 1:
			return false;
		case 2:
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// 收藏境地全选
	/// </summary>
	public static object Coordselectall(object[] args){
		ProtoExpression.CheckArgCount ("Coordselectall", args);
		// Returns 0 without doing anything. The same holds for CoordCollectsave and Coorddelete.
		return 0;
	}


	/// <summary>
	/// 收藏境地保存
	/// </summary>
	public static object CoordCollectsave(object[] args){
		ProtoExpression.CheckArgCount ("CoordCollectsave", args);
		return 0;
	}

	/// <summary>
	/// 常用境地、收藏要塞删除
	/// </summary>
	public static object Coorddelete(object[] args){
		ProtoExpression.CheckArgCount ("Coorddelete", args);
		return 0;
	}

	/// <summary>
	/// 要塞狀態建造
	/// 建设要塞(自己数量是否达到该等级最大数量统一上限)
	/// </summary>
	public static object fortbuild(object[] args){
		ProtoExpression.CheckArgCount ("fortbuild", args);
		var mF = AWorldMapLogic.instance.GetWOrldObjectByType (WorldObjectType.MAP_CELL_TYPE_FORTRESS);
		int number = 1;
		var Worldbuilding = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("fortress");
		var listWorldbuing = Worldbuilding.maxBuildCount;
		// Each maxBuildCount entry is split on ':'; part [1] is a city-center level cap and part
		// [2] is the fortress count allowed up to that cap. The first entry whose cap is at least
		// the center level wins, so entries must be in ascending cap order. Example: entries
		// "a:5:1" and "a:10:2" with center level 7 give 2.
		foreach (string s in listWorldbuing) {
			var strs = s.Split(':');
			var city = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
			if (city.GetCityCenter().level <= int.Parse(strs[1])) {
				number = int.Parse(strs[2]);
				break;
			}
		}
		// Extra fortress slots are added on top of the table value. If no entry matched, the base
		// stays 1.
		number += ANetModulesDataAtlas.fortressCountPlus;
		// Building is refused only when the count equals the limit. In that case, the limit is
		// stored in generalTip for the tip text, and false is returned.
		if (mF.Count == number) {
			ANetModulesDataAtlas.generalTip = new string[1]{ number.ToString()};
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 回军
	/// </summary>
	public static object Withdraw(object[] args){
		ProtoExpression.CheckArgCount ("Withdraw", args);
		AWorldMapLogic.instance.RetreatTroopsRequest (ANetModulesDataAtlas.currentWorldObject);
		// Same request as ReturnHome, but this one also shows the SpinnerSun dialog while the
		// reply is pending.
		AUIManager.SetDialogActive ("SpinnerSun", true);
		return 0;
	}

	/// <summary>
	/// 回城
	/// </summary>
	public static object ReturnHome(object[] args){
		ProtoExpression.CheckArgCount ("ReturnHome", args);
		AWorldMapLogic.instance.RetreatTroopsRequest (ANetModulesDataAtlas.currentWorldObject);
		return 0;
	}

	/// <summary>
	/// 驻守（部队信息）区域信息状态判定
	/// </summary>
	public static object GarrisonAreaState(object[] args){
		ProtoExpression.CheckArgCount ("GarrisonAreaState", args,"state");
		var state = (int)args [0];
		var mo = ANetModulesDataAtlas.currentWorldObject;
		var belong = mo.GetBelong ();
		switch (state) {
		case 0:
			// State 0 is natural only, 1 is own or allied, 2 is own only, 3 is enemy only, and 4
			// is natural, own or allied. Unknown states give false.
			if (belong == WorldBaseObject.WorldObjectBelong.natural) {
				return true;
			}
			return false;
		case 1:
			if (belong == WorldBaseObject.WorldObjectBelong.mine || belong == WorldBaseObject.WorldObjectBelong.allys) {
				return true;
			}
			return false;
		case 2:
			if (belong == WorldBaseObject.WorldObjectBelong.mine) {
				return true;
			}
			return false;
		case 3:
			if (belong == WorldBaseObject.WorldObjectBelong.emeny) {
				return true;
			}
			return false;
		case 4:
			if (belong == WorldBaseObject.WorldObjectBelong.natural || belong == WorldBaseObject.WorldObjectBelong.mine || belong == WorldBaseObject.WorldObjectBelong.allys) {
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	// 城市状态
	public static object CityState(object[] args){
		bool s = false;
		// The result is true if any listed state matches. |= does not short-circuit, so every
		// argument is parsed and checked. No arguments give false, and a non-numeric argument
		// makes int.Parse throw.
		for (int i =0; i < args.Length; i++) {
			s |= WorldUnionCity.CityStateInner(int.Parse(args[i].ToString()));
		}
		return s;
	}
	// 占领目标 归属
	public static object OwnerState(object[] args){
		ProtoExpression.CheckArgCount ("OwnerState", args,"state");
		// The argument is parsed from its text, so a boxed int and a numeric string both work.
		var state = int.Parse(args [0].ToString());
		var mo = ANetModulesDataAtlas.currentWorldObject;
		var belong = mo.GetBelong ();
		switch (state) {
		case 0:
			if (belong == WorldBaseObject.WorldObjectBelong.mine) {
				return true;
			}
			return false;
		case 1:
			if (belong == WorldBaseObject.WorldObjectBelong.allys) {
				return true;
			}
			return false;
		case 2:
			if (belong == WorldBaseObject.WorldObjectBelong.emeny) {
				return true;
			}
			return false;
		case 3:
			if (belong == WorldBaseObject.WorldObjectBelong.natural) {
				return true;
			}
			return false;
		case 4:
			// State 4 matches an object with no owner or an enemy one, 5 matches own or allied,
			// and 6 matches enemy or allied.
			if (belong == WorldBaseObject.WorldObjectBelong.none || belong == WorldBaseObject.WorldObjectBelong.emeny) {
				return true;
			}
			return false;
		case 5:
			if (belong == WorldBaseObject.WorldObjectBelong.mine || belong == WorldBaseObject.WorldObjectBelong.allys) {
				return true;
			}
			return false;
		case 6:
			if (belong == WorldBaseObject.WorldObjectBelong.emeny || belong == WorldBaseObject.WorldObjectBelong.allys) {
				return true;
			}
			return false;
		default:
			// Unlike the other selectors, an unknown state here returns true.
			return true;
		}
	}

	/// <summary>
	/// 要塞状态
	/// </summary>
	public static object IsCampInGiveupState(object[] args){
		var ins = ANetModulesDataAtlas.currentWorldObject;
		// True for every building state except Discard.
		return ins.GetBuildingState ()!= WorldBaseObject.WorldBuildingState.Discard;
	}
	/// <summary>
	/// 联盟要塞信息状态
	/// </summary>
	public static object BuildingState(object[] args){
		ProtoExpression.CheckArgCount ("OwnerState", args,"state");
		var state = int.Parse(args [0].ToString());
		var mo = ANetModulesDataAtlas.currentWorldObject;
		var bulideState = mo.GetBuildingState ();
		switch (state) {
		case 0:
			// State 0 is also true for a city-move object, whatever its building state.
			if (mo.objectType == WorldObjectType.MAP_CELL_TYPE_CITY_MOVE || bulideState == WorldBaseObject.WorldBuildingState.Construction) {
				return true;
			}
			return false;
		case 1:
			if (bulideState == WorldBaseObject.WorldBuildingState.Completed) {
				return true;
			}
			return false;
		case 2:
			if (bulideState == WorldBaseObject.WorldBuildingState.LevelUp) {
				return true;
			}
			return false;
		case 3:
			if (bulideState == WorldBaseObject.WorldBuildingState.CanOccupy) {
				return true;
			}
			return false;
		case 4:
			if (bulideState == WorldBaseObject.WorldBuildingState.Discard) {
				return true;
			}
			return false;
		case 5:
			// State 5 covers built, building and upgrading. State 6 covers completed or discarded.
			// State 7 is anything except under construction or discarded.
			if (bulideState == WorldBaseObject.WorldBuildingState.Completed || bulideState == WorldBaseObject.WorldBuildingState.Construction || bulideState == WorldBaseObject.WorldBuildingState.LevelUp) {
				return true;
			}
			return false;
		case 6:
			if (bulideState == WorldBaseObject.WorldBuildingState.Completed || bulideState == WorldBaseObject.WorldBuildingState.Discard) {
				return true;
			}
			return false;
		case 7:
			if (bulideState != WorldBaseObject.WorldBuildingState.Construction && bulideState != WorldBaseObject.WorldBuildingState.Discard) {
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// 权限等级
	/// </summary>
	public static object AuthorityLevel(object[] args){
		ProtoExpression.CheckArgCount ("AuthorityLevel", args,"state");
		var state = int.Parse(args [0].ToString());
		// State 6 only asks whether the player is in any union, and it ignores the selected
		// object.
		if (state == 6 && ANetModulesDataAtlas.userInfo.unionId != 0) {
			return true;
		}
		if (ANetModulesDataAtlas.currentWorldObject != null) {
			var mo = ANetModulesDataAtlas.currentWorldObject.GetUnionId ();
			// Otherwise, the selected object must belong to a union (non-zero id) that is the
			// player's own, and the player's rank must equal the state value. Example: state 3 is
			// true only for a member whose rank is 3.
			if (mo != 0 && mo == ANetModulesDataAtlas.userInfo.unionId) {
				if (state == UnionInfo.UserUnion.GetUserSelf ().rank) {
					return true;
				}
			}
		}
		return false;
	}



	//是否无战斗发生

	public static object WarHappens(object[] args)
	{
		// True when the union has no battles listed, the opposite of what the name reads as.
		return UnionInfo.battleInfoList.Count == 0;
	}

	//是否有战报
	public static object HasWarReport(object[] args)
	{
		return  UnionInfo.battleReportList.Count > 0;
	}

		//资源田采集
	public static object ExecuteCollectResFields(object[] args)
	{
		// Only union resource fields open a view. For other objects, nothing opens and true is
		// still returned.
		if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE) {
			var obj = (WorldUnionResourceField)ANetModulesDataAtlas.currentWorldObject;
			var listCollecters = obj.GetGarrisonInfoCollect ();
			bool hasMine = false;
			for(int i=0;i<listCollecters.Count;i++){
				// The loop stops at the first collector belonging to the current player. In that
				// case, the gathering view opens; otherwise, the view for starting a new gather
				// opens.
				if(listCollecters[i].playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId){
					hasMine = true;
					break;
				}
			}
			if (hasMine) {
				ShowView (new object[2]{"GatheringMainView", "default"});
			} else {
				ShowView (new object[2]{"getWarView", "default"});
			}
		}
		return true;
	}

	//占领联盟领土中转处理
	public static object OccupationNCity(object[] args)
	{
		var obj = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
		// The three union-city handlers share this call and pass 0, 1 or 2; each closes the world
		// dialog afterwards. The selected object must be a WorldUnionCity, because "as" yields
		// null for other types.
		obj.SendSetUnionMainOrDiscardMessage (0);
		AUIManager.CloseDialog ("modulesDialogWorld");
		return true;
	}

	//放弃联盟领土中转处理
	public static object ExecuteAbandon(object[] args)
	{
		var obj = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
		obj.SendSetUnionMainOrDiscardMessage (1);
		AUIManager.CloseDialog ("modulesDialogWorld");
		return true;
	}

	//放弃取消
	public static object ExecuteCancelAbandon(object[] args)
	{
		var obj = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
		obj.SendSetUnionMainOrDiscardMessage (2);
		AUIManager.CloseDialog ("modulesDialogWorld");
		return true;
	}

	/// <summary>
	/// 派兵要塞
	/// </summary>
	public static object Troopsallot(object[] args){
		ProtoExpression.CheckArgCount ("Troopsallot", args);
		// Returns true without sending troops.
		return true;
	}

	/// <summary>
	/// 境地搜索切换至地图
	/// </summary>
	public static object Jump2Coordinate(object[] args)
	{
		ProtoExpression.CheckArgCount ("Jump2Coordinate", args);

		// The favourites list is checked first, so it takes the jump when both dialogs are open.
		// With neither dialog open, nothing happens.
		if (AUIManager.openedDialogs.ContainsKey ("CoordinateListView")) {
			ViewMyFavoriteCoordinatesLogic.Instance.OnClickFavoriteCoordinate();
		}else if (AUIManager.openedDialogs.ContainsKey ("coordinateInfo")) {
			ViewSearchCoordinateLogic.Instance.Jump2Coordinate();
		}
		return 0;
	}

	// 图标驻军状态
	public static object AtlasTroopsState(object[] args)
	{
		ProtoExpression.CheckArgCount ("AtlasTroopsState", args);
		// True when the player has at least one stationed troop. With SortType.None and zero
		// counts, the list is fetched without sorting.
		List<WorldTroop> troop = WorldTroop.GetMyStaticTroopsByType (WorldTroop.GarrisonInfoType.ZhuZha, WorldTroop.SortType.None, 0, 0);
		if (troop.Count > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// 搬走要塞
	/// 搬走条件解决
	/// </summary>
	public static object CanRemoval(object[] args){
		ProtoExpression.CheckArgCount ("CanRemoval", args);
		var ins = ANetModulesDataAtlas.currentWorldObject;
		// Asks whether a 3 by 3 city footprint can be placed at the selected object's tile.
		var b = AWorldMapLogic.instance.CanPlaceCity (ins.linkedTile.tilePos, 3, 3);
		return b; 
	}

	/// <summary>
	/// 侦察
	/// </summary>
	public static object ConfirmScout(object[] args){
		ProtoExpression.CheckArgCount ("ConfirmScout", args);
		ViewInvestigationLogic.Instance.OnConfirmScout ();
		return 0;
	}

	/// <summary>
	/// 是否ANetModulesDataAtlas.currentWorldObject是玩家自己的.
	/// </summary>
	public static object IsOwnedByMe(object[] args)
	{
		ProtoExpression.CheckArgCount ("IsOwnedByMe", args);
		// Any other owner, including allied ones, gives false.
		if (ANetModulesDataAtlas.currentWorldObject.GetBelong () == WorldBaseObject.WorldObjectBelong.mine) {
			return true;
		}  else {
			return false;
		}
	}

	#endregion
}
