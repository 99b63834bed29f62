/*
 * An Image that adds graying, setting its sprite from the icon table, and loading its sprite over
 * the network. SetGray keeps the current material and swaps in a copy of it with _IsGray set to 1.
 * SetNetImage serves a sprite from a static cache that all instances share, keyed by image name.
 * On a miss it downloads the image, caches it, and shows it only if it is still the latest name
 * requested. onComplete runs on a cache hit, after a download, and on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 图片：Image加置灰、按图标表设置图片、从网络加载图片
    /// </summary>
    public class MyImage : Image
    {
        /// <summary>
        /// 网络图片缓存：imageName - Sprite
        /// </summary>
        private static Dictionary<string, Sprite> netSprites = new Dictionary<string, Sprite>();

        [HideInInspector]
        public bool gray = false;

        private Material normalMaterial;
        private Material grayMaterial;

        /// <summary>
        /// 最近一次请求的网络图片名
        /// </summary>
        private string netImageName;

        /// <summary>
        /// 置灰：换用_IsGray为1的材质
        /// </summary>
        public void SetGray(bool isGray)
        {
            // Repeated calls return early. A second gray call would otherwise save the gray
            // material as normalMaterial.
            if (gray == isGray)
            {
                return;
            }
            gray = isGray;
            if (isGray)
            {
                normalMaterial = material;
                if (normalMaterial != null)
                {
                    if (grayMaterial == null)
                    {
                        // The gray copy is made once per instance from the material in use at the
                        // first graying, and it is reused after that.
                        grayMaterial = new Material(normalMaterial);
                        grayMaterial.SetFloat("_IsGray", 1.0f);
                    }
                    material = grayMaterial;
                }
            }
            else if (normalMaterial != null)
            {
                material = normalMaterial;
            }
        }

        /// <summary>
        /// 按图标表（Iconlist）id设置图片
        /// </summary>
        public void SetImageSprite(string iconId)
        {
            ZaldeVexTools.SetImageSprite(this, iconId);
        }

        /// <summary>
        /// 从图片服务器url下载imageName.png，以imageName缓存；完成（成功或失败）后调用onComplete
        /// </summary>
        public void SetNetImage(string url, string imageName, Action onComplete)
        {
            netImageName = imageName;
            Sprite cached;
            // A cached entry that is null counts as a miss and is downloaded again.
            if (netSprites.TryGetValue(imageName, out cached) && cached != null)
            {
                sprite = cached;
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            // The url must end with its own separator, for example "base/" and "a1" give
            // "base/a1.png".
            string fullUrl = url + imageName + ".png";
            AsyncWWW.DoUrl(fullUrl, www =>
            {
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    Sprite loaded = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    netSprites[imageName] = loaded;
                    // If A is requested and then B, and A arrives after B, A is cached but not
                    // shown. The this != null check skips an image that has been destroyed.
                    if (this != null && netImageName == imageName)
                    {
                        sprite = loaded;
                    }
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            }, www =>
            {
                ADebug.LogError("加载网络图片失败：{0} {1}", fullUrl, www.error);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }
}
