/*
 * Static handlers for the union (alliance), world-map fortress, storehouse, territory,
 * scout-report and guide features. Each takes an object[] of arguments and returns an object: a
 * bool for display conditions, or 0, true or a status code for actions. Most begin with
 * ProtoExpression.CheckArgCount, passing a name and, where arguments are expected, their names.
 * None keep state of their own. They read and write shared statics such as
 * ANetModulesDataAtlas.currentWorldObject, userInfo, the selected member, applier, union or
 * helper, and UnionInfo.UserUnion, so callers must set those selections before calling. Action
 * handlers send a request through UnionInfo, WorldBaseGarrison or AWorldMapLogic and then close
 * dialogs or show the "SpinnerSun" dialog without waiting for a reply.
 */
using UnityEngine;


using Framework;
using LitJson;

public static partial class ACustomExpression {

    /// 允许出兵 （装备材料不足）
    public static object IsHaveThisEquipOrMaterial(object[] args) {
        // This overload of CheckArgCount gets no argument names, and the result comes straight
        // from the equipment adapter's static check.
        ProtoExpression.CheckArgCount("IsHaveThisEquipOrMaterial", args);
        return ViewSelectEquipmentAdapter.IsHaveThisEquipOrMaterial();
    }
    //要塞拆除 升级
    public static object Fortupgrade(object[] args) {
        ProtoExpression.CheckArgCount("Fortupgrade", args); 
        // The fortress handlers here get the position from the selected object's linked tile, so
        // currentWorldObject and linkedTile must be non-null or a NullReferenceException is
        // thrown.
        var fortPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        // Operation code 0 is sent here, 1 by both discard-confirm handlers and 3 by
        // ExecuteCancelDelete; SendLevelUpOrDiscardMessage decides what each code does.
        WorldBaseGarrison.SendLevelUpOrDiscardMessage(0, fortPos);
        // Both dialogs are closed right after the request is sent, not when the server replies.
        AUIManager.CloseDialog("fortification_require");
        AUIManager.CloseDialog("modulesDialogWorld");
        return true;
    }

    //确定要塞拆除
    public static object ConfirmDiscardFortress(object[] args) {
        ProtoExpression.CheckArgCount("ConfirmDiscardFortress", args);
        var fortPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        // Sends the same code 1 request as ConfirmDiscardCamp but also closes the requirement
        // dialog.
        WorldBaseGarrison.SendLevelUpOrDiscardMessage(1, fortPos);
        AUIManager.CloseDialog("fortification_require");
        return true;
    }

