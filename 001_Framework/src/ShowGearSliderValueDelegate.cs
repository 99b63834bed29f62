/// <summary>
/// GearSliderGroup tells its owner a slider's new count and the most it can reach.
/// </summary>
public delegate void ShowGearSliderValueDelegate(int index, long count, long enableCount);
