/// <summary>
/// The two phases of a message: OnReceived reads it, OnResponsed updates the screens.
/// </summary>
public enum SubscriptionEvent
{
    OnReceived = 0,
    OnResponsed = 1
}
