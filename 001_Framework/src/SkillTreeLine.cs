using UnityEngine;

/// <summary>
/// A line between nodes of a skill tree in its prefab: shown when one of the skills lineID names is learned.
/// </summary>
public class SkillTreeLine : MonoBehaviour
{
    public string[] lineID;
}