    //确定要塞拆除
    public static object ConfirmDiscardCamp(object[] args) {
        ProtoExpression.CheckArgCount("ConfirmDiscardCamp", args);
        var fortPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        // Unlike ConfirmDiscardFortress, no dialog is closed here, so the caller's UI stays as it
        // is.
        WorldBaseGarrison.SendLevelUpOrDiscardMessage(1, fortPos);
        return true;
    }
    //要塞拆除取消
    public static object ExecuteCancelDelete(object[] args) {
        ProtoExpression.CheckArgCount("ExecuteCancelDelete", args);
        var fortPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        // Code 3 targets the same tile as the level-up and discard requests.
        WorldBaseGarrison.SendLevelUpOrDiscardMessage(3, fortPos);
        AUIManager.CloseDialog("fortification_require");
        return true;
    }
    //要塞状态
    public static object IsBuildFortress(object[] args) {
        // CheckArgCount is given "IsFortress" rather than this method's own name.
        ProtoExpression.CheckArgCount("IsFortress", args);
        // True only while the shared expedition type is Expedition_BuildFortress; ExecuteMoveCity,
        // for example, switches it to Expedition_MoveCity, which makes this false.
        if (ViewConfirmExpeditionLogic.GetExpeditionType() == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_BuildFortress) {
            return true;
        }
        return false;
    }
    //要塞是否是顶级
    public static object IsFortressComplete(object[] args) {
        ProtoExpression.CheckArgCount("IsFortressComplete", args);
        // Only the object type is checked here, not the level; IsFortressMax compares the level
        // itself.
        if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS) {
            return true;
        }
        return false;
    }
    //要塞是否在升级中
    public static object IsFortressUpgrading(object[] args) {
        ProtoExpression.CheckArgCount("IsFortressUpgrading", args);
        // Reads the live building state each time, so the result changes as soon as the world
        // object's state changes.
        if (ANetModulesDataAtlas.currentWorldObject.GetBuildingState() == WorldBaseObject.WorldBuildingState.LevelUp) {
            return true;
        }
        return false;
    }
    //没设置城堡要塞的Lv上限,没在升级中等级达上限按钮就是要塞是否是顶级
    public static object IsFortressMax(object[] args) {
        ProtoExpression.CheckArgCount("IsFortressMax", args);
        // Exact equality: with a limit of 5, level 5 gives true and level 4 gives false.
        if (ANetModulesDataAtlas.currentWorldObject.GetLevel() == GameConfig.fortressLevelLimit) {
            return true;
        }
        return false;
    }

    //要塞是否在拆除中
    public static object IsFortressDeleting(object[] args) {
        ProtoExpression.CheckArgCount("IsFortressDeleting", args);

        // Discard is the same state that StorehouseCanUpgrade treats as blocking an upgrade.
        if (ANetModulesDataAtlas.currentWorldObject.GetBuildingState() == WorldBaseObject.WorldBuildingState.Discard) {
            return true;
        }
        return false;
    }
    public static object HaveHelp(object[] args) {
        ProtoExpression.CheckArgCount("HaveHelp", args);
        // True means the helper list is empty; with 3 pending entries it returns false.
        return UnionInfo.UserUnion.GetUnionHelperList().Count == 0;
    }
    public static object StorehouseUpgradeMax(object[] args) {
        // Both storehouse predicates return false instead of throwing when nothing is selected or
        // the selection is not a union warehouse.
        if (ANetModulesDataAtlas.currentWorldObject != null) {
            if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_WAREHOUSE) {
                // The cast relies on an object of warehouse type being a WorldObjectUnionStorage;
                // the next line reads its level fields.
                var storage = ANetModulesDataAtlas.currentWorldObject as WorldObjectUnionStorage;
                // For example, level 3 with maxLevel 3 gives true, and level 2 gives false.
                return storage.level == storage.maxLevel;
            }
        }
        return false;
    }
    public static object StorehouseCanUpgrade(object[] args) {
        if (ANetModulesDataAtlas.currentWorldObject != null) {
            if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_WAREHOUSE) {
                var storage = ANetModulesDataAtlas.currentWorldObject as WorldObjectUnionStorage;
                // An upgrade is allowed in every building state except Discard.
                return storage.GetBuildingState() != WorldBaseObject.WorldBuildingState.Discard;
            }
        }
        return false;
    }
    public static object ExecuteUpgradeStorehouse(object[] args) {
        // These storehouse and resource-field actions do not null-check, so they assume a selected
        // object with a linked tile.
        var selectedPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        // Turns the tile coordinate into the single int position the union building command takes;
        // IsTarget uses the same conversion to compare against the union target.
        int selectedPosition = MapTool.Coordinate2Position(selectedPos);
        UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_LEVEL_UP, selectedPosition);
        return true;
    }
    public static object ExecuteRemoveStorehouse(object[] args) {
        var selectedPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        int selectedPosition = MapTool.Coordinate2Position(selectedPos);
        // Sends exactly the same UNION_BUILD_REMOVE command as ExecuteRemoveResFields; only the
        // selected position tells the buildings apart.
        UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_REMOVE,selectedPosition);
        return true;
    }
    public static object ExecuteCancelRemoveStorehouse(object[] args) {
        var selectedPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        int selectedPosition = MapTool.Coordinate2Position(selectedPos);
        // Sends the same cancel command as ExecuteCancelRemoveResFields.
        UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_CANCEL_REMOVE,selectedPosition);
        return true;
    }
    public static object ExecuteRemoveResFields(object[] args) {
        var selectedPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        int selectedPosition = MapTool.Coordinate2Position(selectedPos);
        // Same command and position source as ExecuteRemoveStorehouse.
        UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_REMOVE,selectedPosition);
        return true;
    }
    public static object ExecuteCancelRemoveResFields(object[] args) {
        var selectedPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        int selectedPosition = MapTool.Coordinate2Position(selectedPos);
        // Same request as ExecuteCancelRemoveStorehouse.
        UnionInfo.SendUnionBuildingOperate(UNION_BUILD_COMMAND.UNION_BUILD_CANCEL_REMOVE,selectedPosition);
        return true;
    }


    public static object ExecuteMoveCity(object[] args)
    {
        // The world dialog is closed first, then the expedition type is set to a city move, so
        // later troop-selection logic sees Expedition_MoveCity.
        AUIManager.CloseDialog("modulesDialogWorld");
        ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_MoveCity);
        var curWorldObject = ANetModulesDataAtlas.currentWorldObject;
        var pos = curWorldObject.linkedTile.tilePos;
        // The destination is stored on the gesture-event singleton before TroopSelectView opens,
        // so the view can read it.
        WorldFoundtionGestureEvent.Instance.endPlacePos = pos;
        // ShowView is called with the view name and "default" packed as its argument array.
        ShowView(new object[]{"TroopSelectView","default"});
        return 0;
    }
    public static object ShortCut(object[] args) {
        // Delegates all work to the expedition logic's AutoConfig; it needs the singleton Instance
        // to exist.
        ViewConfirmExpeditionLogic.Instance.AutoConfig();
        return 0;
    }


    //追踪加号图标
    public static object IsTarget(object[] args)
    {
        // Checked in order: not in a union gives false, a target of -1 (none) gives false, and
        // otherwise the target must equal the selected tile's position; a target of 1234 matches
        // only a tile that converts to 1234.
        if (ANetModulesDataAtlas.userInfo.unionId==0)
        {
            return false;
        }
        if (UnionInfo.UserUnion.target == -1)
        {
            return false;
        }
        if (UnionInfo.UserUnion.target == MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos))
        {
            return true;
        }
        return false;
    }
    //插旗上限判断
    public static object TerritoryLimit(object[] args)
    {
        ProtoExpression.CheckArgCount("TerritoryLimit", args);
        // For example, 10 of 10 territories gives true (the limit is reached), and 9 of 10 gives
        // false.
        return ANetModulesDataAtlas.newHudHeadInfo.territory >= ANetModulesDataAtlas.newHudHeadInfo.totalTerritory;
    }

    //是否是玩家/联盟/NPC的领地
    public static object IsTheBlockBelongTo(object[] args) {
        // Expects one argument such as "state1#3": every "state" substring is removed, and the
        // rest is split on '#' into ["1","3"].
        ProtoExpression.CheckArgCount("IsTheBlockBelongTo", args, new string[]{"state"});
        var str = args[0].ToString();
        str = str.Replace("state", "");
        string[] strArray = str.Split('#');
        var currentWorldObject = ANetModulesDataAtlas.currentWorldObject;
        // The object's belong enum is turned into its integer text; a match with any listed entry
        // returns true. The comparison is exact, so " 3" does not match "3".
        var belong = ((int)currentWorldObject.GetBelong()).ToString();
        var result = false;
        for (var ind = 0; ind < strArray.Length; ind++) {
            if (strArray[ind] == belong) {
                result = true;
                break;
            }
        }
        return result;
    }

    //是否有怪物
    public static object HasMonster(object[] args)
    {
        ProtoExpression.CheckArgCount("HasMonster", args);
        WorldBaseObject world_object = ANetModulesDataAtlas.currentWorldObject;
        // The flag is read straight from the selected object, so currentWorldObject must be set.
        return world_object.HasMonster;
    }

    //坐标安全
    public static object IsKeepPeace(object[] args)
    {
        ProtoExpression.CheckArgCount("IsKeepPeace", args);
        WorldBaseObject world_object = ANetModulesDataAtlas.currentWorldObject;
        return world_object.KeepSafe;
    }

    /// <summary>
    /// 获取领地opetype
    /// </summary>
    public static object AbandonType(object[] args)
    {
        ProtoExpression.CheckArgCount("AbandonType", args);

        // Returns 0 when no tile detail info is loaded, and otherwise the opeType value cast to
        // int.
        TileDetailInfo pTileInfo = ANetModulesDataAtlas.currentTileDetailInfo;
        if (pTileInfo != null)
        {
            return (int)(pTileInfo.opeType);
        }
        return 0;
    }
    //放弃领地
    public static object AbandonTile(object[] args)
    {
        ProtoExpression.CheckArgCount("AbandonTile", args);
        // Abandon and cancel go through the same AbandonTile call and differ only in the
        // AbandonType value.
        AWorldMapLogic.instance.AbandonTile(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos, AWorldMapLogic.AbandonType.abandon);
        return 0;
    }
    //取消放弃领地
    public static object CancelAbandonTile(object[] args)
    {
        ProtoExpression.CheckArgCount("CancelAbandonTile", args);
        AWorldMapLogic.instance.AbandonTile(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos, AWorldMapLogic.AbandonType.cancel);
        return 0;
    }


    //打开官号认证
    public static object Alliancecertification(object[] args)
    {
        // Returns status codes in the order checked: 1 when the union level is below 2, 2 when the
        // user's member entry is missing or its rank is not 1, and 0 after opening the view.
        if (UnionInfo.UserUnion.GetLevel()<2)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("officialaccounts_tips1");
            return 1;
        }
        var userSelf = UnionInfo.UserUnion.GetUserSelf();
        if (userSelf==null||userSelf.rank !=1)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("officialaccounts_tips2");
            return 2;
        }
        ShowView(new string[]{"alliancecertification","defalut"});
        return 0;
    }
    //=================================================================================================联盟
    //是否是城主，玩家是否为王国主城
    public static object IsKing(object[] args)
    {
        // These two flags are read directly from userInfo, with no argument check.
        return ANetModulesDataAtlas.userInfo.isKing;
    }

    //是否是市长， 玩家是否在王国内有联盟主城
    public static object IsMayor(object[] args)
    {
        return ANetModulesDataAtlas.userInfo.isMayor;
    }
    public static object SetTarget(object[] args)
    {
        // SetTarget leaves unionTarget unchanged, so UpdateTarget uses whatever value was stored
        // before the call; UnsetTarget writes -1 first.
        UnionInfo.UpdateTarget();
        return 0;
    }
    //取消标记
    public static object UnsetTarget(object[] args)
    {
        // -1 is the same "no target" value that IsTarget and IsHaveTarget test on
        // UserUnion.target.
        ANetModulesDataAtlas.unionTarget = -1;
        UnionInfo.UpdateTarget();
        return 0;
    }

    //取消标记按钮显隐性
    public static object IsHaveTarget(object[] args)
    {
        // Same first two checks as IsTarget, without comparing a position, so any set target gives
        // true.
        if (ANetModulesDataAtlas.userInfo.unionId==0)
        {
            return false;
        }
        if (UnionInfo.UserUnion.target == -1)
        {
            return false;
        }
        return true;
    }
    public static object HasAuthority(object [] args)
    {
		// args[0] is read before the union check, so at least one argument is needed even for a
		// user with no union.
		var auth=args[0].ToString();
		if (ANetModulesDataAtlas.userInfo.unionId == 0){
			return false;
		}
		var member = UnionInfo.UserUnion.GetUserSelf();
		// Assumes GetUserSelf returns the current member whenever unionId is non-zero.
		return member.HasAuthority(auth);
    }

    //玩家是否在联盟中
    public static object IsInUnion(object[] args)
    {
        ProtoExpression.CheckArgCount("IsInUnion", args);
        if (ANetModulesDataAtlas.userInfo.unionId == 0)
            return false;
        return true;
    }

    public static object AuthorityMinLevel(object[] args)
    {
        ProtoExpression.CheckArgCount("AuthorityMinLevel", args, new string[]{"level"});
        // Returns false for users with no union. Otherwise lower rank numbers pass: an argument of
        // "3" allows ranks 1, 2 and 3.
        if (ANetModulesDataAtlas.userInfo.unionId == 0)
            return false;
        return UnionInfo.UserUnion.GetUserSelf().rank <= int.Parse(args[0].ToString());
    }
    public static object FirstJion(object[] args)
    {
        return ANetModulesDataAtlas.userInfo.isVirgin;
    }
    public static object AllianceJoin(object[] args){
        // Turns isJoinUnion() into a boxed bool.
        if (ANetModulesDataAtlas.userInfo.isJoinUnion()){
            return true;
        }
        return false;
    }
    //搜索联盟
    public static object AllianceSearch(object[] args) {
        ProtoExpression.CheckArgCount("AllianceSearch", args);
        var viewSearchJoin = ViewSearchJoinUnionLogic.Instance;
        // Search text is read from the live search view instance, so that view must exist when
        // this runs.
        UnionInfo.SendSearchUnionMessage(viewSearchJoin.searchName.text);
        return 0;
    }
    /// <summary>
    /// 创建联盟界面，创建联盟
    /// </summary>
    public static object FoundConfirm(object[] args) {
        ProtoExpression.CheckArgCount("FoundConfirm", args);
        ViewCreateUnionLogic.Instance.OnClickCreateUnion();
        return 0;
    }
    public static object Applyjoin(object[] args){
        ProtoExpression.CheckArgCount("Applyjoin", args);
		// Uses the union stored in selectedUnion by the calling view.
		UnionInfo.SendJoinUnionMessage(ANetModulesDataAtlas.selectedUnion.unionId);
		return 0;
    }
    //联盟退出
    public static object AllianceQuit(object[] args){
		ProtoExpression.CheckArgCount("AllianceQuit", args);
		UnionInfo.SendExitUnionMessage();
        // The spinner is shown after the request is sent; nothing in this file hides it again.
        AUIManager.SetDialogActive("SpinnerSun",true);
		return 0;
    }

    //检测解散联盟
    public static object DismissExamine(object[] args){
		ProtoExpression.CheckArgCount("DismissExamine", args);
		// Returns the view logic's check result as it is.
		return ViewManageUnionLogic.Instance.OnCheckDismissUnion();
    }
    public static object AllianceDismiss(object[] args){
		ProtoExpression.CheckArgCount("AllianceDismiss", args);
		ViewManageUnionLogic.Instance.OnDismissUnion();
		return 0;
    }

    //同意入盟
    public static object ApplyListConsent(object[] args){
		ProtoExpression.CheckArgCount("ApplyListConsent", args);
		// The same message serves both accept (true) and reject (false) for selectedApplier.
		UnionInfo.SendVerifyJoinMessage(
		ANetModulesDataAtlas.selectedApplier.joyId, true);
		return 0;
    }
	//拒绝入盟
    public static object ApplyListRefuse(object[] args){
		ProtoExpression.CheckArgCount("ApplyListRefuse", args);
		UnionInfo.SendVerifyJoinMessage(
			ANetModulesDataAtlas.selectedApplier.joyId, false);
		return 0;
    }

    //是否有修改兵团编号的权限
    public static object Authority(object[] args){
        return true;
    }
	//修改盟员身份按钮显隐性
    public static object PostLimit(object[] args){
		ProtoExpression.CheckArgCount("PostLimit", 
			args, new string[]{"rank"});

		// Looks up the Alliance data row keyed by the union level as a string; its members list
		// holds "rank:count" entries such as "3:4".
		var level = UnionInfo.UserUnion.level;
		var pData = ADataAtlasManager.GetDataWithTypeById
			<Alliance>(level.ToString());
		var members = pData.members;

		string rankName = args[0].ToString();
		var rank = int.Parse(rankName);
		var count=0;
		// For rank 3 and entry "3:4", count becomes 4. If no entry matches, count stays 0.
		for (int i = 0; i < members.Count; i++) {
			var a=members[i].Split(':');
			if(a[0]==rank.ToString()){
				count=int.Parse(a[1]);
				break;
			}
		}
		var count1 = 0;
		// Rank 5 always returns true, and its holders are never counted.
		if(rank==5){
			return true;
		}
		count1=UnionInfo.UserUnion.GetLeader(rank).Count;
		// The button is hidden only when the number of holders exactly equals the cap: 4 holders
		// at rank 3 with a cap of 4 gives false. With no matching entry and no holders, 0 equals 0
		// and also gives false.
		if(count1 == count){
			return false;
		}
		return true;
    }

	//修改盟员身份
    public static object ChangePost(object[] args){
		ProtoExpression.CheckArgCount("ChangePost", 
			args, new string[]{"rank"});
        int rank = int.Parse(args[0].ToString());
        // needRefresh is set before sending, so the member list reloads after the appointment.
        ViewUnionMembersLogic.needRefresh = true;
        UnionInfo.SendAppointMessage(rank, 
            ANetModulesDataAtlas.selectedMember.joyId);
        AUIManager.SetDialogActive("SpinnerSun",true);
		return 0;
    }

	//邀请玩家搜索
    public static object Usersearch(object[] args){
		ProtoExpression.CheckArgCount("Usersearch", args);
        AUIManager.SetDialogActive("SpinnerSun",true);
        UnionInfo.SendInviteSearchUserListMessage(
            ANetModulesDataAtlas.searchUserName);
		return 0;
    }
	//邀请玩家逐个邀请
    public static object InviteAlone(object[] args){
		ProtoExpression.CheckArgCount("InviteAlone", args);
        ViewInviteOrApplyUserLogic.Instance.SendInvitation();
		return 0;
    }

	//确定修改兵团名称
	public static object ExecuteChangeUnionName(object[] args){
		ProtoExpression.CheckArgCount("ExecuteChangeUnionName", args);

		UnionInfo.SendModifyNameMessage(
			ANetModulesDataAtlas.unionNameType,
			ANetModulesDataAtlas.newUnionName);
		return 0;
	}

	//确认驱逐
    public static object ExpelConfirm(object[] args){
		ProtoExpression.CheckArgCount("ExpelConfirm", args);
        ViewUnionMembersLogic.needRefresh = true;
		UnionInfo.SendKickMemberMessage(ANetModulesDataAtlas.selectedMember.joyId);
        AUIManager.SetDialogActive("SpinnerSun",true);
		return 0;
    }

	//确认军团旗帜
    public static object ChangeFlagConfirm(object[] args){
		ProtoExpression.CheckArgCount("ChangeFlagConfirm", args);
        UnionInfo.SendModifyFlagMessage(ANetModulesDataAtlas.selectedFlagName);
        AUIManager.SetDialogActive("SpinnerSun",true);
		return 0;
    }
	//确认修改招募信息
    public static object ConfirmChangeRecruit(object[] args){
		ProtoExpression.CheckArgCount("ConfirmChangeRecruit", args);
        var viewEditRecruit = ViewEditRecruitLogic.Instance;
        UnionInfo.SendModifyRecruitMessage(viewEditRecruit.isOpen, 
                viewEditRecruit.minLevel, viewEditRecruit.minFight);
        AUIManager.SetDialogActive("SpinnerSun",true);
		return 0;
    }
	//单个帮助
    public static object Helpalone(object[] args){
		ProtoExpression.CheckArgCount("Helpalone", args);
		UnionInfo.SendUnionHelperOtherMessage(
			ANetModulesDataAtlas.selectedHelper.id);
		return 0;
    }
	//全部帮助
    public static object Helpall(object[] args){
		ProtoExpression.CheckArgCount("Helpall", args);
		var helpList=UnionInfo.UserUnion.GetUnionHelperList();
		// Builds a comma-separated list of helper ids, skipping the user's own requests: ids 5, 6
		// (own) and 7 give "5,7".
		var id="";
		for(var i=0;i<helpList.Count;i++){
			if(helpList[i].joyId==ANetModulesDataAtlas.userInfo.joyId){
                continue;
			}
			id+=helpList[i].id.ToString();
			id+=",";
		}
		// Removes the trailing comma. If every entry is the user's own, or the list is empty, an
		// empty string is still sent.
		if(id.Length >=1){
			id=id.Remove(id.Length-1,1);
		}
		UnionInfo.SendUnionHelpAllMessage(id);
		return 0;
    }
	//保存联盟宣言
	public static object SaveUnionDeclaration(object[] args){
		ProtoExpression.CheckArgCount("SaveUnionDeclaration", args);
		// Sends the same name-modify request as ExecuteChangeUnionName, with the shared name type
		// and new-name text.
		UnionInfo.SendModifyNameMessage(ANetModulesDataAtlas.unionNameType,
			ANetModulesDataAtlas.newUnionName);
		return 0;
	}
	//升级联盟
    public static object UpgradeUnionConfirm(object[] args){
		ProtoExpression.CheckArgCount("UpgradeUnionConfirm", args);
		UnionInfo.SendLevelUpMessage();
		return 0;
    }

	//确认修改军团官职称谓
	public static object ConfirmModifyUnionAppellation(object[] args){
		ProtoExpression.CheckArgCount("ConfirmModifyUnionAppellation", args);
        UnionInfo.SendModfiyUnionMemberTitleMessage(
            ANetModulesDataAtlas.unionTitleDic);
		return 0;
	}

	//是否为联盟全称
	public static object IsAllianceName(object[] args){
		ProtoExpression.CheckArgCount("IsAllianceName", args);
		// unionNameType 1 marks the full name; NameOrAbb applies the same test.
		if (ANetModulesDataAtlas.unionNameType == 1){
			return true;
		}
		return false;
	}
    //是否为全称
    public static object NameOrAbb(object[] args) {
        ProtoExpression.CheckArgCount("NameOrAbb", args);
        if (ANetModulesDataAtlas.unionNameType == 1) {
            return true;
        }
        return false;
    }

    //是否开启招募
    public static object IsRecruitOpen(object[] args) {
        ProtoExpression.CheckArgCount("IsRecruitOpen", args);
        // Passes the union's recruit flag through unchanged.
        return UnionInfo.UserUnion.isOpenRecruit();
            
    }

    //判断联盟是否有入盟申请
    public static object HaveApply(object[] args) {
        ProtoExpression.CheckArgCount("HaveApply", args);
        return UnionInfo.UserUnion.applyInfoList.Count > 0;
    }

    //购买
    public static object ShopBuy(object[] args){
        ProtoExpression.CheckArgCount("ShopBuy", args);
        var viewStoreItem=ViewUnionStoreItemLogic.Instance;
        // Which buy request is sent depends on whether panelItem is active in the hierarchy; item
        // id and count come from the item view instance.
        if (ViewUnionStoreLogic.Instance.panelItem.activeInHierarchy) {
            UnionInfo.SendUnionBuyGoodsMessage(viewStoreItem.itemID, viewStoreItem.itemCount);
        }
        else {
            UnionInfo.SendMemberBuyUnionGoodsMessage(viewStoreItem.itemID, viewStoreItem.itemCount);
        }
        return 0;
    }
    public static object HaveUnionItemPermisson(object[] args) {
        ProtoExpression.CheckArgCount("HaveUnionItemPermisson", args);
        // True whenever panelStore is active; otherwise the result is the store view's isLeader
        // flag.
        if (ViewUnionStoreLogic.Instance.panelStore.activeInHierarchy)
        {
            return true;
        }
        return ViewUnionStoreLogic.Instance.isLeader;
    }
    //是否开启联盟商店
    public static object HaveUnionLevel(object[] args){
        ProtoExpression.CheckArgCount("HaveUnionLevel", args);
        if (ViewUnionStoreLogic.Instance.panelStore.activeInHierarchy) {
            return true;
        }
        // selectedIndex must be a valid index into shopGoodsInfoList. For example, a levelLimit of
        // 5 with union level 4 gives false.
        if (UnionInfo.shopGoodsInfoList[ANetModulesDataAtlas.selectedIndex].levelLimit > UnionInfo.UserUnion.level) {
            return false;
        }
        return true;
    }
    //执行捐赠
    public static object ExecuteDonate(object[] args) {
        ProtoExpression.CheckArgCount("ExecuteDonate", args);
        // Uses the button at donateButtonIndex. If its resources are short, a tip is shown and
        // nothing is sent, and 0 is still returned.
        if (ViewUnionScienceDonationLogic.Instance.buttonList[ViewUnionScienceDonationLogic.donateButtonIndex].isResourceEnough) {
            UnionInfo.SendDonateMessage(ViewUnionScienceDonationLogic.scienceCell.science.id,
                ViewUnionScienceDonationLogic.Instance.buttonList[ViewUnionScienceDonationLogic.donateButtonIndex].donationID);
        }
        else {
            ACommonDialogUtils.Instance.ShowInternationalTip("resource_not_enough");
        }
        return 0;
    }

    //升级科技
    public static object ExecuteresearchAllianceTech(object[] args) {
        ProtoExpression.CheckArgCount("ExecuteresearchAllianceTech", args);
        
        // The science id comes from the donation dialog when it is open, and otherwise from the
        // upgrade view's scienceParam.
        if (AUIManager.IsDialogOpen("allianceScience_donate")) {
            UnionInfo.SendScienceLevelUpMessage(ViewUnionScienceDonationLogic.scienceCell.science.id);
        }
        else {
            UnionInfo.SendScienceLevelUpMessage(ViewUpgradeUnionScienceLogic.scienceParam.id);
        }
        AUIManager.SetDialogActive("SpinnerSun",true);
        return 0;
    }

    //钻石是否足够
    public static object IsMoneyGT(object[] args) {
        ProtoExpression.CheckArgCount("IsMoneyGT", args, new string[]{"1"});

        // The argument must be a string holding an integer. "500" with money 500 gives true,
        // because the test is >=.
        if (ANetModulesDataAtlas.userInfo.money >= int.Parse(args[0] as string)) {
            return true;
        }
        else {
            return false;
        }
    }

    public static object IsNPCCityLevelGT(object[] args) {
        ProtoExpression.CheckArgCount("IsNPCCityLevelGT", args, new string[] { "1" });

        // The argument is unboxed directly, so it must be a boxed int, not text.
        if (UnionInfo.UserUnion.NPCCityLevel >= (int)args[0]) {
            return true;
        }
        else {
            return false;
        }
    }

    //------------------------------侦查------------------------------

    public static object IsScoutOther(object[] args) {
        ProtoExpression.CheckArgCount("IsScoutOther", args);
        // The new SpyReport is always replaced by one of the two parsed reports below.
        SpyReport spyReport = new SpyReport();
        //判断打开界面的类型 返回Match和World界面
        if (ViewMonsterListAdapter.instance == null) {
            spyReport = JsonMapper.ToObject<SpyReport>(ViewMailLogic.currentClickReportInChat);
        }
        else {
            spyReport = JsonMapper.ToObject<SpyReport>(ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId].msgText);
        }
        // spyType 3 or below, or exactly 10, gives true.
        if (spyReport.spyType <= 3 || spyReport.spyType == 10) {
            return true;
        }
        return false;
    }

    public static object IsScoutSucceed(object[] args) {
        ProtoExpression.CheckArgCount("IsScoutSucceed", args);
        SpyReport spyReport = new SpyReport();
        //判断打开界面的类型 返回Match和World界面
        if (ViewMonsterListAdapter.instance == null) {
            spyReport = JsonMapper.ToObject<SpyReport>(ViewMailLogic.currentClickReportInChat);
        }
        else {
            spyReport = JsonMapper.ToObject<SpyReport>(ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId].msgText);
        }
        // Only a spyResult of exactly 1 counts as success.
        if (spyReport.spyResult == 1) {
            return true;
        }
        return false;
    }

    public static object IsScoutResourcePoint(object[] args) {
        ProtoExpression.CheckArgCount("IsScoutResourcePoint", args);
        SpyReport spyReport = new SpyReport();
        //只能从Logs界面打开的才有派兵按钮
        spyReport = JsonMapper.ToObject<SpyReport>(ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId].msgText);
        // Only spyType 6 gives true.
        if (spyReport.spyType == 6) {
            return true;
        }
        return false;
    }

    public static object HaveUnionWarehouse(object[] args) {
        ProtoExpression.CheckArgCount("HaveUnionWarehouse", args);
        return true;
    }

    public static object IsClickedMemberMe(object[] args) {
        ProtoExpression.CheckArgCount("IsClickedMemberMe", args);
        // Compares the selected member's joyId with the user's own joyId.
        if (ANetModulesDataAtlas.selectedMember.joyId == ANetModulesDataAtlas.userInfo.joyId) {
            return true;
        }
        return false;
    }
    public static object IsClickedPlayerMe(object[] args) {
        ProtoExpression.CheckArgCount("IsClickedPlayerMe", args);
        // While the rank-list dialog is open, the selected joyId is compared with the user's own.
        // Otherwise the result is whether the selected world object belongs to the user.
        if (AUIManager.openedDialogs.ContainsKey("heroInfo_rankListView")) {
            return ANetModulesDataAtlas.selectedJoyID == ANetModulesDataAtlas.userInfo.joyId;
        }
        else {
            if (ANetModulesDataAtlas.currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine) {
                return true;
            }
        }
        return false;
    }

    public static object DemiseChampions(object[] args) {
        ProtoExpression.CheckArgCount("DemiseChampions", args);
        ViewUnionMembersLogic.needRefresh = true;
        // Appoints the selected member to rank 1, the rank Alliancecertification requires.
        UnionInfo.SendAppointMessage(1, ANetModulesDataAtlas.selectedMember.joyId);
        return 0;
    }

    public static object ExecuteDisbandMarshaled(object[] args) {
        ProtoExpression.CheckArgCount("ExecuteDisbandMarshaled", args);
        // Overwrites the shared currentWorldObject with the main castle's object, so later
        // handlers that read it see the castle.
        ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.myMainCastle.worldObject;
        foreach (var curTroop in ANetModulesDataAtlas.currentWorldObject.GetGarrissonInfoList()) {
            // Takes the first garrison entry whose countdown type is "MAP_MASS". If none matches,
            // retreatTroops and selectedTroopID keep their old values, and the request is still
            // sent.
            if (curTroop.countdownInfo.type=="MAP_MASS"){
                ANetModulesDataAtlas.retreatTroops = curTroop;
                ANetModulesDataAtlas.selectedTroopID = curTroop.dataBaseId;
                break;
            }
        }
        AWorldMapLogic.instance.RetreatTroopsRequest(ANetModulesDataAtlas.currentWorldObject);
        AUIManager.SetDialogActive("SpinnerSun",true);
        return 0;
    }

    public static object HaveUnionLand(object[] args) {
        // CheckArgCount is given "HaveOccupied" rather than this method's own name.
        ProtoExpression.CheckArgCount("HaveOccupied", args);
        var landInfo = UnionInfo.UserUnion.GetMainUnionLand();
        if (landInfo != null) {
            return true;
        }
        return false;
    }

    public static object IsMainUnionLand(object[] args) {
        ProtoExpression.CheckArgCount("IsMainUnionLand", args);

        // The conquerer field is read next, so the selected object must be a WorldUnionCity.
        var objCity = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
		if (objCity.conquerer!=null) {
            return true;
        }
        return false;
    }

    public static object GetRuinsTroopsState(object[] args) {
        ProtoExpression.CheckArgCount("TryGetRuinsTroopsState", args, new string[] { "state" });
        // The state argument is unboxed directly, so it must be a boxed int.
        return ViewRuinsLogic.TryGetRuinsTroopsState((int)args[0]);
    }
	//联盟科技cd清零
	public static object alliancetechCDtimeclear(object[] args){
		UnionInfo.SendClearDonationCDRequest();
		return 0;
	}
	//联盟捐赠cd时间是否结束
	public static object IsUnionDonationInCD(object[] args){
		if (ANetModulesDataAtlas.userInfo.unionId != 0){
			var userSelf = UnionInfo.UserUnion.GetUserSelf();
			// True when donationState equals 1. Users with unionId 0 get false without UserUnion
			// being touched.
			return userSelf.donationState==1;
		}
		return false;
	}
	//获取三个服的顺序值
	public static object GetThisServerIndex(object[] args){
		int serverId=int.Parse(args[0].ToString());
		return true;
	}
	//中心人是否在我的服务器
	public static object IsInMyServer(object[] args){
		return 0;
	}
	//建筑指引
	public static object GuideBuilding(object[] args){
		ProtoExpression.CheckArgCount("GuideBuilding", args, new string[]{"buildname"});
		var str=args[0] as string;
		// A non-string argument becomes null through the as-cast before it reaches GuideBuilding.
		BGuide.Instance.GuideBuilding(str);
		return 0;
	}
	//对话指引
	public static object GuideDialog(object[] args){
		ProtoExpression.CheckArgCount("GuideDialog", args,
			new string[]{"magic","model","role", "orientation"});

		// The first three arguments are taken as strings; the fourth is converted with ToString,
		// so it can be any non-null value.
		BGuide.Instance.GuideDialog(args[0] as string, args[1] as string, 
										args[2] as string, args[3].ToString());
		return 0;
	}
	//对话指引（是否有选择按钮）
	public static object GuideDialogWithChoice(object[] args){
		ProtoExpression.CheckArgCount("GuideDialogWithChoice", args,
			new string[]{"magic","model","role", "orientation","Choose button","Choose operate"});
			
		// The same GuideDialog call, with true plus the two choice arguments converted to text.
		BGuide.Instance.GuideDialog(args[0] as string, args[1] as string,
										args[2] as string, args[3].ToString(),true,
										args[4].ToString(), args[5].ToString());
		return 0;
	}


}
