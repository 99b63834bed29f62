// Part of the game's server stand-in: the account and info server over HTTP, at the urls of the client's settings:
//   userServerLogin  POST uname=&password=        register an account
//   httpChangeServer GET  ?logic=HttpServerList... the server list; ?logic=HttpChangeServer&uid=&serverId=
//   httpFBInfoGet    GET  ?logic=HttpPlayerAccounts&type=&fbIdOrJoyId=&language=   the roles bound to an external account
//   httpServer       POST logic=HttpClientError&clientError=...   a client's error report
//   IOSBuyServer, PayOrderUrl  POST   real-money purchases: never paid
// The client builds its queries without URL-encoding; the values are read as they come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public delegate string HttpHandler(Dictionary<string, string> args);

    public static class Http
    {
        static HttpListener listener;
        // url path -> its handler
        static Dictionary<string, HttpHandler> routes = new Dictionary<string, HttpHandler>();
        // logic of /info/HttpInfo -> its handler
        static Dictionary<string, HttpHandler> infoLogics = new Dictionary<string, HttpHandler>
        {
            { "HttpServerList", ServerList },
            { "HttpChangeServer", ChangeServer },
            { "HttpPlayerAccounts", PlayerAccounts },
            { "HttpClientError", ClientError },
        };

        /// <summary>
        /// Listens on the hosts and paths of the settings' urls, on a thread of its own.
        /// </summary>
        public static void Start()
        {
            listener = new HttpListener();
            Route("userServerLogin", Register);
            Route("httpChangeServer", Info);
            Route("httpFBInfoGet", Info);
            Route("httpServer", Info);
            Route("IOSBuyServer", PayIos);
            Route("PayOrderUrl", PayOrder);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        static void Route(string key, HttpHandler handler)
        {
            string url = NetConfig.Get(key);
            if (url == null)
            {
                return;
            }
            Uri uri = new Uri(url);
            string prefix = uri.Scheme + "://" + uri.Host + ":" + uri.Port + "/";
            if (!listener.Prefixes.Contains(prefix))
            {
                listener.Prefixes.Add(prefix);
                Program.Log("http on " + prefix);
            }
            routes[uri.AbsolutePath] = handler;
        }

        static void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string reply;
                int status = 200;
                try
                {
                    reply = Answer(context.Request, out status);
                }
                catch (Exception e)
                {
                    Program.Log("http " + context.Request.RawUrl + " failed: " + e);
                    reply = "error";
                    status = 500;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            string path = request.Url.AbsolutePath;
            Dictionary<string, string> args = new Dictionary<string, string>();
            ReadArgs(request.Url.Query.TrimStart('?'), args, false);
            if (request.HasEntityBody)
            {
                using (StreamReader body = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    ReadArgs(body.ReadToEnd(), args, true);
                }
            }
            Program.Log("http " + request.HttpMethod + " " + path + " " + string.Join("&", args.Keys));
            HttpHandler handler;
            if (!routes.TryGetValue(path, out handler))
            {
                status = 404;
                return "not found";
            }
            lock (Players.sync)
            {
                return handler(args);
            }
        }

        /// <summary>
        /// key=value pairs joined by '&amp;'; a form body's values are URL-decoded ('+' is a space), a query's are unescaped.
        /// </summary>
        static void ReadArgs(string text, Dictionary<string, string> args, bool form)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string pair in text.Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                args[key] = form ? WebUtility.UrlDecode(value) : Uri.UnescapeDataString(value);
            }
        }

        static string Arg(Dictionary<string, string> args, string key)
        {
            string value;
            if (args.TryGetValue(key, out value))
            {
                return value;
            }
            return "";
        }

        static string Json(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        static string Status(string status, string msg)
        {
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["status"] = status;
            root["msg"] = msg;
            return Json(root);
        }

        /// <summary>
        /// Register (ViewRegLogic.EnsureReg): {"status":"1","msg":"","content":{"uname","password"}} when the account is made,
        /// "-3" when it exists, "-1" when a field is empty.
        /// </summary>
        static string Register(Dictionary<string, string> args)
        {
            string uname = Arg(args, "uname");
            string password = Arg(args, "password");
            if (uname == "" || password == "")
            {
                return Status("-1", "uname and password are required");
            }
            if (Players.accounts.ContainsKey(uname))
            {
                return Status("-3", "account exists");
            }
            Account account = new Account();
            account.uname = uname;
            account.password = password;
            Players.accounts[uname] = account;
            Program.Log("registered " + uname);
            Dictionary<string, object> content = new Dictionary<string, object>();
            content["uname"] = uname;
            content["password"] = password;
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["status"] = "1";
            root["msg"] = "";
            root["content"] = content;
            return Json(root);
        }

        static string Info(Dictionary<string, string> args)
        {
            string logic = Arg(args, "logic");
            HttpHandler handler;
            if (!infoLogics.TryGetValue(logic, out handler))
            {
                Program.Log("unhandled http logic " + logic);
                return Status("-1", "unknown logic " + logic);
            }
            return handler(args);
        }

        /// <summary>
        /// HttpServerList (ViewAccountServerslogic, LoginManager.RequestServerList): [{"serverId","serverIndex","serverName"}].
        /// </summary>
        static string ServerList(Dictionary<string, string> args)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (ServerInfo server in Players.servers)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["serverId"] = server.serverId;
                item["serverIndex"] = server.serverIndex;
                item["serverName"] = server.serverName;
                list.Add(item);
            }
            return Json(list);
        }

        /// <summary>
        /// HttpChangeServer (ViewAccountManagementListCellMapper before it logs in with another role; ViewAccountManaSerListInfoMapper
        /// before it makes a role on another server): the account of role uid chooses server serverId, where its next login goes.
        /// The client only waits for the answer.
        /// </summary>
        static string ChangeServer(Dictionary<string, string> args)
        {
            long uid;
            int serverId;
            long.TryParse(Arg(args, "uid"), out uid);
            int.TryParse(Arg(args, "serverId"), out serverId);
            Player player = Players.FindPlayer(uid);
            if (player == null || Players.FindServer(serverId) == null)
            {
                return Status("-1", "no role " + uid + " or no server " + serverId);
            }
            Account account = Players.accounts[player.account];
            account.currentServerId = serverId;
            account.nextServerId = serverId;
            Program.Log("account " + account.uname + " chose server " + serverId);
            Dictionary<string, object> content = new Dictionary<string, object>();
            content["uid"] = uid;
            content["serverId"] = serverId;
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["status"] = "1";
            root["msg"] = "";
            root["content"] = content;
            return Json(root);
        }

        /// <summary>
        /// HttpPlayerAccounts (ViewAccountManagementLogic.GetBindInfoFromWeb, read as FaceBookInfomation): the roles of the
        /// accounts bound to an external account. type 0: fbIdOrJoyId is the external id; type 1: it is a player's id,
        /// and the answer is the roles bound to the same external account as that player's (none when it is not bound),
        /// that player's own first.
        /// </summary>
        static string PlayerAccounts(Dictionary<string, string> args)
        {
            string type = Arg(args, "type");
            string id = Arg(args, "fbIdOrJoyId");
            string fbId = "";
            Player asking = null;
            if (type == "0")
            {
                fbId = id;
            }
            else
            {
                long playerId;
                long.TryParse(id, out playerId);
                asking = Players.FindPlayer(playerId);
                if (asking != null)
                {
                    fbId = Players.accounts[asking.account].fbId;
                }
            }
            List<Dictionary<string, object>> roles = new List<Dictionary<string, object>>();
            int canCreate = 0;
            if (fbId != "")
            {
                foreach (Account account in Players.accounts.Values)
                {
                    if (account.fbId != fbId)
                    {
                        continue;
                    }
                    List<Player> players = Players.PlayersOf(account.uname);
                    if (players.Count < Players.servers.Count)
                    {
                        canCreate = 1;
                    }
                    foreach (Player player in players)
                    {
                        roles.Add(RoleInfo(account, player));
                    }
                }
            }
            // asked by a player: that player's own role comes first (the client keeps the answer only then)
            if (asking != null)
            {
                int own = roles.FindIndex(r => (long)r["uid"] == asking.id);
                if (own > 0)
                {
                    Dictionary<string, object> role = roles[own];
                    roles.RemoveAt(own);
                    roles.Insert(0, role);
                }
            }
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["roleInfos"] = roles;
            root["canCreate"] = canCreate;
            return Json(root);
        }

        /// <summary>
        /// One role as AcconutInfo reads it.
        /// </summary>
        static Dictionary<string, object> RoleInfo(Account account, Player player)
        {
            ServerInfo server = Players.FindServer(player.serverId);
            Building center = player.cities.Count > 0 ? player.cities[0].GetBuilding("CityCenter") : null;
            Dictionary<string, object> role = new Dictionary<string, object>();
            role["account"] = account.uname;
            role["password"] = account.password;
            role["uid"] = player.id;
            role["shortID"] = player.id;
            role["serverId"] = player.serverId;
            role["serverIndex"] = server != null ? server.serverIndex : 0;
            role["serverName"] = server != null ? server.serverName : "";
            role["playerName"] = player.name;
            role["icon"] = player.iconId;
            role["cityLevel"] = center != null ? center.level : 0;
            role["playerLevel"] = player.level;
            role["fightInfo"] = player.fightingForce;
            return role;
        }

        /// <summary>
        /// HttpClientError (ButtonBuilding): a client's error report, logged.
        /// </summary>
        static string ClientError(Dictionary<string, string> args)
        {
            Program.Log("client error: " + Arg(args, "clientError"));
            return "ok";
        }

        /// <summary>
        /// iOS receipt check (IAPManager): no receipt is ever valid, nothing is paid.
        /// </summary>
        static string PayIos(Dictionary<string, string> args)
        {
            Program.Log("ios purchase of user " + Arg(args, "userid") + " (" + Arg(args, "reserve") + "): not paid");
            return Status("0", "receipt not valid");
        }

        /// <summary>
        /// Payment report (PayHelper.PostErrorMsgToServer): logged; nothing is paid.
        /// </summary>
        static string PayOrder(Dictionary<string, string> args)
        {
            Program.Log("payment report of user " + Arg(args, "userid") + ": " + Arg(args, "Message"));
            return Status("0", "not paid");
        }
    }
}
