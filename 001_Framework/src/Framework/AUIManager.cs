/*
 * Opens, tracks and closes windows under the UI root, and plays short-lived effects such as flying
 * text and doobers. OpenDialog loads the prefab through AResource and closes any open window of
 * the same name. ShowDialog then builds the window inactive, parents it, registers it in
 * dialogStack and openedDialogs, and gives its UIDepth an order above every other window. After
 * that it runs onCreated, activates the window and calls Dialog.Open. Closing unregisters a window
 * first, then runs Dialog.Close, whose callback hands the instance to DialogManager or
 * ObjectRecycler. Both registries are static, and Awake clears openedDialogs when a new root
 * appears.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 界面管理：挂在UI根节点上（uiCamera之下放所有窗口）。
    /// 打开窗口：按路径加载预制体(AResource)，经DialogManager的缓存实例化到UI根下，激活后由窗口上的UIViewDataBind绑定数据。
    /// 已打开的窗口以Dialog.dialogName登记在openedDialogs中（提示窗口以路径登记）
    /// </summary>
    public class AUIManager : MonoBehaviour
    {
        /// <summary>
        /// Resident windows are opened by a bare name joined to this folder; for example,
        /// "SpinnerSun" becomes "default/Game/Prefabs/UIView/SpinnerSun".
        /// </summary>
        public const string UIViewPath = "default/Game/Prefabs/UIView/";
        public const string RewardListPath = UIViewPath + "rewardList";

        /// <summary>
        /// Set in Awake. OnDestroy clears it only while it still points to this object, so
        /// destroying an older root does not wipe a newer one.
        /// </summary>
        public static AUIManager instance;
        public static AUIManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 所有窗口的父节点（uiCamera的Transform）
        /// </summary>
        public static Transform uiCameraxFrom;

        /// <summary>
        /// 已打开的窗口：dialogName（提示窗口为其路径） - Dialog
        /// </summary>
        public static Dictionary<string, Dialog> openedDialogs = new Dictionary<string, Dialog>();

        /// <summary>
        /// 打开顺序，最后一个为当前窗口
        /// </summary>
        private static List<Dialog> dialogStack = new List<Dialog>();

        /// <summary>
        /// Gap between the UIDepth orders of stacked windows: the first window gets 10, the next
        /// 20, and so on.
        /// </summary>
        private const int depthStep = 10;

        public Camera uiCamera;
        public EventSystem eventSystem;
        public GameObject uiRoot;
        public Animation aloading;

        /// <summary>
        /// uiRoot falls back to this object. Windows are parented to the camera's transform when a
        /// camera is assigned, otherwise to the root.
        /// </summary>
        void Awake()
        {
            instance = this;
            if (uiRoot == null)
            {
                uiRoot = gameObject;
            }
            uiCameraxFrom = uiCamera != null ? uiCamera.transform : uiRoot.transform;
            // a new UI root: the windows of an earlier one are gone
            openedDialogs.Clear();
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        #region 窗口
        /// <summary>
        /// 打开窗口。path为预制体路径（View表：path + uID）；parent为空时挂在UI根下；
        /// onCreated在窗口实例化后、激活前调用
        /// </summary>
        public static Dialog OpenDialog(string path, GameObject parent = null, Action<Dialog> onCreated = null)
        {
            // A missing prefab gives null. A window's key is the prefab's dialogName, or its
            // object name when dialogName is empty. Reopening a window closes the old instance at
            // once, without a transition, so only one exists per name.
            Dialog prefab = LoadDialogPrefab(path);
            if (prefab == null)
            {
                return null;
            }

            // Same key expression that ShowDialog writes into the new instance's dialogName.
            string dialogName = string.IsNullOrEmpty(prefab.dialogName) ? prefab.name : prefab.dialogName;
            Dialog opened;
            if (openedDialogs.TryGetValue(dialogName, out opened) && opened != null)
            {
                // 同名窗口只开一个
                CloseDialog(opened, false);
            }
            return ShowDialog(prefab, dialogName, path, parent, onCreated);
        }

        private static Dialog LoadDialogPrefab(string path)
        {
            // 窗口预制体按 Dialog 加载，与 DialogManager 一样（AResource 按路径缓存）
            Dialog dialog = AResource.Load<Dialog>(path);
            if (dialog == null)
            {
                ADebug.LogError("找不到窗口预制体：{0}", path);
            }
            return dialog;
        }

        /// <summary>
        /// key is the dialog name when OpenDialog calls this and the path when ShowTip does; path
        /// is stored as resourcePath either way.
        /// </summary>
        private static Dialog ShowDialog(Dialog prefab, string key, string path, GameObject parent, Action<Dialog> onCreated)
        {
            GameObject go;
            if (DialogManager.Instance != null)
            {
                go = DialogManager.Instance.InstantiateDialog(prefab);
            }
            else
            {
                go = Tools.InActiveInstantiate(prefab.gameObject);
            }
            // Kept inactive so the window's scripts do not wake until it is parented, registered,
            // ordered and set up by onCreated.
            go.SetActive(false);

            Transform parentTransform = parent != null ? parent.transform : uiCameraxFrom;
            // Passing false keeps the prefab's local layout. Making it the last sibling draws it
            // above earlier siblings under the same parent.
            go.transform.SetParent(parentTransform, false);
            go.transform.SetAsLastSibling();

            Dialog dialog = go.GetComponent<Dialog>();
            dialog.dialogName = string.IsNullOrEmpty(prefab.dialogName) ? prefab.name : prefab.dialogName;
            dialog.resourcePath = path;
            // The container gets the UIDepth component, so a window without one uses its own root
            // object.
            if (dialog.container == null)
            {
                dialog.container = go;
            }

            // Removing first moves a reused instance to the top instead of listing it twice.
            dialogStack.Remove(dialog);
            dialogStack.Add(dialog);
            openedDialogs[key] = dialog;

            UIDepth depth = dialog.container.AddComponentSafe<UIDepth>();
            depth.isUI = true;
            // The window is already on the stack here, so NextDepthOrder skips it by reference.
            depth.order = NextDepthOrder(dialog);

            if (onCreated != null)
            {
                onCreated(dialog);
            }

            // The depth is applied only after activation, and Open runs last, once the window is
            // fully set up.
            go.SetActive(true);
            depth.Apply();
            dialog.Open();
            return dialog;
        }

        /// <summary>
        /// Highest order among the other windows plus the step. With windows at orders 10 and 30
        /// open, the result is 40; with none, it is 10. Closed windows have left the stack, so
        /// their orders no longer count.
        /// </summary>
        private static int NextDepthOrder(Dialog dialog)
        {
            int order = 0;
            for (int i = 0; i < dialogStack.Count; i++)
            {
                Dialog other = dialogStack[i];
                if (other == null || other == dialog || other.container == null)
                {
                    continue;
                }
                UIDepth otherDepth = other.container.GetComponent<UIDepth>();
                if (otherDepth != null && otherDepth.order > order)
                {
                    order = otherDepth.order;
                }
            }
            return order + depthStep;
        }

        /// <summary>
        /// Does nothing when the name is not registered.
        /// </summary>
        public static void CloseDialog(string dialogName, bool useTransition = true)
        {
            Dialog dialog;
            if (openedDialogs.TryGetValue(dialogName, out dialog))
            {
                CloseDialog(dialog, useTransition);
            }
        }

        public static void CloseDialog(Dialog dialog, bool useTransition = true)
        {
            // The isClosing check stops a second close while a transition is still running.
            if (dialog == null || dialog.isClosing)
            {
                return;
            }
            // Unregistered before the transition starts, so IsDialogOpen and GetCurrentDialog stop
            // seeing it at once, and a fresh window of the same name can open during the fade.
            Unregister(dialog);
            dialog.Close(useTransition, () =>
            {
                // With a DialogManager the instance goes back to its cache; otherwise
                // ObjectRecycler deactivates it.
                if (DialogManager.Instance != null)
                {
                    DialogManager.Instance.DestoryDialog(dialog);
                }
                else
                {
                    ObjectRecycler.Instance.Deactivate(dialog.gameObject, true);
                }
            });
        }

        /// <summary>
        /// 销毁窗口（不回收）
        /// </summary>
        public static void DestroyDialog(string dialogName, bool immediately = false)
        {
            Dialog dialog;
            if (openedDialogs.TryGetValue(dialogName, out dialog))
            {
                DestroyDialog(dialog, immediately);
            }
        }

        /// <summary>
        /// Unlike CloseDialog, this has no isClosing check and plays no transition. The object is
        /// destroyed rather than returned to a cache, and immediately chooses DestroyImmediate over
        /// Destroy.
        /// </summary>
        public static void DestroyDialog(Dialog dialog, bool immediately = false)
        {
            if (dialog == null)
            {
                return;
            }
            Unregister(dialog);
            dialog.Close(false, () =>
            {
                if (immediately)
                {
                    UnityEngine.Object.DestroyImmediate(dialog.gameObject);
                }
                else
                {
                    UnityEngine.Object.Destroy(dialog.gameObject);
                }
            });
        }

        /// <summary>
        /// Removes every key that points to this window. Keys are gathered first because a
        /// dictionary cannot change while it is enumerated.
        /// </summary>
        private static void Unregister(Dialog dialog)
        {
            dialogStack.Remove(dialog);
            List<string> keys = new List<string>();
            foreach (var pair in openedDialogs)
            {
                if (pair.Value == dialog)
                {
                    keys.Add(pair.Key);
                }
            }
            for (int i = 0; i < keys.Count; i++)
            {
                openedDialogs.Remove(keys[i]);
            }
        }

        /// <summary>
        /// 关闭所有窗口，exceptNames中的除外
        /// </summary>
        public static void CloseAllDialogs(params string[] exceptNames)
        {
            // Works on a copy of the keys because each close removes entries. Windows close
            // without transitions, and exceptNames are matched against keys, which are dialog
            // names or tip paths.
            List<string> keys = new List<string>(openedDialogs.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (Array.IndexOf(exceptNames, keys[i]) >= 0)
                {
                    continue;
                }
                CloseDialog(keys[i], false);
            }
        }

        public static bool IsDialogOpen(string dialogName)
        {
            Dialog dialog;
            // A window hidden by SetDialogActive(false) stays registered but counts as not open
            // here.
            return openedDialogs.TryGetValue(dialogName, out dialog) && dialog != null && dialog.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// 当前窗口：最后打开的、仍在显示的窗口
        /// </summary>
        public static Dialog GetCurrentDialog()
        {
            // Walks from the newest window down and skips hidden ones, so hiding the top window
            // makes the one below it current.
            for (int i = dialogStack.Count - 1; i >= 0; i--)
            {
                Dialog dialog = dialogStack[i];
                if (dialog != null && dialog.gameObject.activeSelf)
                {
                    return dialog;
                }
            }
            return null;
        }

        /// <summary>
        /// 显示/隐藏常驻窗口（如SpinnerSun）；未打开时从UIView目录打开
        /// </summary>
        public static void SetDialogActive(string dialogName, bool active)
        {
            // Hiding only deactivates the window and keeps its registration; showing an
            // unregistered one opens it from the UIView folder.
            Dialog dialog;
            if (openedDialogs.TryGetValue(dialogName, out dialog) && dialog != null)
            {
                dialog.gameObject.SetActive(active);
            }
            else if (active)
            {
                OpenDialog(UIViewPath + dialogName);
            }
        }

        /// <summary>
        /// UI根下名为name的对象上的组件T
        /// </summary>
        public static T GetRootObject<T>(string name) where T : Component
        {
            // Transform.Find with a plain name looks only at direct children of the window parent.
            Transform child = uiCameraxFrom.Find(name);
            if (child == null)
            {
                return null;
            }
            return child.GetComponent<T>();
        }

        public static void HideUINode(string dialogName, string nodeName)
        {
            SetUINodeActive(dialogName, nodeName, false);
        }

        public static void ShowUINode(string dialogName, string nodeName)
        {
            SetUINodeActive(dialogName, nodeName, true);
        }

        private static void SetUINodeActive(string dialogName, string nodeName, bool active)
        {
            Dialog dialog;
            if (!openedDialogs.TryGetValue(dialogName, out dialog) || dialog == null)
            {
                return;
            }
            // The node is searched at any depth below the window. Nothing happens when the window
            // is not open or the node is missing.
            Transform node = ZaldeVexTools.FindDeepChild(dialog.transform, nodeName);
            if (node != null)
            {
                node.gameObject.SetActive(active);
            }
        }
        #endregion

        #region 提示
        /// <summary>
        /// 打开提示窗口，以路径登记；同一提示再次打开时替换前一个
        /// </summary>
        public static Dialog ShowTip(string path)
        {
            // Tips are keyed by path, so this replaces only a tip opened from the same path, not a
            // window registered under its dialog name.
            Dialog old;
            if (openedDialogs.TryGetValue(path, out old) && old != null)
            {
                CloseDialog(old, false);
            }
            Dialog prefab = LoadDialogPrefab(path);
            if (prefab == null)
            {
                return null;
            }
            return ShowDialog(prefab, path, path, null, null);
        }

        /// <summary>
        /// 打开帮助提示（UIView目录下名为tipName的窗口），内容写入其text_info节点
        /// </summary>
        public static Dialog ShowHelpTip(string tipName, string content)
        {
            // Goes through OpenDialog, so the tip is keyed by its dialog name, not by its path.
            Dialog dialog = OpenDialog(UIViewPath + tipName);
            if (dialog == null)
            {
                return null;
            }
            Transform info = ZaldeVexTools.FindDeepChild(dialog.transform, "text_info");
            if (info != null)
            {
                info.GetComponent<Text>().text = content;
            }
            return dialog;
        }

        /// <summary>
        /// 打开奖励列表窗口
        /// </summary>
        public static Dialog ShowRewardList(List<Iconlist> iconList, List<int> countList)
        {
            Dialog dialog = OpenDialog(RewardListPath);
            if (dialog == null)
            {
                return null;
            }
            // The lists are assigned before RefreshDataBind so the refresh shows them. Without a
            // ViewRewardListLogic the window opens unfilled.
            ViewRewardListLogic logic = dialog.GetComponent<ViewRewardListLogic>();
            if (logic != null)
            {
                logic.iconList = iconList;
                logic.countList = countList;
                logic.RefreshDataBind();
            }
            return dialog;
        }

        /// <summary>
        /// 飘字：在position（UI世界坐标）处显示text，向上飘flyDistance后消失；target不为空时飘向target
        /// </summary>
        public static GameObject FlyText(Vector3 position, string text, Color color, int fontSize, GameObject target, int flyDistance)
        {
            // The label moves over one second with OutSine easing and then destroys itself. With
            // flyDistance 50 it ends 50 units above its start. A target overrides flyDistance, and
            // its position is read once at the start.
            GameObject go = new GameObject("flyText", typeof(RectTransform));
            go.transform.SetParent(uiCameraxFrom, false);
            go.transform.position = position;
            Text label = go.AddComponent<Text>();
            label.text = text;
            label.color = color;
            label.fontSize = fontSize;
            label.alignment = TextAnchor.MiddleCenter;

            Vector3 endPosition = target != null ? target.transform.position : position + new Vector3(0, flyDistance, 0);
            go.transform.DOMove(endPosition, 1f).SetEase(Ease.OutSine).OnComplete(() => UnityEngine.Object.Destroy(go));
            return go;
        }

        /// <summary>
        /// 获得物品/资源时飞向HUD的图标（doober）。
        /// startPosition为世界坐标，isUIPosition为true时为UI坐标；isScatter为true时先在scatterTime内散开scatterDistance，
        /// 停留stayTime后用flyTime飞向HUD上对应的计数（金币gold_num_HUD，资源{icon.id}_num），找不到时原地消失
        /// </summary>
        public static GameObject CreateDooberForAcquire(Iconlist icon, ZaldeVexConst.AcquireType acquireType, Vector3 startPosition,
            float delay = 0f, bool isUIPosition = false, bool isScatter = false, int index = 0, string dooberName = "doober",
            float scatterTime = 0.3f, float scatterDistance = 0f, float stayTime = 0.3f, float flyTime = 0.8f)
        {
            if (icon == null)
            {
                return null;
            }
            GameObject go = new GameObject(dooberName, typeof(RectTransform));
            go.transform.SetParent(uiCameraxFrom, false);
            // Positions outside the UI are converted with ZaldeVexTools.WorldToUI.
            go.transform.position = isUIPosition ? startPosition : ZaldeVexTools.WorldToUI(startPosition);
            Image image = go.AddComponent<Image>();
            image.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);

            Transform target = GetDooberTarget(icon, acquireType);
            Vector3 scatterPosition = go.transform.position;
            if (isScatter && scatterDistance > 0f)
            {
                // Steps of 137.5 degrees per index spread the icons so they do not overlap: index
                // 0 goes to 0 degrees, 1 to 137.5 and 2 to 275, each scatterDistance from the
                // start.
                float angle = (index * 137.5f) * Mathf.Deg2Rad;
                scatterPosition += new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * scatterDistance;
            }

            // Timeline: delay, then the scatter move when isScatter is set, then stayTime, then
            // the flight only when a target exists, then destruction. With the defaults and no
            // scatter, that is 0.3 s plus 0.8 s.
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            if (isScatter)
            {
                sequence.Append(go.transform.DOMove(scatterPosition, scatterTime));
            }
            sequence.AppendInterval(stayTime);
            if (target != null)
            {
                sequence.Append(go.transform.DOMove(target.position, flyTime).SetEase(Ease.InQuad));
            }
            sequence.AppendCallback(() => UnityEngine.Object.Destroy(go));
            sequence.Play();
            return go;
        }

        /// <summary>
        /// Looks in the window registered as "HUD". Any acquire type other than Gold or Resources,
        /// or a missing HUD or bind, gives null.
        /// </summary>
        private static Transform GetDooberTarget(Iconlist icon, ZaldeVexConst.AcquireType acquireType)
        {
            Dialog hud;
            if (!openedDialogs.TryGetValue("HUD", out hud) || hud == null)
            {
                return null;
            }
            UIViewDataBind view = hud.GetComponent<UIViewDataBind>();
            if (view == null)
            {
                return null;
            }
            DataBind bind = null;
            if (acquireType == ZaldeVexConst.AcquireType.Gold)
            {
                bind = view.GetDataBind("gold_num_HUD");
            }
            else if (acquireType == ZaldeVexConst.AcquireType.Resources)
            {
                bind = view.GetDataBind(icon.id + "_num");
            }
            return bind != null ? bind.transform : null;
        }
        #endregion

        /// <summary>
        /// 在parent下实例化path处的预制体；useRecycler为true时从ObjectRecycler取（关闭时回收）
        /// </summary>
        public static GameObject InstantiatePrefab(GameObject parent, string path, bool useRecycler)
        {
            // The prefab comes through AResource; with useRecycler set, ObjectRecycler provides
            // the instance. It is reset to zero local position and unit scale, then activated.
            GameObject prefab = AResource.Load<GameObject>(path);
            if (prefab == null)
            {
                ADebug.LogError("找不到预制体：{0}", path);
                return null;
            }
            GameObject go = useRecycler ? ObjectRecycler.Instance.InstantiatePrefab(prefab, true) : UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            return go;
        }
    }
}
