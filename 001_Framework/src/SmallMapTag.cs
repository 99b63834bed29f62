using UnityEngine;

/// <summary>
/// A mark on the small map for a building or union city: the little tile it stands for (clicked to go there).
/// </summary>
public class SmallMapTag : MonoBehaviour
{
    /// <summary>
    /// Set on each mark; the tag holds no other state.
    /// </summary>
    public LittleTile littleTile;
}
