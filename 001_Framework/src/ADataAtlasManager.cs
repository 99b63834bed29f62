using System.Collections.Generic;
using System.IO;
using Framework;
using LitJson;
using UnityEngine;

/// <summary>
/// Config data manager: loads the DataAtlas asset (every config table) and the bundles config (BundlesExportFiles.json),
/// and finds rows by type and id.
/// Tables are keyed by typeof(T).GetHashCode(), rows by id, as DataAtlas.Initialize builds them.
/// </summary>
public static class ADataAtlasManager
{
    /// <summary>
    /// DataAtlas asset path; "default/" makes AResource try the current language's folder first.
    /// </summary>
    public const string DataAtlasPath = "default/Game/Data/DataAtlas";

    /// <summary>
    /// Bundles config: the patched copy under persistentDataPath, else the shipped copy under streamingAssetsPath.
    /// </summary>
    public const string BundleFilesJsonPath = "AssetBundles/BundlesExportFiles.json";

    public static bool isInitialize = false;

    private static Dictionary<int, Dictionary<string, DataBase>> dataDic = new Dictionary<int, Dictionary<string, DataBase>>();

    /// <summary>
    /// Typed copies made by GetDataWithType, keyed like dataDic. Each is built on first request and
    /// reused after that.
    /// </summary>
    private static Dictionary<int, object> typedDataDic = new Dictionary<int, object>();

    /// <summary>
    /// asset path -> bundle name, from the bundles config
    /// </summary>
    private static Dictionary<string, string> bundlePathMapper = new Dictionary<string, string>();

    public static void Initialize()
    {
        if (isInitialize)
        {
            return;
        }
        // Set before anything loads, so a call made during loading returns at once. It stays true
        // even when the DataAtlas cannot be found.
        isInitialize = true;

        dataDic = new Dictionary<int, Dictionary<string, DataBase>>();
        typedDataDic.Clear();
        bundlePathMapper.Clear();

        // The bundle map is filled before the DataAtlas loads, so lookups made meanwhile already
        // see it. Because isInitialize is already true, those lookups do not re-enter Initialize.
        LoadBundlesConfig();

        DataAtlas dataAtlas = AResource.Load<DataAtlas>(DataAtlasPath);
        if (dataAtlas == null)
        {
            ADebug.LogError("DataAtlas not found: {0}", DataAtlasPath);
            return;
        }
        dataAtlas.Initialize(dataDic);
    }

    /// <summary>
    /// All rows of a table, by id
    /// </summary>
    public static Dictionary<string, T> GetDataWithType<T>() where T : DataBase
    {
        Dictionary<string, DataBase> datas = GetOriginalDataWithType<T>();
        int key = typeof(T).GetHashCode();
        object cached;
        // Once cached, the typed copy is returned as is; rows added to the table afterwards do not
        // appear in it.
        if (typedDataDic.TryGetValue(key, out cached))
        {
            return (Dictionary<string, T>)cached;
        }

        Dictionary<string, T> result = new Dictionary<string, T>();
        foreach (KeyValuePair<string, DataBase> pair in datas)
        {
            // The cast throws if a row of this table is not a T.
            result.Add(pair.Key, (T)pair.Value);
        }
        typedDataDic[key] = result;
        return result;
    }

    /// <summary>
    /// All rows of a table, by id, as the DataAtlas holds them
    /// </summary>
    public static Dictionary<string, DataBase> GetOriginalDataWithType<T>() where T : DataBase
    {
        if (!isInitialize)
        {
            Initialize();
        }

        int key = typeof(T).GetHashCode();
        Dictionary<string, DataBase> datas;
        // An unknown table gives an empty dictionary. It is stored, so later lookups and additions
        // share the same instance.
        if (!dataDic.TryGetValue(key, out datas))
        {
            datas = new Dictionary<string, DataBase>();
            dataDic[key] = datas;
        }
        return datas;
    }

    /// <summary>
    /// One row of a table; null when there is no row with that id. Also written on the id: "CityCenter".GetDataWithTypeById&lt;Building&gt;()
    /// </summary>
    public static T GetDataWithTypeById<T>(this string id) where T : DataBase
    {
        if (id == null)
        {
            return null;
        }

        DataBase data;
        if (GetOriginalDataWithType<T>().TryGetValue(id, out data))
        {
            // "as T" gives null when the row is of another type.
            return data as T;
        }
        return null;
    }

    /// <summary>
    /// Whether a resource path is packed in a bundle, and in which
    /// </summary>
    public static bool IsExistInBundlesConfig(string path, out string bundlesExportName)
    {
        if (!isInitialize)
        {
            Initialize();
        }

        // A null or unlisted path returns false, with the out value set to the empty string.
        if (path != null && bundlePathMapper.TryGetValue(path, out bundlesExportName))
        {
            return true;
        }
        bundlesExportName = string.Empty;
        return false;
    }

    /// <summary>
    /// The bytes of the current BundlesExportFiles.json; null when there is none
    /// </summary>
    public static byte[] LoadBundleFilesJsonByte()
    {
        // A patched copy under persistentDataPath wins over the shipped one.
        string patchedPath = Path.Combine(Application.persistentDataPath, BundleFilesJsonPath);
        if (File.Exists(patchedPath))
        {
            return File.ReadAllBytes(patchedPath);
        }

        string shippedPath = Path.Combine(Application.streamingAssetsPath, BundleFilesJsonPath);
        // On Android, streamingAssets sits inside the package, where File cannot read it, so WWW
        // is used. The loop blocks until the read ends, and a failed read gives null.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW request = new WWW(shippedPath))
            {
                while (!request.isDone)
                {
                }
                if (string.IsNullOrEmpty(request.error))
                {
                    return request.bytes;
                }
            }
            return null;
        }
        if (File.Exists(shippedPath))
        {
            return File.ReadAllBytes(shippedPath);
        }
        return null;
    }

    private static void LoadBundlesConfig()
    {
        Dictionary<string, DataBase> bundles = new Dictionary<string, DataBase>();
        // The table is registered before reading, so it exists, possibly empty, even when the file
        // is missing or unparsable.
        dataDic[typeof(BundlesExportFiles).GetHashCode()] = bundles;

        byte[] bytes = LoadBundleFilesJsonByte();
        if (bytes == null)
        {
            return;
        }

        BundleExportItem exportItem = JsonMapper.ToObject<BundleExportItem>(System.Text.Encoding.UTF8.GetString(bytes));
        if (exportItem == null || exportItem.exportBundleFiles == null)
        {
            return;
        }

        for (int i = 0; i < exportItem.exportBundleFiles.Count; i++)
        {
            BundlesExportFiles file = exportItem.exportBundleFiles[i];
            if (string.IsNullOrEmpty(file.id))
            {
                // An entry without an id is keyed by its bundle name, and a later entry with the
                // same id replaces the earlier one.
                file.id = file.bundleName;
            }
            bundles[file.id] = file;
            for (int j = 0; j < file.prefabPath.Count; j++)
            {
                // A path listed in several bundles maps to the last one listed.
                bundlePathMapper[file.prefabPath[j]] = file.bundleName;
            }
        }
    }
}
