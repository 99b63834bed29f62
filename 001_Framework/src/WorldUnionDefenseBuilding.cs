/*
 * Models a union defence building on the world map that shows its attack range and plays a hit
 * effect. ReadFromNet decodes the base record and then two integers for the range, which feed the
 * cached outline mesh built by GetMesh and CreateRangeMesh. Attack notices arrive in two steps:
 * the response handler records the attacked tile key and troop id in WorldMapParams and flags
 * whether a union tower sits there, and the finish handler reads that shared state to play the
 * effect on the building and on the attacking army's line.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;


public class WorldUnionDefenseBuilding : WorldUnionBaseBuilding

{
    /// <summary>
    /// Message id shared by the response and finish handlers below.
    /// </summary>
    const int LINE_ATTACK_INFO = 10041;

    /// <summary>
    /// Half-extent in tiles, truncated and doubled by CreateRangeMesh.
    /// </summary>
    public Vector2 range;

    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);

        // The range arrives as two int32 values after the base record, so it is always whole tiles
        // here.
        float rx = reader.ReadInt32();
        float ry = reader.ReadInt32();
        UpdateRange(rx, ry);

        ClassifyTroops();
    }

    public override UnityEngine.Vector2 GetArea()
    {
        return Vector2.one;
    }

    public override string GetPrefabPath()
    {
        // The prefab name is the building's dataKey itself.
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }

    public override string GetIconID()
    {
        return base.GetIconID();
    }

    /// <summary>
    /// Does nothing without a UI component; otherwise parents a fresh effect at that component's
    /// origin and schedules its destruction after one second, so each hit gets its own short-lived
    /// copy.
    /// </summary>
    public void SetAttackEffect()
    {
        if (worldUICompoent != null)
        {
            string effectPath = "default/Game/Prefabs/WorldMap/armyAttacked";
            GameObject icon = Object.Instantiate(AResource.Load<Object>(effectPath)) as GameObject;
            icon.transform.SetParent(worldUICompoent.transform);
            icon.transform.localPosition = Vector2.zero;
            Object.Destroy(icon, 1);
        }
    }

    /// <summary>
    /// Runs first for each attack notice: it only records the attacked tile key and army key and
    /// raises unionTowerAttack when that tile holds a union tower, leaving the visuals to the
    /// finish handler.
    /// </summary>
    [NetAttribute(NetChannel.World, NetType.resp, LINE_ATTACK_INFO)]
    public static void ReadAttackInfo(NetStream reader)
    {
        int attackPos = reader.ReadInt32(); //被攻击位置
        long lineKey = reader.ReadInt64();  //攻击军队key
        int times = reader.ReadInt32();     //次数信息 
        WorldMapParams.readAttackInfoTroopsId = lineKey;

        //计算被攻击位置的信息  在显示时显示攻击目标被攻击动画效果
        Vector2 tilePos = MapTool.Position2Coordinate(attackPos);
        // Converts the encoded position back to tile coordinates and then to the key tileInfoDic
        // uses.
        long key = MapTool.MakeKey(tilePos);
        WorldMapParams.readAttackInfoKey = key;

        if(AWorldMapLogic.instance.tileInfoDic.ContainsKey(key))
        {
            TileInfo tileInfo = AWorldMapLogic.instance.tileInfoDic[key];
            if(tileInfo.worldObject != null && tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_TOWER)
            {
                WorldMapParams.unionTowerAttack = true;
            }
        }
    }

    /// <summary>
    /// Runs after the response; the flag is cleared before acting so one notice plays the effect
    /// once.
    /// </summary>
    [NetAttribute(NetChannel.World, NetType.finish, LINE_ATTACK_INFO)]
    public static void ReadAttackInfo()
    {
        //显示攻击效果
        if(WorldMapParams.unionTowerAttack)
        {
            WorldMapParams.unionTowerAttack = false;
            // Looks up the tile by the key saved in the response handler, so it relies on that
            // tile still being in tileInfoDic.
            TileInfo tileInfo = AWorldMapLogic.instance.tileInfoDic[WorldMapParams.readAttackInfoKey];
            WorldUnionDefenseBuilding defenseBuilding = tileInfo.worldObject as WorldUnionDefenseBuilding;
            defenseBuilding.SetAttackEffect();

            // The army line is optional; nothing is played on it when no path matches the stored
            // troop key.
            WorldExpeditionLine line = WorldExpeditionLine.GetPathWithKey(WorldMapParams.readAttackInfoTroopsId);
            if(line != null)
            {
                line.SetArmyAttacked();
            }
        }

    }

    protected bool needUpdateMesh = true;
    protected Mesh mesh;
    /// <summary>
    /// When needUpdateMesh is set the old mesh is destroyed before the rebuild; otherwise the
    /// cached mesh is returned.
    /// </summary>
    public Mesh GetMesh(RangeColor rColor)
    {
        if (needUpdateMesh)
        {
            if (mesh != null)
            {
                Object.Destroy(mesh);
            }
            mesh = CreateRangeMesh(rColor);
        }
        return mesh;
    }

    /// <summary>
    /// Raises needUpdateMesh when both components change or no mesh exists yet, then stores the
    /// range.
    /// </summary>
    protected void UpdateRange(float rx, float ry)
    {
        if ((rx != range.x && ry != range.y) || mesh == null)
        {
            needUpdateMesh = true;
        }
        range.x = rx;
        range.y = ry;
    }

    /// <summary>
    /// Emits one rhombus per border tile of a (2x+1) by (2y+1) grid, x and y being the truncated
    /// range. A range of 1 by 1 gives a 3 by 3 grid and 8 tiles: 3 on each of edges i = 0 and i = 2
    /// from the first loop, and 1 inner tile on each of edges j = 0 and j = 2 from the second.
    /// </summary>
    public Mesh CreateRangeMesh(RangeColor rColor, bool iscenter = true)
    {
        float border = 6;
        // Picks a color band in a texture split into 12 V rows: with (int)rColor 2, colorBorder is
        // 3, so the upper row spans 6/12 to 7/12 and the lower 7/12 to 8/12.
        float colorBorder = border - (int)rColor - 1;
        float uvColorLeftY = (2 * colorBorder) / (2 * border);
        float uvColorRightY = (2 * colorBorder + 1) / (2 * border);
        float uvColorBottomY = (2 * colorBorder + 2) / (2 * border);

        //左上  简记为顺时针  左上  左下  右下  右上
        Vector2 colorPartA1LU = new Vector2(0, uvColorLeftY);
        // A parts sample the upper row and B parts the lower, each in one of four U quarters.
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
            // Each index step moves half a tile along the isometric axes; iscenter lifts the ring
            // by height * tileHeight / 2.
            float titleOffsetX = -i * tileWidth / 2;
            float titleOffsetY = -i * tileHeight / 2;
            for (int j = 0; j <= height; j++)
            {
                int tmpheight = j;
                Vector2 weeps = new Vector2(tmpheight * tileWidth / 2 + titleOffsetX, -tmpheight * tileHeight / 2 + titleOffsetY);

                if (iscenter)
                {
                    weeps = new Vector2(tmpheight * tileWidth / 2 + titleOffsetX, -tmpheight * tileHeight / 2 + titleOffsetY + height * tileHeight / 2);
                }

                Vector2[] vt2 = new Vector2[4];
                // A3, A1 and A2 serve edge i = 0 and B1, B3 and B2 serve edge i = width, chosen by
                // whether j is the first, last or a middle step.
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

                // One UV per vertex, in the order the helper appends vertices.
                for (int k = 0; k < vt2.Length; k++)
                {
                    uvList.Add(vt2[k]);
                }

                ZaldeVexTools.AddRhombusTile(weeps, vtxList, indexList, vt2, tileWidth, tileHeight, ref indexStart);

            }

        }


        int[] option2 = new int[] { 0, height };
        // Fills the remaining border tiles on rows j = 0 and j = height with A4 and B4, leaving
        // out the corners drawn above.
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

        // Triangles are set after vertices so Unity can check the indices against the vertex
        // count.
        mesh.vertices = vtxList.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.triangles = indexList.ToArray();

        return mesh;

    }
}
