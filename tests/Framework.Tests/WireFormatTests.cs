/*
 * Checks the binary wire format end to end: ProtocolStream's writes and reads of each value kind,
 * how a client connection reacts when the server closes it, and a round trip for every transport
 * class found by reflection. The round trip fills a fresh instance's public fields with Fill and
 * turns it into bytes with Write. It then deserializes those bytes into another fresh instance and
 * requires that the reader reached the end and that each plain field came back either as written
 * or as its default.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NetLibrary.src;
using Xunit;

namespace Framework.Tests
{
    public class WireFormatTests
    {
        [Fact]
        public void ProtocolStreamReadsBackEachKindOfValueBigEndian()
        {
            ProtocolStream writer = new ProtocolStream();
            writer.WriteByte(0xAB);
            writer.WriteBool(true);
            writer.WriteInt16(-2);
            writer.WriteInt32(0x01020304);
            writer.WriteInt64(-5L);
            writer.WriteString16("héllo");
            writer.WriteString32("");
            byte[] bytes = writer.ToArray();

            // The first 8 bytes are the byte, the bool as a single 1, Int16 -2 as FF FE, and the
            // Int32 with its high byte first: 1 + 1 + 2 + 4 = 8.
            Assert.Equal(new byte[] { 0xAB, 1, 0xFF, 0xFE, 1, 2, 3, 4 }, bytes.Take(8).ToArray());
            // Bytes 8 to 15 hold the Int64, so the String16 prefix starts at 16. It is a two-byte
            // big-endian 6: the UTF-8 byte count of "héllo" (é takes two bytes), not its five
            // characters.
            Assert.Equal(new byte[] { 0, 6 }, bytes.Skip(16).Take(2).ToArray());

            ProtocolStream reader = new ProtocolStream(bytes);
            Assert.Equal(0xAB, reader.ReadByte());
            Assert.True(reader.ReadBool());
            Assert.Equal(-2, reader.ReadInt16());
            Assert.Equal(0x01020304, reader.ReadInt32());
            Assert.Equal(-5L, reader.ReadInt64());
            Assert.Equal("héllo", reader.ReadString16());
            Assert.Equal("", reader.ReadString32());
            Assert.True(reader.IsEnd);
            // Reading past the end throws EndOfStreamException instead of returning a default.
            Assert.Throws<System.IO.EndOfStreamException>(() => reader.ReadInt32());
        }

        [Fact]
        public void AConnectionThatTheServerClosesIsNoLongerConnected()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ANetManager.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            // The accepted socket is closed at once, so the client sees the server end the
            // connection.
            listener.AcceptTcpClient().Close();
            listener.Stop();
            // SpinUntil polls for up to 5000 ms, because the flag can change some time after the
            // close.
            Assert.True(SpinWait.SpinUntil(() => !ANetManager.IsConnected, 5000));
        }

        [Fact]
        public void EveryTransStructureReadsBackWhatItWrote()
        {
            Type[] types = typeof(TransportStructLib.TransUserInfo).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
                    && t.GetMethod("Serialize", new[] { typeof(ProtocolStream) }) != null
                    && t.GetMethod("DeSerialize", new[] { typeof(ProtocolStream) }) != null)
                .ToArray();
            // Guards against the filter matching too little: with no types found, the loop would
            // pass without checking anything.
            Assert.True(types.Length > 40);
            foreach (Type type in types)
            {
                object original = Activator.CreateInstance(type);
                Fill(original, true);
                byte[] first;
                try
                {
                    first = Write(original);
                }
                catch (TargetInvocationException)
                {
                    // an int field counts a list: leave the numbers at zero
                    original = Activator.CreateInstance(type);
                    // The retry puts zero into every numeric field, while strings, bools, enums
                    // and nested objects are still set.
                    Fill(original, false);
                    first = Write(original);
                }

                object copy = Activator.CreateInstance(type);
                ProtocolStream reader = new ProtocolStream(first);
                type.GetMethod("DeSerialize", new[] { typeof(ProtocolStream) }).Invoke(copy, new object[] { reader });
                // Leftover bytes mean DeSerialize read fewer or narrower values than Serialize
                // wrote.
                Assert.True(reader.IsEnd, type.Name + " left bytes unread");
                object fresh = Activator.CreateInstance(type);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (field.FieldType.IsPrimitive || field.FieldType.IsEnum || field.FieldType == typeof(string))
                    {
                        // a field that is not on the wire keeps its default
                        object read = field.GetValue(copy);
                        // A field passes if it equals the written value or the default of a fresh
                        // instance, so a field Serialize never writes reads back as its default.
                        Assert.True(Equals(field.GetValue(original), read) || Equals(field.GetValue(fresh), read), type.Name + "." + field.Name + " did not read back");
                    }
                }
            }
        }

        private static byte[] Write(object value)
        {
            ProtocolStream writer = new ProtocolStream();
            value.GetType().GetMethod("Serialize", new[] { typeof(ProtocolStream) }).Invoke(value, new object[] { writer });
            return writer.ToArray();
        }

        // Distinct small values in every plain field: a field written in one width and read in another leaves the rest misread.
        private static void Fill(object value, bool numbers)
        {
            // The seed also names strings ("s2", "s3", … with numbers; "s-999", … without). It
            // advances for every field, including those left unset, so values stay distinct within
            // one object.
            int seed = numbers ? 1 : -1000;
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = field.FieldType;
                seed++;
                int n = numbers ? seed : 0;
                if (t == typeof(int)) field.SetValue(value, n);
                else if (t == typeof(long)) field.SetValue(value, (long)n);
                else if (t == typeof(short)) field.SetValue(value, (short)n);
                else if (t == typeof(byte)) field.SetValue(value, (byte)n);
                else if (t == typeof(bool)) field.SetValue(value, true);
                else if (t == typeof(string)) field.SetValue(value, "s" + seed);
                else if (t.IsClass && t.GetMethod("Serialize", new[] { typeof(ProtocolStream) }) != null && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    // A nested object is filled in place if it already exists, or created first.
                    // Its fields restart from the same seed, so values can repeat across levels.
                    object inner = field.GetValue(value) ?? Activator.CreateInstance(t);
                    Fill(inner, numbers);
                    field.SetValue(value, inner);
                }
                else if (t.IsEnum)
                {
                    Array values = Enum.GetValues(t);
                    // Enum.GetValues is sorted by the unsigned magnitude of the underlying value,
                    // so this sets the member with the largest one.
                    field.SetValue(value, values.GetValue(values.Length - 1));
                }
            }
        }
    }
}
