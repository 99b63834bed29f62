namespace Framework
{
    /// <summary>
    /// Timer 计时结束回调
    /// </summary>
    public delegate void DoTimerDone();
}
