/*
 * Represents a player's castle on the world map as an object covering 3×3 tiles. ReadFromNet fills
 * the owner's PlayerInfo, the flag and the status bytes from the server stream, and most getters
 * then read from that PlayerInfo, so they return meaningful values only after a read. GetBelong
 * classes the city as mine, ally or enemy relative to the signed-in user. SetOutlook picks and
 * shows the castle model for the owner's level and fills in its level text and flag.
 * GetCoverTileIds lists the tiles under the city and drops resource-tile entries beneath it.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

public class WorldPlayerCity: WorldBaseObject {
    /// <summary>
    /// Side length in tiles; GetArea and GetCoverTileIds both use it, so the city covers a 3×3
    /// block.
    /// </summary>
    public const int PLAYER_CITY_EDGE = 3;//玩家城占地
    /// <summary>
    /// Upper clamp for the level used to pick the castle model in SetOutlook.
    /// </summary>
    public const int MAX_CASTLE_MODEL_LEVEL = 30;
    #region Public Vars
    public PlayerInfo ownplayerInfo = new PlayerInfo();
    public bool isNoWar;  //免战状态
    public bool isNoSpy;
    public bool isDoubleSpy;
    public bool isResourceProtected;
    public bool isFire;
    public string flag;
    public static readonly string WORLD_PLAYER_CITY_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/CastlePrefab";
    #endregion
    public override Vector2 GetArea(){
        return Vector2.one * PLAYER_CITY_EDGE;
    }

    public override string GetIconID() {
        return "base_city";
    }

    public int GetFight() {
        return ownplayerInfo.fight;
    }

    /// <summary>
    /// Fields are read in the order the server writes them: owner info, flag string, base fields,
    /// then five single-byte flags, each true only when the byte is 1. Reordering any read shifts
    /// every later field. Troops are classified last, once the base data is in place.
    /// </summary>
    public override void ReadFromNet(NetStream reader) {
        ownplayerInfo.ReadFromNet(reader);
        flag = reader.ReadString16();
        base.ReadFromNet(reader);
        isNoWar = reader.ReadByte() == 1;
        isNoSpy = reader.ReadByte() == 1;
        isDoubleSpy = reader.ReadByte() == 1;
        isResourceProtected = reader.ReadByte() == 1;
        isFire = reader.ReadByte() == 1;
        ClassifyTroops();
    }

    public override bool NeedLoadUI() {
        return true;
    }

    public override int GetLevel() {
        return ownplayerInfo.playerLevel;
    }

    public override string GetFlag() {
        return flag;
    }

    public override long GetUnionId() {
        return ownplayerInfo.unionId;
    }

    /// <summary>
    /// 通过后端发的官衔GetUnionOfficialName ，会包含国家id|国家名
    /// </summary>
    /// <returns></returns>
    public string GetUnionOfficialName() {
        // officialName has the form 'kind|value'. For example, '1|Admin' returns 'Admin', and
        // '0|key' looks up the Stringcontent with id 'key' and returns its text. Any other kind,
        // or a kind-0 key with no config, returns the whole raw string.
        string[] s = ownplayerInfo.officialName.Split('|');
        if (s[0] == "0") {//获取策划配置的联盟名称 如国王，名将等
            Stringcontent info = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(s[1]);
            if (info != null) {
                return info.content;
            }
        } else if (s[0] == "1") {//获取自定义的联盟名  如联盟管理员等
            return s[1];
        }
        return ownplayerInfo.officialName;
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

    public override string GetName() {
        string name = string.Format("{0}", ownplayerInfo.playerName);
        return name;
    }

    public override string GetPrefabPath() {
        return WORLD_PLAYER_CITY_PREFAB_PATH;
    }

    /// <summary>
    /// The owner's joyId matching the user's gives mine. Otherwise a shared nonzero union gives
    /// allys, and anything else, including an owner with no union, counts as emeny.
    /// </summary>
    public override WorldObjectBelong GetBelong() {
        UserInfo user = ANetModulesDataAtlas.userInfo;
        if (ownplayerInfo.joyId == user.joyId) {
            return WorldObjectBelong.mine;
        } else {
            if (ownplayerInfo.unionId != 0) {
                if (ownplayerInfo.unionId == user.unionId) {
                    return WorldObjectBelong.allys;
                } else {
                    return WorldObjectBelong.emeny;
                }
            } else {
                return WorldObjectBelong.emeny;
            }
        }
    }

    public override string GetWorldExplainID() {
        return "city";
    }

    #region Outlook Setting
    public override void SetOutlook() {
        // The level is clamped into 1..MAX_CASTLE_MODEL_LEVEL before the config id is built, so
        // level 0 uses 'base1' and level 45 uses 'base30'.
        int level = GetLevel(); // 当前城堡等级
        level = Mathf.Max(1, level);
        level = Mathf.Min(MAX_CASTLE_MODEL_LEVEL, level);

        string baseDataID = "base" + level.ToString();
        Worldbuildinglevel config = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(baseDataID);

        string configObjectName = config.buildingmodelID;

        // Only the LevelRoot child named after the config's model id is shown and every other
        // child is hidden, so a level change swaps models. Inactive DataBind children are included
        // so the newly shown model still gets its level text and flag.
        Transform root = linkedTransform.FindChild("LevelRoot");
        for (int i = 0; i < root.childCount; ++i) {
            Transform sub = root.GetChild(i);
            if (sub.name == configObjectName) {
                sub.gameObject.SetActive(true);

                DataBind[] databind = sub.GetComponentsInChildren<DataBind>(true);
                for (int j = 0; j < databind.Length; ++j) {
                    DataBind bind = databind[j];
                    if (!bind) continue;

                    if (bind.key == "level") {
                        SetLevel(bind);
                    } else if (bind.key == "flag") {
                        SetFlag(bind);
                    }
                }
            } else {
                sub.gameObject.SetActive(false);
            }
        }
    }

    private void SetFlag(DataBind dataBind) {
        MeshRenderer render = dataBind.GetComponent<MeshRenderer>();
        // If no flag sprite is found, the material keeps its current texture.
        Sprite countryFlag = ViewCountryFlagLogic.GetFlag(flag);
        if (countryFlag != null) {
            render.materials[0].mainTexture = countryFlag.texture;
        }
    }

    private void SetLevel(DataBind dataBind) {
        int level = GetLevel();
        TextMesh text = dataBind.GetComponent<TextMesh>();
        // 设置座位置顶图层
        Font font = text.font;
        if (font != null) {
            // Raises the font material's render queue above Unity's standard transparent queue
            // (3000), so the level text draws after it.
            font.material.renderQueue = 3050;
        }

        text.text = level.ToString();
    }

    #endregion

    /// <summary>
    /// The half-edge is 3/2 = 1 in integer math, so the loops cover the 3×3 block centred on the
    /// city's tile. Tiles with a negative x or y are skipped, so a city at (0,5) yields 6 ids.
    /// Besides collecting ids, the method removes from the global tile dictionary any covered entry
    /// whose object is a resource tile.
    /// </summary>
    public List<long> GetCoverTileIds() {
        List<long> tileIds = new List<long>();
        Vector2 tilePos = linkedTile.tilePos;
        int minX = (int)tilePos.x - PLAYER_CITY_EDGE / 2;
        int maxX = (int)tilePos.x + PLAYER_CITY_EDGE / 2;
        int maxY = (int)tilePos.y + PLAYER_CITY_EDGE / 2;
        int minY = (int)tilePos.y - PLAYER_CITY_EDGE / 2;
        for (int i = minX; i <= maxX; ++i) {
            for (int j = minY; j <= maxY; ++j) {
                if (i >= 0 && j >= 0) {  //x,y任意一个小于0都是错误的
                    long tileId = MapTool.MakeKey(i, j);
                    tileIds.Add(tileId);

                    TileInfo tileInfo;
                    if (AWorldMapLogic.instance.tileInfoDic.TryGetValue(tileId, out tileInfo)) {
                        if (tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE) {
                            AWorldMapLogic.instance.tileInfoDic.Remove(tileId);
                        }
                    }
                }
            }
        }
        return tileIds;
    }
}
