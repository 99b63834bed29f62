using UnityEngine;

public class CGWorldCastle
{
    /// <summary> DataAtlas里的固定数据 </summary>
    public CGWorldMap fixedData;

    /// <summary> 城池游戏物体 </summary>
    public GameObject castleGo;

    /// <summary> 传送的特效节点 </summary>
    public Transform tranferEffect;

    /// <summary> 等级的节点 </summary>
    public Transform levelRoot;

    /// <summary>
    /// Stores the references as given, without null checks.
    /// </summary>
    public CGWorldCastle(CGWorldMap fixedData, GameObject castleGo, Transform tranferEffect, Transform levelRoot)
    {
        this.fixedData = fixedData;
        this.castleGo = castleGo;
        this.tranferEffect = tranferEffect;
        this.levelRoot = levelRoot;
    }
}
