using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Decoding of the map's packed layer data: base64 text of zlib-compressed bytes.
/// </summary>
public static class SVZip
{
    public static byte[] StringFromBase64ThenZlib(string data)
    {
        byte[] compressed = Convert.FromBase64String(data);
        using (MemoryStream input = new MemoryStream(compressed))
        using (ZLibStream zlib = new ZLibStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            zlib.CopyTo(output);
            return output.ToArray();
        }
    }
}
