/*
 * Pools the scene objects for one world-map entity: a building GameObject plus an optional
 * occupation label. Initialize builds the building object once, inactive and parented under the
 * map's building root, and creates the single shared label root the first time it is needed.
 * OnUsed binds the cell to a WorldBaseObject, places its views and activates them, and OnUnUsed
 * hides them and clears the links again, so one cell can serve many map objects in turn. Destory
 * releases the GameObjects for good. The static label root and offset are shared by every cell.
 */
using System;
using UnityEngine;
using Framework;

//这个类型用来描述,存储的地图上的WorldObject的缓冲数据,
//包含一个GameObject以及它对应的UI信息
//初始化的时候 默认他的缓存池是空的

public class WorldBufferCell
{
    /// <summary>
    /// 文字显示UI显示的父物体。
    /// 因为要按顺序显示各个不同的地方，必须统一一个父物体
    /// </summary>
    public static Transform uiLabelRoot;
    /// <summary>
    /// Label的偏移
    /// </summary>
    public static Vector2 offset;

    /// <summary>
    /// Bufferc层level的一个ID，因为不会动态的删除，所以WorldBufferCellLevel放在字典里面
    /// 这个GUID通过类型获得，比如BaseCamp可能就是BaseCamp1，BaseCamp2 之类的ID
    /// </summary>
    public string bufferCellID;
    /// <summary>
    /// This is the prefab path used as the pool key. It is set even when the prefab fails to load,
    /// so the cell is still filed under its type's lists.
    /// </summary>
    public string typeString;
    /// <summary>
    /// 对应的地图单元的GameObject（大本营的模型之类的）
    /// </summary>
    public Transform objectTranform;

    /// <summary>
    /// 对应的地图单元的地图的文字部分的信息
    /// </summary>
    public Transform UITransform;

    //关联的WorldObject
    public WorldBaseObject linkedWorldObject;

    //UI是否加载
    public bool loadUI;

    /// <summary>
    /// 初始化世界地图块
    /// </summary>
    /// <param name="typestr">Typestr.</param>
    public void Initialize(string typestr)
    {
        // Offset is static, so each Initialize rewrites it for all cells. It shifts objects down
        // by half a tile: a tile height of 64 gives y = -32.
        offset.x = 0;
        offset.y = -(float)(ATiledMap.Instance.worldMap.tileheight / 2d);

        //这个判断是保证各种同种type的世界物体的Parent,是我定义的默认的Parent
        if (objectTranform == null)
        {
            GameObject go;

			// The literal "noShowing" type gets an empty GameObject that carries only the event
			// and button components, instead of a prefab instance.
			if (typestr == "noShowing")
			{
				go = new GameObject();
				go.AddComponent<WorldObjectCommonEventLogic> ();
				go.AddComponent<WorldBuildingButton>();
			}
			else
			{
				GameObject prefab = AResource.Load<GameObject>(typestr);
                if (prefab == null)
                {
                    // Returning here leaves objectTranform null, which OnUsed treats as a cue to
                    // try loading the prefab again.
                    Debug.LogError(string.Format("can not find:{0}.prefab", typestr));
                    typeString = typestr;
                    return;
                }
                //减少延时设置SetActive true 导致的卡顿
                go = Tools.InActiveInstantiate(prefab);
			}

            objectTranform = go.transform;

            objectTranform.SetParent(ATiledMap.Instance.buildingRoot.transform);
            objectTranform.localScale = Vector3.one;
        }

        //这个判断保证数传造型的UntiyUI的父节点
        if (uiLabelRoot == null)
        {
            // This root is created once for all cells. Labels from every cell are parented here so
            // they share one draw order under the world UI root.
            GameObject o = new GameObject("uiLabelRoot", new System.Type[] { typeof(UIDepth), typeof(RectTransform) });

            o.layer = ALayerMask.UI;
            o.transform.SetParent(AWorldMapLogic.instance.worldUIRoot);
            uiLabelRoot = o.transform;
            uiLabelRoot.localScale = Vector3.one;

            UIDepth depth = o.gameObject.GetComponent<UIDepth>();
            depth.order = -5;
            // As the first sibling, it renders before the other children of the world UI root.
            uiLabelRoot.SetAsFirstSibling();
        }


        typeString = typestr;

    }

