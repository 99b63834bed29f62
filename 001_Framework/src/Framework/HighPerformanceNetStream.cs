namespace Framework
{
    /// <summary>
    /// The stream that ANetManager hands to request writers and message handlers.
    /// </summary>
    public class HighPerformanceNetStream : NetStream
    {
        public HighPerformanceNetStream()
        {
        }

        public HighPerformanceNetStream(byte[] buffer)
            : base(buffer)
        {
        }
    }
}
