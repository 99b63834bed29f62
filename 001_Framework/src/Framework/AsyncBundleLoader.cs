/*
 * Loads every asset listed in the bundle export data, one bundle per physics step, and reports
 * progress through callbacks. DoLoadBundler creates a GameObject with this component and stores
 * the callbacks. Unity then runs the Start coroutine, which initializes ADataAtlasManager and
 * AAssetBundleManager. It then loads each prefabPath of every BundlesExportFiles entry from that
 * entry's bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// 异步加载Bundle
	/// 暂时直接一下就全部加载了，可以修改为按照“部分-加载-部分加载”请求式加载
	/// </summary>
    public class AsyncBundleLoader : MonoBehaviour
    {
        /// <summary>
        /// Goes from 0 to 1 as bundles finish.
        /// </summary>
        public float progress;
        public string message;
        System.Action onCompleteCallBack;
        Action<AsyncBundleLoader> onProgressCallBack;

        IEnumerator Start()
        {
            progress = 0;
            message = string.Format("加载数据初始化中");
            ADataAtlasManager.Initialize();//初始化数据管理类
            UnitySingleton<AAssetBundleManager>.Instance.Initialize();//初始化bundle加载类
            // The first callback reports progress 0 with the initial message.
            if (onProgressCallBack != null)
            {
                onProgressCallBack(this);//执行每一次的数据加载过程
            }
			//暂时先睡一下，也可以不睡
            yield return new WaitForFixedUpdate();
            Dictionary<string, BundlesExportFiles>.Enumerator enumerator = ADataAtlasManager.GetDataWithType<BundlesExportFiles>().GetEnumerator();
            int processCount = 0;
            int totalCount = ADataAtlasManager.GetDataWithType<BundlesExportFiles>().Count;
			//将数据加载
            while (enumerator.MoveNext())
            {
                BundlesExportFiles cellFile = enumerator.Current.Value;
                for (int i = 0; i < cellFile.prefabPath.Count; i++)
                {
                    UnitySingleton<AAssetBundleManager>.Instance.LoadObjectInAssetBundle<UnityEngine.Object>(cellFile.bundleName, cellFile.prefabPath[i]);
                }
                processCount += 1;
                message = string.Format("正在加载文件{0}", cellFile.bundleName);
                // After the third of four bundles this is 3 / 4 = 0.75, and after the last it is
                // 1.
                progress = (float)processCount / (float)totalCount;
                if (onProgressCallBack != null)
                {
                    onProgressCallBack(this);//执行每一次的数据加载过程
                }
                yield return new WaitForFixedUpdate();
            }

            // Runs once, after every bundle has been processed.
            if (onCompleteCallBack != null)
            {
                onCompleteCallBack();			//执行数据加载完后回调
            }
        }

        public static AsyncBundleLoader DoLoadBundler(System.Action onComplete, System.Action<AsyncBundleLoader> onProgress)
        {
            AsyncBundleLoader loaderMonoBehaviour = new GameObject("AsyncBundleLoader").AddComponent<AsyncBundleLoader>();
            // The callbacks are set right after AddComponent, before Unity calls Start.
            loaderMonoBehaviour.onCompleteCallBack = onComplete;
            loaderMonoBehaviour.onProgressCallBack = onProgress;
            return loaderMonoBehaviour;
        }
    }
}
