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

    /// <summary>
    /// The soldier kind of the card shown in the card detail becomes the one the soldier operations screen works on:
    /// SelectCardSoldiers() (then ShowView(soldierOperationView,default)).
    /// </summary>
    public static object SelectCardSoldiers(params object[] args)
    {
        ViewSoldierOperationLogic.selectedArmy = ViewCardDetailLogic.currentArmy.army;
        return 0;
    }

    /// <summary>
    /// Dismisses the soldiers chosen in the select number screen: ArmyFire().
    /// </summary>
    public static object ArmyFire(params object[] args)
    {
        ViewSelectNumberLogic.ArmyFire();
        return 0;
    }

    /// <summary>
    /// Finishes the upgrade of the soldier operations screen's kind with gold: SoldierUpgradeSpeedUpGold().
    /// </summary>
    public static object SoldierUpgradeSpeedUpGold(params object[] args)
    {
        ViewSoldierOperationLogic.SoldierUpgradeSpeedUpUseGold();
        return 0;
    }
    #endregion
}
