using UnityEngine;

/// <summary>
/// The alliance's target flag on the small map: the tile coordinate it marks.
/// </summary>
public class SmallAllianceTag : MonoBehaviour
{
    public Vector2 coordinate;
}
