using UnityEngine;

/// <summary>
/// A node of a tech or skill tree in its prefab: the id of the tech (or skill) it stands for.
/// ViewTechOrSkillTreeLogic / ViewSoldierSkillTreeLogic put the node's cell under it.
/// </summary>
public class TechTreeVertex : MonoBehaviour
{
    public string techID;
}
