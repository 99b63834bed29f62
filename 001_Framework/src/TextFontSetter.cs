/*
 * Sets a Text's font and size for the current language when it starts. A per-language size from
 * the inspector list is applied first, plus an extra amount for buttons. The font name then comes
 * from the language's FontType row, chosen by title, text or button. Loaded fonts are cached in a
 * static dictionary shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FontProperty
{
    public string langName;
    /// <summary>
    /// A value of 0 or less means the Text keeps its own size.
    /// </summary>
    public int fontSize;

    public FontProperty(string langName, int fontSize)
    {
        this.langName = langName;
        this.fontSize = fontSize;
    }

    public FontProperty()
    {
    }
}

public enum FontTypeEnum
{
	// 标题
    title,

	// 正常文本
    text,

	// 按钮
    button,
}

/// <summary>
/// 为语言设置字体
/// </summary>
public class TextFontSetter : MonoBehaviour
{
    /// <summary>
    /// Chooses which font name in the FontType row is used and how much extra size is added.
    /// </summary>
    public FontTypeEnum fontTypeEnum = FontTypeEnum.text;

	// 行间距， 小于0时为默认行间距
    public float lineSpacing = -1f;

	/// <summary>
	/// The defaults have sizes of -1, so English and Chinese keep the prefab size until they are
	/// changed in the inspector.
	/// </summary>
	[SerializeField]
    private List<FontProperty> fontPropertys = new List<FontProperty>
    {
        new FontProperty("en", -1),
        new FontProperty("zh", -1),
    };

    void Start()
    {
        Text text = this.transform.GetComponent<Text>();
        if(text == null)
        {
            return;
        } 

        // The language nickname is used both to find a size entry and as the FontType row id.
        string lang = Framework.Singleton<ALocalizeManager>.Instance.CurrentLanguageNick;

		// 设置字体大小
        SetFontProperty(lang, text);

		// 设置字体
        FontType fontType = ADataAtlasManager.GetDataWithTypeById<FontType>(lang);
        // With no FontType row, the size change above still applies but the font is left
        // unchanged.
        if(fontType == null)
        {
            return;
        }

        string fontName = string.Empty;
        Font targetFont = null;
        switch (fontTypeEnum)
        {
            case FontTypeEnum.title:
                {
                    fontName = fontType.title;
                }
                break;
            case FontTypeEnum.text:
                {
                    fontName = fontType.text;
                }
                break;
            case FontTypeEnum.button:
                {
                    fontName = fontType.button;
                }
                break;
            default:
                break;
        }

        // Fonts are loaded once per name and then reused from the shared cache; a load that
        // returns null is cached too.
        if (fontMapper.TryGetValue(fontName, out targetFont))
        {
        }
        else
        {
            targetFont = Framework.AResource.Load<Font>("default/Game/font/" + fontName);
            fontMapper.Add(fontName, targetFont);
        }

        text.font = targetFont;
        // Only positive values are applied; 0 also keeps the existing line spacing.
        if(lineSpacing > 0)
        {
            text.lineSpacing = lineSpacing;
        }
    }

	// 各种字体设置，用于解决各个语言字体按的大小不一而造成的显示问题
    private void SetFontProperty(string lang, Text targetText)
    {
        // The first entry with a matching language name wins.
        FontProperty fp = null;
        for (int i = 0; i < fontPropertys.Count; ++i)
        {
            if (fontPropertys[i].langName == lang)
            {
                fp = fontPropertys[i];
                break;
            }
        }

        int adaptiveValue = 0;
		// 对于标题的适配
        switch (fontTypeEnum)
        {
            case FontTypeEnum.title:
                {
                    adaptiveValue = 0;
                }
                break;
            case FontTypeEnum.text:
                {
                    adaptiveValue = 0;
                }
                break;
            case FontTypeEnum.button:
                {
                    // Buttons get 5 more than the base size.
                    adaptiveValue = 5;
                }
                break;
            default:
                break;
        }

        // The size is only changed for a dynamic font, and the check uses the font the Text had
        // before Start replaced it. For example, a button with a size entry of 20 gets 25, and one
        // without an entry gets its current size plus 5.
        if(targetText.font != null && targetText.font.dynamic)
        {
            targetText.fontSize = (fp != null && fp.fontSize > 0) ? fp.fontSize + adaptiveValue : targetText.fontSize + adaptiveValue;
        }

        if (targetText.resizeTextForBestFit)
        {
            // The best-fit upper limit is raised by the same amount so that best-fit text can
            // reach the larger size.
            targetText.resizeTextMaxSize += adaptiveValue;
        }

    }

    /// <summary>
    /// Static, so it lasts for the life of the app and is shared by every TextFontSetter.
    /// </summary>
    private static Dictionary<string, Font> fontMapper = new Dictionary<string, Font>();
}
