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

        public static void Boot()
        {
            PlayerLoopRunner.Reset();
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
            Thread thread = new Thread(() => GameServer.Program.Main(new string[0]));
            thread.IsBackground = true;
            thread.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 10000)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", 18090))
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
            return condition();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
