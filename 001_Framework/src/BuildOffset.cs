/*
 * Holds a Vector3 offset that is set per object in the inspector.
 */
using Framework;
using UnityEngine;

public class BuildOffset : MonoBehaviour
{
    public Vector3 offset = new Vector3();
}
