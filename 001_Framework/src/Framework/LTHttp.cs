using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// http请求
    /// </summary>
    class InnerHttp : MonoBehaviour
    {
        public WWW www;

        public Action<WWW> onComplete;

        System.Collections.IEnumerator Start()
        {
            while (!www.isDone)
            {
                yield return www;
            }

            if (www.error != null)
            {
                Debug.LogError(string.Format("www error {0}",www.error));
            }

            if (onComplete != null)
            {
                onComplete(www);
            }

            // The WWW is disposed after the callback returns, so the callback must copy out any
            // data it needs.
            www.Dispose();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// http请求类
    /// </summary>
    static public  class LTHttp
    {
 
        /// <summary>
        /// get请求
        /// </summary>
        public static void SendGetRequest(string url, Action<WWW> onComplete, params object[] args)
        {
            var sendArgs = "";
            if (args.Length > 0)
            {
                sendArgs += "?";
                // The args are read as key/value pairs. For example, ("id", 3, "n", "a") gives
                // "?id=3&n=a".
                for (int j = 0; j < args.Length; j += 2)
                {
                    if (j > 0)
                    {
                        sendArgs += "&";
                    }
                    sendArgs += args[j] + "=" + args[j + 1];
                }
            }

            var realUrl = url + sendArgs;
            Debug.Log(string.Format("HttpGet {0}", realUrl));
            WWW www = new WWW(realUrl);
            InnerHttp webHttp = new GameObject(www.url).AddComponent<InnerHttp>();
            webHttp.www = www;
            webHttp.onComplete = onComplete;
        }

        /// <summary>
        /// post请求
        /// </summary>
        public static void SendPostRequest(string url, Action<WWW> onComplete, Dictionary<string, object> formData, string fileName="")
        {
            var from = new WWWForm();
            
            foreach (var pair in formData)
            {                 
                // Each byte[] value is sent as a file part with the same fileName, and every other
                // value is sent as its ToString text.
                if (pair.Value is byte[])
                {
                    from.AddBinaryData(pair.Key, pair.Value as byte[], fileName, "application/octet-stream");
                }
                else
                {
                    from.AddField(pair.Key, pair.Value.ToString());
                }
            }

            Debug.Log(string.Format("HttpPost {0}", url));

            WWW www = new WWW(url, from);
            InnerHttp webHttp = new GameObject(www.url).AddComponent<InnerHttp>();
            webHttp.www = www;
            webHttp.onComplete = onComplete;
        }
    }
}
