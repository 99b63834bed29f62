/*
 * Static helpers used across UI and gameplay code. They resolve ids through ADataAtlasManager
 * table lookups, read city and player state from AHostDataBuffer and ANetModulesDataAtlas, and
 * drive views through AUIManager, ASceneManager and the main and UI cameras. Number abbreviation
 * funnels into the private Abbreviate routine, and gold prices for time and resources funnel into
 * one piecewise TierCost fed with GameConfig tier values. Several building helpers reuse
 * GetBuildingInfo, and the camera move toggles player input around its tween. Most entry points
 * return early or fall back to a default when given a null component or an empty id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    /// <summary>
    /// 游戏通用工具：文字表、图标表、按钮置灰、查找子节点、时间与数值显示、建筑查询
    /// </summary>
    public static class ZaldeVexTools
    {
        /// <summary>
        /// 1970-01-01 00:00:00 UTC，服务器时间（秒）的起点
        /// </summary>
        public static readonly DateTime dt_1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 文字表（Stringcontent）中 stringId 的内容，有参数时按 string.Format 填入；表中没有时返回 stringId 本身
        /// </summary>
        public static string GetStringContentFormat(this string stringId, params object[] args)
        {
            // Null and empty ids give an empty string before any table lookup.
            if (string.IsNullOrEmpty(stringId))
            {
                return string.Empty;
            }
            Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(stringId);
            // When the lookup yields no row, the id itself becomes the text, and with args also
            // the format pattern. A row whose content is null is returned as null.
            string content = stringcontent != null ? stringcontent.content : stringId;
            if (args == null || args.Length == 0 || content == null)
            {
                return content;
            }
            // string.Format throws FormatException when the pattern refers to more arguments than
            // were passed, e.g. "{1}" with one argument.
            return string.Format(content, args);
        }

        /// <summary>
        /// 图标表（Iconlist）中 iconListId 对应的图片
        /// </summary>
        public static Sprite GetSpriteWithIconListId(this string iconListId)
        {
            if (string.IsNullOrEmpty(iconListId))
            {
                return null;
            }
            Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconListId);
            if (iconlist == null)
            {
                // Logs and returns null instead of trying a load, so a bad id shows up as an empty
                // sprite.
                ADebug.Log("Iconlist has no id {0}", iconListId);
                return null;
            }
            return AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
        }

        public static void SetImageSprite(Image image, string iconListId)
        {
            if (image == null)
            {
                return;
            }
            // A null or unknown id still assigns, clearing whatever sprite the image had.
            image.sprite = GetSpriteWithIconListId(iconListId);
        }

        public static void SetImageSprite(Image image, Iconlist iconlist)
        {
            if (image == null || iconlist == null)
            {
                return;
            }
            // Uses the given row directly, skipping the id lookup that the string overload does.
            image.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
        }

        /// <summary>
        /// 按图集名和图片名设置图片
        /// </summary>
        public static void SetImageSprite(Image image, string atlasName, string spriteName)
        {
            if (image == null)
            {
                return;
            }
            image.sprite = AResource.LoadSpriteFromPrefab(atlasName, spriteName);
        }

        /// <summary>
        /// 按钮置灰并不可点
        /// </summary>
        public static void MakeButtonGrey(this Button button)
        {
            if (button == null)
            {
                return;
            }
            // interactable goes off first, so a click cannot fire while the button is grayed.
            button.interactable = false;
            SetGray(button, true);
        }

        /// <summary>
        /// 按钮恢复正常可点
        /// </summary>
        public static void MakeButtonNormal(this Button button)
        {
            if (button == null)
            {
                return;
            }
            button.interactable = true;
            SetGray(button, false);
        }

        private static void SetGray(Button button, bool isGray)
        {
            // Passing true includes inactive children, so hidden parts of the button are grayed
            // too and look right when shown later.
            MyImage[] images = button.GetComponentsInChildren<MyImage>(true);
            for (int i = 0; i < images.Length; i++)
            {
                images[i].SetGray(isGray);
            }
        }

        /// <summary>
        /// 在所有后代中按名字查找（广度优先）
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            // Breadth-first order means the shallowest match wins, and among equal depth the
            // earlier sibling wins. The parent's own name is never compared.
            System.Collections.Generic.Queue<Transform> queue = new System.Collections.Generic.Queue<Transform>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                Transform current = queue.Dequeue();
                for (int i = 0; i < current.childCount; i++)
                {
                    Transform child = current.GetChild(i);
                    if (child.name == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// 数值显示为百分数，digits 为小数位数：0.125f, 1 -> "12.5%"
        /// </summary>
        public static string FloatToPercentString(this float value, int digits = 0)
        {
            // The "F" format uses the current culture, so the decimal mark may be a comma. With 0
            // digits, 0.5f gives "50%".
            return (value * 100f).ToString("F" + digits) + "%";
        }

        /// <summary>
        /// 服务器时间（秒）转为本地时间
        /// </summary>
        public static DateTime ServerTime2ClientTime(this long serverSeconds)
        {
            // Adds the seconds to the UTC epoch and only then converts, so 0 becomes the epoch
            // shifted into the device's time zone.
            return dt_1970.AddSeconds(serverSeconds).ToLocalTime();
        }

        /// <summary>
        /// 时间文本（如 "2018-01-01 00:00:00"，本地时间）转为服务器时间（秒）
        /// </summary>
        public static long ToSecondsLong(string time)
        {
            // Text without an offset parses with Kind Unspecified, which ToUniversalTime treats as
            // local time. Unparsable text throws FormatException.
            DateTime dateTime = DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture);
            // The cast drops fractional seconds, truncating toward zero.
            return (long)(dateTime.ToUniversalTime() - dt_1970).TotalSeconds;
        }

        /// <summary>
        /// 本城中某种建筑（buildingID）的第一个
        /// </summary>
        public static BuildingInfo GetBuildingInfo(string buildingId)
        {
            // Returns the first match in dictionary enumeration order, which is not a defined
            // order when several buildings share the id.
            foreach (BuildingInfo info in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
            {
                if (info.buildingID == buildingId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 本城中某种建筑的最高等级，没有这种建筑为 0
        /// </summary>
        public static int GetBuildingLevelWithBuildingId(string buildingId)
        {
            int level = 0;
            foreach (BuildingInfo info in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
            {
                // Levels at or below zero never replace the starting 0, so an absent building and
                // a level-0 one both give 0.
                if (info.buildingID == buildingId && info.level > level)
                {
                    level = info.level;
                }
            }
            return level;
        }

        public static void SetParent(Transform child, Transform parent)
        {
            // Passing false keeps the local values rather than the world position. The resets
            // below then put the child exactly at the parent's origin, with unit scale and no
            // rotation.
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
            child.localRotation = Quaternion.identity;
        }
    
        #region 数值与文字
        /// <summary>
        /// 数值缩写：不足1000原样显示，其后按K/M/B保留一位小数（舍去，不四舍五入），整数时不带小数：1234 -> "1.2K"，1000 -> "1K"，3456789 -> "3.4M"
        /// </summary>
        private static string Abbreviate(long value)
        {
            // Math.Abs throws OverflowException for long.MinValue, the one value with no positive
            // counterpart.
            long abs = Math.Abs(value);
            string sign = value < 0 ? "-" : string.Empty;
            if (abs < 1000L)
            {
                // Below 1000 the signed value is printed as it is, e.g. -999 gives "-999".
                return value.ToString(CultureInfo.InvariantCulture);
            }
            long unit;
            string suffix;
            if (abs < 1000000L)
            {
                unit = 1000L;
                suffix = "K";
            }
            else if (abs < 1000000000L)
            {
                unit = 1000000L;
                suffix = "M";
            }
            else
            {
                unit = 1000000000L;
                suffix = "B";
            }
            // Integer division by a tenth of the unit truncates. 3456789 / 100000 is 34 tenths,
            // giving "3" then ".4" then "M". 1000 gives 10 tenths, whose zero remainder drops the
            // decimal, so "1K". 999999 gives 9999 tenths, so "999.9K".
            long tenths = abs / (unit / 10L);
            string number = (tenths / 10L).ToString(CultureInfo.InvariantCulture);
            if (tenths % 10L != 0)
            {
                number += "." + (tenths % 10L).ToString(CultureInfo.InvariantCulture);
            }
            // The sign is put back after working on the magnitude, so -1234 gives "-1.2K",
            // truncated toward zero on both sides.
            return sign + number + suffix;
        }

        /// <summary>
        /// 资源、数量的显示：1234 -> "1.2K"，3456789 -> "3.4M"（不足1000原样）
        /// </summary>
        public static string ToResourceString(this long value)
        {
            return Abbreviate(value);
        }

        public static string ToResourceString(this int value)
        {
            // The int is widened to long, so int.MinValue does not hit the Math.Abs overflow.
            return Abbreviate(value);
        }

        /// <summary>
        /// 金币的显示：不足一百万时带千分位全数显示（12,345），其后缩写（1.2M）
        /// </summary>
        public static string ToGoldResourceString(this long value)
        {
            if (Math.Abs(value) < 1000000L)
            {
                // "#,0" with the invariant culture always groups with commas, e.g. 999999 gives
                // "999,999", while 1000000 goes on to "1M".
                return value.ToString("#,0", CultureInfo.InvariantCulture);
            }
            return Abbreviate(value);
        }

        public static string ToGoldResourceString(this int value)
        {
            return ToGoldResourceString((long)value);
        }

        /// <summary>
        /// 道具图标上的面值：1000 -> "1K"，50000 -> "50K"，1500000 -> "1.5M"
        /// </summary>
        public static string ToItemFaceString(long value)
        {
            // Uses the same rules as ToResourceString: 1500000 is 15 tenths of a million, so
            // "1.5M".
            return Abbreviate(value);
        }

        /// <summary>
        /// 数字文本加千分位："1234567" -> "1,234,567"；不是整数时原样返回
        /// </summary>
        public static string ToCommaFormat(string number)
        {
            long value;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -1234"
            // becomes "-1,234". "12.5", or a value past long's range, fails and comes back
            // untouched.
            if (!long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return number;
            }
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 设置道具的面值：道具有数字标志（numberSign为1）时，faceValue显示其使用效果（effectAfterUse）的面值，
        /// 面值底板valuable显示；否则面值为空，底板隐藏
        /// </summary>
        public static void SetFaceValue(this Item item, Text faceValue, GameObject valuable = null)
        {
            // All three conditions must hold before parsing. A null item, a numberSign other than
            // 1, or an empty effect all mean there is no face value.
            bool hasFace = item != null && item.numberSign == 1 && !string.IsNullOrEmpty(item.effectAfterUse);
            double value = 0;
            if (hasFace)
            {
                // A non-numeric effect also turns the face value off and hides the backing.
                hasFace = double.TryParse(item.effectAfterUse, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            if (valuable != null)
            {
                valuable.SetActive(hasFace);
            }
            if (faceValue != null)
            {
                // The cast drops the fraction before abbreviating, so an effect of "2.7" shows as
                // "2".
                faceValue.text = hasFace ? ToItemFaceString((long)value) : string.Empty;
            }
        }

        /// <summary>
        /// 浮点数取整（舍去小数）
        /// </summary>
        public static int ToInt(this float value)
        {
            // The cast truncates toward zero: 2.9f gives 2 and -2.9f gives -2.
            return (int)value;
        }

        /// <summary>
        /// 输入框文本转整数，空或不是整数时为0
        /// </summary>
        public static int EmptyStringToInt(string value)
        {
            int result;
            // int.TryParse here uses the current culture. Text beyond int's range also gives 0.
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// "x,y,z"（或"x,y"）转为Vector3
        /// </summary>
        public static Vector3 ToVector3(this string value)
        {
            Vector3 result = Vector3.zero;
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }
            // Stripping parentheses and spaces lets Vector3.ToString output such as "(1.0, 2.0,
            // 3.0)" parse back. With two parts z stays 0, and any part past the third is ignored.
            string[] parts = value.Trim('(', ')', ' ').Split(',');
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                // float.Parse throws FormatException on a non-numeric part, so malformed text is
                // not defaulted.
                result[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// 显示长度：全角字符（中日韩文字等）算2，其余算1
        /// </summary>
        public static int GetStringLength(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }
            int length = 0;
            for (int i = 0; i < value.Length; i++)
            {
                // Any UTF-16 unit above 0xFF counts 2, so "ab中" measures 4. A character stored as
                // a surrogate pair counts 4.
                length += value[i] > 0xFF ? 2 : 1;
            }
            return length;
        }

        /// <summary>
        /// 超过maxLength（显示长度）时截断并加"..."
        /// </summary>
        public static string GetStringWithDots(string value, int maxLength)
        {
            // A null value measures 0 and is returned as null whenever maxLength is not negative.
            if (GetStringLength(value) <= maxLength)
            {
                return value;
            }
            StringBuilder builder = new StringBuilder();
            int length = 0;
            for (int i = 0; i < value.Length; i++)
            {
                int charLength = value[i] > 0xFF ? 2 : 1;
                // Stops before the first character that would overflow. With maxLength 3, "ab中d"
                // keeps "ab", because 中 would bring the total to 4. The appended "..." is not
                // counted against maxLength.
                if (length + charLength > maxLength)
                {
                    break;
                }
                length += charLength;
                builder.Append(value[i]);
            }
            return builder.Append("...").ToString();
        }

        /// <summary>
        /// 按text的字号把content截到width像素以内（半角字符宽半个字号，全角一个字号），截断时加"..."
        /// </summary>
        public static string GetNormalString(Text text, string content, int width)
        {
            int fontSize = text != null && text.fontSize > 0 ? text.fontSize : 14;
            // Half-width characters count 1 and are taken as half the font size wide, so the
            // budget is width*2/fontSize units. Width 100 at size 20 gives 10, room for 10 Latin
            // or 5 CJK characters; the division rounds down.
            int maxLength = width * 2 / fontSize;
            return GetStringWithDots(content, maxLength);
        }

        /// <summary>
        /// 只由数字组成
        /// </summary>
        public static bool IsOnlyMadeOfN(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            for (int i = 0; i < value.Length; i++)
            {
                // Only ASCII 0-9 pass. Other Unicode digits, signs and spaces fail.
                if (value[i] < '0' || value[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 只由数字、字母与文字（如汉字）组成，没有空格与符号
        /// </summary>
        public static bool IsOnlyMadeOfNEA(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            for (int i = 0; i < value.Length; i++)
            {
                // char.IsLetterOrDigit accepts letters and digits of any script, so CJK characters
                // pass while spaces, punctuation and underscores fail.
                if (!char.IsLetterOrDigit(value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// [0, max) 的随机整数
        /// </summary>
        public static long RandomNumber(int max)
        {
            // Next throws ArgumentOutOfRangeException for a negative max, and max 0 or 1 always
            // gives 0. The result is widened to long, though it stays within int range.
            return random.Next(max);
        }

        /// <summary>
        /// length个随机字母
        /// </summary>
        public static string RandomString(int length)
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            StringBuilder builder = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                // Each character is drawn on its own from the 52 ASCII letters, with repeats
                // allowed.
                builder.Append(letters[random.Next(letters.Length)]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 装备部位的名称（文字表 "equipment_type_" + 部位，如 equipment_type_arm）
        /// </summary>
        public static string GetEquipmentTypeName(ZaldeVexConst.EquipmentType type)
        {
            // The enum member name is used as written, so renaming a member changes the text id
            // that is looked up.
            return GetStringContentFormat("equipment_type_" + type.ToString());
        }
        #endregion

        #region 金币与资源
        /// <summary>
        /// 分段计价：amount落在第i段（不超过ranges[i]的第一段，超出末段按末段）时，
        /// 花费 = mins[i] + (amount - 上一段的上限) * rates[i]，向上取整
        /// </summary>
        private static int TierCost(double amount, float[] ranges, float[] mins, float[] rates)
        {
            // Zero or negative amounts, such as time fully covered by free time, cost nothing.
            if (amount <= 0)
            {
                return 0;
            }
            // Defaults to the last tier, so amounts above every bound are priced at the top tier's
            // rate instead of failing.
            int tier = ranges.Length - 1;
            for (int i = 0; i < ranges.Length; i++)
            {
                if (amount <= ranges[i])
                {
                    tier = i;
                    break;
                }
            }
            double lower = tier == 0 ? 0 : ranges[tier - 1];
            // With ranges {100, 1000}, mins {1, 5} and rates {0.1, 0.02}: amount 50 is tier 0,
            // giving 1 + 50*0.1 = 6. Amount 500 is tier 1, giving 5 + 400*0.02 = 13. Amount 2000
            // falls in the last tier, giving 5 + 1900*0.02 = 43. The three arrays must be indexed
            // alike.
            double cost = mins[tier] + (amount - lower) * rates[tier];
            // Ceiling rounds any fractional cost up, e.g. 6.01 becomes 7.
            return cost <= 0 ? 0 : (int)Math.Ceiling(cost);
        }

        /// <summary>
        /// 剩余时间（秒，减去免费时间freeTime）折合的金币，按GameConfig的TIME_RANGE/TIME_MIN/TIME_RATE分段计算
        /// </summary>
        public static int TimeChgMoney(long seconds, long freeTime = 0)
        {
            // Free time is subtracted before pricing, so when freeTime is at least seconds the
            // result is 0.
            return TierCost(seconds - freeTime,
                new float[] { GameConfig.TIME_RANGE_1, GameConfig.TIME_RANGE_2, GameConfig.TIME_RANGE_3, GameConfig.TIME_RANGE_4 },
                new float[] { GameConfig.TIME_MIN_1, GameConfig.TIME_MIN_2, GameConfig.TIME_MIN_3, GameConfig.TIME_MIN_4 },
                new float[] { GameConfig.TIME_RATE_1, GameConfig.TIME_RATE_2, GameConfig.TIME_RATE_3, GameConfig.TIME_RATE_4 });
        }

        public static int ConvertTime2Money(int seconds)
        {
            return TimeChgMoney(seconds, 0);
        }

        /// <summary>
        /// 补足num个resourceType资源要花的金币：数量按资源的重量（Resourcestype.weight）折算后，
        /// 按GameConfig的RES_RANGE/RES_MIN/RES_RATE分段计算
        /// </summary>
        public static int ResourceChgMoney(string resourceType, long num)
        {
            Resourcestype type = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resourceType);
            // A missing type row or a non-positive weight counts each unit as 1.
            double amount = num * (type != null && type.weight > 0 ? type.weight : 1);
            // Resources use five tiers against the four for time, and each array lists the
            // GameConfig values in ascending tier order.
            return TierCost(amount,
                new float[] { GameConfig.RES_RANGE_1, GameConfig.RES_RANGE_2, GameConfig.RES_RANGE_3, GameConfig.RES_RANGE_4, GameConfig.RES_RANGE_5 },
                new float[] { GameConfig.RES_MIN_1, GameConfig.RES_MIN_2, GameConfig.RES_MIN_3, GameConfig.RES_MIN_4, GameConfig.RES_MIN_5 },
                new float[] { GameConfig.RES_RATE_1, GameConfig.RES_RATE_2, GameConfig.RES_RATE_3, GameConfig.RES_RATE_4, GameConfig.RES_RATE_5 });
        }

        /// <summary>
        /// 建造的免费时间（秒）
        /// </summary>
        public static long GetFreeBuildingTime()
        {
            return ANetModulesDataAtlas.freeTime.freeBuilding;
        }

        /// <summary>
        /// 研究的免费时间（秒）
        /// </summary>
        public static long GetFreeResearchTime()
        {
            return ANetModulesDataAtlas.freeTime.freeResearch;
        }

        public static bool IsGoldSufficient(long gold)
        {
            return ANetModulesDataAtlas.userInfo.money >= gold;
        }

        /// <summary>
        /// 当前城市的resourceType资源不少于num
        /// </summary>
        public static bool IsResourceSufficient(string resourceType, long num)
        {
            CityInfo city;
            long owned;
            // A missing city or resource entry means nothing is owned, so only a non-positive
            // requirement passes.
            if (!ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out city)
                || !city.resouceDic.TryGetValue(resourceType, out owned))
            {
                return num <= 0;
            }
            return owned >= num;
        }

        /// <summary>
        /// 不足时的文字颜色（暗红），去掉阴影
        /// </summary>
        public static readonly Color poorColor = new Color(167 / 255f, 67 / 255f, 67 / 255f);

        public static void SetPoorState(Text text)
        {
            SetTextState(text, poorColor, false);
        }

        /// <summary>
        /// 恢复为足够时的颜色color，显示阴影
        /// </summary>
        public static void SetNormalState(Text text, Color color)
        {
            SetTextState(text, color, true);
        }

        private static void SetTextState(Text text, Color color, bool shadow)
        {
            if (text == null)
            {
                return;
            }
            text.color = color;
            // In Unity UI, Outline derives from Shadow, so GetComponent may return an Outline and
            // toggle that instead.
            Shadow textShadow = text.GetComponent<Shadow>();
            if (textShadow != null)
            {
                // Without a Shadow-type component only the color changes.
                textShadow.enabled = shadow;
            }
        }
        #endregion

        #region 头像、兵种、按钮
        /// <summary>
        /// 头像的图标表id：系统头像（iconType 0）为头像表（Heroicon）中iconId的图标，自定义头像为iconName
        /// </summary>
        public static string GetHeadIconID(byte iconId, byte iconType, string iconName)
        {
            // Only the HERO icon type reads the Heroicon table, keyed by iconId as decimal text.
            // Every other type returns iconName unchanged.
            if (iconType == (byte)RANK_ICON_TYPE.HERO)
            {
                Heroicon heroicon = ADataAtlasManager.GetDataWithTypeById<Heroicon>(iconId.ToString());
                // A missing Heroicon row gives null, which GetHeadIcon turns into a cleared
                // sprite.
                return heroicon != null ? heroicon.heroIcon : null;
            }
            return iconName;
        }

        /// <summary>
        /// 设置头像图片
        /// </summary>
        public static void GetHeadIcon(Image image, byte iconId, byte iconType = 0, string iconName = "")
        {
            if (image == null)
            {
                return;
            }
            string iconListId = GetHeadIconID(iconId, iconType, iconName);
            // An empty or null id clears the sprite without a table lookup.
            image.sprite = string.IsNullOrEmpty(iconListId) ? null : GetSpriteWithIconListId(iconListId);
        }

        /// <summary>
        /// 系统头像（头像表Heroicon中iconId）的图片
        /// </summary>
        public static Sprite GetHeroIcon(byte iconId)
        {
            // iconName is null here because the HERO branch never reads it.
            return GetSpriteWithIconListId(GetHeadIconID(iconId, (byte)RANK_ICON_TYPE.HERO, null));
        }

        /// <summary>
        /// 兵种等级标记：底板levelBg与星星stars（最多3颗）。
        /// 阶级1~3为对应数量的金星，0为3颗银星，-1为特殊（绿色）底板无星
        /// </summary>
        public static void SetSoldierBadge(this Army army, Image levelBg, GameObject[] stars = null)
        {
            if (army == null)
            {
                return;
            }
            if (levelBg != null)
            {
                levelBg.gameObject.SetActive(true);
                // Only rank exactly -1 gets the special background. Every other rank, other
                // negatives included, uses the normal one.
                SetImageSprite(levelBg, army.rank == -1 ? ZaldeVexConst.ARMY_SPECIAL_LEVEL_BG : "soldierLVBg");
            }
            if (stars == null)
            {
                return;
            }
            // Rank 2 gives 2 gold stars, rank 0 gives 3 silver, rank 5 is capped at 3 gold, and
            // any negative rank gives none. Stars past the count are hidden.
            int count = army.rank < 0 ? 0 : (army.rank == 0 ? 3 : Math.Min(army.rank, 3));
            string starIcon = army.rank == 0 ? "soldierLVyin" : "soldierLVgold";
            for (int i = 0; i < stars.Length; i++)
            {
                if (stars[i] == null)
                {
                    continue;
                }
                stars[i].SetActive(i < count);
                if (i < count)
                {
                    // A star without an Image component is shown but keeps its sprite, since
                    // SetImageSprite ignores null images.
                    SetImageSprite(stars[i].GetComponent<Image>(), starIcon);
                }
            }
        }

        /// <summary>
        /// 兵种类型（Army.armyType：1步兵 2战车 3装甲 4飞机）的集结模型预制体路径
        /// </summary>
        public static string GetArmyPrefabPath(int armyType)
        {
            const string path = "default/Game/Prefabs/Building/";
            switch (armyType)
            {
                case 2:
                    return path + "WarchariotGathered";
                case 3:
                    return path + "tankGathered";
                case 4:
                    return path + "HelicopterGathered";
                default:
                    // Every value other than 2, 3 or 4, including 1 and unknown types, maps to the
                    // soldier model.
                    return path + "SoldiersGathered";
            }
        }

        /// <summary>
        /// 按钮置灰：不可点，图片染为imageColor，文字染为textColor
        /// </summary>
        public static void MakeButtonGreyColor(Button button, Color imageColor, Color textColor)
        {
            if (button == null)
            {
                return;
            }
            button.interactable = false;
            // The tint replaces the colors outright on every Image and Text, inactive ones
            // included. The old colors are not stored, so MakeButtonNormal does not bring them
            // back.
            Image[] images = button.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = imageColor;
            }
            Text[] texts = button.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = textColor;
            }
        }
        #endregion

        #region 建筑
        /// <summary>
        /// 建筑等级表id（建筑id + 等级，如 "CityCenter12"）中的等级，文本形式
        /// </summary>
        public static string Convert(string buildingLevelId)
        {
            if (string.IsNullOrEmpty(buildingLevelId))
            {
                return "0";
            }
            int start = buildingLevelId.Length;
            // Walks back over trailing digits. "CityCenter12" stops before '1' and yields "12";
            // "CityCenter" has none and yields "0"; an all-digit id yields the whole id.
            while (start > 0 && char.IsDigit(buildingLevelId[start - 1]))
            {
                start--;
            }
            return start == buildingLevelId.Length ? "0" : buildingLevelId.Substring(start);
        }

        /// <summary>
        /// 建筑等级表id（如 "CityCenter12"）中的等级
        /// </summary>
        public static int GetBuildingLevelFromFixedID(string buildingLevelId)
        {
            // int.Parse throws OverflowException when the trailing digits exceed int range.
            return int.Parse(Convert(buildingLevelId));
        }

        /// <summary>
        /// 建筑等级表id（如 "CityCenter12"）中的建筑id（"CityCenter"）
        /// </summary>
        public static string GetBuildingIDFromFixedID(string buildingLevelId)
        {
            if (string.IsNullOrEmpty(buildingLevelId))
            {
                // Null and empty ids are returned as given.
                return buildingLevelId;
            }
            int end = buildingLevelId.Length;
            while (end > 0 && char.IsDigit(buildingLevelId[end - 1]))
            {
                end--;
            }
            // Uses the same scan as Convert: "CityCenter12" gives "CityCenter", and an all-digit
            // id leaves an empty string.
            return buildingLevelId.Substring(0, end);
        }

        public static BuildingInfo GetBuildingInfoWithBuildingId(string buildingId)
        {
            return GetBuildingInfo(buildingId);
        }

        /// <summary>
        /// 可建造buildingID的空槽位：已解锁（槽位物体显示中）、槽位表允许建造该建筑、槽位上还没有建筑
        /// </summary>
        public static Basebuildingslot GetBuildableSlotWithBuildingID(string buildingID)
        {
            AHostDataBuffer buffer = Singleton<AHostDataBuffer>.Instance;
            foreach (KeyValuePair<string, BuildArea> pair in buffer.SlotDic)
            {
                BuildArea area = pair.Value;
                // Slots whose host object is inactive are skipped as locked.
                if (area == null || area.HostTR == null || !area.HostTR.gameObject.activeSelf)
                {
                    continue;
                }
                Basebuildingslot slot = ADataAtlasManager.GetDataWithTypeById<Basebuildingslot>(pair.Key);
                // A slot row without a build limitation never qualifies.
                if (slot == null || slot.buildLimitation == null || !slot.buildLimitation.Contains(buildingID))
                {
                    continue;
                }
                if (buffer.GetBuildingBySlotID(pair.Key) == null)
                {
                    // The first free slot in enumeration order is returned.
                    return slot;
                }
            }
            return null;
        }

        /// <summary>
        /// 本城中正在捣毁（有REMOVE计时）的建筑的建筑id，没有时为null
        /// </summary>
        public static string GetDestroyBuilding()
        {
            foreach (BuildingInfo info in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
            {
                // The first building, in enumeration order, that holds any REMOVE timer wins. Null
                // timer entries are skipped.
                for (int i = 0; i < info.TimerArray.Length; i++)
                {
                    if (info.TimerArray[i] != null && info.TimerArray[i].type == ZaldeVexConst.REMOVE)
                    {
                        return info.buildingID;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 当前建筑设为本城的buildingId建筑
        /// </summary>
        public static void SetCurrentBuilding(string buildingId)
        {
            // An unknown id sets the current building to null.
            ANetModulesDataAtlas.currentBuilding = GetBuildingInfo(buildingId);
        }

        /// <summary>
        /// 回到城内（在世界地图时先切换），把城市地图移到building处，完成后调用onComplete
        /// </summary>
        public static void Switch2CityAndMoveToBuilding(BuildingInfo building, Action onComplete)
        {
            // The move is wrapped in a delegate so it can run at once, or as the callback after
            // the scene switch.
            Action moveToBuilding = delegate
            {
                // Without a target or scroll view the move is skipped, but onComplete still runs
                // so callers can chain on it.
                if (building == null || building.buildTR == null || CityMapManager.myScrollRect == null)
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }
                Transform content = CityMapManager.myScrollRect.content;
                Vector3 target = content.position;
                // The content is shifted by the negated world x and y of the building; z is left
                // as it is.
                target.x -= building.buildTR.position.x;
                target.y -= building.buildTR.position.y;
                // Stops any scroll inertia so it does not fight the tween.
                CityMapManager.myScrollRect.StopMovement();
                // Input stays off for the 0.5-second tween and comes back only in its OnComplete.
                SetPlayerInput(false);
                content.DOMove(target, 0.5f).SetEase(Ease.OutSine).OnComplete(delegate
                {
                    SetPlayerInput(true);
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            };

            // From the world map, the move waits for Switch2CityFull to finish.
            if (ASceneManager.Instance.isInWorld)
            {
                ASceneManager.Instance.Switch2CityFull(moveToBuilding);
            }
            else
            {
                moveToBuilding();
            }
        }

        /// <summary>
        /// 到矿石提纯厂（OrePurifier）处
        /// </summary>
        public static void GotoOrePurifier(Action onComplete)
        {
            // An unbuilt purifier gives null, so only onComplete runs.
            Switch2CityAndMoveToBuilding(GetBuildingInfo("OrePurifier"), onComplete);
        }

        /// <summary>
        /// 在城内时先切换到世界地图，再执行action
        /// </summary>
        public static void Switch2WorldAndDo(Action action)
        {
            if (ASceneManager.Instance.isInWorld)
            {
                if (action != null)
                {
                    action();
                }
                return;
            }
            // The action runs after the switch, as the callback handed to Switch2World.
            ASceneManager.Instance.Switch2World(action, true);
        }
        #endregion

        #region 世界地图
        /// <summary>
        /// 世界地图上position处的物体类型，没有物体时为空地
        /// </summary>
        public static WorldObjectType GetWorldObjectType(int position)
        {
            if (AWorldMapLogic.instance != null)
            {
                TileInfo tileInfo;
                // Turns the position index into a coordinate, then into the dictionary key.
                long key = MapTool.MakeKey(MapTool.Position2Coordinate(position));
                if (AWorldMapLogic.instance.tileInfoDic.TryGetValue(key, out tileInfo) && tileInfo.worldObject != null)
                {
                    return tileInfo.worldObject.objectType;
                }
            }
            // No map logic, no tile, or a tile without an object all read as empty land.
            return WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND;
        }

        /// <summary>
        /// 当前选中的世界物体是联盟标记的目标
        /// </summary>
        public static bool AllianceTargetCurrentWorldObj()
        {
            WorldBaseObject current = ANetModulesDataAtlas.currentWorldObject;
            // -1 in unionTarget means no target is set.
            if (ANetModulesDataAtlas.unionTarget == -1 || current == null || current.linkedTile == null)
            {
                return false;
            }
            return ANetModulesDataAtlas.unionTarget == MapTool.Coordinate2Position(current.linkedTile.tilePos);
        }

        /// <summary>
        /// 主摄像机绕X轴的倾角（弧度）
        /// </summary>
        public static float GetRotationX()
        {
            // eulerAngles reports 0 to 360 degrees, so a tilt of -10 degrees comes back as 350
            // degrees, about 6.11 radians.
            return Camera.main.transform.eulerAngles.x * Mathf.Deg2Rad;
        }

        private static Camera GetUICamera()
        {
            return AUIManager.instance != null ? AUIManager.instance.uiCamera : null;
        }

        /// <summary>
        /// 世界坐标转为UI坐标：主摄像机中的视口位置在UI摄像机中的世界坐标，z为给定值
        /// </summary>
        public static Vector3 WorldToUI(Vector3 worldPosition, float z = 0f)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
            Camera uiCamera = GetUICamera();
            Vector3 result;
            if (uiCamera != null)
            {
                // Viewport coordinates carry the position from one camera to the other regardless
                // of resolution.
                result = uiCamera.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 0f));
            }
            else
            {
                // Without a UI camera the result is in screen pixels instead of UI world units.
                result = new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0f);
            }
            // The caller's z replaces whatever depth the conversion produced.
            result.z = z;
            return result;
        }

        /// <summary>
        /// UI坐标转为世界坐标：UI摄像机中的视口位置，从主摄像机射到地图平面（z = 0）上的点
        /// </summary>
        public static Vector3 UIToWorld(Vector3 uiPosition)
        {
            Camera uiCamera = GetUICamera();
            Vector3 viewport = uiCamera != null
                ? uiCamera.WorldToViewportPoint(uiPosition)
                : new Vector3(uiPosition.x / Screen.width, uiPosition.y / Screen.height, 0f);
            Camera worldCamera = Camera.main;
            Ray ray = worldCamera.ScreenPointToRay(new Vector3(viewport.x * worldCamera.pixelWidth, viewport.y * worldCamera.pixelHeight, 0f));
            // A plane with normal Vector3.forward through the origin is the z = 0 plane.
            Plane ground = new Plane(Vector3.forward, Vector3.zero);
            float enter;
            if (ground.Raycast(ray, out enter))
            {
                return ray.GetPoint(enter);
            }
            // When the ray misses the plane, being parallel or pointing away, the ray's origin
            // flattened onto z = 0 is returned.
            return new Vector3(ray.origin.x, ray.origin.y, 0f);
        }

        /// <summary>
        /// 屏幕坐标（z为离主摄像机的距离）转为世界坐标
        /// </summary>
        public static Vector3 UIToWorld2(Vector3 screenPosition)
        {
            // For a perspective camera a z of 0 returns the camera's own position, so the caller
            // must pass a depth.
            return Camera.main.ScreenToWorldPoint(screenPosition);
        }

        /// <summary>
        /// 两个位置几乎相同
        /// </summary>
        public static bool IsSimilarVector(Vector3 a, Vector3 b)
        {
            // A squared length below 0.0001 means the points are under 0.01 units apart; comparing
            // squares avoids a square root.
            return (a - b).sqrMagnitude < 0.0001f;
        }

        /// <summary>
        /// 加一个菱形格子（以pos为中心，宽tileWidth高tileHeight；顶点依次为上、左、下、右）的顶点、整张贴图的uv与两个三角形；
        /// index为已加的格子数，加完后加1
        /// </summary>
        public static void AddRhombusTile(Vector2 pos, List<Vector3> vertexList, List<Vector2> uvList, List<int> indexList,
            float tileWidth, float tileHeight, ref int index)
        {
            // The four uvs follow the vertex order top, left, bottom, right, stretching the whole
            // texture over the rhombus.
            uvList.Add(new Vector2(0f, 1f));
            uvList.Add(new Vector2(0f, 0f));
            uvList.Add(new Vector2(1f, 0f));
            uvList.Add(new Vector2(1f, 1f));
            AddRhombusTile(pos, vertexList, indexList, null, tileWidth, tileHeight, ref index);
        }

        /// <summary>
        /// 加一个菱形格子的顶点与两个三角形（uv已由调用者按上、左、下、右的顺序加好）；index为已加的格子数，加完后加1
        /// </summary>
        public static void AddRhombusTile(Vector2 pos, List<Vector3> vertexList, List<int> indexList, Vector2[] uvs,
            float tileWidth, float tileHeight, ref int index)
        {
            // The vertices go top, left, bottom, right, so the vertical diagonal is tileHeight and
            // the horizontal one is tileWidth.
            vertexList.Add(new Vector3(pos.x, pos.y + tileHeight / 2, 0f));
            vertexList.Add(new Vector3(pos.x - tileWidth / 2, pos.y, 0f));
            vertexList.Add(new Vector3(pos.x, pos.y - tileHeight / 2, 0f));
            vertexList.Add(new Vector3(pos.x + tileWidth / 2, pos.y, 0f));

            // The indices point at this tile's vertices only if RECTANGLE_VERTEX_NUM times index
            // equals the number of vertices added before this tile. index must therefore count
            // every tile already in vertexList.
            int start = ZaldeVexConst.RECTANGLE_VERTEX_NUM * index;
            // The two triangles, top-right-bottom and top-bottom-left, share the vertical diagonal
            // and turn the same way.
            indexList.Add(start);
            indexList.Add(start + 3);
            indexList.Add(start + 2);
            indexList.Add(start);
            indexList.Add(start + 2);
            indexList.Add(start + 1);
            // Advancing index here keeps the next call's start in step.
            index++;
        }
        #endregion

        #region 界面与输入
        /// <summary>
        /// 打开/关闭玩家输入（界面点击与地图手势）
        /// </summary>
        public static void SetPlayerInput(bool in_game)
        {
            if (AUIManager.instance != null && AUIManager.instance.eventSystem != null)
            {
                // Deactivating the EventSystem's object blocks all UI clicks, and deactivating the
                // FingerGestures object cuts map gestures.
                AUIManager.instance.eventSystem.gameObject.SetActive(in_game);
            }
            if (FingerGestures.Instance != null)
            {
                FingerGestures.Instance.gameObject.SetActive(in_game);
            }
        }

        /// <summary>
        /// 打开View表中viewId的界面；state不为空时切到该状态
        /// </summary>
        public static Dialog ShowDialog(string viewId, GameObject parent = null, Action<Dialog> onCreated = null, string state = null)
        {
            View view = ADataAtlasManager.GetDataWithTypeById<View>(viewId);
            // Without a View row, the id is appended to AUIManager.UIViewPath.
            string path = view != null ? view.path + view.uID : AUIManager.UIViewPath + viewId;
            Dialog dialog = AUIManager.OpenDialog(path, parent, onCreated);
            // A state is applied only when the dialog actually opened.
            if (dialog != null && !string.IsNullOrEmpty(state))
            {
                dialog.SetDialogState(state);
            }
            return dialog;
        }

        /// <summary>
        /// 打开道具商店（背包界面的商店状态）
        /// </summary>
        public static void ShowItemStore()
        {
            ShowDialog("backpack", null, null, "shop");
        }

        /// <summary>
        /// 帮助说明窗口（generalTips_detail）
        /// </summary>
        public static void ShowHelpMessage(string content)
        {
            AUIManager.ShowHelpTip("generalTips_detail", content);
        }

        /// <summary>
        /// 二次确认框（secondConfirmation）：内容为content，点确认后关闭并执行onConfirm
        /// </summary>
        public static Dialog ShowSeconConfirm(string content, Action onConfirm)
        {
            Dialog dialog = ShowDialog("secondConfirmation");
            if (dialog == null)
            {
                return null;
            }
            // Without the mapper, the dialog is returned unconfigured.
            ViewSecondConfirmMapper mapper = dialog.GetComponent<ViewSecondConfirmMapper>();
            if (mapper == null)
            {
                return dialog;
            }
            if (mapper.info != null)
            {
                mapper.info.text = content;
            }
            if (mapper.time != null)
            {
                // Hiding the time and gold panels turns the shared dialog into a plain confirm.
                mapper.time.gameObject.SetActive(false);
            }
            if (mapper.panelGold != null)
            {
                mapper.panelGold.SetActive(false);
            }
            if (mapper.funcDesc != null)
            {
                mapper.funcDesc.text = GetStringContentFormat("ok");
            }
            if (mapper.confirmBtn != null)
            {
                // RemoveAllListeners drops listeners added from code, so a reused dialog does not
                // also run an earlier confirm action.
                mapper.confirmBtn.onClick.RemoveAllListeners();
                mapper.confirmBtn.onClick.AddListener(delegate
                {
                    // The dialog closes before onConfirm runs.
                    AUIManager.CloseDialog(dialog);
                    if (onConfirm != null)
                    {
                        onConfirm();
                    }
                });
            }
            return dialog;
        }

        /// <summary>
        /// animation的片段播完时（片段长度之后）调用其物体上名为methodName的方法（Unity中由动画事件完成）
        /// </summary>
        public static void AddActionInAnimationEnd(Animation animation, string methodName)
        {
            if (animation == null || string.IsNullOrEmpty(methodName))
            {
                return;
            }
            MonoBehaviour target = null;
            MethodInfo method = null;
            MonoBehaviour[] behaviours = animation.GetComponents<MonoBehaviour>();
            // Components are searched in order, and the first that declares a parameterless
            // instance method by that name wins. target stays on that component because the loop
            // stops once method is set.
            for (int i = 0; i < behaviours.Length && method == null; i++)
            {
                method = behaviours[i].GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                target = behaviours[i];
            }
            if (method == null)
            {
                ADebug.LogError("AddActionInAnimationEnd: {0} has no method {1}", animation.name, methodName);
                return;
            }
            // The delay is the default clip's length. With no clip, the call runs on the next
            // tween update.
            float length = animation.clip != null ? animation.clip.length : 0f;
            DOTween.Sequence().AppendInterval(length).AppendCallback(delegate
            {
                // Unity's null check is true once the component is destroyed, so the call is
                // skipped if the object is gone before the delay ends.
                if (target != null)
                {
                    method.Invoke(target, null);
                }
            }).Play();
        }

        /// <summary>
        /// 停止并回到animation中名为clipName的片段的开头
        /// </summary>
        public static void ResetAni(Animation animation, string clipName)
        {
            if (animation != null)
            {
                // Animation.Stop with a name stops that state and rewinds it.
                animation.Stop(clipName);
            }
        }
        #endregion

        #region 事件记录
        /// <summary>
        /// 记录的玩家行为
        /// </summary>
        public enum EventRecordType
        {
            /// <summary>
            /// The member names are sent as event names, so renaming one changes what is reported.
            /// </summary>
            building_more_detail,
            reach_guide_point,
            building_upgrade_auto_jump
        }

        /// <summary>
        /// 记录一个玩家行为（以应用事件报给Facebook统计，param为附带参数）
        /// </summary>
        public static void SendEventRecord(EventRecordType type, string param = "")
        {
            // Logged every time, even when FacebookHelper has no instance.
            ADebug.Log("EventRecord {0} {1}", type, param);
            if (FacebookHelper.Instance != null)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters["param"] = param;
                // The event name is the enum member's name, and the single parameter is keyed
                // "param".
                FacebookHelper.Instance.LogAppEvent(type.ToString(), null, parameters);
            }
        }
        #endregion
    }
}
