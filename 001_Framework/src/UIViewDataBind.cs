/*
 * Drives a UI view from the DataBind components beneath it. Awake gathers them into a dictionary
 * keyed by each bind's key. Every OnEnable walks that dictionary and fills each bind by kind:
 * localized text, a button running a data-defined Module, the building-anchor camera move, a gold
 * or resource counter, or the subclass's Bind iterator. Counters set flags during that fill, and
 * OnEnable reads them afterwards to subscribe change handlers that refresh those keys; OnDisable
 * removes the handlers again. Teardown reaches the Destroy hook through OnDeSpawn, or through
 * OnDestroy when no Dialog is present.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;

public abstract class UIViewDataBind : MonoBehaviour, IRecyleable
{
    /// <summary>
    /// Filled once in Awake. Keys must be unique, because Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<string, DataBind> dataBindsDic = new Dictionary<string, DataBind>();

    [HideInInspector]
    public Dialog dialog;
    /// <summary>
    /// When true, Bind iterators are handed to ACoroutineManager. When false, Awake orders the
    /// binds by orderIndex and every Bind iterator is drained on the spot.
    /// </summary>
    public bool isUseCoroutine = true;
    public bool isNeedBind = true;
    public Action actionInModuleBegin;

    /// <summary>
    /// Both flags are set only by SetGlobal and are never cleared in this class. Once a counter key
    /// has been filled, every later OnEnable subscribes and every OnDisable unsubscribes.
    /// </summary>
    private bool isNeedRefreshResource = false;
    private bool isNeedRefreshGold = false;
    [NonSerialized]
    public bool isSpawnBind = false;

    protected virtual bool IsBindOnAwake
    {
        get { return false; }
    }

    /// <summary>
    /// Gates the Bind call in FillDataBind only; the RefreshDataBind overloads call Bind
    /// regardless.
    /// </summary>
    protected virtual bool IsBindOverrited
    {
        get { return true; }
    }

    public virtual IEnumerator<float> Bind(DataBind dataBind)
    {
        // The default produces no steps, so a subclass that does not override Bind leaves
        // unmatched binds untouched.
        yield break;
    }

    public virtual void BindOnAwake(DataBind dataBind)
    {
    }

    public virtual void StartBegin(){
    }

	public virtual void StartEnd(){
	}

    /// <summary>
    /// 绑定Module动作，添加自定义代码
    /// </summary>
    public virtual void BindModule(DataBind dataBind, Button button)
    {
    }

    public virtual string FormatString(DataBind databind)
    {
        return ZaldeVexTools.GetStringContentFormat(databind.stringID);
    }

    public virtual void FillDataFromSouce(string[] sourceList)
    {
    }

    public virtual void Awake()
    {
        dialog = GetComponent<Dialog>();
        // The true argument includes inactive children, so hidden parts of the view are registered
        // too.
        DataBind[] dataBinds = GetComponentsInChildren<DataBind>(true);
        if (!isUseCoroutine)
        {
            Array.Sort(dataBinds, (db1, db2) => db1.orderIndex - db2.orderIndex);
        }

        for (int i = 0; i < dataBinds.Length; i++)
        {
            DataBind dataBind = dataBinds[i];
            #region
            // Editor-only duplicate check. It builds each clashing object's dotted path from the
            // top ancestor below AUIManager.uiCameraxFrom down to the object, so Root, Panel,
            // Title becomes "Root.Panel.Title", and logs both paths.
            if (Tools.IsEditor())
            {
                if (dataBindsDic.ContainsKey(dataBind.key))
                {
                    List<string> tempNode = new List<string>();
                    Transform tempTransform = dataBindsDic[dataBind.key].transform;
                    while (tempTransform.parent != null && tempTransform.parent != AUIManager.uiCameraxFrom)
                    {
                        tempNode.Add(tempTransform.name);
                        tempTransform = tempTransform.parent;
                    }
                    tempNode.Add(tempTransform.name);

                    List<string> tempNode2 = new List<string>();
                    tempTransform = dataBind.transform;
                    while (tempTransform.parent != null && tempTransform.parent != AUIManager.uiCameraxFrom)
                    {
                        tempNode2.Add(tempTransform.name);
                        tempTransform = tempTransform.parent;
                    }
                    tempNode2.Add(tempTransform.name);

                    string path = "";
                    for (int j = tempNode.Count - 1; j >= 0; j--)
                    {
                        path = path + tempNode[j] + ".";
                    }
                    path= path.Remove(path.Length - 1, 1);


                    string path2 = "";
                    for (int j = tempNode2.Count - 1; j >= 0; j--)
                    {
                        path2 = path2 + tempNode2[j] + ".";
                    }
                    path2 = path2.Remove(path2.Length - 1, 1);
                    ADebug.LogError("发现重复的KEY值: key = {0}，分别是：\n {1} 和 {2}", dataBind.key, path, path2);
                    // Leaving the loop skips the Add that would throw, but binds after the
                    // duplicate are not registered.
                    break;
                }
            }
            #endregion
            // Keeps each bind's own active state as it was at Awake.
            dataBind.isActiveOnAwake = dataBind.gameObject.activeSelf;
            dataBindsDic.Add(dataBind.key, dataBind);
        }

        Singleton<UIBindAttributeHelper>.Instance.SetValue(this, dataBindsDic);

        if (IsBindOnAwake)
        {
            // BindOnAwake runs over the array, not the dictionary, so in the editor it also sees
            // binds skipped after a duplicate.
            for (int i = 0; i < dataBinds.Length; i++)
            {
                BindOnAwake(dataBinds[i]);
            }
        }
    }

    /// <summary>
    /// FillDataBind must run before the flag checks below, because SetGlobal sets those flags
    /// during the fill.
    /// </summary>
    public virtual void OnEnable()
    {
        isSpawnBind = true;
        StartBegin();
        if (isNeedBind)
        {
            FillDataBind();
        }
        StartEnd();
        isSpawnBind = false;

        if (isNeedRefreshGold)
        {
            ANotifications.onGoldChange += GoldChangeHandler;
        }
        if (isNeedRefreshResource)
        {
            ANotifications.onResouceOnceChange += ResourceChangeHandler;
        }
    }

    public virtual void OnSpawn()
    {
    }

    /// <summary>
    /// Clears the captured module action and calls ResetActive on every bind except one on this
    /// same object. The bool check skips binds whose objects have been destroyed.
    /// </summary>
    public virtual void OnDeSpawn()
    {
        Destroy();
        actionInModuleBegin = null;
        foreach (var pair in dataBindsDic)
        {
            DataBind dataBind = pair.Value;
            if (dataBind && dataBind.gameObject != gameObject)
            {
                dataBind.ResetActive();
            }
        }
    }

    /// <summary>
    /// Only the first matching branch runs: isString, then isModule, then the "building_anchor"
    /// key, then isGlobal, and finally Bind when IsBindOverrited allows it.
    /// </summary>
    public void FillDataBind()
    {
        foreach (var pair in dataBindsDic)
        {
            DataBind dataBind = pair.Value;
            if (dataBind.isString)
            {
                var text = dataBind.GetComponent<Text>();
                if (text == null) ADebug.LogError("物体：{0}上缺少 Text", dataBind.gameObject);
                text.text = FormatString(dataBind);
            }
            else if (dataBind.isModule)
            {
                var button = dataBind.GetComponent<Button>();
                if (button == null) ADebug.LogError("物体：{0}上缺少 Button", dataBind.gameObject);
                // Cleared before BindModule so an override can set a fresh action, which
                // BindButtonExpr then captures for this button.
                actionInModuleBegin = null;
                // Removing the old listeners keeps repeated OnEnable calls from stacking handlers.
                // The dialog's close button then gets its close listener added back before the
                // module listener.
                button.onClick.RemoveAllListeners();
                if (dialog && button == dialog.closeButton)
                {
                    dialog.AddCloseButtonListener();
                }
                BindModule(dataBind, button);
                BindButtonExpr(dataBind, button);
            }
            else if (dataBind.key == "building_anchor")
            {
                BindOnBuildingAnchor(dataBind);
            }
			else if (dataBind.isGlobal)
            {
				SetGlobal(dataBind);
			}
			else if (IsBindOverrited)
            {
                if (isUseCoroutine)
                {
                    ACoroutineManager.StartCoroutineTask(Bind(dataBind));
                }
                else
                {
                    // Draining MoveNext runs the whole iterator at once in this frame.
                    var action = Bind(dataBind);
                    while (action.MoveNext())
                    {
                    }
                }
            }		
        }
    }

    void BindOnBuildingAnchor(DataBind dataBind)
    {
        Transform transform = dataBind.transform;
        // With the animation or none transition the camera moves at once; any other style waits
        // for the dialog's opened callback.
        if (dialog.openTransition == Dialog.TransitionStyle.animation ||
            dialog.openTransition == Dialog.TransitionStyle.none)
        {
			if(ASceneManager.Instance.isInCity){
                if(dialog.dialogName!="getWarSelectTroopsView"){
				    CityMapManager.myScrollRect.MoveToUI (CityMapManager.currentSlotGameObject,transform, null);
                    // Once three quarters of the city scroll time has passed, the selected
                    // building is scaled back to one; for example, a moveTime of 0.4 gives a 0.3 s
                    // delay.
                    DOTween.Sequence()
                    .AppendInterval(CityMapManager.instance.moveTime*0.75f)
                    .AppendCallback(() => {
                        if(ViewBuildingItemsAdapter.selectedTempShowBuiding != null){
                            ViewBuildingItemsAdapter.selectedTempShowBuiding.transform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);
                        }
                    });
                }
            }else{
                Move2BuildingAnchor();
            }
           
        }
        else
        {
            dialog.AddOpened(_ =>
            {
				if(ASceneManager.Instance.isInCity){
                    if(dialog.dialogName!="getWarSelectTroopsView"){
				        CityMapManager.myScrollRect.MoveToUI (CityMapManager.currentSlotGameObject,transform, null);
                        DOTween.Sequence()
                        .AppendInterval(CityMapManager.instance.moveTime*0.75f)
                        .AppendCallback(() => {
                            if(ViewBuildingItemsAdapter.selectedTempShowBuiding != null){
                                ViewBuildingItemsAdapter.selectedTempShowBuiding.transform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);
                            }
                        });
                    }
                }else{
                    Move2BuildingAnchor();
                }
            });
        }
        // The begin-close callback returns the city map from the dialog. The model image callback
        // picks the backdrop sprite by dialog name, and HUDSkill also gets a UIDepth with order 0.
        dialog.AddBeginClose(d =>
        {
            if(dialog.dialogName!="getWarSelectTroopsView"){
                CityMapManager.MoveBackFromDialog(d);
           }
        })  
        .AddModelImageCreated(image =>
        {
            if (dialog.dialogName == "OrePurifierView") // 通过对话框名字判断对话框类型
            {
                image.sprite = AResource.LoadSpriteFromPrefab("UIView_effects", "zzyinying");
            }
            else
            {
                image.sprite = AResource.LoadSpriteFromPrefab("Other", "Vignette");
            }

            if (dialog.dialogName == "HUDSkill")
            {
                image.gameObject.AddComponent<UIDepth>().order = 0;
            }
        });
    }

    /// <summary>
    /// 刷新所有DataBind
    /// </summary>
    public void RefreshDataBind(Action onComplete)
    {
        foreach (var pair in dataBindsDic)
        {
            DataBind dataBind = pair.Value;
            if (isUseCoroutine)
            {
                ACoroutineManager.StartCoroutineTask(Bind(dataBind));
            }
            else
            {
                var action = Bind(dataBind);
                while (action.MoveNext())
                {
                }
            }
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public int GetDataBindsDicCount()
    {
        return dataBindsDic.Count;
    }

    public void RefreshDataBind()
    {
        foreach (var pair in dataBindsDic)
        {
            DataBind dataBind = pair.Value;
            if (isUseCoroutine)
            {
                ACoroutineManager.StartCoroutineTask(Bind(dataBind));
            }
            else
            {
                var action = Bind(dataBind);
                while (action.MoveNext())
                {
                }
            }
        }
    }

    /// <summary>
    /// 刷新相应的DataBind
    /// </summary>
    public void RefreshDataBind(string key)
    {
        // Unity's overloaded equality makes this true once the component is destroyed. A
        // notification that reaches a destroyed view only runs the Destroy hook.
        if (this == null)
        {
            Destroy();
            return;
        }

        DataBind dataBind = null;
        // An unknown key is ignored, which lets the change handlers name keys a given view may not
        // have.
        if (!dataBindsDic.TryGetValue(key, out dataBind))
        {
            return;
        }
        if (dataBind.isGlobal)
        {
            SetGlobal(dataBind);
        }
        else if (isUseCoroutine)
        {
            ACoroutineManager.StartCoroutineTask(Bind(dataBind));
        }
        else
        {
            var action = Bind(dataBind);
            while (action.MoveNext())
            {
            }
        }
    }

    /// <summary>
    /// Get DataBind
    /// </summary>
    public DataBind GetDataBind(string key)
    {
        DataBind dataBind;
        if (dataBindsDic.TryGetValue(key, out dataBind))
        {
            return dataBind;
        }

        return null;
    }

    public static void DoModule(string moduleId)
    {
        // Input is blocked for 0.2 s so a quick second tap cannot start the module again.
        AUIManager.instance.eventSystem.enabled = false;
        DOTween.Sequence()
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
                AUIManager.instance.eventSystem.enabled = true;
            });
        Module module = ADataAtlasManager.GetDataWithTypeById<Module>(moduleId);
        string conditions = module.conditions;
        // With no condition only operationIf runs. Otherwise the condition must evaluate to a
        // boxed bool, or the cast throws, and it selects operationIf or operationElse.
        // operationFinally runs in every case.
        if (string.IsNullOrEmpty(conditions))
        {
            foreach (string operation in module.operationIf)
            {
                ProtoExpression.ExecuteExpression(operation);
            }
        }
        else
        {
            if ((bool)ProtoExpression.ExecuteExpression(conditions))
            {
                foreach (string operation in module.operationIf)
                {
                    ProtoExpression.ExecuteExpression(operation);
                }
            }
            else
            {
                foreach (string operation in module.operationElse)
                {
                    ProtoExpression.ExecuteExpression(operation);
                }
            }
        }

        foreach (string operation in module.operationFinally)
        {
            ProtoExpression.ExecuteExpression(operation);
        }
    }

	private void BindButtonExpr(DataBind dataBind, Button button)
    {
        // The action is copied now, so later changes to actionInModuleBegin do not affect this
        // button. A click plays the module's sound, runs the action and then the module.
        Action action = actionInModuleBegin;
        button.onClick.AddListener(() =>
        {
            ASoundManager.AddAudioSource(AUIManager.instance.uiCamera.gameObject, dataBind.moduleID);
            if (action != null)
            {
                action();
            }
            DoModule(dataBind.moduleID);
        });
    }

	private void Move2BuildingAnchor()
    {
		float distance = AWorldMapLogic.instance.GetCameraDistance();
			
		Transform cameraTransform = Camera.main.transform;

		// With no linked transform, the anchor is the tile's world position lowered by half a tile
		// height.
		Vector3 buildingAnchorWorldPos = Vector3.zero;
        if(ANetModulesDataAtlas.currentWorldObject.linkedTransform == null){
            Vector2 worldPos = ANetModulesDataAtlas.currentWorldObject.linkedTile.worldPosition;
            buildingAnchorWorldPos=new Vector3 (worldPos.x,worldPos.y,0);
            buildingAnchorWorldPos +=  new Vector3 (0,-ATiledMap.Instance.worldMap.tileheight/2f,0);  
        }else{
            buildingAnchorWorldPos = ANetModulesDataAtlas.currentWorldObject.linkedTransform.position;
        }
			
		// Target y is anchor y minus half a tile height minus distance times the tangent of
		// GetRotationX(), and the camera keeps its z. For example, an anchor y of 10, tile height
		// 2, distance 10 and a tangent of 0.5 give 10 - 1 - 5 = 4.
		Vector3 buildingAnchorDestWorldPos = new Vector3(
                buildingAnchorWorldPos.x,
                buildingAnchorWorldPos.y - ATiledMap.Instance.worldMap.tileheight / 2f - distance * Mathf.Tan(ZaldeVexTools.GetRotationX())
                ,cameraTransform.position.z);

        float buildingAnchorDistance = GetBuildingAnchorDistance();
                                    
        buildingAnchorDestWorldPos -= new Vector3(0, (buildingAnchorDistance), 0);
            
        // The restore point is saved only when none is pending, so a second opening keeps the
        // first camera position to return to.
        if(!CameraGestureEvent.Instance.needRestore)
        {
            CameraGestureEvent.Instance.restorePoint = cameraTransform.position;
            CameraGestureEvent.Instance.needRestore = true;
        }
            
        // When the 0.3 s move ends, both maps are marked dirty so they redraw for the new camera
        // position.
        cameraTransform.DOMove(buildingAnchorDestWorldPos, 0.3f).SetEase(Ease.InOutSine)
        .OnComplete(()=>
        {
            if (ATiledMap.Instance != null)
            {
                ATiledMap.Instance.SetMapDirty();
            }
            if (AWorldMapLogic.instance != null)
            {
                AWorldMapLogic.instance.SetMapDirty(false);
            }
                
        });
	}

    /// <summary>
    /// 获取 建筑锚点 的世界坐标
    /// </summary>
    public virtual Vector3 GetBuildingAnchorWorldPos()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 获取 对话框中心 的世界坐标
    /// </summary>
    public virtual Vector3 GetDialogCenterWorldPos()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 获取 建筑锚点 与 对话框中心 的世界坐标的差
    /// </summary>
    public virtual float GetBuildingAnchorDistance()
    {
        // Subtracted from the camera target's y in Move2BuildingAnchor. A positive override moves
        // the target down by that many world units.
        return 0f;
    }

    private void SetGlobal(DataBind dataBind)
    {
        // Keys not listed here are left unchanged.
        switch (dataBind.key)
        {
            case "gold_num_HUD":
		        isNeedRefreshGold = true;
		        dataBind.Text.text = ZaldeVexTools.ToGoldResourceString(ANetModulesDataAtlas.userInfo.money);
                break;
            case "gold_num":
                isNeedRefreshGold = true;
                dataBind.Text.text = ZaldeVexTools.ToResourceString(ANetModulesDataAtlas.userInfo.money);
                break;
            case "oil_num":
                ViewHUDLogic.SetResourceOutlook(dataBind.Text,"oil");
                isNeedRefreshResource = true;
                break;
            case "food_num":
                ViewHUDLogic.SetResourceOutlook(dataBind.Text,"food");
                isNeedRefreshResource = true;
                break;
            case "metal_num":
                ViewHUDLogic.SetResourceOutlook(dataBind.Text,"metal");
                isNeedRefreshResource = true;
                break;
            case "alloy_num":
                ViewHUDLogic.SetResourceOutlook(dataBind.Text,"alloy");
                isNeedRefreshResource = true;
                break;
            case "Panel_goldbtn":
                isNeedRefreshGold = true;
                GameObject obj = null;
                // The prefab is created only when the slot has no child, and only that new
                // instance is recycled on dialog close. On later fills the existing first child is
                // reused.
                if (dataBind.transform.childCount == 0)
                {
                    obj = AUIManager.InstantiatePrefab(dataBind.gameObject, "default/Game/Prefabs/UIView/titleRightBtnGroup", true);
                    RecyleGameObjectOnDialogClose(obj);
                }
                else
                {
                    obj = dataBind.transform.GetChild(0).gameObject;
                }
                TitleRightBtnGroup group = obj.AddComponentSafe<TitleRightBtnGroup>().Initialize();
                group.gold_num_text.text = ZaldeVexTools.ToGoldResourceString(ANetModulesDataAtlas.userInfo.money);
                // Old listeners are cleared so that refreshes from GoldChangeHandler do not stack
                // click handlers on the gold button.
                group.btn_gold_button.onClick.RemoveAllListeners();
                BindButtonExpr(group.btn_gold, group.btn_gold_button);
                break;

            case "shopBanner":
                {
                    GameObject _banner = ShopBannerLogic.SetBanner(dataBind.GetComponent<RectTransform>());
                    RecyleGameObjectOnDialogClose(_banner);
                }

                break;
        }
    }

	private void RecyleGameObjectOnDialogClose(GameObject go)
    {
        // Without a Dialog nothing is registered, and the object is not returned to the recycler
        // here.
        if (dialog)
        {
            dialog.AddClosed(_ => ObjectRecycler.Instance.Deactivate(go, true));
        }
    }

    public void ResourceChangeHandler()
    {
		RefreshDataBind("oil_num");
		RefreshDataBind("food_num");
		RefreshDataBind("metal_num");
		RefreshDataBind("alloy_num");
    }

    public void GoldChangeHandler()
    {
		RefreshDataBind("gold_num");
        RefreshDataBind("gold_num_HUD");
		RefreshDataBind("Panel_goldbtn");
    }

    public virtual void OnDisable()
    {
		// These use the same flags as the subscriptions in OnEnable. Removing a handler that was
		// never added has no effect.
		if (isNeedRefreshGold)
        {
			ANotifications.onGoldChange -= GoldChangeHandler;
		}
		if (isNeedRefreshResource)
        {
            ANotifications.onResouceOnceChange -= ResourceChangeHandler;
		}
    }

    public virtual void Destroy()
    {
    }

    void OnDestroy()
    {
        // A view with a Dialog reaches the Destroy hook through OnDeSpawn instead.
        if (dialog == null)
        {
            Destroy();
        }
    }
}
