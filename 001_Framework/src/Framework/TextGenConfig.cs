using System.Collections.Generic;

/// <summary>
/// What RichTextManager.HumanReadable2XML fills into a human-readable text: for each [keyword] in brackets,
/// the XML to put in its place.
/// </summary>
public class TextGenConfig
{
    public Dictionary<string, string> keywordDict = new Dictionary<string, string>();
}
