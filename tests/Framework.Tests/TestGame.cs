using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Tests
{
    /// <summary>
    /// Runs the game as the Player does: the first scene, frames paced at real time, taps and typed text;
    /// and the server stand-in on its addresses from the shipped settings.
    /// </summary>
    public static class TestGame
    {
        static bool serverStarted;
        static string resources;
        static int socketPort;

        /// <summary>
        /// The shipped Resources, with the settings file pointing at ports of this run's own (so that runs side by side
        /// do not meet): the views and data are linked, the settings are copied.
        /// </summary>
        static string Resources()
        {
            // Built once per process and shared by every Boot.
            if (resources != null)
            {
                return resources;
            }
            string shipped = ShippedResources();
            string root = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in Directory.GetDirectories(shipped, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.Combine(root, Path.GetRelativePath(shipped, dir)));
            }
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // Links rather than copies keep setup quick, so every file except netconfig reads
                // from the shipped folder.
                File.CreateSymbolicLink(Path.Combine(root, Path.GetRelativePath(shipped, file)), file);
            }
            int httpPort = FreePort();
            socketPort = FreePort();
            string config = Path.Combine(root, "default", "config", "netconfig.txt");
            // Only these two addresses are rewritten. Any other address in the settings is left as
            // shipped.
            string text = File.ReadAllText(Path.Combine(shipped, "default", "config", "netconfig.txt"))
                .Replace("127.0.0.1:18080", "127.0.0.1:" + httpPort).Replace("127.0.0.1:18090", "127.0.0.1:" + socketPort);
            // The link is removed first. Writing through it would change the shipped settings
            // file.
            File.Delete(config);
            File.WriteAllText(config, text);
            resources = root;
            return root;
        }

        static string ShippedResources()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries to the first folder that holds
            // 001_Framework/Resources.
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_Framework", "Resources")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "001_Framework", "Resources");
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Boot()
        {
            // a new game: the last one's connection goes with it
            ANetManager.Close();
            // nor the world map's tile dialog that was opening when it ended (drags wait for it)
            ViewWorldObjectLogic.isOpening = false;
            // nor the last game's world map cells (statics: a cached cell would hang its label on the last game's
            // destroyed label root), as leaving the world lets them go, nor its list of my tiles
            WorldBufferManager.Instance.RemoveCache();
            AWorldMapLogic.myTileInfoDic.Clear();
            // The player loop is reset before the folders change and started only after they are
            // set.
            PlayerLoopRunner.Reset();
            EngineSettings.resourcesFolder = Resources();
            // A new data folder for each game, so nothing saved by an earlier game is read back.
            EngineSettings.dataFolder = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
            PlayerLoopRunner.Begin();
            Program.MakeFirstScene();
            Program.RunFrames(5);
        }

        public static void StartServer()
        {
            if (serverStarted)
            {
                return;
            }
            serverStarted = true;
            string config = Path.Combine(Resources(), "default", "config", "netconfig.txt");
            Thread thread = new Thread(() => GameServer.Program.Main(new string[] { "--config", config }));
            thread.IsBackground = true;
            thread.Start();
            // the server's switch of the new player's guide: off but for the guide's own tests
            NewbieGuide(false);
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 10000)
            {
                try
                {
                    // A connection only succeeds once the server listens. It retries every 50 ms
                    // for up to 10 seconds.
                    using (TcpClient client = new TcpClient("127.0.0.1", socketPort))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            throw new TimeoutException("the server stand-in did not start");
        }

        /// <summary>
        /// Switches the server's new player's guide (GameSwitch "newbieGuide", sent at the login) on or off.
        /// </summary>
        public static void NewbieGuide(bool on)
        {
            lock (GameServer.Players.sync)
            {
                GameServer.GameRules.switches.Find((s) => s.key == "newbieGuide").on = on;
            }
        }

        static int accounts;

        /// <summary>
        /// A new game on the server stand-in: registers a new account on the login screen, which logs in and opens the HUD.
        /// </summary>
        public static string RegisterAndLogIn(string prefix)
        {
            StartServer();
            Boot();
            Assert.True(RunUntil(() => ViewServerLogic.ServerListInfo != null, 10f));
            accounts++;
            // the register screen takes an account of 6 to 16 letters and digits
            string account = prefix + DateTime.Now.Ticks % 1000 + "x" + accounts;
            Program.Tap("btn_register");
            Program.TypeText("input_account " + account);
            Program.TypeText("inout_passwrod secret1");
            Program.TypeText("input_sure secret1");
            Program.Tap("Btn_sure");
            Assert.True(RunUntil(() => Framework.AUIManager.IsDialogOpen("HUD"), 20f));
            return account;
        }

        /// <summary>
        /// Runs frames until the condition holds (true) or the seconds pass (false).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                if (condition())
                {
                    return true;
                }
                Program.RunFrames(1);
            }
            // One more check after time runs out, so a condition met during the last frame still
            // counts.
            return condition();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
            {
                // Inactive objects are skipped, so a hidden node reads as null.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// The map's field on that tile is the map's again (a field that an earlier test's account near it took ends
        /// its giving up now): the accounts' cities lie a few tiles apart, and share the field nearest them.
        /// </summary>
        public static void FreeField(Vector2 tile)
        {
            lock (GameServer.Players.sync)
            {
                GameServer.WorldObject held = GameServer.World.ObjectAt(global::MapTool.Coordinate2Position(tile));
                if (held != null)
                {
                    // The giving up of the field ends now.
                    held.abandonEnd = GameServer.Players.Now();
                }
            }
        }

        /// <summary>
        /// Taps the world tile menu's button of that module (the menu lays its modules out by their count).
        /// </summary>
        public static void TapModule(string moduleId)
        {
            foreach (DataBind bind in Find("modulesDialogWorld12(Clone)").GetComponentsInChildren<DataBind>())
            {
                if (bind.isModule && bind.moduleID == moduleId && bind.gameObject.activeInHierarchy)
                {
                    Program.Tap(bind.gameObject.name);
                    return;
                }
            }
            // Fails the test when no active button carries that module.
            Assert.Fail("no button of " + moduleId);
        }

        public static TroopGroup Troop(int id)
        {
            // Troop ids are keys of one byte, so ids run from 0 to 255.
            return Framework.Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)id];
        }
    }
}
