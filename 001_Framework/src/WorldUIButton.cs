using UnityEngine.UI;

/// <summary>
/// A button on a world map object's plane (e.g. the aircraft); the camera's drag turns it off while dragging.
/// </summary>
public class WorldUIButton : Button
{
}
