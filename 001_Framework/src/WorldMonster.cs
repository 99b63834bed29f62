/*
 * Monster camps on the world map. WorldMonster reads a camp's snapshot from the network stream and
 * resolves its config record by fixedID. Through its WorldBaseObject overrides it gives the map
 * code a name, level and HP fraction, plus a fixed one-tile area, natural ownership and no union.
 * SetOutlook chooses which model under the prefab is shown. TheMonster holds the same fields and
 * reads the same wire layout, but it stands alone, without the WorldBaseObject base or its
 * overrides.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
/// <summary>
/// 服务器:ProtocolSnapshot中的WorldMonster
/// </summary>
public class WorldMonster : WorldBaseObject
{
    public static readonly string WORLD_MONSTER_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/monster";

    public float healthPercentage = 1.0f;
    /// <summary>
    /// Only ReadFromNet fills this list, and it clears it first, so the list always mirrors the
    /// latest snapshot. Entries keep the server's order, and the same ID may appear more than once.
    /// </summary>
    public List<KeyValuePair<string, int>> remainingMonsters = new List<KeyValuePair<string, int>>(); // <fixedID, count>

    public string fixedID;
    public Monster monster;

    //平均等级
    public int level;

    /// <summary>
    /// Loads the config record for fixedID on first use and caches it in monster. A failed lookup
    /// is retried on the next access. Once a record is cached it is returned without checking
    /// fixedID again.
    /// </summary>
    public Monster Monster
    {
        get
        {
            if (monster == null && !string.IsNullOrEmpty(fixedID))
            {
                monster = ADataAtlasManager.GetDataWithTypeById<Monster>(fixedID);
            }
            return monster;
        }
    }

    /// <summary>
    /// Reads fields in a fixed order that must match the sender: fixedID, level, health as text, an
    /// entry count, that many (ID, count) pairs, then the countdown timer.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        //Monster
        fixedID = reader.ReadString16();
        level = reader.ReadInt32();
        // Health arrives as text and is parsed with invariant culture, so "0.75" gives 0.75 under
        // any device locale. If parsing fails, TryParse sets healthPercentage to 0.
        float.TryParse(reader.ReadString16(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out healthPercentage);
        remainingMonsters.Clear();
        int remainingCount = reader.ReadInt32();
        for (int j = 0; j < remainingCount; ++j)
        {
            // This local shadows the fixedID field, so each entry's ID is kept only in its pair
            // and the camp's own fixedID stays unchanged.
            string fixedID = reader.ReadString16();
            int count = reader.ReadInt32();
            KeyValuePair<string, int> pair = new KeyValuePair<string, int>(fixedID, count);
            remainingMonsters.Add(pair);
        }
		// countdown is read last, so it must already exist when ReadFromNet runs; the initializer
		// at its declaration creates it.
		countdown.ReadFromNet(reader);
    }

    public float GetHP()
    {
        return healthPercentage;
    }

    /// <summary>
    /// Falls back in steps. With no config record it logs and returns the raw fixedID. Otherwise
    /// Monster.name is used as a string-table key, and the name itself is returned when no
    /// localized entry exists.
    /// </summary>
    public override string GetName()
    {
        if(Monster==null){
            Debug.LogError("Not find WorldMonster fixedID : " + fixedID);
            return fixedID;
        }
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(Monster.name);
        if(stringcontent==null) {
            return Monster.name;    
        }
        else {
            return stringcontent.content;
        }
    }

    public override string GetPrefabPath()
    {
        return WORLD_MONSTER_PREFAB_PATH;
    }

    public override WorldBaseObject.WorldObjectBelong GetBelong()
    {
        return WorldObjectBelong.natural;
    }

    public override long GetUnionId()
    {
        return 0;
    }

    public override string GetUnionName()
    {
        return string.Empty;
    }

    public override int GetLevel()
    {
        return level;
    }

    public override string GetUnionShortName()
    {
        return string.Empty;
    }

    public override Sprite GetUnionFlag()
    {
        return null;
    }
    public BuildingTimer countdown = new BuildingTimer();

    public override Vector2 GetArea()
    {
        return Vector2.one;
    }
    public override string GetIconID()
    {
        return "";
    }

    /// <summary>
    /// Shows one variant: each child of panel_guai whose name equals Monster.animation is activated
    /// and every other child is deactivated. For example, children A, B and C with animation B
    /// leave only B visible. With no record or no animation name, nothing changes.
    /// </summary>
    public override void SetOutlook()
    {
        if (Monster == null) return;
        if (string.IsNullOrEmpty(Monster.animation))
        {
            Debug.LogErrorFormat("Monster id : {0} animation null", fixedID);
            return;
        }
        Transform model = linkedTransform.FindChild("panel_guai");
        for(int i=0, max=model.childCount; i<max; ++i) {
            Transform child = model.GetChild(i);
            if(child.name==Monster.animation) {
                child.gameObject.SetActive(true);
            }
            else {
                child.gameObject.SetActive(false);
            }
        }
    }
}

public class TheMonster
{
    public static readonly string WORLD_MONSTER_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/monster";

    public float healthPercentage = 1.0f;
    public List<KeyValuePair<string, int>> remainingMonsters = new List<KeyValuePair<string, int>>(); // <fixedID, count>

    public string fixedID;
    public Monster monster;

    public int level;

    public Monster Monster
    {
        get
        {
            if (monster == null && !string.IsNullOrEmpty(fixedID))
            {
                monster = ADataAtlasManager.GetDataWithTypeById<Monster>(fixedID);
            }
            return monster;
        }
    }

    public void ReadFromNet(NetStream reader)
    {
        //Monster
        fixedID = reader.ReadString16();
        level = reader.ReadInt32();
        float.TryParse(reader.ReadString16(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out healthPercentage);
        remainingMonsters.Clear();
        int remainingCount = reader.ReadInt32();
        for (int j = 0; j < remainingCount; ++j)
        {
            string fixedID = reader.ReadString16();
            int count = reader.ReadInt32();
            KeyValuePair<string, int> pair = new KeyValuePair<string, int>(fixedID, count);
            remainingMonsters.Add(pair);
        }
		countdown.ReadFromNet(reader);
    }

    public float GetHP()
    {
        return healthPercentage;
    }

    public string GetName()
    {
        if(Monster==null){
            Debug.LogError("Not find WorldMonster fixedID : " + fixedID);
            return fixedID;
        }
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(Monster.name);
        if(stringcontent==null) {
            return Monster.name;    
        }
        else {
            return stringcontent.content;
        }
    }



    public string GetPrefabPath()
    {
        return WORLD_MONSTER_PREFAB_PATH;
    }


    public int GetLevel()
    {
        return level;
    }

    public string GetUnionShortName()
    {
        return string.Empty;
    }

    public Sprite GetUnionFlag()
    {
        return null;
    }
    public BuildingTimer countdown = new BuildingTimer();

    public Vector2 GetArea()
    {
        return Vector2.one;
    }
    public string GetIconID()
    {
        return "";
      
    }

  
  
}
