using Framework;

public static partial class ACustomExpression
{
    #region Troops
    /// <summary>
    /// Opens the troop screen (ArmyTroopView) on a troop group: OpenArmyTroopView(1).
    /// </summary>
    public static object OpenArmyTroopView(params object[] args)
    {
        ProtoExpression.CheckArgCount("OpenArmyTroopView", args, new string[] { "troopId" });
        ArmyTroopView.Create(int.Parse(args[0].ToString()), null);
        return 0;
    }
    #endregion
}
