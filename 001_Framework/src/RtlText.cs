/*
 * A Text component whose text setter passes right-to-left strings to RtlTextUtil, either through a
 * coroutine or directly depending on setTextUseCoroutine. Other strings are assigned unchanged.
 * SourceText keeps the last value given.
 */
using UnityEngine.UI;

[UnityEngine.AddComponentMenu("UI/RtlText")]
public class RtlText : Text
{
    public string BaseText
    {
        get { return base.text; }
        set { base.text = value; }
    }
    private string sourceText = string.Empty;
    public string SourceText
    {
        get { return sourceText; }
    }

    public bool setTextUseCoroutine = true;

    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // Null and empty values also reset sourceText, so the next non-empty value is always
            // processed.
            if (value == null || value.Length == 0)
            {
                sourceText = string.Empty;
                BaseText = string.Empty;
                return;
            }

            // Setting the same value again is ignored, so the right-to-left processing is not
            // repeated.
            if (sourceText.Equals(value))
                return;
            sourceText = value;
            if (!UPersian.Utils.UPersianUtils.IsRtl(value))
                BaseText = value;
            else
            {
                if (setTextUseCoroutine)
                    RtlTextUtil.Instance.SetTextUseCoroutine(this, value);
                else
                    RtlTextUtil.Instance.SetText(this, value);
            }
        }
    }
}
