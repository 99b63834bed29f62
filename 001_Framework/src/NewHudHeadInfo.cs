/*
 * Holds the HUD header figures read from a network message: might, territory and total territory,
 * followed by exactly four resource entries. Each entry is read as type, gained count, total and
 * limit, then stored by type, so a repeated type replaces the earlier entry.
 * HUDHeadResourceInfoWithType returns null for a type that isn't stored.
 */
using Framework;
using System.Collections.Generic;

public class NewHudHeadInfo {

    public int might;
    public int territory;
    public int totalTerritory;
    public Dictionary<string, HUDHeadResourceInfo> resourceInfoDic = new Dictionary<string, HUDHeadResourceInfo>(); // key=loc_game_resource_food
    
    public class HUDHeadResourceInfo {
        public string resourceType;
        public int gainCount;
        public long totalCount;
        public long limitCount;
        public virtual void ReadFromNet(NetStream reader){
            resourceType = ((HighPerformanceNetStream)reader).ReadString16();
            gainCount = ((HighPerformanceNetStream)reader).ReadInt32();
            totalCount = ((HighPerformanceNetStream)reader).ReadInt64();
            limitCount = ((HighPerformanceNetStream)reader).ReadInt64();
        }
    }

    public virtual void ReadFromNet(NetStream reader){
        might = ((HighPerformanceNetStream)reader).ReadInt32();
        territory = ((HighPerformanceNetStream)reader).ReadInt32();
        totalTerritory = ((HighPerformanceNetStream)reader).ReadInt32();
        for(int i=0;i<4;++i){
            HUDHeadResourceInfo resourceInfo = new HUDHeadResourceInfo();
            resourceInfo.ReadFromNet(reader);
            // The dictionary isn't cleared before reading, so types from an earlier read remain
            // unless they are overwritten.
            resourceInfoDic[resourceInfo.resourceType] = resourceInfo;
        }
    }



    public HUDHeadResourceInfo HUDHeadResourceInfoWithType(string resourceType){
        HUDHeadResourceInfo info = null;
        resourceInfoDic.TryGetValue(resourceType, out info);
        return info;
    }
}
