namespace Framework
{
    /// <summary>
    /// Timer 每帧回调：已经过的秒数，总秒数
    /// </summary>
    public delegate void DoEveryFrameHandler(float elapsedSeconds, float totalSeconds);
}
