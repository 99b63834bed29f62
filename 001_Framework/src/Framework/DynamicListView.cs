/*
 * Extends ListView to load more items when its parent ScrollRect reaches the end. OnScroll starts
 * LoadPost, which runs the loaders one after another and then calls RefreshData. isLoading blocks
 * a second load while one is running.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 动态加载的列表：滚动到末尾且dynamicOpen时运行OnLoadPostFunc（加载更多数据的协程），完成后刷新列表
    /// </summary>
    public class DynamicListView : ListView
    {
        public bool dynamicOpen = true;
        public Func<IEnumerator> OnLoadPostFunc;

        private bool isLoading = false;
        private ScrollRect scrollRect;

        protected override void Start()
        {
            base.Start();
            // The ScrollRect is looked up only on the direct parent. Without one, no load ever
            // starts.
            scrollRect = transform.parent != null ? transform.parent.GetComponent<ScrollRect>() : null;
            if (scrollRect != null)
            {
                scrollRect.onValueChanged.AddListener(OnScroll);
            }
        }

        private void OnDisable()
        {
            // Clears the flag so that scrolling after the view is enabled again can start a new
            // load.
            isLoading = false;
        }

        private void OnScroll(Vector2 position)
        {
            // The end is x at 1 (the right edge) for a horizontal list, and y at 0 (the bottom)
            // for a vertical one.
            bool atEnd = isHorizontal ? position.x >= 1f : position.y <= 0f;
            if (atEnd && dynamicOpen && !isLoading && OnLoadPostFunc != null)
            {
                StartCoroutine(LoadPost());
            }
        }

        private IEnumerator LoadPost()
        {
            isLoading = true;
            // Each subscribed loader runs in turn and is waited on. Invoking the multicast
            // delegate directly would return only the last loader's IEnumerator.
            Delegate[] loaders = OnLoadPostFunc.GetInvocationList();
            for (int i = 0; i < loaders.Length; i++)
            {
                yield return StartCoroutine(((Func<IEnumerator>)loaders[i])());
            }
            RefreshData();
            isLoading = false;
        }
    }
}
