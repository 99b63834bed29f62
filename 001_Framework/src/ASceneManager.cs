/*
 * Switches the game between the city and the world map. A full switch queues its callback on
 * onCutscenesCloseComplete and runs the Cutscenes coroutine. That coroutine waits a frame, applies
 * SetWorld, fires and clears the open callbacks, waits another frame, then fires and clears the
 * close callbacks. SetWorld is the only place here that changes the isInCity and isInWorld flags,
 * and it toggles the world root, the city map and the camera gestures together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城内与世界地图之间的切换
/// </summary>
public class ASceneManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so code reading it must run after this component has awoken.
    /// </summary>
    public static ASceneManager Instance;

    /// <summary>
    /// 过场打开完成（画面已遮住）
    /// </summary>
    public static Action onCutscenesOpenComplete;

    /// <summary>
    /// 过场关闭完成（切换结束）
    /// </summary>
    public static Action onCutscenesCloseComplete;

    public GameObject MainWorldCamera;
    public GameObject WorldMapRoot;
    public bool TestMode = false;

    public bool isInCity = true;
    public bool isInWorld = false;
    public bool isWorldReady = false;

    /// <summary>
    /// 打开时需要隐藏HUD的界面
    /// </summary>
    public Dictionary<string, int> openedHideHUDDialogDic = new Dictionary<string, int>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // the world scene is laid out once at start (the map's maths are needed before the world opens)
        if (WorldMapRoot != null && ATiledMap.Instance != null)
        {
            AWorldMapLogic.instance.Initialize();
            ATiledMap.Instance.Initialize();
        }
    }

    public void Switch2World(Action onComplete, bool isFull)
    {
        if (isFull)
        {
            // Callbacks accumulate with +=, so several requests made before a cutscene ends all
            // run together when the next one closes.
            onCutscenesCloseComplete += onComplete;
            Switch2WorldFull();
            return;
        }
        SetWorld(true);
        if (onComplete != null)
        {
            // Without a cutscene, SetWorld is applied and the callback then runs synchronously
            // within this call.
            onComplete();
        }
    }

    public void Switch2WorldFull()
    {
        StartCoroutine(Cutscenes(true));
    }

    public void Switch2CityFull(Action onComplete)
    {
        onCutscenesCloseComplete += onComplete;
        StartCoroutine(Cutscenes(false));
    }

    IEnumerator Cutscenes(bool toWorld)
    {
        yield return null;
        SetWorld(toWorld);
        // Each event is copied and cleared before it is invoked, so a handler that subscribes
        // again while running waits for the next switch instead of firing now.
        Action open = onCutscenesOpenComplete;
        onCutscenesOpenComplete = null;
        if (open != null)
        {
            open();
        }
        yield return null;
        Action close = onCutscenesCloseComplete;
        onCutscenesCloseComplete = null;
        if (close != null)
        {
            close();
        }
    }

    void SetWorld(bool toWorld)
    {
        // When leaving the world, ExitWorldMap runs while the flags still say world; when
        // entering, EnterWorldMap runs only after the root is active.
        if (isInWorld && !toWorld && ATiledMap.Instance != null)
        {
            AWorldMapLogic.instance.ExitWorldMap();
            ATiledMap.Instance.ExitWorldMap();
        }
        isInWorld = toWorld;
        isInCity = !toWorld;
        if (WorldMapRoot != null)
        {
            WorldMapRoot.SetActive(toWorld);
        }
        // isWorldReady stays false when no WorldMapRoot is assigned, which also skips
        // EnterWorldMap below.
        isWorldReady = toWorld && WorldMapRoot != null;
        if (CityMapManager.cityMap != null)
        {
            CityMapManager.cityMap.gameObject.SetActive(!toWorld);
        }
        if (MainWorldCamera != null)
        {
            MainWorldCamera.GetComponent<CameraGestureEvent>().enabled = toWorld;
        }
        if (toWorld && isWorldReady && ATiledMap.Instance != null)
        {
            AWorldMapLogic.instance.EnterWorldMap();
            ATiledMap.Instance.EnterWorldMap();
        }
    }
}
