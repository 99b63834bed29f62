/// <summary>
/// Empty class with no members, fields or behaviour.
/// </summary>
public class CoffeeInfo
{

}
