/// <summary>
/// GearSliderGroup tells its owner the new total of the bubble pool.
/// </summary>
public delegate void ShowGearSliderSumPoolDelegate(long sumPool);
