/// <summary>
/// 窗口用到的子资源（DialogManager.subResources中的itemName）及其预加载数量
/// </summary>
[System.Serializable]
public class SubResData
{
    /// <summary>
    /// Public fields of a Serializable class, saved with whatever holds it.
    /// </summary>
    public string subResName;
    public int preloadCount;
}
