/// <summary>
/// Results of the city migration request (reply 180).
/// </summary>
public enum MigrationEnum
{
    REQUEST_SUCCESS = 0
}
