/*
 * Waits on an assigned WWW request, logs any error, and passes the request to onComplete. It then
 * disposes the request and destroys its own GameObject.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

#region InnerHttp

class InnerHttp : MonoBehaviour
{
    public WWW www;
    public Action<WWW> onComplete;
    public IEnumerator Start()
    {
        yield return www;
        if (www.isDone)
        {
            if (www.error != null)
            {
                Debug.LogError(string.Format("www error {0}", www.error));
            }
            if (onComplete != null)
            {
                onComplete(www);
            }

            // onComplete must finish using the WWW before it returns, because the request is
            // disposed right after.
            www.Dispose();
            Destroy(this.gameObject);
        }
    }
}
#endregion
