/*
 * Keeps per-type pools of WorldBufferCell objects, keyed by prefab path. GetBufferCell first moves
 * cells whose objects have left the viewport back to the unused list. It then grows the pool by
 * cacheCount when no unused cell is left, and finally moves the first unused cell to the used list
 * and binds it. Every cell created is also kept in totalBufferDic, which RemoveCache walks to
 * destroy them all. The instance is created lazily and loads the per-type buffering flags on first
 * access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class WorldBufferManager
{
    private static WorldBufferManager instance;
    public WorldBufferManager()
    {
    }

    /// <summary>
    /// Lazy singleton: Initialize runs once, on the first read of Instance.
    /// </summary>
    public static WorldBufferManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WorldBufferManager();
                instance.Initialize();
            }
            return instance;
        }
    }



    /// <summary>
    /// 缓存数量
    /// </summary>
    public const int cacheCount = 2;

    /// <summary>
    /// 种类配置的Key
    /// </summary>
    public const string bufferTypeConfigKey = "BufferType";

    //存放各种类型是否缓存的布尔值
    public Dictionary<string, bool> bufferTypeConfigDic = new Dictionary<string, bool>();

    //所有类型的Buffer字典
    public Dictionary<string, List<WorldBufferCell>> totalBufferDic = new Dictionary<string, List<WorldBufferCell>>();
    //已使用Buffer字典
    public Dictionary<string, List<WorldBufferCell>> usedBufferDic = new Dictionary<string, List<WorldBufferCell>>();
    //未使用Buffer字典
    public Dictionary<string, List<WorldBufferCell>> unusedBufferDic = new Dictionary<string, List<WorldBufferCell>>();

    /// <summary>
    /// 初始化是否缓存的数据
    /// </summary>
    public void Initialize()
    {
        // Each respath entry has the form name:flag. The name becomes a building prefab path and
        // the flag a bool, so "barracks:true" maps
        // "default/Game/Prefabs/WorldMap/Building/barracks" to true. Entries without exactly one
        // colon are skipped.
        Resatlasmapping resatlasmapping = ADataAtlasManager.GetDataWithTypeById<Resatlasmapping>(bufferTypeConfigKey);
        List<string> list = resatlasmapping.respath;
        for (int i = 0; i < list.Count; i++)
        {
            string[] arry = list[i].Split(':');
            if (arry.Length == 2)
            {
                string path = "default/Game/Prefabs/WorldMap/Building/" + arry[0];
                // Convert.ToBoolean accepts only "true" or "false", ignoring case; any other text
                // throws a FormatException.
                bool _bool = Convert.ToBoolean(arry[1]);

                // A repeated name overwrites the earlier flag, so the last entry wins.
                if (!bufferTypeConfigDic.ContainsKey(path))
                {
                    bufferTypeConfigDic.Add(path, _bool);
                }
                else
                {
                    bufferTypeConfigDic[path] = _bool;
                }
            }
        }
    }

    /// <summary>
    /// 初始化指定类型的世界地图格子对象.参数是类型,是Prefab的路径
    /// </summary>
    /// <param name="typestr"></param>
    public void InitializeCache(string typestr)
    {
        // Adds cacheCount new cells to the type's total list, numbering IDs from the current
        // count. A type that already has 2 cells gets typestr2 and typestr3.
        List<WorldBufferCell> list;
        int currentCount = 0;
        if (totalBufferDic.ContainsKey(typestr))
        {
            list = totalBufferDic[typestr];
            currentCount = list.Count;
        }
        else
        {
            list = new List<WorldBufferCell>();
            totalBufferDic.Add(typestr, list);
        }

        for (int i = currentCount; i < currentCount + cacheCount; i++)
        {

            WorldBufferCell bufferCell = new WorldBufferCell();
            bufferCell.bufferCellID = typestr + i;
            bufferCell.Initialize(typestr);
            // New cells go straight to the unused list, and OnUnuse also deactivates their
            // objects.
            OnUnuse(bufferCell);
            list.Add(bufferCell);
        }
    }

    /// <summary>
    /// 删除缓存的格子，一般用于离开联盟的时候
    /// </summary>
    public void RemoveCache()
    {
        // Destroys every cell's GameObjects and unloads each type's prefab by its path, then
        // empties all three dictionaries. The next GetBufferCell therefore rebuilds its pool from
        // scratch.
        Dictionary<string, List<WorldBufferCell>>.Enumerator enumerator = totalBufferDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<WorldBufferCell> list = enumerator.Current.Value;
            for (int i = 0; i < list.Count; i++)
            {
                WorldBufferCell bufferCell = list[i];
                bufferCell.Destory();
            }
            list.Clear();

            AResource.UnLoad(enumerator.Current.Key);
        }

        totalBufferDic.Clear();
        usedBufferDic.Clear();
        unusedBufferDic.Clear();
    }

    /// <summary>
    /// 使用bufferCell的方法，单纯的将对应的传入的bufferCell移除未使用的字典并添加到已使用字典
    /// </summary>
    /// <param name="wObjCell"></param>
    /// <param name="objectInfo"></param>
    /// <returns></returns>
    public void OnUsed(WorldBufferCell wObjCell, WorldBaseObject objectInfo)
    {
        // This only adds to the used list. GetBufferCell removes the cell from the unused list
        // before calling it.
        string typestr = wObjCell.typeString;
        List<WorldBufferCell> list;
        if (usedBufferDic.ContainsKey(typestr))
        {
            list = usedBufferDic[typestr];
            list.Add(wObjCell);
        }
        else
        {
            list = new List<WorldBufferCell>();
            list.Add(wObjCell);
            usedBufferDic.Add(typestr, list);
        }

        wObjCell.OnUsed(objectInfo);
    }

    /// <summary>
    /// 将对应传入的bufferCell添加到未使用字典,并判断是否已添加,并且关闭bufferCell
    /// </summary>
    /// <param name="wObjCell"></param>
    public void OnUnuse(WorldBufferCell wObjCell)
    {
        // Appends without checking whether the cell is already listed, and leaves the used list
        // alone. UpdateCache and BackToCache remove the cell from the used list before calling
        // this.
        string typestr = wObjCell.typeString;
        List<WorldBufferCell> list;
        if (unusedBufferDic.ContainsKey(typestr))
        {
            list = unusedBufferDic[typestr];
            list.Add(wObjCell);
        }
        else
        {
            list = new List<WorldBufferCell>();
            list.Add(wObjCell);
            unusedBufferDic.Add(typestr, list);
        }

        wObjCell.OnUnUsed();
    }

    /// <summary>
    /// 返回缓存池中可以使用的格子
    /// </summary>
    public WorldBufferCell GetBufferCell(string typestr, WorldBaseObject objectInfo, bool updateCache = true)
    {
        // Recycling off-screen cells first keeps the pool from growing while old cells sit unseen.
        if (updateCache)
        {
            UpdateCache(typestr);
        }

        if (unusedBufferDic.ContainsKey(typestr))
        {
            List<WorldBufferCell> list = unusedBufferDic[typestr];
            // An empty or missing unused list gets cacheCount fresh cells, so the index-0 read
            // below always finds an element.
            if (list.Count < 1)
            {
                InitializeCache(typestr);
            }
        }
        else
        {
            InitializeCache(typestr);
        }

        List<WorldBufferCell> unusedBufferList = unusedBufferDic[typestr];
        // The first unused cell is taken: with [a, b] unused, a is bound and b remains.
        WorldBufferCell bufferCell = unusedBufferList[0];
        unusedBufferList.RemoveAt(0);
        OnUsed(bufferCell, objectInfo);
        return bufferCell;
    }

    /// <summary>
    /// 可以放置在未使用的物体列表中的条件
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    protected bool isCanPutInnUnusedBuffer(WorldBufferCell buffer)
    {
        WorldBufferCell curbuffer = buffer;
        // A cell with no object shows nothing, so it can always be recycled.
        if (curbuffer == null || curbuffer.objectTranform == null)
        {
            return true;
        }
        Vector3 objectPosition = curbuffer.objectTranform.position;

        WorldBaseObject objecet = curbuffer.linkedWorldObject;
        if (objecet != null)
        {
            // The player's main castle and objects holding the player's troops stay in use even
            // when off screen.
            if (AWorldMapLogic.instance.myMainCastle != null && (AWorldMapLogic.instance.myMainCastle.worldObject == objecet || objecet.ExistMyTroops))
            {
                return false;
            }
        }

        // Any other cell is recyclable only when its world position is outside the viewport.
        return !ATiledMap.IsInViewport(objectPosition);
    }

    /// <summary>
    /// 更新缓存
    /// </summary>
    public void UpdateCache(string typestr)
    {
        if (usedBufferDic.ContainsKey(typestr))
        {
            //检查正在使用的池中是否有视角以外的可以回缓存池的Buffer
            List<WorldBufferCell> list = usedBufferDic[typestr];
            for (int i = 0; i < list.Count; i++)
            {
                WorldBufferCell bufferCell = list[i];
                if (isCanPutInnUnusedBuffer(bufferCell))
                {
                    OnUnuse(bufferCell);
                    // Decrementing i after RemoveAt keeps the next element, which shifts into slot
                    // i, from being skipped.
                    list.RemoveAt(i--);
                }
            }
        }
    }

    /// <summary>
    /// 将当前的WorldBufferCell放回到缓冲区之中.
    /// </summary>
    public void BackToCache(string typestr, WorldBufferCell worldCell)
    {
        if (usedBufferDic.ContainsKey(typestr))
        {
            // The cell returns to the unused pool only if it was in the used list; a cell that is
            // not found is logged and left alone.
            if (usedBufferDic[typestr].Remove(worldCell))
            {
                OnUnuse(worldCell);
            }
            else
            {
                ADebug.LogError(typestr + " \t removed Fail Please Check");
            }
        }
        else
        {
            ADebug.LogError(typestr + " \t usedBufferList NULL  Please Check");
        }
    }
}
