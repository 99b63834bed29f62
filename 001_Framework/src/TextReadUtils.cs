/*
 * Reads a text config, preferring the copy at persistentDataPath/path+extension over the packaged
 * TextAsset; for example, path "cfg/a" and ".txt" check "cfg/a.txt" first.
 */
using System.IO;
using Framework;
using UnityEngine;

/// <summary>
/// 读取文本配置：先读可写目录里更新过的文件（路径 + 扩展名），没有再读随包的 TextAsset
/// </summary>
public class TextReadUtils
{
    public static string LoadText(string path, string extension)
    {
        string filePath = Path.Combine(Application.persistentDataPath, path + extension);
        if (File.Exists(filePath))
        {
            return File.ReadAllText(filePath);
        }
        // The packaged asset is loaded by path alone, without the extension.
        TextAsset textAsset = AResource.Load<TextAsset>(path);
        if (textAsset == null)
        {
            ADebug.LogError("TextReadUtils: can not load {0}", path);
            // When the text is found in neither place, an error is logged and an empty string is
            // returned.
            return string.Empty;
        }
        return textAsset.text;
    }
}
