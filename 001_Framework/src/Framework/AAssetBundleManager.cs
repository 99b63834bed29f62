/*
 * Keeps two registries: the asset paths loaded under each bundle name, and the loaded objects by
 * path. Objects come from Resources.Load by path, so the bundle name only groups paths for
 * bookkeeping and unloading. GetAssetObject and LoadObjectInAssetBundle check the object cache
 * first and fill it on a miss. LoadAssetBundleData reads raw bundle bytes, preferring the patched
 * copy under persistentDataPath over the shipped one under streamingAssetsPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 资源包管理：记录已加载的包与其中的资源。包内资源按其路径从资源目录读取；包文件本身在 persistentDataPath（补丁后）或 streamingAssetsPath 的 AssetBundles/ 下。
    /// </summary>
    public class AAssetBundleManager : UnitySingleton<AAssetBundleManager>
    {
        /// <summary>
        /// Subfolder joined under both persistentDataPath and streamingAssetsPath to find bundle
        /// files.
        /// </summary>
        public const string BundleDir = "AssetBundles";

        // 包名 -> 已加载的资源路径
        private Dictionary<string, List<string>> loadedBundles = new Dictionary<string, List<string>>();
        // 资源路径 -> 资源
        private Dictionary<string, Object> assetObjects = new Dictionary<string, Object>();

        /// <summary>
        /// Forgets every bundle and cached object; only the references are dropped here.
        /// </summary>
        public void Initialize()
        {
            loadedBundles.Clear();
            assetObjects.Clear();
        }

        /// <summary>
        /// Returns the bundle file's bytes, or null when neither location has it. For the name
        /// "ui", persistentDataPath/AssetBundles/ui is tried first.
        /// </summary>
        public static byte[] LoadAssetBundleData(string assetBundleName)
        {
            string patchedPath = Path.Combine(Path.Combine(Application.persistentDataPath, BundleDir), assetBundleName);
            if (File.Exists(patchedPath))
            {
                return File.ReadAllBytes(patchedPath);
            }
            string shippedPath = Path.Combine(Path.Combine(Application.streamingAssetsPath, BundleDir), assetBundleName);
            // On Android the streaming assets sit inside the APK, where File.Exists and
            // ReadAllBytes cannot reach them, so WWW reads them; the loop blocks until it
            // finishes, and an error gives null.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (WWW request = new WWW(shippedPath))
                {
                    while (!request.isDone)
                    {
                    }
                    return string.IsNullOrEmpty(request.error) ? request.bytes : null;
                }
            }
            if (File.Exists(shippedPath))
            {
                return File.ReadAllBytes(shippedPath);
            }
            return null;
        }

        public bool IsExistAssetBundle(string bundleName)
        {
            return loadedBundles.ContainsKey(bundleName);
        }

        /// <summary>
        /// True when the path is already cached, with an empty bundleName, or when the bundles
        /// config lists it, with bundleName filled in by ADataAtlasManager.
        /// </summary>
        public bool IsExistAssetObject(string path, out string bundleName)
        {
            if (assetObjects.ContainsKey(path))
            {
                bundleName = string.Empty;
                return true;
            }
            return ADataAtlasManager.IsExistInBundlesConfig(path, out bundleName);
        }

        /// <summary>
        /// The bundle gets an entry even when the load fails. A path joins that bundle's list only
        /// on a fresh, successful load. A cached object that is not a T comes back as null.
        /// </summary>
        public T LoadObjectInAssetBundle<T>(string bundleName, string path) where T : Object
        {
            List<string> paths;
            if (!loadedBundles.TryGetValue(bundleName, out paths))
            {
                paths = new List<string>();
                loadedBundles[bundleName] = paths;
            }
            Object obj;
            if (!assetObjects.TryGetValue(path, out obj))
            {
                obj = Resources.Load<T>(path);
                if (obj != null)
                {
                    assetObjects[path] = obj;
                    paths.Add(path);
                }
            }
            return obj as T;
        }

        /// <summary>
        /// The arguments come in the order path, bundleName, the reverse of
        /// LoadObjectInAssetBundle. The object is loaded and cached synchronously before the async
        /// request starts.
        /// </summary>
        public ResourceRequest LoadObjectInAssetBundleAsync<T>(string path, string bundleName) where T : Object
        {
            LoadObjectInAssetBundle<T>(bundleName, path);
            return Resources.LoadAsync<T>(path);
        }

        /// <summary>
        /// Null is ignored. An existing entry for the path is overwritten, and the path is not
        /// added to any bundle's list.
        /// </summary>
        public void AddAsyncKeyObject(string path, Object obj)
        {
            if (obj != null)
            {
                assetObjects[path] = obj;
            }
        }

        public T GetAssetObject<T>(string path, string bundleName) where T : Object
        {
            Object obj;
            if (assetObjects.TryGetValue(path, out obj))
            {
                return obj as T;
            }
            return LoadObjectInAssetBundle<T>(bundleName, path);
        }

        /// <summary>
        /// 卸载包文件，已取出的资源保留
        /// </summary>
        public void UnloadAssetBundle(string bundleName)
        {
            loadedBundles.Remove(bundleName);
        }

        /// <summary>
        /// Unlike UnloadAssetBundle, this also drops the object cache.
        /// </summary>
        public void UnLoadAllAssetBundle()
        {
            loadedBundles.Clear();
            assetObjects.Clear();
        }
    }
}
