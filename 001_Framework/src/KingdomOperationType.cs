/// <summary>
/// What the kingdom member list is opened for; the number is the kingdom request's operation byte.
/// </summary>
public enum KingdomOperationType
{
    ReadOnly = 0,
    Appoint = 1,
    Disappoint = 2
}
