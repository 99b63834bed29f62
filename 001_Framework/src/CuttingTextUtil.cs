/*
 * Finds where a string can start so that the text from there to a given end index fits within
 * maxWidth in a UI Text.
 */
using UnityEngine;
using Framework;
using System.Globalization;
using UnityEngine.UI;

public static class CuttingTextUtil
{
    //start end included
    public static int Do(Text uiText, string context, int start, int end, float maxWidth)
    {
        ADebug.Assert(!string.IsNullOrEmpty(context) && end >= 0 && start <= context.Length && start >= end && uiText != null && maxWidth >= uiText.fontSize, "please check cutiing text param");
        var cae = StringInfo.GetTextElementEnumerator(context);
        while (cae.MoveNext())
        {            
            // Only element indices between end and start are tried.
            if (cae.ElementIndex > start || cae.ElementIndex < end)
                continue;

            var source = context.Substring(cae.ElementIndex, start - cae.ElementIndex + 1);

            float width = getTextWidth(uiText, source);
            if (width < maxWidth)
            {
                // Indices are tried in ascending order, so the first one that fits gives the
                // longest fitting piece that ends at start.
                return cae.ElementIndex;
            }
        }
        // If nothing fits, start is returned, which keeps a single element.
        return start;
    }

    static float getTextWidth(Text uiText, string context)
    {
        // Measuring writes the candidate into the component, which replaces its current content.
        if (uiText is RtlText)
           ( uiText as RtlText).BaseText = context;
        else
            uiText.text = context;

        return uiText.preferredWidth;
    }
}
