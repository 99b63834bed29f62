// Stand-in for the Kochava analytics SDK (global namespace): events are dropped, nothing is sent anywhere.
public enum FireEventType
{
    LevelComplete,
    Purchase,
    RegistrationComplete,
    TutorialComplete
}

public class FireEventParameters
{
    public FireEventType eventType;
    public string userId;
    public string level;
    public string currency;
    public float price;

    public FireEventParameters(FireEventType eventType)
    {
        this.eventType = eventType;
    }
}

public class Kochava
{
    public static void FireEventStandard(FireEventParameters parameters)
    {
    }
}
