using UnityEngine;

/// <summary>
/// 新手教学 TaskGuide
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
}
