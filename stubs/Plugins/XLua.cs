// Stand-in for xLua's attributes (XLua.Hotfix, XLua.LuaCallCSharp): marks only; no Lua runs here.
using System;

namespace XLua
{
    public enum HotfixFlag
    {
        Stateless = 0,
        Stateful = 1
    }

    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class HotfixAttribute : Attribute
    {
        public HotfixFlag Flag;

        public HotfixAttribute(HotfixFlag e = HotfixFlag.Stateless)
        {
            Flag = e;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public GenFlag Flag;

        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
            Flag = flag;
        }
    }
}
