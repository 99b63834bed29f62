/*
 * Static expression handlers that read the player's current state and either test it or trigger an
 * action. Each condition handler first validates its arguments with ProtoExpression.CheckArgCount,
 * then reads city, player or server data from ANetModulesDataAtlas and Global. It returns a boxed
 * bool saying whether a value lies in an inclusive range. Time arguments are strings whose text
 * after the first 'T' is turned into seconds by ZaldeVexTools.ToSecondsLong. Action handlers call
 * UI or social singletons and return 0 or true.
 */
using UnityEngine;
using Framework;
using System;
using System.Collections.Generic;

public static partial class ACustomExpression
{
	public static bool isGuideRaderWarning = false;
	public static List<WorldExpeditionTroop> guideTttackMeExpeditionTroopList = null;


	public static object CheckResourceCount(params object[] args)
	{
		string[] parameters = new string[] { "string", "int", "int" };
		ProtoExpression.CheckArgCount("GetResourceCount", args, parameters);

		string resourceType = args[0].ToString();
		// Each argument must be a boxed int to unbox here; it is then widened to long. Example:
		// min 100, max 500 and a stored count of 300 gives true.
		long minNum = (int)args[1];
		long maxNum = (int)args[2];
		var resourceCount = 0L;
		ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic.TryGetValue(resourceType, out resourceCount);

		return resourceCount >= minNum && resourceCount <= maxNum;
	}
	//@ACheckInjuredArmyCount(lower=1,upper=2);
	public static object CheckInjuredArmyCount(params object[] args)
	{
		string[] parameters = new string[] { "int", "int" };
		ProtoExpression.CheckArgCount("CheckInjuredArmyCount", args, parameters);
		
		int minNum = (int)args[0];
		int maxNum = (int)args[1];

		int totalCount = 0;
		// Adds up the injured-state counts over every entry of the current city's army dictionary.
		// For example, injured counts of 5 and 7 in two entries give 12, which is then
		// range-checked.
		foreach (var rolo in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic)
		{
			var armyList = rolo.Value;
			foreach (var army in armyList)
			{
				if(army.Key == ZaldeVexConst.ArmyState.injured)//伤兵
				{
					totalCount += army.Value.count;
				}
			}
		}

		return totalCount >= minNum && totalCount <= maxNum;
	}
	
	//@ACheckServerLiveTime
	public static object CheckServerLiveTime(params object[] args)
	{
		string[] parameters = new string[] { "string" };
		ProtoExpression.CheckArgCount("CheckServerLiveTime", args, parameters);
		
		// The part after 'T' is a '#'-separated list of "before-after" windows. The method returns
		// true as soon as the server live time falls inside any window, inclusive at both ends. A
		// window without '-' makes str[1] throw.
		string fillTime = args[0].ToString().Split('T')[1];
		
		string[] fillTimeArr = fillTime.Split('#');

		long liveTime = Global.serverLiveTime;
		for (int i = 0; i < fillTimeArr.Length; i++)
		{
			string[] str = fillTimeArr[i].Split('-');
			long before = ZaldeVexTools.ToSecondsLong(str[0]);
			long after = ZaldeVexTools.ToSecondsLong(str[1]);

			if (liveTime >= before && liveTime <= after)
			{
				return true;
			}
		}
		
		return false;
	}

	//@ACheckCityCenterLevel(lower=1,upper=2);
	public static object CheckCityCenterLevel(params object[] args)
	{
		string[] parameters = new string[] { "int", "int" };
		ProtoExpression.CheckArgCount("CheckCityCenterLevel", args, parameters);

		int minLevel = (int)args[0];
		int maxLevel = (int)args[1];
        
        // The building is looked up by the id "CityCenter", and its level is compared inclusively
        // with the bounds.
        int buildingLevel = ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter");
        
		return buildingLevel >= minLevel && buildingLevel <= maxLevel;
	}

	//@CheckRegistTime(start=”当前服务器时间-5天”,end=”当前服务器时间+1h”)；
	public static object CheckRegistTime(params object[] args)
	{
		string[] parameters = new string[] { "string", "string" };
		ProtoExpression.CheckArgCount("CheckRegistTime", args, parameters);
		
		// Both bounds become second offsets. The check passes if either elapsed age falls inside
		// them: the server-side age since registTime, or the local-clock age since
		// playerCreateTime.
		string startTime = args[0].ToString().Split('T')[1];
		string endTime = args[1].ToString().Split('T')[1];

		long start_t = ZaldeVexTools.ToSecondsLong(startTime);
		long end_t = ZaldeVexTools.ToSecondsLong(endTime);
		long resitTime_serverTime = Global.serverLiveTime - ANetModulesDataAtlas.chargesShopLimitInfo.registTime;

		//用玩家创建时间判断用户是否新手用户
		DateTime startTime_d = DateTime.Now;
		startTime_d = startTime_d.ToUniversalTime();
		TimeSpan tsStartTime = new TimeSpan();
		tsStartTime = startTime_d.Subtract(ZaldeVexTools.dt_1970);
		// The seconds are rebuilt from whole time units, so milliseconds are dropped. For example,
		// 1 day 2 h 3 min 4 s gives 86400+7200+180+4 = 93784.
		double totalSecondsStartTime = tsStartTime.Days * 24 * 60 * 60 + tsStartTime.Hours * 60 * 60 + tsStartTime.Minutes * 60 + tsStartTime.Seconds;       
		//强制转换  
		long totalSecondsStartTime_new = System.Convert.ToInt64(totalSecondsStartTime); 

