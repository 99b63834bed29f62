/*
 * Debug panel whose public methods are UI hooks. They forward to game systems with fixed test
 * arguments: a physics-draw toggle, a camera-scale slider, several union network messages and an
 * app restart. A coroutine clears loaded asset bundles and caches and then loads the VersionUpdate
 * scene. Awake stores the component in the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Framework;


using UnityEngine.UI;

public class MapDebugHelper : MonoBehaviour
{
    public Vector3 littleOffest;
    public Toggle togglePhysic;
    public Slider scaleProgress;
    public Text logMessage;

    public static MapDebugHelper instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void DebugPhysic()
    {
        // Mirrors the toggle's current state.
        ATiledMap.Instance.SetPhysicDraw(togglePhysic.isOn);
    }

    public void DebugCameraScale()
    {
        // Passes the slider value straight in as a 0–1 scale, which SetScale maps onto its
        // scaleRange.
        CameraGestureEvent.Instance.SetScale(scaleProgress.value);
    }

    public void DebugJion()
    {
        UnionInfo.SendJoinUnionMessage(2);
    }

    public void DebugInvite()
    {
        UnionInfo.SendDonateMessage("Tech213", 7);
    }

    public void DebugScienceLevelUp()
    {
        UnionInfo.SendScienceLevelUpMessage("Tech213");
    }

    public void DebugUnionBuyGoods()
    {
        UnionInfo.SendUnionBuyGoodsMessage("equipment_box", 2);
    }

    public void DebugMemberBuyGoods()
    {
        UnionInfo.SendMemberBuyUnionGoodsMessage("equipment_box", 1);
    }

    public void DebugModifyTitle()
    {
        // Builds keys 1 to 4 mapped to the literal plus indexes 0 to 3, so key 1 gets suffix 0.
        Dictionary<int, string> modifyDic = new Dictionary<int, string>();
        for (int i = 0; i < 4; i++)
        {
            modifyDic.Add(i + 1, "火火" + i);
        }
        UnionInfo.SendModfiyUnionMemberTitleMessage(modifyDic);
    }

    public void DebugSendGetUnionMemberList()
    {
        UnionInfo.SendGetUnionMemberList(2);
    }

    public void DebugAggretion()
    {
    }

    /// <summary>
    /// Despite its name, only restarts the app through the native handle.
    /// </summary>
    public void DebugChangeLang()
    {
        NativeHandle.Instance.RestartApp();
    }

    /// <summary>
    /// Clears the data-atlas initialized flag and unloads bundles, cached resources and unused
    /// assets before loading. It waits for the scene load and unloads unused assets again, once the
    /// old scene's objects are gone.
    /// </summary>
    public IEnumerator ChangeScene()
    {
        ADataAtlasManager.isInitialize = false;
        AAssetBundleManager.Instance.UnLoadAllAssetBundle();
        AResource.ClearCache();
        AResource.UnloadUnusedAssets();
        AsyncOperation operation = Application.LoadLevelAsync("VersionUpdate");
        yield return operation;
        AResource.UnloadUnusedAssets();
    }
}
