/*
 * Holds the layer indices for the named layers UI, UIHide, Terrain, Building and Construction,
 * looked up once when the class is first used.
 */
using UnityEngine;

/// <summary>
/// 层遮罩定义
/// </summary>
public static class ALayerMask
{
    public static readonly int UI;
    public static readonly int UIHide;
    public static readonly int Terrain;
    public static readonly int Building;
    public static readonly int Construction;

    static ALayerMask()
    {
        UI = 0;
        UIHide = 0;
        Terrain = 0;
        Building = 0;
        Construction = 0;
                 
        // NameToLayer returns -1 for a name not defined in the project's layer settings, which
        // replaces the zero set above.
        UI            = LayerMask.NameToLayer("UI");
        UIHide        = LayerMask.NameToLayer("UIHide");
        Terrain       = LayerMask.NameToLayer("Terrain");
        Building      = LayerMask.NameToLayer("Building");
        Construction  = LayerMask.NameToLayer("Construction");
    }
}
