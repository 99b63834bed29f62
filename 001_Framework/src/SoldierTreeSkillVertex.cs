using UnityEngine;

/// <summary>
/// A skill icon of the soldier skill tree in its prefab: the skill, and the soldier whose unlock brings it.
/// </summary>
public class SoldierTreeSkillVertex : MonoBehaviour
{
    public string soldierSkillID;
    public string attachedSoldierID;
}
