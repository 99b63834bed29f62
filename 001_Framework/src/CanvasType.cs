/// <summary>
/// 元素所在的画布：世界画布（跟着地图走）
/// </summary>
public enum CanvasType
{
    World,
}
