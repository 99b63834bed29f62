/*
 * Forwards game events to the Kochava SDK as standard events. OnKochavaReceived maps an event-type
 * string to one of four senders. It fills the user id and level from
 * ANetModulesDataAtlas.userInfo, so that data must be loaded first. Each sender converts both
 * numbers to strings for FireEventParameters. Purchases also carry a fixed USD currency and a
 * price parsed from the param string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XLua;


public static class KochavaManager
{
    public static void SendLevelComplete(long joyID, int level)
    {
        Kochava.FireEventStandard(new FireEventParameters(FireEventType.LevelComplete) {
            userId = joyID.ToString(),
            level = level.ToString()
        });
    }

    public static void SendTutorialComplete(long joyID, int level)
    {
        Kochava.FireEventStandard(new FireEventParameters(FireEventType.TutorialComplete) {
            userId = joyID.ToString(),
            level = level.ToString()
        });
    }

    public static void SendRegistrationComplete(long joyID, int level)
    {
        Kochava.FireEventStandard(new FireEventParameters(FireEventType.RegistrationComplete) {
            userId = joyID.ToString(),
            level = level.ToString()
        });
    }

    public static void SendPurchaseComplete(long joyID, int level, String param)
    {
        // float.Parse throws on a non-numeric or null param and follows the current culture's
        // number format; "4.99" becomes a price of 4.99.
        Kochava.FireEventStandard(new FireEventParameters(FireEventType.Purchase) {
            userId = joyID.ToString(),
            level = level.ToString(),
            currency = "USD",
            price = float.Parse(param)
        });
    }

    public static void OnKochavaReceived(string type, string param)
    {
        // Matching is exact and case-sensitive. "Share" and any unknown type send nothing.
        switch (type)
        {
            case "Level Complete":
                SendLevelComplete(ANetModulesDataAtlas.userInfo.joyId, ANetModulesDataAtlas.userInfo.userLevel);
                break;
            case "Tutorial Complete":
                SendTutorialComplete(ANetModulesDataAtlas.userInfo.joyId, ANetModulesDataAtlas.userInfo.userLevel);
                break;
            case "Registration Complete":
                SendRegistrationComplete(ANetModulesDataAtlas.userInfo.joyId, ANetModulesDataAtlas.userInfo.userLevel);
                break;
            case "Purchase":
                SendPurchaseComplete(ANetModulesDataAtlas.userInfo.joyId, ANetModulesDataAtlas.userInfo.userLevel, param);
                break;
            case "Share":

                break;
            default:
                break;
        }
    }
}
