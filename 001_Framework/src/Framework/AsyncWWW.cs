/*
 * Wraps a WWW request in a temporary GameObject whose Start coroutine polls it once per physics
 * step. While the request runs it calls the progress callback, then calls either the failed or the
 * complete callback. Afterwards it disposes the request and destroys its own GameObject. DoUrl
 * starts a request, and ReDoUrl starts a new one for the same URL with the old callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Framework
{
    public class AsyncWWW : MonoBehaviour
    {
        WWW www;
        Action<WWW> onCompleteCallBack;
        Action<WWW> onFailedCallBack;
        Action<WWW> onProgressCallBack;

        IEnumerator Start()
        {
            // The progress callback runs each step until isDone, and not once more after
            // completion.
            while (!www.isDone)
            {
                if (onProgressCallBack != null)
                {
                    onProgressCallBack(www);
                }
                yield return new WaitForFixedUpdate();
            }
            // A non-null error selects the failure callback; either callback gets the WWW before
            // it is disposed.
            if (www.error != null)
            {
                if (onFailedCallBack != null)
                {
                    onFailedCallBack(www);
                }
            }
            else
            {
                if (onCompleteCallBack != null)
                {
                    onCompleteCallBack(www);
                }
            }
            // The WWW is usable only inside the callbacks, because it is disposed here.
            www.Dispose();
            Destroy(gameObject);
        }

        public static AsyncWWW DoUrl(string url, Action<WWW> onComplete = null, Action<WWW> onFailed = null, Action<WWW> onProgress = null)
        {
            WWW www = new WWW(url);
            AsyncWWW asyncWWW = new GameObject("AsyncWWW(" + www.url + ")").AddComponent<AsyncWWW>();
            asyncWWW.www = www;
            asyncWWW.onCompleteCallBack = onComplete;
            asyncWWW.onFailedCallBack = onFailed;
            asyncWWW.onProgressCallBack = onProgress;

            return asyncWWW;
        }

        public static void ReDoUrl(AsyncWWW oldwww)
        {
            // Only the URL and the three callbacks are carried over; the new AsyncWWW is not
            // returned.
            WWW www = new WWW(oldwww.www.url);

            AsyncWWW asyncWWW = new GameObject("AsyncWWW(" + www.url + ")").AddComponent<AsyncWWW>();
            asyncWWW.www = www;
            asyncWWW.onCompleteCallBack = oldwww.onCompleteCallBack;
            asyncWWW.onFailedCallBack = oldwww.onFailedCallBack;
            asyncWWW.onProgressCallBack = oldwww.onProgressCallBack;

        }
    }
}
