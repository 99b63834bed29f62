using Framework;
/// <summary>
/// 每日在线奖励
/// </summary>
public class DailyOnlineRewardInfo
    {
        /// <summary>
        /// //0无    
        /// 1 小礼物
        /// 2大礼物
        /// </summary>
        public string onlineRewardId;
        /// <summary>
        /// 类型
        /// </summary>
        public string timerType;
        /// <summary>
        /// 开始时间点
        /// </summary>
        public long start;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public long last;
        /// <summary>
        /// 当前时间
        /// </summary>
        public long now;
        /// <summary>
        /// 是否领取完而存在的  1是
        /// </summary>
        public int isOver;

        /// <summary>
        /// Reads in stream order: reward id, then the timer, then a one-byte isOver flag.
        /// Reordering these reads misaligns every value after them.
        /// </summary>
        public virtual void ReadFromNet(Framework.NetStream reader)
    {

        this.onlineRewardId = reader.ReadString16();
        this.timer.ReadFromNet(reader);
        // The timer is registered as soon as it is read, before isOver is known.
        TimerManager.SetNoBuildingTimer(this.timer);
        this.isOver = (byte)reader.ReadByte();
    }
    public BuildingTimer timer = new BuildingTimer();
}
