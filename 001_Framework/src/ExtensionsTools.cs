/*
 * Extension helpers for Unity components, vectors, colours, animators, buttons and text. The
 * activation helpers skip the call when the object already has the wanted state, and the listener
 * helpers keep a button from collecting duplicate click handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static class ExtensionsTools
{
    /// <summary>
    /// 激活（并非改变Active状态标志）
    /// </summary>
    /// <param name="_tran"></param>
    /// <param name="active"></param>
    public static void SetActive(this Component _tran, bool active)
    {
        // A null component or an object already in the requested state returns early, so SetActive
        // is only called when the state really changes.
        if (_tran == null || _tran.gameObject.activeSelf == active)
            return;

        _tran.gameObject.SetActive(active);
    }
    
    /// <summary>
    /// 激活（并非改变Active状态标志）
    /// </summary>
    /// <param name="_tran"></param>
    /// <param name="active"></param>
    public static void SetEnabled(this Behaviour _tran, bool enabled)
    {
        // Does nothing for a null behaviour or when enabled already matches.
        if (_tran == null || _tran.enabled == enabled)
        {
            return;
        }
        _tran.enabled = enabled;
    }

    /// <summary>
    /// 安全地添加组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T AddComponentSafe<T>(this GameObject go) where T : Component
    {
        // A null GameObject gives null instead of throwing.
        if (go == null)
        {
            return null;
        }

        // An existing component of type T is reused, so this call adds at most one.
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static string GetSourceText(this Text uiText) {
        // When the Text is an RtlText, its SourceText is returned instead of the displayed text.
        var label = uiText as RtlText;

        if (label != null) return label.SourceText;

        return uiText.text;
    }

    public static string ToHexStringRGBA(this Color color)
    {
        // Each channel is clamped to 0..1, scaled by 255 and truncated, then written as two hex
        // digits; for example 0.5 gives 127, which is "7F". The result has the form RRGGBBAA with
        // no leading '#'.
        string r = ((int)(Mathf.Clamp01(color.r) * 255f)).ToString("X2");
        string g = ((int)(Mathf.Clamp01(color.g) * 255f)).ToString("X2");
        string b = ((int)(Mathf.Clamp01(color.b) * 255f)).ToString("X2");
        string a = ((int)(Mathf.Clamp01(color.a) * 255f)).ToString("X2");

        return r + g + b + a;
    }

    /// <summary>
    /// Vector3 is a struct, so only the copy changes; the caller must use the returned value.
    /// </summary>
    public static Vector3 SetX(this Vector3 aVec, float aX)
    {
        aVec.x = aX;
        return aVec;
    }

    public static Vector3 SetY(this Vector3 aVec, float aY)
    {
        aVec.y = aY;
        return aVec;
    }

    public static Vector3 SetZ(this Vector3 aVec, float aZ)
    {
        aVec.z = aZ;
        return aVec;
    }

    public static Vector3 Abs(this Vector3 aVec)
    {
        if (aVec.x < 0f) aVec.x = -aVec.x;
        if (aVec.y < 0f) aVec.y = -aVec.y;
        if (aVec.z < 0f) aVec.z = -aVec.z;

        return aVec;
    }

    /// <summary>
    /// Passing 0 as the normalized time restarts the state from its start even if it is already
    /// playing.
    /// </summary>
    public static void ReWindAndPlay(this Animator animator, string animationName, int layer = -1)
    {
        if (animator)
        {
            animator.Play(animationName, layer, 0f);
        }
    }

    public static void AddSingleListener(this Button btn, UnityAction call)
    {
        if (!btn || call == null) return;
        // Removing all runtime listeners first leaves the given call as the only runtime click
        // handler.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(call);
    }

    public static void AddNoneRepeatListener(this Button btn, UnityAction call)
    {
        if (!btn || call == null) return;
        // Removing the same delegate before adding it keeps repeated calls from stacking it; a new
        // lambda instance is a different delegate and is not removed.
        btn.onClick.RemoveListener(call);
        btn.onClick.AddListener(call);
    }

    public static void SetText(this Text Text, string value)
    {
        // A null value is ignored, so the old text stays.
        if (Text != null && value != null)
        {
            Text.text = value;
        }
    }
}
