using NetLibrary.src;

namespace Framework
{
    /// <summary>
    /// The client's message stream: the shared wire format of ProtocolStream (big-endian numbers,
    /// String16 = Int16 length + UTF-8 bytes), with the reader names the client's code uses.
    /// </summary>
    public class NetStream : ProtocolStream
    {
        public NetStream()
        {
        }

        public NetStream(byte[] buffer)
            : base(buffer)
        {
        }

        public bool ReadBoolean()
        {
            return ReadBool();
        }
    }
}
