using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

namespace Framework
{
    public class RichTextManager : UnitySingleton<RichTextManager>
    {
        private const string TAG = "[RichTextManager]";
        /// <summary>
        /// Entries are keyed by parent GameObject. AddRichTextInstance uses Add, so a second call
        /// with the same parent throws. SetXMLText assigns by index, so it replaces any earlier
        /// entry for that parent.
        /// </summary>
        private Dictionary<GameObject, RichTextInstance> richTextInstanceDict =
            new Dictionary<GameObject, RichTextInstance>();
        public Color DefaultTextColor = new Color(0, 0, 0);
        [DisplayAttribute(typeof(int), "字数限制")] public Font DefaultFont;
        public int DefaultCharacterLimit = 5000;
        public int DefaultFontSize = 38;
        public bool DefaultTextIsBold = false;
        public bool DefaultTextIsItalic = false;

        public GameObject richTextPrefab;
        public Text _Text;
        public MyImage _Image;
        public GameObject _Line;
        public GameObject _Underline;


        public Dictionary<string, Sprite> SpriteDict { get; private set; }

        public static string emojiShield = @"(\uD83C[\uDF00-\uDFFF])|(\uD83D[\uDC00-\uDFFF])|[\u2600-\u27ff]|[\uD800-\uDFFF]|\u200D|\ufe0f|\u20e3";
        public static Regex emojiShieldRegex = new Regex(emojiShield);

        public enum ShowMode
        {
            SingleLine,
            FullContent
        }



        /// <summary>
        /// Clear runs first so stored instances are reset before the font and sprite table are
        /// rebuilt. SpriteDict is replaced by a new dictionary on every call, so only the sprites
        /// loaded by the latest call remain. Each Emojilist entry's key maps to a sprite loaded
        /// from that entry's foldername and uID.
        /// </summary>
        public void Init()
        {
            Clear();
            this._Text.font = this.DefaultFont;

            SpriteDict = new Dictionary<string, Sprite>();

            foreach (var item in ADataAtlasManager.GetDataWithType<Emojilist>())
            {
                var helpSprite = AResource.LoadSpriteFromPrefab(item.Value.foldername, item.Value.uID);
                SpriteDict.Add(item.Key, helpSprite);
            }
        }

        public GameObject AddRichTextInstance(GameObject parentGameObject, int preferredWidth = 400,
         ShowMode showMode = ShowMode.FullContent)
        {
            // The instance wraps a fresh copy of richTextPrefab, not the parent itself. The copy
            // is reparented under the given parent only after it is registered.
            var instance = new RichTextInstance(UnityEngine.Object.Instantiate(richTextPrefab), preferredWidth, showMode);
            this.richTextInstanceDict.Add(parentGameObject, instance);
            instance.gameObject.transform.SetParent(parentGameObject.transform);
            return instance.gameObject;
        }

        /// <summary>
        /// 在指定GameObject上设置XML文本（请在需要调用的地方把parentGameObject绑定上RectTransform）
        /// </summary>
        /// <param name="preferredWidth">指定的文本块宽度，用于计算换行</param>
        /// <param name="showMode">指定的文本块模式，用于调节显示</param>
        /// <returns>返回能完整显示这段XML内容所需的高度</returns>
        public float SetXMLText(GameObject parentGO, string context, int preferredWidth = 400, RichTextManager.ShowMode showMode = ShowMode.FullContent, Action<string> onClick = null)
        {

            // Unlike AddRichTextInstance, this builds the instance directly on parentGO. It must
            // parse before Fill, because Fill lays out what ParseXML produced. The returned height
            // comes from the parsed content.
            var instance = new RichTextInstance(parentGO, preferredWidth, showMode);
            instance.ParseXML(context);
            instance.Fill(onClick);
            this.richTextInstanceDict[parentGO] = instance;
            return instance.preferredHeight;
        }

        public float GetPreferredHeight(GameObject parentGO, string context, int preferredWidth = 400, RichTextManager.ShowMode showMode = ShowMode.FullContent)
        {
            // This runs the same parse as SetXMLText but skips Fill and does not store the
            // instance. It only measures the needed height for the given width and mode.
            var instance = new RichTextInstance(parentGO, preferredWidth, showMode);
            instance.ParseXML(context);
            return instance.preferredHeight;
        }

        /// <summary>
        /// 替换方括号括起来的关键字，替换为对应待解析对象的集合
        /// 替换完后，还将对其余无组可调用的方括号内内容进行当前区域本地化，并使用通用组进行填充
        /// </summary>
        public string HumanReadable2XML(string humanReadableString, TextGenConfig textGenConfig)
        {
            // Literal backslash sequences in the input become a real newline and an ideographic
            // space. This happens before the regex pass, so the regex sees the final characters.
            humanReadableString = humanReadableString.Replace("\\n", "\n").Replace("\\u3000", "　");
            // Each regex match becomes " /wy/ " with spaces on both sides. For example, "a"
            // followed by a match and then "b" becomes "a /wy/ b".
            humanReadableString = emojiShieldRegex.Replace(humanReadableString, @" /wy/ ");
            return Sentence.CreateXMLText(humanReadableString, textGenConfig);
        }

        public void Clear()
        {
            // Clear resets each stored instance, but the entries stay in the dictionary.
            foreach (var item in richTextInstanceDict.Values)
            {
                item.Clear();
            }
        }
    }
}
