/*
 * Holds the client-side state of an NPC city on the world map and turns it into map behaviour.
 * ReadFromNet decodes one server record in a fixed field order, fills the timers, troop counts,
 * union buildings and optional conqueror report, loads the view range from the Npccity config row
 * named by dataKey, and registers timers with TimerManager and GameTimerManager. The getters then
 * derive building state, ownership, icons and modules from those fields, while GetMesh and
 * CreateRangeMesh build a cached outline mesh from range. Static handlers send and receive the
 * set-main-or-discard message and answer UI queries about the currently selected city.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;
using System;

public class WorldUnionCity : WorldBaseObject
{
    /// <summary>
    /// Read from a single byte in ReadFromNet and cast directly, so the byte values must match
    /// these numbers.
    /// </summary>
    public enum CityState
    {
        Occupy_Npc = 0,			//占领NPC
        Occupy_Union = 1,		//占领同盟
        Occupy_UnionMain = 2,	//同盟主城
    }
    public readonly static string WORLD_UNION_CITY_PREFAB_PATH = "default/Game/Prefabs/WorldMap/Building/NPCCity";

    /// <summary>
    /// Message id written first by SendSetUnionMainOrDiscardMessage and matched by both
    /// ReadOccupyMessage handlers through their NetAttribute, so all three must agree.
    /// </summary>
    const int LINE_SET_UNION_MAIN_OR_DISCARD = 67;

    /// <summary>
    /// Read last in ReadFromNet and registered with GameTimerManager under the city's dataBaseId,
    /// with this city as its user data.
    /// </summary>
    public BuildingTimer timer = new BuildingTimer();
    /// <summary>
    /// Filled only when the stream's rebirth flag is 1; otherwise it keeps whatever it held before.
    /// </summary>
    public BuildingTimer rebirthTimer = new BuildingTimer();
    /// <summary>
    /// Filled when the safe flag is 1 and also registered in TimerManager under name plus its type,
    /// the key SafeTimer later looks up.
    /// </summary>
    public BuildingTimer safeTimer = new BuildingTimer();
    /// <summary>
    /// Filled only while the city is marked given up; it then becomes buildTimer, taking precedence
    /// over safeTimer because it is assigned later.
    /// </summary>
    public BuildingTimer giveUpTimer = new BuildingTimer();
    /// <summary>
    /// Rebuilt from scratch on every ReadFromNet.
    /// </summary>
    public List<UnionBuilding> unionBuildList = new List<UnionBuilding>();
    /// <summary>
    /// Zero means no union holds the city; GetOwnerState, GetBelong and CityStateInner all test
    /// against zero.
    /// </summary>
    public long unionId;
    public string unionName;
    public string unionShortName;
    public string unionIcon;
    string unionLeaderName;
    public int level;
    public string dataKey;
    public string name;
    public int aliveLiteArmys;
    public int maxLiteArmys;
    public int aliveNormalAryms;
    public int maxNormalAryms;
    /// <summary>
    /// The 20 by 20 default applies only until ReadFromNet overwrites it with the two integers sent
    /// after the union buildings.
    /// </summary>
    public UnityEngine.Vector2 buildScope = Vector2.one * 20;
    public CityState cityState;
    public int garrisonTroopCount;
    /// <summary>
    /// Read as an int and cast; CityStateInner compares it against Locked, Open, Fighting and
    /// Occupied.
    /// </summary>
    public NewCityState newCityState;
    public bool isGiveUp = false;
    /// <summary>
    /// Set only when the battle-over flag is 1; a later read without that flag leaves the earlier
    /// report in place.
    /// </summary>
    public Conquerer conquerer;//征服者
    /// <summary>
    /// Half-extent in tiles of the outline mesh; CreateRangeMesh truncates each component to int
    /// and doubles it, so 2.7 gives a span of 4.
    /// </summary>
    public Vector2 range;
    /// <summary>
    /// Cached outline mesh owned by this object and destroyed by GetMesh before it is replaced.
    /// </summary>
    protected Mesh mesh;

    /// <summary>
    /// Field order must match the server record exactly, since every read advances the same stream:
    /// dropping or reordering one read shifts all later fields.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        unionId = reader.ReadInt64();
        unionName = reader.ReadString16();
        unionShortName = reader.ReadString16();
        unionIcon = reader.ReadString16();
        unionLeaderName = reader.ReadString16();
        level = reader.ReadInt32();
        dataKey = reader.ReadString16();
        name = reader.ReadString16();
        aliveLiteArmys = reader.ReadInt32();
        maxLiteArmys = reader.ReadInt32();
        aliveNormalAryms = reader.ReadInt32();
        maxNormalAryms = reader.ReadInt32();

        // Values outside 0 to 2 still cast but match none of the CityState checks, so
        // GetBuildingState falls through to Completed.
        byte icsa = reader.ReadByte();
        cityState = (CityState) icsa;

        // A flag of 1 means a timer record follows; any other value means nothing follows and
        // rebirthTimer is left untouched.
        int rebirthTimerFlag = reader.ReadInt32();
        if(rebirthTimerFlag == 1)
        {
            rebirthTimer.ReadFromNet(reader);
        }
        else if(rebirthTimerFlag == 0)
        {
            
        }
        int safeTimerFlag = reader.ReadInt32();
        if (safeTimerFlag == 1)
        {
            safeTimer.ReadFromNet(reader);
            // Registering under name plus type lets SafeTimer fetch the live timer by the same
            // key.
            TimerManager.SetNoBuildingTimer(safeTimer, name + safeTimer.type);
            this.buildTimer = this.safeTimer;
        }
        else if (safeTimerFlag == 0)
        {

        }
        // When set, the give-up timer follows and overrides any buildTimer chosen from the safe
        // timer just above.
        isGiveUp = reader.ReadInt32() == 1 ? true:false;
        if(isGiveUp)
        {
            giveUpTimer.ReadFromNet(reader);
            this.buildTimer = this.giveUpTimer;
        }
        else
        {
            
        }
        // The base fields sit in the middle of the record, after the give-up block and before the
        // union building count, so this call cannot move.
        base.ReadFromNet(reader);
        // Cleared first so each update replaces the list instead of appending; a count of zero
        // leaves it empty.
        unionBuildList.Clear();
        int count = reader.ReadInt32();
        for(int i = 0; i < count; i ++)
        {
            UnionBuilding unionBuild = new UnionBuilding();
            unionBuild.ReadFromNet(reader);
            unionBuildList.Add(unionBuild);
        }
        int builidgScopeX = reader.ReadInt32();
        int buildingScopeY = reader.ReadInt32();
        buildScope = new Vector2(builidgScopeX, buildingScopeY);

        ClassifyTroops();

        // The conqueror report follows only when this flag is 1.
        int isbattleover = reader.ReadInt32();
        if(isbattleover == 1)
        {
            conquerer = new Conquerer();
            conquerer.ReadFromNet(reader);
        }

        // The view range comes from config, not the stream: viewrange holds two numbers separated
        // by a colon, so "3:2" gives UpdateRange(3, 2); a value without a colon or with a
        // non-numeric part throws here before the last fields are read.
        Npccity npcCityData = ADataAtlasManager.GetDataWithTypeById<Npccity>(dataKey);
        var spiltArr = npcCityData.viewrange.Split(':');
        UpdateRange(float.Parse(spiltArr[0]), float.Parse(spiltArr[1]));
        // Reading resumes from the stream, since the config lookup above consumed no bytes.
        newCityState = (NewCityState)reader.ReadInt32();
        bool isTimerExisted = reader.ReadInt32() == 1 ? true:false;
        if(isTimerExisted)
        {
            timer.ReadFromNet(reader);
            // userData is this city, the form OnFrameDelegate casts back to a WorldUnionCity.
            GameTimerManager.Add(dataBaseId.ToString(), timer, GameTimerType.ModuleNPCTimer, this);
        }
    }

    public string UnionLeaderName()
    {
        return unionLeaderName;
    }

    /// <summary>
    /// Returns the timer registered by ReadFromNet under name plus safeTimer.type, not the
    /// safeTimer field itself.
    /// </summary>
    public Timer SafeTimer()
    {
        return TimerManager.GetTimerWithType(name + safeTimer.type);
    }
    public override UnityEngine.Vector2 GetArea()
    {
        return Vector2.one * 5;
    }

    /// <summary>
    /// Npccity type 1 selects the Worldbuilding row "city"; any other type selects "pass", and that
    /// row's module list is returned.
    /// </summary>
    public override List<string> GetModuleList()
    {
        Npccity npcData = ADataAtlasManager.GetDataWithTypeById<Npccity>(dataKey);
        string cityTypekey ;
        if(npcData.type == 1)
        {
            cityTypekey = "city";       //城市
        }
        else
        {
            cityTypekey = "pass";       //关隘
        }
        Worldbuilding npcBuilding = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(cityTypekey);
        return npcBuilding.moduleList;
    }

    public override string GetIconID()
    {
        Npccity npcData = ADataAtlasManager.GetDataWithTypeById<Npccity>(dataKey);
        return npcData.buildingicon;
    }

    public override string FavoriteIconID()
    {
        return "WBI_city";
    }

    /// <summary>
    /// Checks run in priority order: a given-up city is Discard whatever its owner; NPC-held is
    /// Completed; union-held is CanOccupy; a union main city reports LevelUp or Construction from
    /// buildTimer.type. A main city with any other timer type, or an unknown state, falls through
    /// to Completed.
    /// </summary>
    public override WorldBuildingState GetBuildingState()
    {
        if (isGiveUp)
        {
            return WorldBuildingState.Discard;
        }
        else if (cityState == CityState.Occupy_Npc)
        {
            return WorldBuildingState.Completed;
        }
        else if (cityState == CityState.Occupy_Union)
        {
            return WorldBuildingState.CanOccupy;
        }
        else if (cityState == CityState.Occupy_UnionMain)
        {
            if (this.buildTimer.type == "LEVEL")
            {
                return WorldBuildingState.LevelUp;
            }
            else if (this.buildTimer.type == "CREATE")
            {
                return WorldBuildingState.Construction;
            }
        }
        return WorldBuildingState.Completed;
    }

    /// <summary>
    /// Returns the short name in brackets, such as "[ABC]", when a union holds the city, and an
    /// empty string when unionId is zero.
    /// </summary>
    public string GetOwnerState()
    {
        if (unionId != 0)
        {
            return "[" + unionShortName + "]";
        }
        return "";
    }

    public override int GetLevel()
    {
        return level;
    }

    public override string GetName()
    {
        return RedAlertTools.GetStringContentSafe(this.name);
    }

    public override string GetPrefabPath()
    {
        Npccity npcData = ADataAtlasManager.GetDataWithTypeById<Npccity>(dataKey);
        return WORLD_UNION_CITY_PREFAB_PATH;
    }

    /// <summary>
    /// A null or empty union name shows the generic ascription text; otherwise the name is
    /// formatted into the tips string.
    /// </summary>
    public override string GetUnionName()
    {
        if (string.IsNullOrEmpty(unionName))
        {
            return ZaldeVexTools.GetStringContentFormat("alliance_ascription");
        }
        else
        {
            return ZaldeVexTools.GetStringContentFormat("alliance_name_tips", unionName);
        }

    }

    public override string GetUnionShortName()
    {
        return unionShortName;
    }

    /// <summary>
    /// Returns null when unionIcon names no Iconlist entry, so callers must handle a missing flag.
    /// </summary>
    public override Sprite GetUnionFlag()
    {
        Iconlist iconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(unionIcon);
        if (iconList != null)
        {
            return AResource.LoadSpriteFromPrefab(iconList.foldername, iconList.uID);
        }
        return null;
    }

    /// <summary>
    /// NPC-held cities are natural. Any other city is allys only when its nonzero unionId equals
    /// the player's; a city with unionId 0 counts as emeny even if the player also has no union.
    /// </summary>
    public override WorldObjectBelong GetBelong()
    {
        if (cityState != CityState.Occupy_Npc)
        {
            UserInfo info = ANetModulesDataAtlas.userInfo;
            if (this.unionId != 0)
            {
                if (this.unionId == info.unionId)
                {
                    return WorldObjectBelong.allys;
                }
                else
                {
                    return WorldObjectBelong.emeny;
                }
            }
            else
            {
                return WorldObjectBelong.emeny;
            }
        }
        else
        {
            return WorldObjectBelong.natural;
        }

    }

    public override long GetUnionId()
    {
        return unionId;
    }

    /// <summary>
    /// Shows exactly the levelroot child whose name equals the config's worldbuildingid and hides
    /// the rest; if no child matches, all are hidden.
    /// </summary>
    public override void SetOutlook()
    {
        Npccity npcCity = ADataAtlasManager.GetDataWithTypeById<Npccity>(dataKey);
        string worldbuildingid = npcCity.worldbuildingid;
        Transform levelRoot = linkedTransform.FindChild("levelroot");
        int n = levelRoot.childCount;
        for (int i = 0; i < n; i ++)
        {
            Transform child = levelRoot.GetChild(i);
            if (child.name == worldbuildingid)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    public static void Initialize()
    {
        
    }

    protected bool needUpdateMesh = true;
    public static void RegisterDelegate()
    {
        GameTimerManager.AddFrameDelegateFunc(GameTimerType.UnionCity, UpdateEveryFrame);
    }

    /// <summary>
    /// Parses the timer's databaseId with long.Parse, which throws on non-numeric keys, finds that
    /// world object and forwards the timer to its UI only if it is a WorldUnionCity with a UI
    /// component. Returns false on every path, including when the map logic or object is absent.
    /// </summary>
    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (AWorldMapLogic.instance != null)
        {
            long dataBaseId = long.Parse(timer.databaseId);
            WorldBaseObject worldBaseObject;
            AWorldMapLogic.instance.worldObejctDic.TryGetValue(dataBaseId, out worldBaseObject);
            if (worldBaseObject != null)
            {
                WorldUnionCity cell = worldBaseObject as WorldUnionCity;
                if (cell != null && cell.worldUICompoent != null)
                {
                    cell.worldUICompoent.RefreshGameTimer(timer);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// userData must hold a WorldUnionCity, as the cast throws otherwise. While the state is
    /// CanOccupy or Discard it refreshes the Construction_Time binding and returns false; in any
    /// other state it returns true without refreshing.
    /// </summary>
    public static bool OnFrameDelegate(GameTimer timer)
    {
        WorldUnionCity city = (WorldUnionCity)timer.userData;
        WorldBuildingState state = city.GetBuildingState();
        if (state == WorldBuildingState.CanOccupy || state == WorldBuildingState.Discard)
        {
            if (city.worldUICompoent != null)
            {
                city.worldUICompoent.RefreshDataBind("Construction_Time");
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    //发送"占领"消息
    public void SendSetUnionMainOrDiscardMessage(int type)
    {
        // The first delegate writes the body: message id, the linked tile's coordinate encoded as
        // one int, then type truncated to a single byte; the second callback only logs.
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            int pos = MapTool.Coordinate2Position(this.linkedTile.tilePos);
            writer.WriteInt32(LINE_SET_UNION_MAIN_OR_DISCARD);
            writer.WriteInt32(pos);
            writer.WriteByte((byte)type);
        }, () =>
        {
            ADebug.Log("SendSetUnionMainOrDiscardMessage message has been send");
        });
    }

    //读取
    [NetAttribute(NetChannel.Game, NetType.resp, LINE_SET_UNION_MAIN_OR_DISCARD)]
    public static void ReadOccupyMessage(NetStream reader)
    {
        // Only a status byte of 0 marks the world map dirty; any other value is ignored.
        int sucess = reader.ReadByte();
        if (sucess == 0)
        {
            AWorldMapLogic.instance.SetMapDirty();
        }
    }

    /// <summary>
    /// Finish handler for the same message id; nothing more happens once the response is read.
    /// </summary>
    [NetAttribute(NetChannel.Game, NetType.finish, LINE_SET_UNION_MAIN_OR_DISCARD)]
    public static void ReadOccupyMessage()
    {

    }

    /// <summary>
    /// Rebuilds when needUpdateMesh is set, destroying the previous mesh first because Unity meshes
    /// are not freed by garbage collection alone; otherwise returns the cached one.
    /// </summary>
    public Mesh GetMesh(RangeColor rColor)
    {
        if (needUpdateMesh)
        {
            if (mesh != null)
            {
                UnityEngine.Object.Destroy(mesh);
            }
            mesh = CreateRangeMesh(rColor);
        }
        return mesh;
    }

    /// <summary>
    /// Stores the new half-extents; needUpdateMesh is raised when both components differ from the
    /// stored ones or when no mesh exists yet.
    /// </summary>
    protected void UpdateRange(float rx, float ry)
    {
        if((rx != range.x && ry != range.y) || mesh == null)
        {
            needUpdateMesh = true;
        }
        range.x = rx;
        range.y = ry;
    }

    /// <summary>
    /// Builds only the border ring of a (width+1) by (height+1) isometric tile grid, one rhombus
    /// with four UVs per tile. With range (3, 2), width is 6 and height is 4: the first loop emits
    /// the edges i = 0 and i = 6 with 5 tiles each, the second the 5 inner tiles of edges j = 0 and
    /// j = 4, giving 20 tiles, the perimeter of a 7 by 5 grid.
    /// </summary>
    public Mesh CreateRangeMesh(RangeColor rColor, bool iscenter = true)
    {
        float border = 6;
        // The texture's V axis is split into 12 rows, two per color band, and U into quarters: A
        // parts use the upper row of a band, B parts the lower. When (int)rColor is 0, colorBorder
        // is 5, so the rows run 10/12 to 11/12 and 11/12 to 1; values 0 to 5 keep V within 0 to 1.
        float colorBorder = border - (int)rColor - 1;
        float uvColorLeftY = (2*colorBorder)/(2 * border);
        float uvColorRightY = (2*colorBorder+1)/(2 * border);
        float uvColorBottomY = (2*colorBorder+2)/(2 * border);

        //左上  简记为顺时针  左上  左下  右下  右上
        Vector2 colorPartA1LU = new Vector2(0, uvColorLeftY);
        // A1 to A4 are the four quarter-width cells of the upper row, B1 to B4 those of the lower
        // row; the loops below pick one per tile by its place on the ring.
        Vector2 colorPartA1LB = new Vector2(0, uvColorRightY);
        Vector2 colorPartA1RB = new Vector2(0.25f, uvColorRightY);
        Vector2 colorPartA1RU = new Vector2(0.25f, uvColorLeftY);
        Vector2[] colorPartA1 = { colorPartA1LU, colorPartA1LB, colorPartA1RB, colorPartA1RU };

        Vector2 colorPartA2LU = new Vector2(0.25f, uvColorLeftY);
        Vector2 colorPartA2LB = new Vector2(0.25f, uvColorRightY);
        Vector2 colorPartA2RB = new Vector2(0.5f, uvColorRightY);
        Vector2 colorPartA2RU = new Vector2(0.5f, uvColorLeftY);
        Vector2[] colorPartA2 = { colorPartA2LU, colorPartA2LB, colorPartA2RB, colorPartA2RU };

        Vector2 colorPartA3LU = new Vector2(0.5f, uvColorLeftY);
        Vector2 colorPartA3LB = new Vector2(0.5f, uvColorRightY);
        Vector2 colorPartA3RB = new Vector2(0.75f, uvColorRightY);
        Vector2 colorPartA3RU = new Vector2(0.75f, uvColorLeftY);
        Vector2[] colorPartA3 = { colorPartA3LU, colorPartA3LB, colorPartA3RB, colorPartA3RU };

        Vector2 colorPartA4LU = new Vector2(0.75f, uvColorLeftY);
        Vector2 colorPartA4LB = new Vector2(0.75f, uvColorRightY);
        Vector2 colorPartA4RB = new Vector2(1f, uvColorRightY);
        Vector2 colorPartA4RU = new Vector2(1f, uvColorLeftY);
        Vector2[] colorPartA4 = { colorPartA4LU, colorPartA4LB, colorPartA4RB, colorPartA4RU };

        Vector2 colorPartB1LU = new Vector2(0, uvColorRightY);
        Vector2 colorPartB1LB = new Vector2(0, uvColorBottomY);
        Vector2 colorPartB1RB = new Vector2(0.25f, uvColorBottomY);
        Vector2 colorPartB1RU = new Vector2(0.25f, uvColorRightY);
        Vector2[] colorPartB1 = { colorPartB1LU, colorPartB1LB, colorPartB1RB, colorPartB1RU };

        Vector2 colorPartB2LU = new Vector2(0.25f, uvColorRightY);
        Vector2 colorPartB2LB = new Vector2(0.25f, uvColorBottomY);
        Vector2 colorPartB2RB = new Vector2(0.5f, uvColorBottomY);
        Vector2 colorPartB2RU = new Vector2(0.5f, uvColorRightY);
        Vector2[] colorPartB2 = { colorPartB2LU, colorPartB2LB, colorPartB2RB, colorPartB2RU };

        Vector2 colorPartB3LU = new Vector2(0.5f, uvColorRightY);
        Vector2 colorPartB3LB = new Vector2(0.5f, uvColorBottomY);
        Vector2 colorPartB3RB = new Vector2(0.75f, uvColorBottomY);
        Vector2 colorPartB3RU = new Vector2(0.75f, uvColorRightY);
        Vector2[] colorPartB3 = { colorPartB3LU, colorPartB3LB, colorPartB3RB, colorPartB3RU };

        Vector2 colorPartB4LU = new Vector2(0.75f, uvColorRightY);
        Vector2 colorPartB4LB = new Vector2(0.75f, uvColorBottomY);
        Vector2 colorPartB4RB = new Vector2(1f, uvColorBottomY);
        Vector2 colorPartB4RU = new Vector2(1f, uvColorRightY);
        Vector2[] colorPartB4 = { colorPartB4LU, colorPartB4LB, colorPartB4RB, colorPartB4RU };

        // These count tile steps, so each edge holds one more tile than its step count.
        int width = 2 * (int)range.x;
        int height = 2 * (int)range.y;

        Mesh mesh = new Mesh();

        float tileWidth = ATiledMap.Instance.worldMap.tilewidth;
        float tileHeight = ATiledMap.Instance.worldMap.tileheight;
        List<Vector3> vtxList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<int> indexList = new List<int>();
        int indexStart = 0;
        int widthCtrl = 0;
        int[] option1 = new int[] { 0, width };
        foreach (int i in option1)
        {
            // Tiles lie on isometric axes: x = (j - i) * tileWidth / 2 and y = -(j + i) *
            // tileHeight / 2; with iscenter the whole ring moves up by height * tileHeight / 2.
            float titleOffsetX = -i * tileWidth / 2;
            float titleOffsetY = -i * tileHeight / 2;
            for (int j = 0; j <= height; j++)
            {
                int tmpheight = j;
                Vector2 weeps = new Vector2(tmpheight * tileWidth / 2 + titleOffsetX, -tmpheight * tileHeight / 2 + titleOffsetY);

                if(iscenter)
                {
                    weeps = new Vector2(tmpheight * tileWidth / 2 + titleOffsetX, -tmpheight * tileHeight / 2 + titleOffsetY + height * tileHeight / 2);
                }

                Vector2[] vt2 = new Vector2[4];
                // Edge i = 0 uses A3 at j = 0, A1 at j = height and A2 between; edge i = width
                // uses B1, B3 and B2 in the same places. When width is 0 both branches run and the
                // B choice wins.
                if (i == 0)
                {
                    for (int k = 0; k < vt2.Length; k++)
                    {
                        if (tmpheight == 0)
                        {
                            vt2[k] = colorPartA3[k];
                        }
                        else if (tmpheight == height)
                        {
                            vt2[k] = colorPartA1[k];
                        }
                        else
                        {
                            vt2[k] = colorPartA2[k];
                        }
                    }
                }

                if (i == width)
                {
                    for (int k = 0; k < vt2.Length; k++)
                    {
                        if (tmpheight == 0)
                        {
                            vt2[k] = colorPartB1[k];
                        }
                        else if (tmpheight == height)
                        {
                            vt2[k] = colorPartB3[k];
                        }
                        else
                        {
                            vt2[k] = colorPartB2[k];
                        }
                    }
                }

                // UVs are appended in the same tile order as the vertices the helper adds, keeping
                // one UV per vertex as the mesh needs.
                for (int k = 0; k < vt2.Length; k++)
                {
                    uvList.Add(vt2[k]);
                }

                // indexStart is passed by ref so the running vertex offset carries from one tile
                // to the next.
                ZaldeVexTools.AddRhombusTile(weeps, vtxList, indexList, vt2, tileWidth, tileHeight, ref indexStart);

            }

        }


        int[] option2 = new int[] { 0, height };
        // Covers the inner tiles of edges j = 0 and j = height, skipping i = 0 and i = width
        // already drawn above; if height is 0 both tests below match and B4 overwrites A4.
        for (int i = 1; i < width; i++)
        {
            int tmpheight = i;
            float titleOffsetX = -tmpheight * tileWidth / 2;
            float titleOffsetY = -tmpheight * tileHeight / 2;
            foreach (int j in option2)
            {

                widthCtrl = j;
                Vector2 weeps = new Vector2(widthCtrl * tileWidth / 2 + titleOffsetX, -widthCtrl * tileHeight / 2 + titleOffsetY);
                if (iscenter)
                {
                    weeps = new Vector2(widthCtrl * tileWidth / 2 + titleOffsetX, -widthCtrl * tileHeight / 2 + titleOffsetY + height * tileHeight / 2);
                }

                Vector2[] vt2 = new Vector2[4];

                if (widthCtrl == 0)
                {
                    for (int k = 0; k < vt2.Length; k++) vt2[k] = colorPartA4[k];
                }

                if (widthCtrl == height)
                {
                    for (int k = 0; k < vt2.Length; k++) vt2[k] = colorPartB4[k];
                }


                for (int k = 0; k < vt2.Length; k++)
                {
                    uvList.Add(vt2[k]);
                }

                ZaldeVexTools.AddRhombusTile(weeps, vtxList, indexList, vt2, tileWidth, tileHeight, ref indexStart);

            }
        }

        // Vertices are assigned before triangles because Unity checks the triangle indices against
        // the current vertex count.
        mesh.vertices = vtxList.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.triangles = indexList.ToArray();

        return mesh;

    }

    /// <summary>
    /// Answers UI queries about the currently selected world object, which the assert requires to
    /// be a WorldUnionCity. State 0 tests Locked, 1 Open and 4 Occupied; 2 and 3 need Fighting with
    /// a nonzero owner that is another union or the player's union respectively. Any other number
    /// returns true.
    /// </summary>
    public static bool CityStateInner(int state)
    {
        WorldUnionCity curCity = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
        ADebug.Assert(curCity != null, "CityState仅能用于NPC城市");

        if(state == 0)
        {
            return (curCity.newCityState == NewCityState.Locked);
        }
        else if(state == 1)
        {
            return (curCity.newCityState == NewCityState.Open);
        }
        else if(state == 2)
        {
            if(curCity.newCityState == NewCityState.Fighting)
            {
                return (curCity.unionId != 0 && curCity.unionId != ANetModulesDataAtlas.userInfo.unionId);
            }
            return false;
        }
        else if(state == 3)
        {
            if (curCity.newCityState == NewCityState.Fighting)
            {
                return (curCity.unionId != 0 && curCity.unionId == ANetModulesDataAtlas.userInfo.unionId);
            }
            return false;
        }
        else if(state == 4)
        {
            return (curCity.newCityState == NewCityState.Occupied);
        }

        return true;

    }
}

/// <summary>
/// Battle report read after a city's battle-over flag: union name, leader name, then a count
/// followed by that many name and kill-count pairs.
/// </summary>
public class Conquerer
{
        public List<AttackerDamage> attackerDamages = new List<AttackerDamage>();
        public string unionName;
        public string leaderName;

        public class AttackerDamage
        {
            public string playerName;
            public int killCount;

            public void ReadFromNet(NetStream reader)
            {
                playerName = reader.ReadString16();
                killCount = reader.ReadInt32();
            }
        }

        public void ReadFromNet(NetStream reader)
        {
            unionName = reader.ReadString16();
            leaderName = reader.ReadString16();
            int count = reader.ReadInt32();
            // Entries are appended without clearing, which relies on each read using a fresh
            // instance, as WorldUnionCity.ReadFromNet does.
            for(int i = 0; i < count; i ++)
            {
                AttackerDamage hurt = new AttackerDamage();
                hurt.ReadFromNet(reader);
                attackerDamages.Add(hurt);
            }
                
        }
}
