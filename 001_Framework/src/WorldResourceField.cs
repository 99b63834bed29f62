/*
 * Models a single-tile resource field on the world map: vacant land or a food, metal, oil or alloy
 * field with a level. It also tracks an optional monster, protection, garrison and abandon state,
 * and collection or training timers. ReadFromNet parses the server stream, looks up the field and
 * monster configs, and registers timers with TimerManager under keys built from dataBaseId;
 * AbandonTimer and CollectTimer later read those timers back. Union, belonging and occupation
 * getters derive from the leader troop in troopList, and IsInState answers visibility queries from
 * the same troop data. Icon and prefab choices depend on the level and resourceFieldType set
 * through SetField.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

public class WorldResourceField : WorldBaseObject {
    /// <summary>
    /// GetState derives this from the leader troop relative to the signed-in user.
    /// </summary>
    public enum ResourceFieldState {
        ResourceField_Vacant, // 空置
        ResourceField_OccupySelf, //占据
        ResourceField_OccupyEmeny, //被敌人占据
        ResourceField_OccupyTeam //队友占据
    }

    public string resourceFieldType;
    public int level;
    public int cityId;
    public long uID;
    public int delta;
    public float output;
    public ResourceCollection resCollection = new ResourceCollection();
    /// <summary>
    /// Rebuilt on each ReadFromNet; CollectTimer scans it for the timer that finishes soonest.
    /// </summary>
    private List<Timer> collectAndTrainTimers = new List<Timer>();
    public ResourceFieldState resFieldState = ResourceFieldState.ResourceField_Vacant;
    private bool beCovered = false;
    /// <summary>
    /// Backed by its own field, which ReadFromNet keeps equal to the base class's BeCovered.
    /// </summary>
    public bool BeCovered {
        get {
            return beCovered;
        }
        set {
            beCovered = value;
        }
    }
    public string resourceId;
    public Resourcefield resourceField;
    public const string NO_MONSTER = "monsterIdCanNotBeFound";
    private int collectTimerCount;
    public static readonly string WORLD_KONG_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/kong";
    public static readonly string WORLD_FOOD_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/food";
    public static readonly string WORLD_METAL_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/metal";
    public static readonly string WORLD_OIL_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/oil";
    public static readonly string WORLD_ALLOY_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/alloy";
    /// <summary>
    /// Only records the values; ReadFromNet calls it when the field config is found.
    /// </summary>
    public void SetField(string resourceFieldType, int level, float output) {
        this.resourceFieldType = resourceFieldType;
        this.level = level;
        this.output = output;
    }

    /// <summary>
    /// The covered byte comes before the base data, while the other flags follow it. The order must
    /// match the server's layout exactly, and each flag byte means true only when it equals 1.
    /// </summary>
    public override void ReadFromNet(NetStream reader) {
        byte beCovered = reader.ReadByte();
        base.BeCovered = beCovered == 1;
        this.beCovered = beCovered == 1;
        base.ReadFromNet(reader);
        byte landBelongByte = reader.ReadByte();
        landBelong = (WorldObjectBelong)landBelongByte;
        byte hasMonsterByte = reader.ReadByte();
        hasMonster = hasMonsterByte == 1;
        // The monster id is in the stream only when the flag is set, so this read must stay inside
        // the branch.
        if (hasMonster) {
            monsterId = reader.ReadString16();
            monster = ADataAtlasManager.GetDataWithTypeById<Monster>(monsterId);
        }
        resourceId = reader.ReadString16();
        resourceField = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(resourceId + "");
        // When the config is missing, type, level and output keep whatever values they held
        // before.
        if (resourceField != null) {
            SetField(resourceField.type, resourceField.level, 1000);
        }
        byte underProtectByte = reader.ReadByte();
        KeepSafe = underProtectByte == 1;
        byte garrisonByte = reader.ReadByte();
        Garrisoned = garrisonByte == 1;
        byte abandonedByte = reader.ReadByte();
        Abandoned = abandonedByte == 1;
        // The abandon countdown is present only for abandoned fields. Its timer is keyed by
        // dataBaseId alone, the same key AbandonTimer uses, and when it ends it closes the world
        // dialog if that dialog is open.
        if (Abandoned) {
            //计时相关
            abandonTime.ReadFromNet(reader);
            Timer timer = TimerManager.SetNoBuildingTimer(abandonTime, dataBaseId.ToString());
            timer.doTimerDone += () => {
                if (AUIManager.IsDialogOpen("modulesDialogWorld")) {
                    AUIManager.CloseDialog("modulesDialogWorld");
                }
            };
        }
        // The count decides CollectedOrTrained. The list is cleared first so repeated reads do not
        // pile up old timers. Each timer key is dataBaseId + timer type + index: id 42 with type
        // MAPCOLLECT at index 0 gives '42MAPCOLLECT0', which keeps keys distinct when there are
        // several timers.
        collectTimerCount = reader.ReadInt32();
        CollectedOrTrained = collectTimerCount > 0;
        collectAndTrainTimers.Clear();
        for (int i = 0; i < collectTimerCount; ++i) {
            BuildingTimer collectTime = new BuildingTimer();
            collectTime.ReadFromNet(reader);
            collectAndTrainTimers.Add(TimerManager.SetNoBuildingTimer(collectTime, dataBaseId.ToString() + collectTime.type + i));
        }
    }

    public int GetOutPut() {
        return (int)output;
    }

    public float GetCollectSpeed() {
        // Divides the collect speed by the resource type's weight from the Resourcestype config.
        return resCollection.collectSpeed / GetCollectionRate();
    }

    public float GetCollectBuffFactor() {
        return resCollection.collectBuffEffect;
    }

    public int GetCollectionRate() {
        Resourcestype type = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resourceFieldType);
        return type.weight;
    }

    public float GetCollectCount() {
        return resCollection.GetCollectCount(GetCollectionRate(), delta, GetLeaderTroop());
    }

    public float GetEffect() {
        return resCollection.GetEffect(GetLevel(), GetLeaderTroop());
    }

    public override bool NeedLoadUI() {
        // By De Morgan's law this is true when any of KeepSafe, Garrisoned, Abandoned or
        // CollectedOrTrained is set, or when a monster is present. A vacant field with none of
        // these needs no UI.
        bool isNeed = !(!KeepSafe && !Garrisoned && !Abandoned && !CollectedOrTrained) || HasMonster;
        return isNeed;
    }

    public override Timer AbandonTimer() {
        if (Abandoned) {
            return TimerManager.GetTimerWithType(dataBaseId.ToString());
        }
        return null;
    }

    public override Timer CollectTimer() {
        // Starts from a fresh timer set to int.MaxValue seconds and swaps in any list timer with
        // fewer seconds left. The result is the soonest-ending timer, or that placeholder rather
        // than null when the list is empty.
        Timer leastTimer = new Timer();
        leastTimer.leftSeconds = int.MaxValue;
        for (int i = 0; i < collectAndTrainTimers.Count; ++i) {
            Timer tempTimer = collectAndTrainTimers[i];
            if (tempTimer.leftSeconds < leastTimer.leftSeconds) {
                leastTimer = tempTimer;
            }
        }
        return leastTimer;
    }

    public override string MonsterName() {
        // The monster getters return the NO_MONSTER sentinel instead of null when no monster
        // config is loaded.
        if (Monster != null) {
            return Monster.name;
        }
        return NO_MONSTER;
    }

    public override string MonsterUIIcon() {
        if (Monster != null) {
            return Monster.icon;
        }
        return NO_MONSTER;
    }

    public override string MonsterAnimation() {
        if (Monster != null) {
            return Monster.animation;
        }
        return NO_MONSTER;
    }

    public override string GetIconID() {
        // Scans all Resourcefield configs for the one matching both type and level. When none
        // matches, it returns the icon of a default-constructed Resourcefield.
        Resourcefield info = new Resourcefield();
        Dictionary<string, DataBase> infos = ADataAtlasManager.GetOriginalDataWithType<Resourcefield>();
        foreach (var item in infos.Values) {
            Resourcefield field = (Resourcefield)item;
            if (field.type == resourceFieldType && field.level == level) {
                info = field;
                break;
            }
        }
        return info.icon;
    }

    public override string FavoriteIconID() {
        string iconId = string.Empty;
        // Level 1 or below counts as empty land whatever the type; an unrecognised type gives an
        // empty string.
        if (GetLevel() <= 1) {
            iconId = "WBI_kongdi";
        } else if (resourceFieldType == "food") {
            iconId = "WBI_food";
        } else if (resourceFieldType == "metal") {
            iconId = "WBI_metal";
        } else if (resourceFieldType == "oil") {
            iconId = "WBI_oil";
        } else if (resourceFieldType == "alloy") {
            iconId = "WBI_alloy";
        }
        return iconId;
    }

    public override string GetName() {
        string name = string.Empty;
        if (resourceField != null) {
            // The config's name key is formatted with the level; without a config, the generic
            // land name is formatted with 0.
            name = ZaldeVexTools.GetStringContentFormat(resourceField.name, level);
        } else {
            name = ZaldeVexTools.GetStringContentFormat("land_lv", 0);
        }
        return name;
    }

    public override string GetPrefabPath() {
        // Uses the same selection rule as FavoriteIconID; an unknown type falls through to the
        // 'noShowing' string instead of a real path.
        if (GetLevel() <= 1) {
            return WORLD_KONG_PREFAB_PATH;
        } else if (resourceFieldType == "food") {
            return WORLD_FOOD_PREFAB_PATH;
        } else if (resourceFieldType == "metal") {
            return WORLD_METAL_PREFAB_PATH;
        } else if (resourceFieldType == "oil") {
            return WORLD_OIL_PREFAB_PATH;
        } else if (resourceFieldType == "alloy") {
            return WORLD_ALLOY_PREFAB_PATH;
        }
        return "noShowing";
    }

    public override long GetUnionId() {
        // Union data comes from the leader troop's player, and only when troops are present and a
        // leader is set; otherwise the getters return 0 or an empty string.
        if (troopList.Count > 0 && leaderTroop != null) {
            return leaderTroop.playerArmy.playerInfo.unionId;
        }
        return 0;
    }

    public override string GetUnionName() {
        if (troopList.Count > 0 && leaderTroop != null) {
            return leaderTroop.playerArmy.playerInfo.unionName;
        }
        return string.Empty;
    }

    public override string GetUnionShortName() {
        if (troopList.Count > 0 && leaderTroop != null) {
            return leaderTroop.playerArmy.playerInfo.shortName;
        }
        return string.Empty;
    }

    public override int GetLevel() {
        return level;
    }

    public override WorldObjectBelong GetBelong() {
        return landBelong;
    }

    public override string GetMonsterPrefabPath() {
        string monsterPath = string.Empty;
        if (HasMonster) {
            monsterPath = WorldBaseObject.WORLD_MONSTER_PREFAB_PATH;
        }
        return monsterPath;
    }

    /// <summary>
    /// Applies visibility rules per state code by comparing the leader troop with the signed-in
    /// user. States 1 to 3 set leaderTroop to the first troop when it is null, a side effect that
    /// the other getters then see. With no troops, states 1 to 3 return false, while state 0 is
    /// true only when there are no troops. Unknown codes are logged and return true.
    /// </summary>
    public override bool IsInState(int state) {
        switch (state) {
            case 0: //任何人都能看到和攻击
                if (troopList.Count == 0) {
                    return true;
                }
                break;
            case 1: //只有自己的部队驻扎在这里才能看到和攻击
                if (troopList.Count > 0) {
                    if (leaderTroop == null) {
                        leaderTroop = troopList[0];
                    }
                    var joyId = leaderTroop.playerArmy.playerInfo.joyId;
                    if (joyId == ANetModulesDataAtlas.userInfo.joyId) {
                        return true;
                    } else {
                        return false;
                    }
                }
                break;
            case 2: //其他州的部队才能看到和攻击
                if (troopList.Count > 0) {
                    if (leaderTroop == null) {
                        leaderTroop = troopList[0];
                    }
                    var joyId = leaderTroop.playerArmy.playerInfo.joyId;
                    var unionId = leaderTroop.playerArmy.playerInfo.unionId;
                    if (joyId != ANetModulesDataAtlas.userInfo.joyId) {
                        // Example: leader union 0 and user union 0 gives true. Leader union 7 and
                        // user union 0 is also true, through the next branch. Leader union 7 and
                        // user union 7 gives false.
                        if (unionId == 0 && ANetModulesDataAtlas.userInfo.unionId == 0) {
                            return true;
                        } else if (unionId != ANetModulesDataAtlas.userInfo.unionId) {
                            return true;
                        } else {
                            return false;
                        }
                    } else {
                        return false;
                    }
                }
                break;
            case 3: //盟友的部队可以看到（且可攻击），不对其他人显示
                if (troopList.Count > 0) {
                    if (leaderTroop == null) {
                        leaderTroop = troopList[0];
                    }
                    var joyId = leaderTroop.playerArmy.playerInfo.joyId;
                    var unionId = leaderTroop.playerArmy.playerInfo.unionId;
                    if (joyId != ANetModulesDataAtlas.userInfo.joyId) {
                        // The unions must match and be nonzero, so two players without a union are
                        // not treated as allies.
                        if (unionId == ANetModulesDataAtlas.userInfo.unionId && unionId != 0) {
                            return true;
                        } else {
                            return false;
                        }
                    } else {
                        return false;
                    }
                }
                break;
            default:
                ADebug.Log(string.Format("WorldResourceFieldInfo.IsInState(int state) {0} don't exist!", state));
                return true;
        }
        return false;
    }

    public override Sprite GetUnionFlag() {
        return null;
    }

    public override Vector2 GetArea() {
        return Vector2.one;
    }

    public ResourceFieldState GetState() {
        // Unlike IsInState, this reads leaderTroop directly, so leaderTroop must be set whenever
        // troopList is non-empty. The user's own troop gives OccupySelf and a shared nonzero union
        // gives OccupyTeam. Everything else, including a leader with no union, gives OccupyEmeny.
        if (troopList.Count > 0) {
            var joyId = leaderTroop.playerArmy.playerInfo.joyId;
            var unionId = leaderTroop.playerArmy.playerInfo.unionId;
            if (joyId == ANetModulesDataAtlas.userInfo.joyId) {
                return ResourceFieldState.ResourceField_OccupySelf;
            } else if (unionId != 0) {
                if (unionId == ANetModulesDataAtlas.userInfo.unionId) {
                    return ResourceFieldState.ResourceField_OccupyTeam;
                } else {
                    return ResourceFieldState.ResourceField_OccupyEmeny;
                }
            } else {
                return ResourceFieldState.ResourceField_OccupyEmeny;
            }
        }
        return ResourceFieldState.ResourceField_Vacant;
    }
}
