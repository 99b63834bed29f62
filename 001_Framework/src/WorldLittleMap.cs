/*
 * Scrolls a minimap texture to track the camera: each frame, the tile under the camera centre
 * becomes a texture offset scaled by the map size read in Start.
 */
using UnityEngine;

public class WorldLittleMap : MonoBehaviour
{
    private static WorldLittleMap instance;
    public MeshRenderer littleMapRender;
    protected Vector2 mapWH;
    protected Vector2 mainUVOffest=Vector2.zero;

    public static WorldLittleMap Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

	void Start () 
    {
        ATiledMap.WorldMap worldMap = ATiledMap.Instance.worldMap;
        mapWH =new Vector2( worldMap.width, worldMap.height);
	}
    void Update()
    {
         Vector3 cameraCentenPos=  AWorldMapLogic.instance.GetCameraCenterPos();
         Vector2 tilePosf =  MapTool.World2Tile(cameraCentenPos);
         // Tile (250,100) on a 1000x500 map gives offset (-0.25,0.2); x is negated and y is not.
         mainUVOffest.x = -tilePosf.x / mapWH.x;
         mainUVOffest.y = tilePosf.y / mapWH.y;
         // Renderer.material returns this renderer's own material instance, so the shared material
         // is not changed.
         littleMapRender.material.mainTextureOffset = mainUVOffest;
    }
} 
