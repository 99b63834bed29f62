/// <summary>
/// 引导遮罩留出区域的形状
/// </summary>
public enum MaskType
{
    RecTrans,
    Circle,
}
