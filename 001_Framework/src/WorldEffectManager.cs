/*
 * Attached as a component, but it does nothing on Start or Update.
 */
using UnityEngine;

public class WorldEffectManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
