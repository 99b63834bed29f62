/*
 * Lets a map building hold a list of click actions and run them in the order they were added when
 * tapped, skipping null entries; coordinate starts at (-1,-1).
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBuildingButton : MonoBehaviour
{
    public Vector2 coordinate = -Vector2.one;
    protected List<System.Action> onClickList = new List<System.Action>();
    public void AddListener(System.Action action)
    {
        // Contains compares delegates by equality, so adding the same method on the same target
        // twice keeps one entry.
        if (onClickList.Contains(action) == false)
        {
            onClickList.Add(action);
        }
    }
    public void RemoveAllListener(System.Action action)
    {
        onClickList.Clear();
    }
    public void OnTabClick()
    {
        for (int i = 0; i < onClickList.Count; i++)
        {
            System.Action action = onClickList[i];
            if (action != null)
            {
                action();
            }
        }
    }
}
