/*
 * Creates, tracks and destroys the bubbles and name labels shown over city buildings. Both kinds
 * come from Spawn, which instantiates a prefab under this object and ensures it has a TargetPick
 * and a FollowTarget bound to the building's transform. Bubbles are kept in picks and labels in
 * names. A building keeps at most one label, because spawning a new one destroys the old label
 * stored on its ButtonBuilding. The instance getter creates a host object on first use, and Awake
 * also registers any component placed in a scene.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes and keeps the bubbles (TargetPick) over the city's buildings: collect/help/free buttons and building names.
/// </summary>
public class ATargetPickManager : MonoBehaviour
{
    public const string PICK_PREFAB_PATH = "default/Game/Prefabs/UIView/TargetPick";
    public const string NAME_PREFAB_PATH = "default/Game/Prefabs/UIView/BuildingName";

    private static ATargetPickManager _instance;

    public static ATargetPickManager instance
    {
        get
        {
            // Reading instance never returns null because it creates a new host GameObject when
            // needed; HasInstance checks without creating one.
            if (_instance == null)
            {
                GameObject go = new GameObject("ATargetPickManager");
                _instance = go.AddComponent<ATargetPickManager>();
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public List<TargetPick> picks = new List<TargetPick>();
    public List<TargetPick> names = new List<TargetPick>();
    //true while the player drags over the resource buildings to collect them one after another
    public bool isBatchCharging = false;
    private bool isBuildingNameActive = true;

    void Awake()
    {
        // Registers this component as the instance; a later Awake overwrites the earlier
        // registration.
        _instance = this;
    }

    /// <summary>
    /// Puts a bubble with the given icon over target, offsetY pixels above it.
    /// </summary>
    public TargetPick SpawnPick(PickType pickType, int index, Transform target, int offsetY, Iconlist iconlist)
    {
        TargetPick pick = Spawn(PICK_PREFAB_PATH, target, offsetY);
        pick.pickType = pickType;
        pick.index = index;
        pick.SetIcon(iconlist);
        picks.Add(pick);
        return pick;
    }

    /// <summary>
    /// Puts the name label of a building (its Building row's name) under it.
    /// </summary>
    public TargetPick SpawnBuildingName(long dataBaseId, string buildingID, Transform target)
    {
        ButtonBuilding buttonBuilding = target.GetComponent<ButtonBuilding>();
        if (buttonBuilding != null && buttonBuilding.buildingName != null)
        {
            // Destroy takes effect at the end of the frame, and the old label stays in names as a
            // destroyed entry. Unity reports destroyed objects as null, which is why the loops
            // below check for null.
            Destroy(buttonBuilding.buildingName.gameObject);
        }
        TargetPick pick = Spawn(NAME_PREFAB_PATH, target, 0);
        // The label's GameObject is named after the building's database id.
        pick.name = dataBaseId.ToString();
        Building building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingID);
        Text text = pick.GetComponentInChildren<Text>(true);
        // If the Building row or the Text component is missing, the label keeps the prefab's own
        // text.
        if (text != null && building != null)
        {
            text.text = RedAlertTools.GetStringContentSafe(building.buildingName);
        }
        // A new label follows the last SetBuildingNameActive value, so labels spawned while names
        // are hidden start hidden.
        pick.gameObject.SetActive(isBuildingNameActive);
        names.Add(pick);
        if (buttonBuilding != null)
        {
            buttonBuilding.buildingName = pick;
        }
        return pick;
    }

    public void SetBuildingNameActive(bool isActive)
    {
        // The flag is stored for labels spawned later, and existing ones are switched now.
        isBuildingNameActive = isActive;
        for (int i = 0; i < names.Count; i++)
        {
            if (names[i] != null)
            {
                names[i].gameObject.SetActive(isActive);
            }
        }
    }

    public void RemoveAllPicks()
    {
        // Both lists are copied into one and emptied before anything is destroyed. Entries that
        // were already destroyed elsewhere are skipped by the null check.
        List<TargetPick> all = new List<TargetPick>(picks);
        all.AddRange(names);
        picks.Clear();
        names.Clear();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] != null)
            {
                Destroy(all[i].gameObject);
            }
        }
        // Clearing the bubbles also ends any batch collection in progress.
        isBatchCharging = false;
    }

    private TargetPick Spawn(string path, Transform target, int offsetY)
    {
        GameObject go = AUIManager.InstantiatePrefab(gameObject, path, false);
        TargetPick pick = go.GetComponent<TargetPick>();
        // The components are added when the prefab lacks them, so later code can rely on both
        // being present.
        if (pick == null)
        {
            pick = go.AddComponent<TargetPick>();
        }
        pick.offsetY = offsetY;
        FollowTarget follow = go.GetComponent<FollowTarget>();
        if (follow == null)
        {
            follow = go.AddComponent<FollowTarget>();
        }
        // FollowTarget is bound to the building's transform, and offsetY stays on the pick; name
        // labels always get 0.
        follow.target = target;
        go.SetActive(true);
        return pick;
    }
}
