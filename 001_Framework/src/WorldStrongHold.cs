/*
 * Represents a single-tile stronghold on the world map; its owner's PlayerInfo is read ahead of
 * the base data. After reading, the leader troop's player info is filled from that owner, and an
 * empty leader is created if none exists. As a result GetBelong, which reads the leader, and the
 * union getters, which read the owner, describe the same player.
 */
using UnityEngine;
using Framework;

public class WorldStrongHold : WorldBaseObject {
    protected PlayerInfo ownplayerInfo = new PlayerInfo();
    public string dataKey = "garrison";
    public static readonly string WORLD_STRONGHOLD_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/stronghold";

    /// <summary>
    /// Order matters: owner info before the base data, ClassifyTroops before the leader check, and
    /// FillData last, so even an existing leader's player data is replaced by the owner's.
    /// </summary>
    public override void ReadFromNet(NetStream reader) {
        ownplayerInfo.ReadFromNet(reader);
        base.ReadFromNet(reader);

        ClassifyTroops();
        if (leaderTroop == null) {
            leaderTroop = new WorldTroop();
        }
        leaderTroop.playerArmy.FillData(ownplayerInfo);
    }

    public override int GetLevel() {
        return ownplayerInfo.playerLevel;
    }

    public override string GetName() {
        return ownplayerInfo.playerName;
    }

    public override string GetIconID() {
        return "base_garrison";
    }

    public override string GetPrefabPath() {
        return WORLD_STRONGHOLD_PREFAB_PATH;
    }

    /// <summary>
    /// Uses the same rule as a player city: the user's own joyId gives mine, a shared nonzero union
    /// gives allys, and anything else gives emeny.
    /// </summary>
    public override WorldObjectBelong GetBelong() {
        UserInfo user = ANetModulesDataAtlas.userInfo;
        var joyId = leaderTroop.playerArmy.playerInfo.joyId;
        var unionId = leaderTroop.playerArmy.playerInfo.unionId;
        if (joyId == user.joyId) {
            return WorldObjectBelong.mine;
        } else {
            if (unionId != 0) {
                if (unionId == user.unionId) {
                    return WorldObjectBelong.allys;
                } else {
                    return WorldObjectBelong.emeny;
                }
            } else {
                return WorldObjectBelong.emeny;
            }
        }
    }

    public override long GetUnionId() {
        return ownplayerInfo.unionId;
    }

    public override string GetUnionName() {
        return ownplayerInfo.unionName;
    }

    public override string GetUnionShortName() {
        return ownplayerInfo.shortName;
    }

    public override Sprite GetUnionFlag() {
        Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ownplayerInfo.unionIcon);
        if (icon != null) {
            return AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
        }
        return null;
    }

    public override Vector2 GetArea() {
        return Vector2.one;
    }
}
