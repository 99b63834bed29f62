/// <summary>
/// 引导点击区域的形状
/// </summary>
public enum BtnShapeType
{
    rect,
    square,
    hexagon,
}
