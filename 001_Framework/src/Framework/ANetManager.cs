using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// The socket to the game server, and the dispatch of its messages to the handlers tagged [Net(channel, phase, id)].
    /// A frame on the socket is an Int32 length (big-endian) then that many bytes:
    ///   client to server: the request as its writer wrote it (the message id first, an Int32);
    ///   server to client: a Byte channel (0 = reply to a request, 1 = push), an Int32 message id, then the message.
    /// Received frames wait in a queue that the main thread empties each frame (Update), so handlers run on the main thread.
    /// </summary>
    public class ANetManager : MonoBehaviour
    {
        public static int GameServerInstanceID;

        static ANetManager instance;
        static TcpClient client;
        static NetworkStream socket;
        /// <summary>
        /// Serializes writes so frames sent from different threads never interleave on the socket.
        /// </summary>
        static readonly object sendLock = new object();
        /// <summary>
        /// Filled by the receive thread and emptied by the main thread; every access locks it.
        /// </summary>
        static readonly Queue<byte[]> received = new Queue<byte[]>();

        // handlers[phase][channel << 32 | id]
        static Dictionary<long, List<MethodInfo>>[] handlers;

        public static bool IsConnected
        {
            get { return client != null && client.Connected; }
        }

        /// <summary>
        /// Connects to the game server named by the settings' "gameServer" (host:port).
        /// </summary>
        public static void Connect()
        {
            string address = ANetConfig.GetStrValue("gameServer", "");
            // Splits at the last colon, so "h:9000" gives host "h" and port 9000.
            int colon = address.LastIndexOf(':');
            Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
        }

        public static void Connect(string host, int port)
        {
            // Any earlier connection is closed and its queued frames are dropped first.
            Close();
            client = new TcpClient();
            // Turns off Nagle's delay so small requests go out at once.
            client.NoDelay = true;
            client.Connect(host, port);
            socket = client.GetStream();
            Thread thread = new Thread(ReceiveLoop);
            thread.IsBackground = true;
            // The stream is passed in so the loop can tell, on failure, whether it still owns the
            // current connection.
            thread.Start(socket);
            // One ANetManager object, kept across scene loads, whose Update drives dispatch.
            if (instance == null)
            {
                GameObject go = new GameObject("ANetManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ANetManager>();
            }
        }

        public static void Close()
        {
            if (client != null)
            {
                client.Close();
                client = null;
                socket = null;
            }
            lock (received)
            {
                // Drops frames of the closed connection so they are never dispatched after it.
                received.Clear();
            }
        }

        /// <summary>
        /// Sends a request: write puts the message id (Int32) then its fields; onSent runs once it is on the socket.
        /// </summary>
        public static void SocketGameSend(Action<NetStream> write, Action onSent = null)
        {
            HighPerformanceNetStream writer = new HighPerformanceNetStream();
            // The payload is built before the connection check. When not connected, nothing is
            // sent and onSent does not run.
            write(writer);
            byte[] payload = writer.ToArray();
            if (!IsConnected)
            {
                ADebug.LogError("SocketGameSend: not connected to the game server");
                return;
            }
            HighPerformanceNetStream frame = new HighPerformanceNetStream();
            // The length counts the payload only, not its own 4 bytes.
            frame.WriteInt32(payload.Length);
            frame.WriteBytes(payload);
            byte[] bytes = frame.ToArray();
            try
            {
                lock (sendLock)
                {
                    socket.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e)
            {
                ADebug.LogError("SocketGameSend: " + e.Message);
                // A failed write closes the connection, and onSent does not run.
                Close();
                return;
            }
            if (onSent != null)
            {
                onSent();
            }
        }

        static void ReceiveLoop(object state)
        {
            NetworkStream stream = (NetworkStream)state;
            try
            {
                while (true)
                {
                    byte[] head = ReadExactly(stream, 4);
                    // Big-endian: the bytes 00 00 01 02 give 258.
                    int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    byte[] frame = ReadExactly(stream, length);
                    lock (received)
                    {
                        received.Enqueue(frame);
                    }
                }
            }
            catch (Exception)
            {
                // The connection closed or sent a bad frame; drop it so IsConnected says so.
                stream.Close();
                // Clears the shared fields only if they still hold this stream; after a reconnect
                // they belong to the new connection.
                if (socket == stream)
                {
                    client = null;
                    socket = null;
                }
            }
        }

        static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Read may return fewer bytes than asked, hence the loop; 0 means the peer closed.
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }

        void Update()
        {
            DispatchReceived();
        }

        /// <summary>
        /// Dispatches the frames received since the last call (the Update of the ANetManager object does this each frame).
        /// </summary>
        public static void DispatchReceived()
        {
            while (true)
            {
                byte[] frame;
                // The lock covers only the dequeue, so handlers run unlocked and the receive
                // thread can keep queueing.
                lock (received)
                {
                    if (received.Count == 0)
                    {
                        return;
                    }
                    frame = received.Dequeue();
                }
                HighPerformanceNetStream reader = new HighPerformanceNetStream(frame);
                int channel = reader.ReadByte();
                int id = reader.ReadInt32();
                // The body is what follows the 1-byte channel and the 4-byte id, e.g. a 20-byte
                // frame leaves 15.
                byte[] body = reader.ReadBytes((int)(reader.Length - reader.Position));
                Dispatch(channel, id, body);
            }
        }

        /// <summary>
        /// Hands one message to its handlers: first each phase 0 handler reads the payload (from its start),
        /// then each phase 1 handler runs. Returns false when no handler has (channel, id).
        /// </summary>
        public static bool Dispatch(int channel, int id, byte[] payload)
        {
            if (handlers == null)
            {
                // Found once, on the first dispatch, and only in the assembly that defines
                // ANetManager.
                handlers = FindHandlers(typeof(ANetManager).Assembly);
            }
            // The (uint) cast keeps a negative id from filling the channel bits: channel 1, id 5
            // gives 0x100000005.
            long key = ((long)channel << 32) | (uint)id;
            bool handled = false;
            HighPerformanceNetStream reader = new HighPerformanceNetStream(payload);
            for (int phase = NetAttribute.PHASE_READ; phase <= NetAttribute.PHASE_EVENT; phase++)
            {
                List<MethodInfo> methods;
                if (!handlers[phase].TryGetValue(key, out methods))
                {
                    continue;
                }
                handled = true;
                foreach (MethodInfo method in methods)
                {
                    // Each handler reads from the payload's start, since an earlier one may have
                    // moved the position.
                    reader.Position = 0;
                    // A handler takes either no parameter or the reader.
                    object[] args = method.GetParameters().Length == 0 ? null : new object[] { reader };
                    try
                    {
                        method.Invoke(null, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        // A throwing handler is logged, and the remaining handlers still run.
                        Debug.LogException(e.InnerException);
                    }
                }
            }
            if (!handled)
            {
                ADebug.Log(string.Format("no handler for message {0}-{1}", channel, id));
            }
            return handled;
        }

        static Dictionary<long, List<MethodInfo>>[] FindHandlers(Assembly assembly)
        {
            Dictionary<long, List<MethodInfo>>[] found = new Dictionary<long, List<MethodInfo>>[]
            {
                new Dictionary<long, List<MethodInfo>>(),
                new Dictionary<long, List<MethodInfo>>()
            };
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load come back as null, hence the check below.
                types = e.Types;
            }
            foreach (Type type in types)
            {
                if (type == null)
                {
                    continue;
                }
                // Static methods of any visibility, declared on the type itself.
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    foreach (NetAttribute attribute in method.GetCustomAttributes(typeof(NetAttribute), false))
                    {
                        // A phase outside read..event is ignored.
                        if (attribute.phase < NetAttribute.PHASE_READ || attribute.phase > NetAttribute.PHASE_EVENT)
                        {
                            continue;
                        }
                        long key = ((long)attribute.channel << 32) | (uint)attribute.id;
                        List<MethodInfo> methods;
                        if (!found[attribute.phase].TryGetValue(key, out methods))
                        {
                            methods = new List<MethodInfo>();
                            found[attribute.phase].Add(key, methods);
                        }
                        // Several handlers may share a key; they run in the order found.
                        methods.Add(method);
                    }
                }
            }
            return found;
        }
    }
}
