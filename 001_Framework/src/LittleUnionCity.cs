/*
 * Reads an NPC city tile from the stream. This ReadFromNet hides LittleTile.ReadFromNet with new,
 * so it runs only when called through a LittleUnionCity reference.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 小地图上的 NPC 城市/关卡：位置、配置 id（Npccity）、等级、占领者，占领时还有联盟信息和联盟建筑
/// 网络顺序：Int32 位置，String16 fixedID，Int32 等级，Byte 占领者类型，占领时：String16 联盟名、简称、旗帜、盟主名，Int32 建筑数 + 每个建筑的位置
/// </summary>
public class LittleUnionCity : LittleTile
{
    public string fixedID;
    public string unionName = string.Empty;
    public string unionShortName = string.Empty;
    public string unionFlagIcon = string.Empty;
    public string unionLeaderName = string.Empty;
    public List<LittleTile> buildingPositionList = new List<LittleTile>();

    public new void ReadFromNet(NetStream reader)
    {
        littleTilePosition = reader.ReadInt32();
        fixedID = reader.ReadString16();
        littleTileLevel = reader.ReadInt32();
        littleTileOwner = reader.ReadByte();
        // The building list is cleared before the owner check, so an unowned city ends with no
        // buildings. The union names then keep their earlier values.
        buildingPositionList.Clear();
        if (littleTileOwner != 0)
        {
            unionName = reader.ReadString16();
            unionShortName = reader.ReadString16();
            unionFlagIcon = reader.ReadString16();
            unionLeaderName = reader.ReadString16();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LittleTile building = new LittleTile();
                building.ReadFromNet(reader);
                // Each building takes the city's owner type, overwriting whatever its own read
                // set.
                building.littleTileOwner = littleTileOwner;
                buildingPositionList.Add(building);
            }
        }
    }
}
