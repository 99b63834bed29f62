/// <summary>
/// The newbie protection (ANetModulesDataAtlas.newbieProtection): its times in server milliseconds.
/// </summary>
public class NewbieProtection
{
    public long time;
    public long endTime;
}
