/*
 * Holds two Vector2 values, posID and UVCornerID, both starting at zero.
 */
using UnityEngine;

public class SubMeshObject : MonoBehaviour
{
    public Vector2 posID = Vector2.zero;
    public Vector2 UVCornerID = Vector2.zero;
}
