/*
 * Reads and writes the wire format on a MemoryStream. Fixed-size integers are packed big-endian by
 * shifting bytes in and out. Strings are a length prefix followed by UTF-8 bytes. A stream built
 * from a buffer reads that buffer and cannot be written to. The empty constructor gives a growable
 * stream for writing, whose bytes ToArray returns. Position, Length and IsEnd let a reader check
 * how much data is left.
 */
using System;
using System.IO;
using System.Text;

namespace NetLibrary.src
{
    /// <summary>
    /// The wire format shared by the client and the server: big-endian numbers,
    /// strings as a length (Int16 or Int32) then their UTF-8 bytes.
    /// </summary>
    public class ProtocolStream
    {
        protected MemoryStream stream;

        public ProtocolStream()
        {
            stream = new MemoryStream();
        }

        public ProtocolStream(byte[] buffer)
        {
            // A null buffer gives an empty stream, so the first read throws EndOfStreamException.
            stream = new MemoryStream(buffer ?? new byte[0], false);
        }

        public long Position
        {
            get { return stream.Position; }
            set { stream.Position = value; }
        }

        public long Length
        {
            get { return stream.Length; }
        }

        public bool IsEnd
        {
            get { return stream.Position >= stream.Length; }
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        public byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            // Loops because Read may return fewer bytes than asked for; running out before count
            // throws instead of returning a short array.
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return bytes;
        }

        public void WriteBytes(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        private ulong ReadBigEndian(int size)
        {
            byte[] bytes = ReadBytes(size);
            ulong value = 0;
            for (int i = 0; i < size; i++)
                value = (value << 8) | bytes[i];
            return value;
        }

        private void WriteBigEndian(ulong value, int size)
        {
            byte[] bytes = new byte[size];
            // Fills from the end with the lowest byte: 258 in 2 bytes writes 01 02, and any bits
            // above size bytes are dropped.
            for (int i = size - 1; i >= 0; i--)
            {
                bytes[i] = (byte)value;
                value >>= 8;
            }
            WriteBytes(bytes);
        }

        public byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        public bool ReadBool()
        {
            return ReadByte() != 0;
        }

        public short ReadInt16()
        {
            // The cast keeps the bit pattern, so FF FE reads as -2.
            return (short)ReadBigEndian(2);
        }

        public int ReadInt32()
        {
            return (int)ReadBigEndian(4);
        }

        public long ReadInt64()
        {
            return (long)ReadBigEndian(8);
        }

        public string ReadString16()
        {
            // The length is read unsigned, so it covers 0 to 65535 bytes.
            int length = (ushort)ReadInt16();
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        public string ReadString32()
        {
            // A negative length makes the byte array allocation throw.
            int length = ReadInt32();
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        public void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteBool(bool value)
        {
            WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteInt16(short value)
        {
            // The cast keeps the bit pattern, so -2 goes out as FF FE.
            WriteBigEndian((ushort)value, 2);
        }

        public void WriteInt32(int value)
        {
            WriteBigEndian((uint)value, 4);
        }

        public void WriteInt64(long value)
        {
            WriteBigEndian((ulong)value, 8);
        }

        public void WriteString16(string value)
        {
            // Null is written as an empty string of length 0.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            WriteInt16((short)bytes.Length);
            WriteBytes(bytes);
        }

        public void WriteString32(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            WriteInt32(bytes.Length);
            WriteBytes(bytes);
        }
    }
}
