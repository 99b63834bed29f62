/*
 * Holds a public VIP level plus private remaining-time and points fields.
 */
using XLua;

namespace Framework
{
    [Hotfix]
    public class VIPInfo
    {
        public int vipLevel;
        private long vipRemainingTime;
        private int currentVipPoints;
    }
}
