/// <summary>
/// CG 世界地图上城堡的归属（CGWorldMap.type），与 WorldBaseObject.WorldObjectBelong 同号：1 自己，2 同盟，3 敌方
/// </summary>
public enum CGCastleType
{
    mine = 1,
    alliance = 2,
    enemy = 3,
}
