/*
 * Loads the client settings JSON from Resources once, on first access, and serves its entries by
 * key.
 */
using Framework;
using LitJson;
using UnityEngine;

/// <summary>
/// 游戏的客户端配置：文本资源 "default/config/redalertconfig"（Resources），一个 JSON 对象
/// （AppId：支付校验用的应用 id；ResMapping：语言 → 资源目录的映射 …）
/// </summary>
public class RedAlertConfig
{
    public const string CONFIG_PATH = "default/config/redalertconfig";

    private static RedAlertConfig instance;
    private JsonData config;

    public static RedAlertConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RedAlertConfig();
                // If the asset is missing, the instance is still kept with no config, so loading
                // is never retried. After that, GetValue returns null for every key.
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>(CONFIG_PATH);
        if (asset == null)
        {
            ADebug.LogError("RedAlertConfig: no settings at " + CONFIG_PATH);
            return;
        }
        config = JsonMapper.ToObject(asset.text);
    }

    /// <summary>
    /// 取一项配置（没有时为 null）
    /// </summary>
    public JsonData GetValue(string key)
    {
        // Also covers the case where Load failed and left config null.
        if (config == null || !config.Keys.Contains(key))
        {
            return null;
        }
        return config[key];
    }

    public string GetStrValue(string key, string defaultValue)
    {
        return JsonDataUtils.GetStr(config, key, defaultValue);
    }
}
