using System;

namespace Framework
{
    /// <summary>
    /// Marks an expression function. IsDiffResultInSameFrame: its result may change within one frame,
    /// so ProtoExpression never reuses a cached result of it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ProtoAttribute : Attribute
    {
        public bool IsDiffResultInSameFrame;

        public ProtoAttribute(bool isDiffResultInSameFrame)
        {
            IsDiffResultInSameFrame = isDiffResultInSameFrame;
        }
    }
}
