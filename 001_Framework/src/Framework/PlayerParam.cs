namespace Framework
{
    /// <summary>
    /// The player parameters of the 10121 push: each is a byte key then an Int64 value.
    /// </summary>
    public enum PlayerParam : byte
    {
        ArmySkillExp = 0,
        ConscriptionRemain = 1,
        ConscriptionLimit = 2
    }
}
