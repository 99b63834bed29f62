using Framework;
using UnityEngine;

/// <summary>
/// A bubble (pick) that floats over a building: the collect / help / free button, or the building's name label.
/// Made by ATargetPickManager; its FollowTarget keeps it over the building.
/// </summary>
public class TargetPick : MonoBehaviour
{
    public PickType pickType;
    public int index;
    public int offsetY;
    public Iconlist iconlist;
    public MyImage icon;

    public void SetIcon(Iconlist iconlist)
    {
        this.iconlist = iconlist;
        if (icon == null)
        {
            icon = GetComponentInChildren<MyImage>(true);
        }
        if (icon != null && iconlist != null)
        {
            icon.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
        }
    }

    private void OnDestroy()
    {
        if (ATargetPickManager.HasInstance)
        {
            ATargetPickManager.instance.picks.Remove(this);
            ATargetPickManager.instance.names.Remove(this);
        }
    }
}
