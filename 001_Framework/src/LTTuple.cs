/// <summary>
/// 两个值的组合
/// </summary>
public class LTTuple<T1, T2>
{
    /// <summary>
    /// These are public mutable fields, so either can be reassigned after construction.
    /// </summary>
    public T1 Item1;
    public T2 Item2;

    public LTTuple(T1 item1, T2 item2)
    {
        Item1 = item1;
        Item2 = item2;
    }
}
