// Stand-in for the game's server (not the real server rebuilt): a plain console program on 127.0.0.1 that
// answers each request of the client's code with what that code reads back, computed from the request and
// from the player state it keeps in memory (accounts, players, cities, buildings, resources ...).
// It reads the client's settings file (netconfig.txt) for its addresses: the account/info HTTP urls
// (Http.cs) and the game socket "gameServer" (Socket.cs). The wire format is NetLibrary.src.ProtocolStream.
//
// Start: dotnet run --project stubs/GameServer [-- --config PATH/netconfig.txt]
// (or the environment variable GAMESERVER_NETCONFIG=PATH/netconfig.txt).
using System;
using System.IO;

namespace GameServer
{
    public class Program
    {
        const string ConfigPath = "001_Framework/Resources/default/config/netconfig.txt";

        public static void Main(string[] args)
        {
            string path = FindConfig(args);
            if (path == null)
            {
                Console.WriteLine("[server] netconfig.txt not found: give --config PATH or GAMESERVER_NETCONFIG");
                Environment.Exit(1);
            }
            Log("settings " + path);
            NetConfig.Load(path);
            Http.Start();
            SocketServer.Run();
        }

        /// <summary>
        /// The settings file: --config PATH, else GAMESERVER_NETCONFIG, else the client's file found from this program's folder
        /// (or the current folder) upwards.
        /// </summary>
        static string FindConfig(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--config")
                {
                    return Path.GetFullPath(args[i + 1]);
                }
            }
            string env = Environment.GetEnvironmentVariable("GAMESERVER_NETCONFIG");
            if (!string.IsNullOrEmpty(env))
            {
                return Path.GetFullPath(env);
            }
            string found = FindUpwards(AppContext.BaseDirectory);
            if (found == null)
            {
                found = FindUpwards(Directory.GetCurrentDirectory());
            }
            return found;
        }

        static string FindUpwards(string dir)
        {
            DirectoryInfo info = new DirectoryInfo(dir);
            while (info != null)
            {
                string path = Path.Combine(info.FullName, ConfigPath);
                if (File.Exists(path))
                {
                    return path;
                }
                info = info.Parent;
            }
            return null;
        }

        public static void Log(string text)
        {
            Console.WriteLine("[server] " + text);
        }
    }
}
