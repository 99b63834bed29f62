/// <summary>
/// The loaded resource that a pooled ObjectItem was made from: its path and the asset.
/// </summary>
public class ResourceItem
{
    public string path;
    public UnityEngine.Object asset;
}
