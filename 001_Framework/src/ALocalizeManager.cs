/*
 * Tracks the active game language, saves the player's choice in PlayerPrefs, and turns asset paths
 * that contain the "default/" folder into an ordered list of per-language candidates. Setting
 * CurrentLanguage recomputes the short language nick and a mapping nick read from the "ResMapping"
 * config entry. GetLocalizePath then uses both nicks as folder names. The constructor goes through
 * the same setter, so that config lookup also runs when the singleton is first created.
 */
using UnityEngine;
using Framework;


public class ALocalizeManager : Singleton<ALocalizeManager> {
    /// <summary>
    /// Backing store read directly by IsRtl; writing it directly skips the nick updates that the
    /// CurrentLanguage setter performs.
    /// </summary>
    internal SystemLanguage _currentLanguage;

    public string CurrentLanguageNick {
        get;
        private set;
    }

    public string CurrentMappingNick {
        get;
        private set;
    }

    private const string LanguageFolder = "default/";

    public SystemLanguage CurrentLanguage {
        get {
            return _currentLanguage;
        }
        set {
            // The nick must be set first because the mapping lookup below is keyed by it. For
            // Arabic the nick becomes "ara" and the mapping nick is the "ara" entry of ResMapping,
            // or "" when there is none.
            _currentLanguage = value;
            CurrentLanguageNick = GetLanguageNick(value);
            CurrentMappingNick = JsonDataUtils.GetStr( RedAlertConfig.Instance.GetValue("ResMapping"), CurrentLanguageNick,"");
        }
    }

    public bool IsRtl {
        get {
            // Only Arabic counts as right-to-left here.
            return _currentLanguage == SystemLanguage.Arabic;
        }
    }

    private const string LanguageKey = "Languagekey";

    public ALocalizeManager() {
        // A saved choice is stored as the enum's int value and cast back.
        var lang = PlayerPrefs.HasKey(LanguageKey) ? (SystemLanguage)PlayerPrefs.GetInt(LanguageKey) : Application.systemLanguage;
        switch (lang) {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                break;
            default:
                // With no saved choice, any system language other than the three Chinese values
                // becomes English; for example a German device starts in English. A saved choice
                // is kept as is.
                if (!PlayerPrefs.HasKey(LanguageKey)) lang = SystemLanguage.English;
                break;
        }
        CurrentLanguage = lang;
    }

    /// <summary>
    /// Candidates come most specific first. For example, "ui\default\btn.png" with nick "ara" and
    /// mapping "en" gives "ui/ara/btn.png", "ui/en/btn.png", "ui/default/btn.png". Replace rewrites
    /// every occurrence of the folder in the path.
    /// </summary>
    public string[] GetLocalizePath(string path) {
        string norPath = path.Replace("\\", "/");
        if (!norPath.Contains(LanguageFolder)) {
            return new string[1] { norPath };

        }

        var current = norPath.Replace(LanguageFolder, CurrentLanguageNick + "/");

        // With no mapping nick, only the language folder and the original path are returned.
        if (string.IsNullOrEmpty(CurrentMappingNick)) {
            return new string[2] { current, norPath };
        } else {
            var mapping = norPath.Replace(LanguageFolder, CurrentMappingNick + "/");
            return new string[3] { current, mapping, norPath };
        }
    }

    public void SetLanguage(SystemLanguage lang){
        CurrentLanguage = lang;
        // Saving here is what lets the constructor restore this language on the next launch.
        PlayerPrefs.SetInt (LanguageKey, (int)lang);
        PlayerPrefs.Save ();
    }

    public void SetLanguageNick(string nick){
        // The first enum value whose nick matches wins. So "zh" selects SystemLanguage.Chinese,
        // which the default branch maps to "zh", before either specific Chinese value is reached.
        // A nick that matches nothing changes and saves nothing.
        for (SystemLanguage lang = SystemLanguage.Afrikaans; lang < SystemLanguage.Unknown; lang++) {
            if (GetLanguageNick(lang) != nick) {
                continue;
            } else {
                SetLanguage (lang);
                break;
            }
        }
    }

    /// <summary>
    /// The nicks mix two- and three-letter codes and serve as folder names. Any language not
    /// listed, including Chinese and Unknown, falls back to "zh".
    /// </summary>
    public static string GetLanguageNick(SystemLanguage lang) {
        switch (lang) {
            case SystemLanguage.Afrikaans:
                return "af";
            case SystemLanguage.Arabic:
                return "ara"; //阿拉伯语ara
            case SystemLanguage.Basque:
                return "eu";
            case SystemLanguage.Belarusian:
                return "be";
            case SystemLanguage.Bulgarian:
                return "bul";
            case SystemLanguage.Catalan:
                return "ca";
            case SystemLanguage.ChineseTraditional:
                return "zh"; //中文zh 
            case SystemLanguage.Czech:
                return "cs";
            case SystemLanguage.Danish:
                return "dan";
            case SystemLanguage.Dutch:
                return "nl";
            case SystemLanguage.English:
                return "en"; // 英语en
            case SystemLanguage.Estonian:
                return "et";
            case SystemLanguage.Faroese:
                return "fo";
            case SystemLanguage.Finnish:
                return "fin";
            case SystemLanguage.French:
                return "fra";
            case SystemLanguage.German:
                return "de"; //德语de
            case SystemLanguage.Greek:
                return "el";
            case SystemLanguage.Hebrew:
                return "he";
            case SystemLanguage.Hungarian:
                return "hu";
            case SystemLanguage.Icelandic:
                return "is";
            case SystemLanguage.Indonesian:
                return "id";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "jp";
            case SystemLanguage.Korean:
                return "kor";
            case SystemLanguage.Latvian:
                return "lv";
            case SystemLanguage.Lithuanian:
                return "lt";
            case SystemLanguage.Norwegian:
                return "nn";
            case SystemLanguage.Polish:
                return "pl";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Romanian:
                return "rom";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.SerboCroatian:
                return "sr";
            case SystemLanguage.Slovak:
                return "sk";
            case SystemLanguage.Slovenian:
                return "slo";
            case SystemLanguage.Spanish:
                return "spa";
            case SystemLanguage.Swedish:
                return "swe";
            case SystemLanguage.Thai:
                return "th";
            case SystemLanguage.Turkish:
                return "tr";
            case SystemLanguage.Ukrainian:
                return "uk";
            case SystemLanguage.Vietnamese:
                return "vie";
            case SystemLanguage.ChineseSimplified:
                return "zh";
            default:
                return "zh";
        }
    }

    /// <summary>
    /// Returns the language's name in its own script. Unlisted languages fall back to the Chinese
    /// label.
    /// </summary>
    public static string GetUnionLang(SystemLanguage lang) {
        switch (lang) {
            case SystemLanguage.Arabic:
                return "عربي";
            case SystemLanguage.English:
                return "English";
            case SystemLanguage.French:
                return "Français";
            case SystemLanguage.German:
                return "Deutsch";
            case SystemLanguage.Japanese:
                return "日本語";
            case SystemLanguage.Korean:
                return "한국어";
            case SystemLanguage.Russian:
                return "русский";
            case SystemLanguage.Spanish:
                return "Elespañol";
            case SystemLanguage.ChineseSimplified:
                return "中文";
            case SystemLanguage.ChineseTraditional:
                return "中文";

            default:
                return "中文";
        }
    }
} 
