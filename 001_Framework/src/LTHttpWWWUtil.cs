/*
 * Sends HTTP GET and POST requests through Unity's WWW and hands each pending request, with its
 * completion callback, to an InnerHttp component on a new GameObject. GET folds the extra
 * arguments into the URL through GameUtils.MergeHttpParam, while POST packs a dictionary into a
 * WWWForm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LTHttpWWWUtil
{
    public static void SendGetRequest(string url, Action<WWW> onComplete, params object[] args)
    {
        string newUrl = Framework.GameUtils.MergeHttpParam(url, args);
        Debug.Log(string.Format("LTHttpUtil_SendGetRequest, url = {0}", newUrl));
        WWW www = new WWW(newUrl);
        // The GameObject is named after the final request URL, so each call adds one more object
        // to the scene.
        InnerHttp innerHttp = new GameObject(www.url).AddComponent<InnerHttp>();
        innerHttp.www = www;
        innerHttp.onComplete = onComplete;
    }

    public static void SendPostRequest(string url, Action<WWW> onComplete, Dictionary<string, object> formData, string fileName = "")
    {
        var rf = new WWWForm();
        foreach (var pair in formData)
        {
            // Byte-array values become binary parts sent under fileName as
            // application/octet-stream; any other value is sent as its ToString text.
            if (pair.Value is byte[])
                rf.AddBinaryData(pair.Key, pair.Value as byte[],fileName,"application/octet-stream");
            else
                rf.AddField(pair.Key, pair.Value.ToString());
        }
        Debug.Log(string.Format("HttpPost {0}", url));
        WWW www = new WWW(url, rf);
        InnerHttp innerHttp = new GameObject(www.url).AddComponent<InnerHttp>();
        innerHttp.www = www;
        innerHttp.onComplete = onComplete;
    }
}
