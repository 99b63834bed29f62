/*
 * Packs up to four consecutive non-fog map layers into one mesh drawn with a multi-texture shader.
 * CreateGrid gives each layer the texture slot layerIndex % 4: slot 3 makes a new submesh, and
 * every other slot reuses the last grid stored under the same grid key. gridDic gets one entry per
 * layer, so a shared grid appears in it several times. SetEachLayerGridData and UpdateGirdUV read
 * that list from its end, treating entry Count - 1 - i as layer i. LoadMapData must run before
 * CreateGrid so that the shader is loaded.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ATiledMapOptimize : ATiledMap 
{
    /// <summary>
    /// Number of layers per shared mesh; a layer's slot is layerIndex % TextureCount.
    /// </summary>
    public const int TextureCount = 4;
    protected static Shader multiTextureDefaultShader;

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 得到支持贴图数量
    /// </summary>
    public static int GetMaxTextureUnitCount()
    {
        // On Android the limit is read through JNI: glGetIntegerv writes
        // GL_MAX_TEXTURE_IMAGE_UNITS into a one-element IntBuffer, and element 0 is returned. Any
        // exception falls back to 2, and other platforms get TextureCount without a query.
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (var gles = new AndroidJavaClass("android.opengl.GLES20"))
                {
                    using (var intBuffer = new AndroidJavaClass("java.nio.IntBuffer"))
                    {
                        var result = intBuffer.CallStatic<AndroidJavaObject>("allocate", 1);
                        var max_image_units = gles.GetStatic<int>("GL_MAX_TEXTURE_IMAGE_UNITS");

                        gles.CallStatic("glGetIntegerv", max_image_units, result);
                        return result.Call<int>("get", 0);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            ADebug.LogError("GetMaxTextureUnitCount" + e.Message);
            return 2;
        }
        return TextureCount;
    }

    protected override void LoadMapData()
    {
        base.LoadMapData();
        // Loaded after base.LoadMapData; CreateGrid assigns this shader to every new submesh.
        multiTextureDefaultShader = Shader.Find("Unlit/ETC/Transparent MultiTexture Vertex Colored");
    }

    /// <summary>
    /// 创建grid
    /// </summary>
    protected override void CreateGrid(int layerIndex, Vector2 gridCoord, Shader fogShader = null)
    {
        // Fog layers keep the base behaviour and are not packed.
        if (fogShader != null)
        {
            base.CreateGrid(layerIndex, gridCoord, fogShader);
            return;
        }
        long girdKey = MapTool.MakeKey(gridCoord);
        var _worldMapLayer = worldMap.layers[layerIndex];

        GameObject girdGO = null;
        Grid _grid = null;
        
        // Example: layer 6 gives idx 2, so its textures go to "_MainTex2" and "_Alpha2".
        int idx = layerIndex % TextureCount;
        
        // Slot 3 starts a fresh Submesh instance. Setting the shader on sharedMaterial changes the
        // material shared by every renderer that uses it.
        if (idx == TextureCount - 1)
        {
            girdGO = Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/WorldMap/Submesh"));
            girdGO.transform.parent = layerRoots[layerIndex].transform;
            girdGO.transform.localPosition = Vector3.zero;

            _grid = new Grid(gridCoord, girdGO.transform);
            _grid.transform.GetComponent<MeshRenderer>().sharedMaterial.shader=multiTextureDefaultShader;

            _grid.SetSharedMaterialTexture("_MainTex" + idx, _worldMapLayer.layerTextureName);
            _grid.SetSharedMaterialTexture("_Alpha" + idx, _worldMapLayer.layerAlphaTextureName);
            _grid.SetWorldPosition();
            _grid.SetVisible(false);
            
            
        }
        else
        {
            // Other slots reuse the last grid already stored for this key, so gridDic must hold a
            // non-empty list for girdKey here, or the indexer throws.
            var count = gridDic[girdKey].Count;
            _grid = gridDic[girdKey][count - 1];
            girdGO = _grid.transform.gameObject;
            _grid.SetSharedMaterialTexture("_MainTex" + idx, _worldMapLayer.layerTextureName);
            _grid.SetSharedMaterialTexture("_Alpha" + idx, _worldMapLayer.layerAlphaTextureName);
        }
        // The grid is appended for every layer, even when reused, so the list length matches the
        // number of layers created for the key.
        if (gridDic.ContainsKey(girdKey))
        {
            gridDic[girdKey].Add(_grid);
        }
        else
        {
            List<Grid> list = new List<Grid>();
            list.Add(_grid);
            gridDic.Add(girdKey, list);
        }
        _grid.UpdateUVMutiTexture(layerIndex, worldMap, idx);
    }

    protected override void SetEachLayerGridData(List<Grid> gridList, Vector2 newGrid)
    {
        for (int j = 0; j < gridList.Count; ++j)
        {
            // Reads the list from its end: with 4 entries, j = 0 updates entry 3 as layer 0. A
            // grid shared by several layers is updated once per layer.
            var grid = gridList[gridList.Count - j - 1];
            grid.UpdateNewData(newGrid);
            grid.SetWorldPosition();
            int idx = j % TextureCount;
            grid.UpdateUVMutiTexture(j, worldMap, idx);   
        }
    }

    public override void UpdateGirdUV(long girdKey, int layerIndex)
    {
        if (gridDic.ContainsKey(girdKey))
        {
            int idx = layerIndex % TextureCount;
            var girdList = gridDic[girdKey];
            // Same reversed mapping as SetEachLayerGridData: layer 1 of a 5-entry list is entry 3.
            var _grid = girdList[girdList.Count - layerIndex - 1];
            _grid.UpdateUVMutiTexture(layerIndex, worldMap, idx);
        }        
    }


}