		// Local UTC seconds since dt_1970 minus the creation time, which gives the account age in
		// seconds.
		long playerCreat_SerTime = totalSecondsStartTime_new -ANetModulesDataAtlas.userInfo.playerCreateTime;
		return (resitTime_serverTime >= start_t && resitTime_serverTime <= end_t)
			|| (playerCreat_SerTime >= start_t && playerCreat_SerTime <= end_t);
	}

	public static object CheckLastChargeTime(params object[] args)
	{
		string[] parameters = new string[] { "string", "string" };
		ProtoExpression.CheckArgCount("CheckLastChargeTime", args, parameters);
		
		string startTime = args[0].ToString().Split('T')[1];
		string endTime = args[1].ToString().Split('T')[1];

		long start_t = ZaldeVexTools.ToSecondsLong(startTime);
		long end_t = ZaldeVexTools.ToSecondsLong(endTime);
		// A negative last-charge time fails the condition before any elapsed time is computed.
		if (ANetModulesDataAtlas.chargesShopLimitInfo.lastChargeTime < 0)
		{
			return false;
		}
		long lastChargeTime_serverTime = Global.serverLiveTime - ANetModulesDataAtlas.chargesShopLimitInfo.lastChargeTime;

		return (lastChargeTime_serverTime >= start_t && lastChargeTime_serverTime <= end_t);
	}
	
	public static object IsServerTimeValid(params object[] args)
	{
		string[] parameters = new string[] { "string", "string" };
		ProtoExpression.CheckArgCount("IsServerTimeValid", args, parameters);
		
		string startTime = args[0].ToString();
		string endTime =args[1].ToString();
		
		// Every "T" is removed from both strings, which are then parsed with Convert.ToDateTime
		// under the current culture. The server time must lie inclusively between them.
		if (Global.serverTime >= Convert.ToDateTime(startTime.Replace("T", "")) && Global.serverTime <= Convert.ToDateTime(endTime.Replace("T", "")))
		{
			return true;
		}
		else
			return false;
		
	}

	public static object BindingID(params object[] args)
	{
		// Only starts the login flow; the returned 0 carries no result.
		FacebookHelper.Instance.Login();//跳转了绑定好友界面

		return 0;
	}

	public static object HelpFriend(params object[] args)
	{
		// When no instance exists, the call is skipped and nothing happens.
		if (ViewFriendsLogic.Instance != null)
		{
			ViewFriendsLogic.Instance.InviteFBFriends();
		}
		return 0;
	}

    /// <summary>
    /// Makes the same invite call as HelpFriend.
    /// </summary>
    public static object AddFriend(params object[] args)
    {
        if (ViewFriendsLogic.Instance != null)
        {
            ViewFriendsLogic.Instance.InviteFBFriends();
        }
        return 0;
    }
	public static object RefuseFriend(params object[] args)
	{
		if (ViewFriendsLogic.Instance != null)
		{
			ViewFriendsLogic.Instance.RefuseFriend();
		}
		return 0;
	}
	
	public static object AgreeFriend(params object[] args)
	{
		if (ViewFriendsLogic.Instance != null)
		{
			ViewFriendsLogic.Instance.AgreeFriend();
		}
		return 0;
	}
	
	public static object DeleteFriend(params object[] args)
	{
		if (ViewFriendsLogic.Instance != null)
		{
			ViewFriendsLogic.Instance.RemoveByCellID();
		}
		return 0;
	}

    //@OpenOfficialWebsite();
    public static object OpenOfficialWebsite(params object[] args)
    {
        Application.OpenURL("http://www.gamestudio.example/hjlm/");
        return true;
    }

    public static object SendVerificationCode(params object[] args)
    {
        ViewCertificationLogic.instance.SendPhoneBinding();
        return true;
    }

    public static object MobileVerification(params object[] args)
    {
        ViewCertificationLogic.instance.SendPhoneVertificationCode();
        return true;
    }

    public static object OpenGZHAddress(params object[] args)
    {
        // An empty configured address falls back to the fixed URL.
        Application.OpenURL(ANetModulesDataAtlas.freeTime.weChatAdress == ""? "http://weixin.qq.com/r/YOUR_ACCOUNT_CODE": ANetModulesDataAtlas.freeTime.weChatAdress);
        return true;
    }

    public static object ClickFacebookBubble(params object[] args)
    {
        // When the "FBInvite" switch is closed, no dialog opens.
        if (!GameSwitch.IsBtnOpen("FBInvite"))
        {
            return 0;
        }

        // With no "FACEBOOK" external account, the binding view opens; otherwise the friend centre
        // opens. Each dialog path is the view's path concatenated with its uID.
        if (!ExternalAccount.externalAccounts.ContainsKey("FACEBOOK"))
        {
            View _curView = ADataAtlasManager.GetDataWithTypeById<View>("facebook_binding");
            var dialog = AUIManager.OpenDialog(_curView.path + _curView.uID, null, null);
        }
        else
        {
            View _curView = ADataAtlasManager.GetDataWithTypeById<View>("FriendCentreView");
            var dialog = AUIManager.OpenDialog(_curView.path + _curView.uID, null, null);
        }
			
        return 0;
    }

    public static object SetArmyType(params object[] args) 
    {
        // The first argument's text must parse as a byte (0–255), or byte.Parse throws. The value
        // is stored in a static field shared by the cards list adapter.
        var type = byte.Parse(args[0].ToString());
        ViewCardsListAdapter.cardsType = type;
        return true;
    }
}
