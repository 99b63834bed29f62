/*
 * Stores callbacks for a window's opening, the start of its close, its close and the creation of
 * its dark mask image, and runs them around a sequence driven by Open and then Close. Open clears
 * the closing flag, adds the mask and position offset when configured, shows the current tab's
 * objects, and fires the opened handlers either when a scale tween finishes or at once. Close runs
 * the begin-close handlers once, optionally shrinks the window, then OnClosed clears every handler
 * list and the follow state before running the closed handlers and onDone. As a result, callbacks
 * registered for one opening do not carry over into the next. While a follow target is set,
 * LateUpdate moves the window to it every frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 窗口：挂在每个界面预制体的根节点上。
    /// 由AUIManager打开/关闭；记录打开、开始关闭、关闭的回调，窗口状态（tab）与跟随目标
    /// </summary>
    public class Dialog : MonoBehaviour
    {
        /// <summary>
        /// Scale is the only style used by both Open and Close. Animation only plays the Animation
        /// component on open and does not wait for it to finish. None fires the opened handlers at
        /// once.
        /// </summary>
        public enum TransitionStyle
        {
            none,
            animation,
            scale
        }

        /// <summary>
        /// 窗口的一个状态（tab）：切到该状态时显示的节点，其它状态的节点隐藏
        /// </summary>
        [Serializable]
        public class ViewState
        {
            public string stateName;
            public GameObject[] objects;
        }

        public string dialogName;
        public string tabName = "default";
        public Button closeButton;
        public TransitionStyle openTransition = TransitionStyle.none;
        /// <summary>
        /// When true, Open creates a 60% opaque black Image as the window's first child, so it
        /// draws behind the window's other children.
        /// </summary>
        public bool isModel = false;
        public ViewState[] viewStates;
        /// <summary>
        /// Both offsets are added to localPosition on every Open call, so opening the same object
        /// twice shifts it twice.
        /// </summary>
        public int openPosOffsetX = 0;
        public int openPosOffsetY = 0;

        /// <summary>
        /// 承载窗口层级(UIDepth)的节点，默认为窗口自身
        /// </summary>
        public GameObject container;

        /// <summary>
        /// True from the start of Open until the opened handlers run; with the scale style this
        /// lasts for the whole tween.
        /// </summary>
        [HideInInspector]
        public bool isOpenning = false;
        [HideInInspector]
        public bool isClosing = false;
        [HideInInspector]
        public string resourcePath;

        /// <summary>
        /// Duration in seconds of both the opening grow and the closing shrink.
        /// </summary>
        private const float transitionTime = 0.2f;

        /// <summary>
        /// Each list is emptied in OnClosed, so handlers must be registered again for each opening.
        /// </summary>
        private List<Action<Dialog>> openedHandlers = new List<Action<Dialog>>();
        private List<Action<Dialog>> beginCloseHandlers = new List<Action<Dialog>>();
        private List<Action<Dialog>> closedHandlers = new List<Action<Dialog>>();
        private List<Action<Image>> modelImageCreatedHandlers = new List<Action<Image>>();

        /// <summary>
        /// Created once for each Dialog object and kept across closes; later Open calls reuse it.
        /// </summary>
        private Image modelImage;
        private Transform followTransform;
        private Vector3 followPosition;
        private bool isFollowPosition = false;

        public Dialog AddOpened(Action<Dialog> onOpened)
        {
            if (onOpened != null)
            {
                openedHandlers.Add(onOpened);
            }
            return this;
        }

        public Dialog AddBeginClose(Action<Dialog> onBeginClose)
        {
            if (onBeginClose != null)
            {
                beginCloseHandlers.Add(onBeginClose);
            }
            return this;
        }

        public Dialog AddClosed(Action<Dialog> onClosed)
        {
            if (onClosed != null)
            {
                closedHandlers.Add(onClosed);
            }
            return this;
        }

        /// <summary>
        /// If the mask already exists, the handler runs immediately and is not stored. Otherwise it
        /// waits for CreateModelImage; if the window closes first, OnClosed discards it.
        /// </summary>
        public Dialog AddModelImageCreated(Action<Image> onCreated)
        {
            if (onCreated == null)
            {
                return this;
            }
            if (modelImage != null)
            {
                onCreated(modelImage);
            }
            else
            {
                modelImageCreatedHandlers.Add(onCreated);
            }
            return this;
        }

        /// <summary>
        /// 关闭按钮关闭本窗口
        /// </summary>
        public void AddCloseButtonListener()
        {
            if (closeButton == null)
            {
                return;
            }
            // Each call adds another listener, so calling this twice makes one click request two
            // closes.
            closeButton.onClick.AddListener(() => AUIManager.CloseDialog(this));
        }

        /// <summary>
        /// 切换到名为state的状态
        /// </summary>
        public void SetDialogState(string state)
        {
            tabName = state;
            ChangeViewState();
        }

        /// <summary>
        /// 按tabName显示对应状态的节点
        /// </summary>
        public void ChangeViewState()
        {
            // Runs in two passes, hiding every other state's objects first and then showing the
            // current one's. An object listed under both "a" and "b" therefore ends up active when
            // tabName is "b". If tabName matches no state, every listed object is hidden.
            if (viewStates == null)
            {
                return;
            }
            for (int i = 0; i < viewStates.Length; i++)
            {
                if (viewStates[i].stateName != tabName && viewStates[i].objects != null)
                {
                    for (int j = 0; j < viewStates[i].objects.Length; j++)
                    {
                        if (viewStates[i].objects[j] != null)
                        {
                            viewStates[i].objects[j].SetActive(false);
                        }
                    }
                }
            }
            // This second pass must come after the hiding pass, so that objects shared between
            // states stay visible.
            for (int i = 0; i < viewStates.Length; i++)
            {
                if (viewStates[i].stateName == tabName && viewStates[i].objects != null)
                {
                    for (int j = 0; j < viewStates[i].objects.Length; j++)
                    {
                        if (viewStates[i].objects[j] != null)
                        {
                            viewStates[i].objects[j].SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 窗口跟随场景中的物体
        /// </summary>
        public void SetFollow(Transform target)
        {
            // Clears position following so that only the Transform is tracked. It places the
            // window now, and LateUpdate keeps it there for as long as the target is not null.
            followTransform = target;
            isFollowPosition = false;
            UpdateFollow();
        }

        /// <summary>
        /// 窗口跟随世界坐标；keepFollow为false时只定位一次
        /// </summary>
        public void SetFollow(Vector3 worldPosition, bool keepFollow)
        {
            // With keepFollow false, the window is placed only here; LateUpdate leaves it alone
            // because isFollowPosition is false and there is no target.
            followTransform = null;
            followPosition = worldPosition;
            isFollowPosition = keepFollow;
            transform.position = ZaldeVexTools.WorldToUI(worldPosition);
        }

        void LateUpdate()
        {
            UpdateFollow();
        }

        /// <summary>
        /// A follow Transform takes priority over a stored world position; with neither set, the
        /// window is not moved.
        /// </summary>
        private void UpdateFollow()
        {
            if (followTransform != null)
            {
                transform.position = ZaldeVexTools.WorldToUI(followTransform.position);
            }
            else if (isFollowPosition)
            {
                transform.position = ZaldeVexTools.WorldToUI(followPosition);
            }
        }

        /// <summary>
        /// 由AUIManager在窗口激活后调用：遮罩、位置偏移、打开过渡
        /// </summary>
        public void Open()
        {
            // Resetting isClosing is what lets Close work again after the window is reopened.
            isOpenning = true;
            isClosing = false;
            if (container == null)
            {
                container = gameObject;
            }
            // The mask is built only on the first modal Open; queued AddModelImageCreated handlers
            // run at that point.
            if (isModel && modelImage == null)
            {
                CreateModelImage();
            }
            if (openPosOffsetX != 0 || openPosOffsetY != 0)
            {
                transform.localPosition += new Vector3(openPosOffsetX, openPosOffsetY, 0);
            }
            // Applies tabName before any transition starts, so the correct tab is visible during
            // the grow.
            ChangeViewState();

            if (openTransition == TransitionStyle.scale)
            {
                // Starts at 0.8 and grows to 1 with an overshooting ease; the opened handlers run
                // only when the tween completes.
                transform.localScale = Vector3.one * 0.8f;
                transform.DOScale(Vector3.one, transitionTime).SetEase(Ease.OutBack).OnComplete(OnOpened);
            }
            else
            {
                if (openTransition == TransitionStyle.animation)
                {
                    Animation anim = GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.Play();
                    }
                }
                OnOpened();
            }
        }

        private void OnOpened()
        {
            isOpenning = false;
            // Iterates over a copy, so a handler that registers another handler does not change
            // the loop; the new handler runs only on a later Open. The opened list is not cleared
            // here.
            Action<Dialog>[] handlers = openedHandlers.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i](this);
            }
        }

        private void CreateModelImage()
        {
            // Created with a RectTransform so it can sit in the UI; SetParent with false keeps its
            // default local values under the window.
            GameObject go = new GameObject("modelImage", typeof(RectTransform));
            go.transform.SetParent(transform, false);
            go.transform.SetAsFirstSibling();
            modelImage = go.AddComponent<Image>();
            modelImage.color = new Color(0f, 0f, 0f, 0.6f);
            // Takes a copy and clears the queue before invoking, so a handler added during these
            // calls sees the existing mask and runs immediately instead of being queued.
            Action<Image>[] handlers = modelImageCreatedHandlers.ToArray();
            modelImageCreatedHandlers.Clear();
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i](modelImage);
            }
        }

        /// <summary>
        /// 由AUIManager调用：开始关闭回调、关闭过渡，结束后调用onDone
        /// </summary>
        public void Close(bool useTransition, Action onDone)
        {
            // Repeated Close calls are ignored until Open resets the flag, so the begin-close
            // handlers and onDone run only once per opening.
            if (isClosing)
            {
                return;
            }
            isClosing = true;
            Action<Dialog>[] handlers = beginCloseHandlers.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i](this);
            }

            // Shrinks only for the scale style and only on an object that is active in the
            // hierarchy; in every other case OnClosed and onDone run before Close returns.
            if (useTransition && openTransition == TransitionStyle.scale && gameObject.activeInHierarchy)
            {
                transform.DOScale(Vector3.one * 0.8f, transitionTime).OnComplete(() => OnClosed(onDone));
            }
            else
            {
                OnClosed(onDone);
            }
        }

        private void OnClosed(Action onDone)
        {
            // The closed handlers are copied before every list is cleared, so they still run,
            // while anything they register starts the next opening's lists.
            Action<Dialog>[] handlers = closedHandlers.ToArray();
            openedHandlers.Clear();
            beginCloseHandlers.Clear();
            closedHandlers.Clear();
            modelImageCreatedHandlers.Clear();
            followTransform = null;
            isFollowPosition = false;
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i](this);
            }
            // Undoes the 0.8 shrink before onDone runs, so the next opening starts from full scale
            // unless the scale transition sets it again.
            transform.localScale = Vector3.one;
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
