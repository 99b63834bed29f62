/// <summary>
/// 世界地图格子上物体的类型（服务器以 Int32 下发）
/// </summary>
public enum WorldObjectType
{
    MAP_CELL_TYPE_EMPTY_LAND = 0,        //空地
    MAP_CELL_TYPE_ROLE_CITY = 1,         //玩家城市
    MAP_CELL_GARRISON = 2,               //驻地
    MAP_CELL_TYPE_RESOURCE = 3,          //资源点
    MAP_CELL_TYPE_MONSTER = 4,           //野怪
    MAP_CELL_TYPE_CITY_MOVE = 5,         //迁城中的城市
    MAP_CELL_TYPE_FORTRESS = 6,          //中转站
    MAP_CELL_TYPE_CAMP = 7,              //营地
    MAP_CELL_TYPE_UNION_CITY = 8,        //联盟城市(NPC城)
    MAP_CELL_TYPE_UINON_WAREHOUSE = 9,   //联盟仓库
    MAP_CELL_TYPE_UINON_RESOURCE = 10,   //联盟超级矿
    MAP_CELL_TYPE_UINON_TOWER = 11,      //联盟防御塔
    MAP_CELL_TYPE_UINON_SATELLITE = 12,  //联盟卫星
    MAP_CELL_TYPE_UINON_NUCLEARSILO = 13,//联盟核弹井
    MAP_CELL_TYPE_UINON_OTHER = 14,      //联盟其它建筑
    MAP_CELL_TYPE_ECTYPE = 15,           //副本
    MAP_CELL_TYPE_UNION_DETECTOR = 16,   //联盟探测器
    MAP_CELL_TYPE_COVERED_TILE = 17,     //被覆盖的格子
    MAP_CELL_TYPE_MYSTERY_LAND = 18,     //神秘之地
    MAP_CELL_TYPE_RESIST = 19,           //障碍
    MAP_CELL_TYPE_DUMMY = 20,            //占位
    MAP_CELL_TYPE_PATH = 21,             //行军路线

    PlayerCity = MAP_CELL_TYPE_ROLE_CITY,
    Building = MAP_CELL_GARRISON,
}
