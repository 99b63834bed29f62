/*
 * Builds text for the current reading direction. MergeStr reverses the order of its parts when the
 * active localization is right-to-left.
 */
using Framework;
using UnityEngine;
 

public static class L2RUtils {

    public static string MergeStr(params object[] values)
    {
        return MergeStrUtil.MergeStr(Singleton<ALocalizeManager>.Instance.IsRtl ? MergeStrUtil.Direction.Back : MergeStrUtil.Direction.Forward, values);
    }

    public static string MergeColorLabel(string color, string value)
    {
        if (Singleton<ALocalizeManager>.Instance.IsRtl && UPersian.Utils.UPersianUtils.IsRtl(value))
            return string.Format("</color>{0}<color=#{1}>", value, color);

           return string.Format("<color=#{0}>{1}</color>", color, value);
    }
}
