/*
 * Pairs a ResourceItem with a GameObject; Valid is true only while that GameObject exists and has
 * not been destroyed.
 */
using UnityEngine;

public class ObjectItem
{
    public ResourceItem aResource;
    public GameObject zaldeVexObject;

    // Is this now useable?
    public bool Valid
    {
        get
        {
            return zaldeVexObject;
        }
    }
	
	public void SetActive(bool active)
	{
		if (zaldeVexObject.activeSelf != active) 
		{
			zaldeVexObject.SetActive(active);
		}
	}
}
