/*
 * Loads Unity assets by path, trying each localized variant from ALocalizeManager in order. An
 * asset bundle listed in the bundle configuration is preferred, and Resources is the fallback.
 * Load and LoadAsync keep results in the strong _ResCache until UnLoad(path) or ClearCache removes
 * them, while WeakLoad keeps WeakReference entries that garbage collection may clear. The atlas
 * helpers load a sprite-packer prefab by atlas name through WeakLoad and read its SPInsRuntime
 * component for sprites and materials.
 */
using MovementEffects;
using UnityEngine;

using System.Collections.Generic;
using ObjectManager = ObjectRecycler;

namespace Framework
{
	/// <summary>
	/// 提供资源API
	/// </summary>
	public static class AResource
	{
		#region API
		/// <summary>
		/// 根据地址加载资源，支持本地化
		/// 1.根据path得到bundle ，通过bundle救赎获得资源
		/// 没有bundle则直接从resource获取资源
		/// </summary>
		public static T Load<T>(string path) where T : UnityEngine.Object
		{
			//缓存中有，直接取缓存中的
			object obj;
			// A cached entry of a different type comes back as null, since as T does not convert.
			if (_ResCache.TryGetValue(path, out obj))
				return obj as T;
			//缓存中没有,重新在bundle或者本地资源加载路径
			obj = _Load<T>(path);
			// Null results are not cached, so a missing asset is looked up again on every call.
			if (obj != null)
				_ResCache.Add(path, obj);
			return obj as T;
		}

		static Dictionary<string, System.WeakReference> _WeakResCache = new Dictionary<string, System.WeakReference>();
		public static T WeakLoad<T>(string path) where T : UnityEngine.Object
		{
			// The entry is reused only while its target is alive and of type T; otherwise the
			// asset is loaded again and the entry replaced.
			if (_WeakResCache.ContainsKey(path) && _WeakResCache[path].IsAlive)
			{
				var go = _WeakResCache[path].Target as T;
				if (go == null)
				{
					Debug.LogError("load null " + path);
				}
				else
				{
					return go;
				}
			}

			var ret = _Load<T>(path);
			if (ret != null)
				_WeakResCache[path] = new System.WeakReference(ret);
			return ret;
		}

		private static T _Load<T>(string path) where T : UnityEngine.Object
		{
			T obj = null;
			//随着语言的加载，根据文件情况动态取额，如果走语言就用语言，然后取正常的，保证最大异常
			string[] localizePaths = Singleton<ALocalizeManager>.Instance.GetLocalizePath(path);
			
			AAssetBundleManager assetBundle = UnitySingleton<AAssetBundleManager>.Instance;

			bool isExist = false;
			string bundlesExportName = string.Empty;

			string usePath = string.Empty;
			for (int i = 0; i < localizePaths.Length; i++)
			{
				// The first localized path listed in the bundle configuration decides both the
				// bundle name and the asset path.
				if (ADataAtlasManager.IsExistInBundlesConfig(localizePaths[i], out bundlesExportName))
				{
					isExist = true;
					usePath = localizePaths[i];
					break;
				}
			}
			//如果配置的路径中存在则从配置中取出bundle名称取加载资源
			if (isExist)
			{
				//如果该bundle不存在则先加载bundle文件
				if (!UnitySingleton<AAssetBundleManager>.Instance.IsExistAssetBundle(bundlesExportName))
				{
					// The bundle is loaded on demand only if the manager does not already hold it.
					UnitySingleton<AAssetBundleManager>.Instance.LoadObjectInAssetBundle<UnityEngine.Object>(bundlesExportName, usePath);
				}
				obj = assetBundle.GetAssetObject<T>(usePath, bundlesExportName);
				// The asset is read out before the bundle is unloaded.
				UnitySingleton<AAssetBundleManager>.Instance.UnloadAssetBundle(bundlesExportName);

			}
			else
			{
				// Each localized path is tried in Resources, and the first non-null asset ends the
				// loop.
				for (int i = 0; i < localizePaths.Length; i++)
				{
					obj = Resources.Load<T>(localizePaths[i]);
					if (obj != null) //这一步是为了多语言动态加载加入的。修改原始文件为了适应该框架
					{
						break;
					}
				}
			}
			return obj;
		}

		public static IEnumerator<float> LoadAsync<T>(string path) where T : UnityEngine.Object
		{
			//缓存中有，直接取缓存中的
			if (_ResCache.ContainsKey(path))
			{
				// A path that is already cached finishes after one yield without loading anything.
				yield return 0f;
				yield break;
			}

			T obj = null;
			string[] localizePaths = Singleton<ALocalizeManager>.Instance.GetLocalizePath(path);
			
			AAssetBundleManager assetBundle = UnitySingleton<AAssetBundleManager>.Instance;

			bool isExist = false;
			string bundlesExportName = string.Empty;
			int i = 0;
			// The index i is declared outside the loop so that after break it still points at the
			// matched localized path.
			for (; i < localizePaths.Length; i++)
			{
				// Unlike _Load, this asks the bundle manager, not the bundle configuration,
				// whether the asset exists.
				if (assetBundle.IsExistAssetObject(localizePaths[i], out bundlesExportName))
				{
					isExist = true;
					break;
				}
			}
			//如果配置的路径中存在则从配置中取出bundle名称取加载资源
			if (isExist)
			{
				//如果该bundle不存在则先加载bundle文件
				if (bundlesExportName != string.Empty)
				{
					var request = assetBundle.LoadObjectInAssetBundleAsync<T>(localizePaths[i], bundlesExportName);
					yield return Timing.WaitUntilDone(request);
					obj = request.asset as T;
					assetBundle.AddAsyncKeyObject(localizePaths[i], obj);
				}
				else
					obj = assetBundle.GetAssetObject<T>(localizePaths[i], bundlesExportName);
			}
			// Falls back to Resources.LoadAsync over the localized paths when the bundle step
			// produced nothing.
			if (obj == null)
			{
				for (i = 0; i < localizePaths.Length; i++)
				{
					if (obj == null)
					{
						var request = Resources.LoadAsync<T>(localizePaths[i]);
						yield return Timing.WaitUntilDone(request);

						obj = request.asset as T;
					}
					if (obj != null) //这一步是为了多语言动态加载加入的。修改原始文件为了适应该框架
					{
						break;
					}
				}
			}

			// The result is stored even when null, so a later Load of this path returns null from
			// the cache without retrying.
			_ResCache.Add(path, obj);
			yield return 0f;
		}

