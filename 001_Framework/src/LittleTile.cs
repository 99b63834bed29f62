/// <summary>
/// Holds one tile's index, type, owner and scene object; ReadFromNet sets only the index, from one
/// 32-bit integer.
/// </summary>
public class LittleTile
{
    public int littleTilePosition; //瓦片序号
    public int littleTileType = 0; //瓦片类型
    public int littleTileLevel = 0; //废弃
    public long littleTileOwner; //瓦片物主
    public UnityEngine.GameObject littleTileGameObject; //瓦片的GameObject
	public void ReadFromNet(Framework.NetStream reader){
		this.littleTilePosition = reader.ReadInt32 ();
	}
}
