/*
 * Joins values into a single string, in the given order or in reverse, using one shared static
 * buffer that is cleared on every call.
 */
using System.Text;

public static class MergeStrUtil
{
    public enum Direction
    {
        Forward = 0,
        Back = 1,
    }

    private static StringBuilder _builder = new StringBuilder(1024);

    public static string MergeStr(Direction dir, params object[] values)
    {
        _builder.Remove(0, _builder.Length);
        for (int i = 0; values != null && i < values.Length; i++)
        {
            // Back reverses the order. For example, (a, b, c) gives "cba".
            _builder.Append(dir == Direction.Forward ? values[i] : values[values.Length - i - 1]);
        }
        return _builder.ToString();
    }
}