    /// <summary>
    /// 把当前的WorldBufferCell使用,
    /// 主要是表示使用这个建筑，需要将缓存池停止添加删除建筑
    /// </summary>
    public void OnUsed(WorldBaseObject objectInfo)
    {
        if (objectInfo.linkedTile.tilePos == new Vector2(68, 55))
        {
            ADebug.Log("catch");
        }
        // Both directions of the link are set here, and OnUnUsed clears them together.
        linkedWorldObject = objectInfo;

        objectInfo.objectBufferCell = this;

        if (linkedWorldObject != null)
        {
            loadUI = linkedWorldObject.NeedLoadUI();
        }
        //这个部分是刷物体的部分
        Vector3 worldPosition = objectInfo.linkedTile.worldPosition + offset;
        // This lazily rebuilds the object for cells whose object was destroyed or whose prefab
        // failed during Initialize. A failure here only logs the type string.
        if (objectTranform == null)
        {
            try
            {
                GameObject go;

                if (typeString == "noShowing")
                {
                    go = new GameObject();
                    go.AddComponent<WorldObjectCommonEventLogic>();

                    go.AddComponent<WorldBuildingButton>();
                }
                else
                {
                    GameObject prefab = AResource.Load<GameObject>(typeString);
                    //减少延时设置SetActive true 导致的卡顿
                    go = Tools.InActiveInstantiate(prefab);
                }

                objectTranform = go.transform;

                objectTranform.SetParent(ATiledMap.Instance.buildingRoot.transform);
                objectTranform.localScale = Vector3.one;
            }
            catch (Exception e)
            {
                ADebug.LogError("typeString: " + typeString);
            }
        }


        try
        {
            // If activation fails, only the tile position of the object being shown is logged.
            objectTranform.gameObject.SetActive(true);
        }
        catch (Exception e)
        {
            ADebug.LogError("tilePos: " + objectInfo.linkedTile.tilePos);
        }
        objectTranform.localPosition = worldPosition;
        //这个部分是刷数字的部分
        if (loadUI==true)
        {
            // The label is created the first time an object that needs UI uses this cell, and it
            // is reused after that.
            if (UITransform == null)
            {
                GameObject prefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/OccupationLabel");

                GameObject go = GameObject.Instantiate(prefab);
                UITransform = go.transform;
                UITransform.SetParent(uiLabelRoot);
                UITransform.localScale = Vector3.one;
            }

			// Depth is flattened to zero before the position is converted to UI coordinates.
			worldPosition = new Vector3 (worldPosition.x, worldPosition.y, 0);

			UITransform.localPosition = ZaldeVexTools.WorldToUI(worldPosition);
            ViewOccupationLabelLogic buildingName = UITransform.GetComponent<ViewOccupationLabelLogic>();
            buildingName.linkedWorldObject = objectInfo;
            buildingName.RefreshDataBind();
            buildingName.StartEnd();
            UITransform.gameObject.SetActive(true);
        }

		// While the player's own city is being moved, its building and label stay hidden even
		// though the cell is in use.
		if (objectInfo.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY &&
		    objectInfo.GetBelong () == WorldBaseObject.WorldObjectBelong.mine &&
		    AWorldMapLogic.isMoving2NewCity) {

			ADebug.Log ("隐藏起来" + objectInfo.linkedTile.tilePos);
			
			objectTranform.gameObject.SetActive (false);
			UITransform.gameObject.SetActive (false);
		}
    }

    /// <summary>
    /// 把当前的WorldBufferCell 扔到未使用的池子里
    /// </summary>
    public void OnUnUsed()
    {
        if (objectTranform != null)
        {
            objectTranform.gameObject.SetActive(false);
        }

        if (UITransform != null)
        {
            UITransform.gameObject.SetActive(false);
        }

        if (linkedWorldObject != null)
        {
            // Clears the world object's references so it no longer points at views that will be
            // handed to another object.
            linkedWorldObject.objectBufferCell = null;
			linkedWorldObject.linkedTransform = null;
			linkedWorldObject.worldUICompoent = null;
        }
        linkedWorldObject = null;

    }

    /// <summary>
    /// 销毁这个 buffercell 干掉上面的 GameObject以及Transform之后，把GameObject 和 Transform设置为Null
    /// </summary>
    public void Destory()
    {
        // Nulling the fields lets OnUsed recreate the views if the cell is reused later.
        if (objectTranform != null)
        {
            GameObject.Destroy(objectTranform.gameObject);
            objectTranform = null;
        }
        if (UITransform != null)
        {
            GameObject.Destroy(UITransform.gameObject); 
            UITransform = null;
        }


    }

    /// <summary>
    /// 为当前GameObject设置Type,设置对应的UI显示的部分.
    /// </summary>
    /// <returns>The prefeb.</returns>
    /// <param name="typeString">Type string.</param>
    private Transform SetObjectTranform(string typeString)
    {
        // Chooses between an empty "noShowing" object and a prefab instance by the same rule as
        // Initialize.
        GameObject go;

        //这部分就是一个管理建筑本体的MVC 部分了

        if (typeString == "noShowing")
        {
            go = new GameObject();
            go.AddComponent<WorldObjectCommonEventLogic>();
            go.AddComponent<WorldBuildingButton>();
        }
        else
        {
            GameObject prefab = AResource.Load<GameObject>(typeString);
            go = Tools.InActiveInstantiate(prefab);
        }
        objectTranform.SetParent(ATiledMap.Instance.buildingRoot.transform);
        objectTranform.localScale = Vector3.one;

        return go.transform;
    }
}
