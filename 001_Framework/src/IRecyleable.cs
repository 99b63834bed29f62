/// <summary>
/// 可回收对象：由ObjectRecycler取出时调用OnSpawn，回收时调用OnDeSpawn
/// </summary>
public interface IRecyleable
{
    void OnSpawn();
    void OnDeSpawn();
}
