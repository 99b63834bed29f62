/// <summary>
/// The alliance war info of an attack (rally): the phases of UnionBattleInfo.state.
/// </summary>
public class ViewUnionAttackWarInfo
{
    public static class WarStatus
    {
        //the troops are marching to the target
        public const int InMarch = 0;
        //the rally is gathering: members join the leader's grid
        public const int InDefend = 1;
    }
}
