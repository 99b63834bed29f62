// Stand-in for the BsDiff library's patcher (BsDiff.BinaryPatchUtility): applies a patch made by bsdiff,
// in the classic BSDIFF40 format: a 32-byte header ("BSDIFF40", control block length, diff block length,
// new file length), then three bzip2-compressed blocks (control, diff, extra). bzip2 is SharpZipLib's.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace BsDiff
{
    public static class BinaryPatchUtility
    {
        const long FileSignature = 0x3034464649445342L; // "BSDIFF40" read as a little-endian Int64
        const int HeaderSize = 32;

        // Reads the old file from input, the patch from streams that openPatchStream opens (it is called
        // once a block), and writes the new file to output.
        public static void Apply(Stream input, Func<Stream> openPatchStream, Stream output)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (openPatchStream == null)
            {
                throw new ArgumentNullException("openPatchStream");
            }
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            long controlLength;
            long diffLength;
            long newSize;
            using (Stream patchStream = openPatchStream())
            {
                if (!patchStream.CanRead)
                {
                    throw new ArgumentException("Patch stream must be readable.", "openPatchStream");
                }
                if (!patchStream.CanSeek)
                {
                    throw new ArgumentException("Patch stream must be seekable.", "openPatchStream");
                }
                byte[] header = new byte[HeaderSize];
                ReadExactly(patchStream, header, 0, HeaderSize);
                if (BitConverter.ToInt64(header, 0) != FileSignature)
                {
                    throw new InvalidOperationException("Corrupt patch: not a BSDIFF40 file.");
                }
                controlLength = ReadInt64(header, 8);
                diffLength = ReadInt64(header, 16);
                newSize = ReadInt64(header, 24);
                if (controlLength < 0 || diffLength < 0 || newSize < 0)
                {
                    throw new InvalidOperationException("Corrupt patch: bad header.");
                }
            }

            const int bufferSize = 1048576;
            byte[] newData = new byte[bufferSize];
            byte[] oldData = new byte[bufferSize];

            using (Stream compressedControl = openPatchStream())
            using (Stream compressedDiff = openPatchStream())
            using (Stream compressedExtra = openPatchStream())
            {
                compressedControl.Seek(HeaderSize, SeekOrigin.Current);
                compressedDiff.Seek(HeaderSize + controlLength, SeekOrigin.Current);
                compressedExtra.Seek(HeaderSize + controlLength + diffLength, SeekOrigin.Current);

                using (Stream controlStream = new BZip2InputStream(compressedControl))
                using (Stream diffStream = new BZip2InputStream(compressedDiff))
                using (Stream extraStream = new BZip2InputStream(compressedExtra))
                {
                    long[] control = new long[3];
                    byte[] buffer = new byte[8];
                    long oldPosition = 0;
                    long oldLength = input.Length;
                    long newPosition = 0;
                    while (newPosition < newSize)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            ReadExactly(controlStream, buffer, 0, 8);
                            control[i] = ReadInt64(buffer, 0);
                        }
                        if (control[0] < 0 || control[1] < 0 || newPosition + control[0] > newSize)
                        {
                            throw new InvalidOperationException("Corrupt patch: bad control block.");
                        }

                        // The diff block's bytes added to the old file's bytes (where the old file has any).
                        long bytesToCopy = control[0];
                        while (bytesToCopy > 0)
                        {
                            int actualBytesToCopy = (int)Math.Min(bytesToCopy, bufferSize);
                            ReadExactly(diffStream, newData, 0, actualBytesToCopy);

                            long from = Math.Max(oldPosition, 0);
                            long to = Math.Min(oldPosition + actualBytesToCopy, oldLength);
                            if (to > from)
                            {
                                int count = (int)(to - from);
                                int shift = (int)(from - oldPosition);
                                input.Position = from;
                                ReadExactly(input, oldData, 0, count);
                                for (int index = 0; index < count; index++)
                                {
                                    newData[shift + index] += oldData[index];
                                }
                            }
                            output.Write(newData, 0, actualBytesToCopy);

                            newPosition += actualBytesToCopy;
                            oldPosition += actualBytesToCopy;
                            bytesToCopy -= actualBytesToCopy;
                        }

                        if (newPosition + control[1] > newSize)
                        {
                            throw new InvalidOperationException("Corrupt patch: bad control block.");
                        }

                        // The extra block's bytes as they are.
                        bytesToCopy = control[1];
                        while (bytesToCopy > 0)
                        {
                            int actualBytesToCopy = (int)Math.Min(bytesToCopy, bufferSize);
                            ReadExactly(extraStream, newData, 0, actualBytesToCopy);
                            output.Write(newData, 0, actualBytesToCopy);
                            newPosition += actualBytesToCopy;
                            bytesToCopy -= actualBytesToCopy;
                        }

                        oldPosition += control[2];
                    }
                }
            }
        }

        // bsdiff's offtin: a sign bit and a 63-bit little-endian magnitude.
        static long ReadInt64(byte[] buf, int offset)
        {
            long value = buf[offset + 7] & 0x7F;
            for (int index = 6; index >= 0; index--)
            {
                value *= 256;
                value += buf[offset + index];
            }
            if ((buf[offset + 7] & 0x80) != 0)
            {
                value = -value;
            }
            return value;
        }

        static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int bytesRead = stream.Read(buffer, offset, count);
                if (bytesRead == 0)
                {
                    throw new EndOfStreamException("Corrupt patch: unexpected end of data.");
                }
                offset += bytesRead;
                count -= bytesRead;
            }
        }
    }
}
