using Framework;

/// <summary>
/// The research in a tech center ("research"): the tech being researched.
/// </summary>
public class Research : IBuildingComponent
{
    // The branches of the tech tree (a Tech row's branchID).
    public enum TechBranch
    {
        TECH_ECONOMY = 1,
        TECH_INDUSTRY = 2,
        TECH_ATTACK = 3,
        TECH_DEFENSE = 4
    }

    public string techID;

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        techID = reader.ReadString16();
    }
}
