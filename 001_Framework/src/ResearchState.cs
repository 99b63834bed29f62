/// <summary>
/// Values of a tech center's Research.state.
/// </summary>
public static class ResearchState
{
    public const int eRSearching = 1;
}
