/*
 * Requests the server list over HTTP. On a successful, non-empty reply it rebuilds both the
 * name-keyed dictionary and the adapter's list. onComplete runs either way, including after a
 * failed request, so callers must check the lists themselves.
 */
using System;
using System.Collections.Generic;
using Framework;
using LitJson;

/// <summary>
/// Fetches the game's server list from the HTTP server (logic=ServerList, a JSON list of ServerData)
/// into ViewServerLogic.ServerListInfo (by name) and ViewServerInfoAdapter.serverTempList.
/// </summary>
public static class AServerListManager
{
    public static void GetSeverList(Action onComplete)
    {
        WebHttp request = new WebHttp(ANetConfig.GetStrValue("httpServer", "")).SetPostData("logic=ServerList").SetCompleteCallback((WebHttp result) =>
        {
            if (result.IsSucceed && !string.IsNullOrEmpty(result.Text))
            {
                List<ServerData> servers = JsonMapper.ToObject<List<ServerData>>(result.Text);
                // A new dictionary replaces the old one. Servers with duplicate names keep the
                // last entry there, while the list keeps every server.
                ViewServerLogic.ServerListInfo = new Dictionary<string, ServerData>();
                ViewServerInfoAdapter.serverTempList.Clear();
                for (int i = 0; i < servers.Count; i++)
                {
                    ViewServerLogic.ServerListInfo[servers[i].name] = servers[i];
                    ViewServerInfoAdapter.serverTempList.Add(servers[i]);
                }
            }
            // This runs even when the reply failed or was empty, in which case the previous lists
            // are left untouched.
            if (onComplete != null)
            {
                onComplete();
            }
        });
        Singleton<WebHttpManager>.Instance.AddRequest(request);
    }
}
