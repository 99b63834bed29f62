// Stand-in for Jon Skeet's MiscUtil (MiscUtil.IO.EndianBinaryReader, MiscUtil.Conversion.BigEndianBitConverter):
// a binary reader whose numbers are read in the converter's byte order (here big-endian).
// ReadString reads a 7-bit encoded length, then that many UTF-8 bytes, as MiscUtil does.
using System;
using System.IO;
using System.Text;
using MiscUtil.Conversion;

namespace MiscUtil.Conversion
{
    public abstract class EndianBitConverter
    {
        public abstract int ToInt32(byte[] value, int startIndex);
    }

    public sealed class BigEndianBitConverter : EndianBitConverter
    {
        public override int ToInt32(byte[] value, int startIndex)
        {
            return (value[startIndex] << 24) | (value[startIndex + 1] << 16) | (value[startIndex + 2] << 8) | value[startIndex + 3];
        }
    }
}

namespace MiscUtil.IO
{
    public class EndianBinaryReader : IDisposable
    {
        readonly EndianBitConverter bitConverter;
        readonly Stream stream;
        readonly Encoding encoding;
        readonly byte[] buffer = new byte[16];

        public EndianBinaryReader(EndianBitConverter bitConverter, Stream stream) : this(bitConverter, stream, Encoding.UTF8)
        {
        }

        /// <summary>
        /// A null encoding is accepted here and fails only when ReadString runs, while MiscUtil's
        /// constructor throws ArgumentNullException for it.
        /// </summary>
        public EndianBinaryReader(EndianBitConverter bitConverter, Stream stream, Encoding encoding)
        {
            if (bitConverter == null)
            {
                throw new ArgumentNullException("bitConverter");
            }
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            this.bitConverter = bitConverter;
            this.stream = stream;
            this.encoding = encoding;
        }

        public int ReadInt32()
        {
            ReadExactly(buffer, 4);
            return bitConverter.ToInt32(buffer, 0);
        }

        // Up to count bytes: fewer only at the end of the stream.
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            byte[] result = new byte[count];
            int index = 0;
            while (index < count)
            {
                int read = stream.Read(result, index, count - index);
                if (read == 0)
                {
                    byte[] shorter = new byte[index];
                    Buffer.BlockCopy(result, 0, shorter, 0, index);
                    return shorter;
                }
                index += read;
            }
            return result;
        }

        public string ReadString()
        {
            int length = Read7BitEncodedInt();
            byte[] data = new byte[length];
            ReadExactly(data, length);
            return encoding.GetString(data, 0, length);
        }

        int Read7BitEncodedInt()
        {
            int result = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                int b = stream.ReadByte();
                if (b == -1)
                {
                    throw new EndOfStreamException();
                }
                result |= (b & 0x7f) << shift;
                if ((b & 0x80) == 0)
                {
                    return result;
                }
            }
            throw new IOException("Invalid 7-bit encoded integer in stream.");
        }

        void ReadExactly(byte[] data, int count)
        {
            int index = 0;
            while (index < count)
            {
                int read = stream.Read(data, index, count - index);
                if (read == 0)
                {
                    throw new EndOfStreamException(string.Format("End of stream reached with {0} byte{1} left to read.", count - index, count - index == 1 ? "" : "s"));
                }
                index += read;
            }
        }

        /// <summary>
        /// No disposed flag is kept, so reads after Dispose go to the closed stream, while
        /// MiscUtil's reader throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