		/// <summary>
		/// 释放一个资源
		/// </summary>
		public static void UnLoad(UnityEngine.Object obj)
		{
			Resources.UnloadAsset(obj);
		}

		public static void UnLoad(string path)
		{
			// Exceptions are logged and not rethrown, so callers such as UnLoadDialog keep going.
			try
			{
				object obj;
				if (!string.IsNullOrEmpty(path) && _ResCache.TryGetValue(path, out obj))
				{
					var go = obj as UnityEngine.Object;
					// Only paths present in _ResCache are affected; the prefab goes to
					// ObjectRecycler.UnLoadPrefab and then its entry is removed.
					ObjectManager.Instance.UnLoadPrefab(go);
					_ResCache.Remove(path);
				}

			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		/// <summary>
		/// 当一个资源不需要使用时，调用此方法释放
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			Resources.UnloadUnusedAssets();
		}

		//清除缓存
		public static void ClearCache()
		{
			// Empties both caches without unloading any asset.
			_ResCache.Clear();
			_WeakResCache.Clear();
		}

		public static void LoadAllSpriteFromPrefab(string atlasname)
		{
			var prefabpath = "default/Game/Prefabs/SpritesEtc/" + atlasname;
			// The prefab goes only into the weak cache; a missing prefab fails the assert.
			var prefab = WeakLoad<GameObject>(prefabpath);
			ADebug.Assert(prefab != null, "Can not find Prefab [{0}]", prefabpath);
		}

		public static Sprite LoadSpriteFromPrefabX(string atlasname, string spritename, out Material mat)
		{
			SimpleSpritePacker.SPInsRuntime sir = _GetSPInsRuntime(atlasname);
			if (sir != null)
			{
				var _sprite = sir.sprites[spritename];
				if (_sprite != null)
				{
					mat = sir.mat;
					return _sprite;
				}
				ADebug.Log(string.Format("Can't find sprite {0} in {1}", spritename, atlasname));
			}
			// mat is null whenever no sprite is returned.
			mat = null;
			return null;
		}

		public static Material GetAtlasNormalMaterial(string atlasname)
		{
			var sir = _GetSPInsRuntime(atlasname);
			if (null == sir)
				return null;
			return sir.mat;
		}

		public static Material GetAtlasGrayMaterial(string atlasname)
		{
			// The .mat suffix keeps the gray material's key apart from the atlas prefab's key in
			// the same weak cache.
			var key = "default/Game/Prefabs/SpritesEtc/" + atlasname + ".mat"; // ".mat" for key, no meaning
			if (_WeakResCache.ContainsKey(key) && _WeakResCache[key].Target != null)
				return _WeakResCache[key].Target as Material;

			var mat = GetAtlasNormalMaterial(atlasname);
			if (null == mat)
				return null;

			// Works on a copy, so setting _IsGray does not change the shared normal material.
			var matcp = new Material(mat);
			matcp.SetFloat("_IsGray", 1.0f);
			_WeakResCache[key] = new System.WeakReference(matcp);

			return matcp;
		}

		public static Sprite LoadSpriteFromPrefab(string atlasname, string spritename)
		{
			SimpleSpritePacker.SPInsRuntime sir = _GetSPInsRuntime(atlasname);
			if (sir != null)
			{
				var _sprite = sir.sprites[spritename];
				if (_sprite != null)
				{
					return _sprite;
				}
				ADebug.Log(string.Format("Can't find sprite {0} in {1}", spritename, atlasname));
			}

			return null;
		}

		private static SimpleSpritePacker.SPInsRuntime _GetSPInsRuntime(string atlasname)
		{
			var prefabpath = "default/Game/Prefabs/SpritesEtc/" + atlasname;
			// Goes through WeakLoad, so the prefab may be loaded again after a garbage collection.
			var preGo = WeakLoad<GameObject>(prefabpath);

			if (preGo != null)
			{
				var sir = preGo.GetComponent<SimpleSpritePacker.SPInsRuntime>();
				if (sir != null)
				{
					return sir;
				}
			}
			ADebug.Log(string.Format("Can't found SPInsRuntime {0}", prefabpath));
			return null;
		}
		#endregion

		#region FIELD
		private static Dictionary<string, object> _ResCache = new Dictionary<string, object>();
		#endregion

	}


}
