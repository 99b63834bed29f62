using System;

namespace Framework
{
    /// <summary>
    /// Marks a static method as a handler of a message from the game server:
    /// (channel, phase, id). Channel 0 carries the replies to the client's requests, channel 1 the server's pushes;
    /// phase 0 handlers read the message's NetStream, phase 1 handlers then update the screens.
    /// The files name the three numbers with many enums and constants: any of them (or a plain number) may be passed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class NetAttribute : Attribute
    {
        public const int PHASE_READ = 0;
        public const int PHASE_EVENT = 1;

        public int channel;
        public int phase;
        public int id;

        /// <summary>
        /// (channel, phase, id); but a NetProtoGroup first names the friend library's order: (group, message id, operate),
        /// the operate naming the phase (0 when left out).
        /// </summary>
        public NetAttribute(object channel, object phase, object id = null)
        {
            this.channel = ToInt(channel);
            if (channel is NetProtoGroup)
            {
                this.id = ToInt(phase);
                this.phase = id == null ? PHASE_READ : ToInt(id);
            }
            else
            {
                this.phase = ToInt(phase);
                this.id = ToInt(id);
            }
        }

        static int ToInt(object value)
        {
            return Convert.ToInt32(value);
        }
    }
}
