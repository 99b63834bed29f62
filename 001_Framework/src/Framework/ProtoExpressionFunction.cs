namespace Framework
{
    /// <summary>
    /// A function that expressions can call: it gets the evaluated arguments and returns its value
    /// (a bool for conditions, 0 for actions).
    /// </summary>
    public delegate object ProtoExpressionFunction(object[] args);
}
