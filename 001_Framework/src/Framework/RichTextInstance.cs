/*
 * Used in two steps: ParseXML turns the markup into a flat list of pieces and sets preferredHeight
 * from it, then Fill creates one child object per piece from RichTextManager.Instance's templates.
 * Every object Fill makes is recorded in created, and Clear, which Fill runs first, destroys the
 * previous set so refilling does not pile up children. The height is an estimate from character
 * counts, not a measurement of the created Text objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Framework;
using UnityEngine.UI;

/// <summary>
/// One rich text block of RichTextManager: parses its XML (text, &lt;text color=".."&gt;, &lt;emoji id=".."/&gt;,
/// &lt;link href=".."&gt;, &lt;br/&gt;), builds the Text / MyImage objects under gameObject from RichTextManager's
/// templates, and works out the height the block needs for its width.
/// </summary>
public class RichTextInstance
{
    /// <summary>
    /// kind holds the element name as written, so any tag other than emoji and br is filled as a
    /// Text; markup nested inside an element is flattened to its InnerText.
    /// </summary>
    private class Piece
    {
        public string kind;     //"text", "emoji", "link", "br"
        public string value;    //the text, or the emoji id
        public string href;
        public string color;
    }

    public GameObject gameObject;
    public float preferredHeight;

    private int preferredWidth;
    private RichTextManager.ShowMode showMode;
    private List<Piece> pieces = new List<Piece>();
    /// <summary>
    /// Objects made by the last Fill; Clear destroys them.
    /// </summary>
    private List<GameObject> created = new List<GameObject>();

    public RichTextInstance(GameObject gameObject, int preferredWidth, RichTextManager.ShowMode showMode)
    {
        this.gameObject = gameObject;
        this.preferredWidth = preferredWidth;
        this.showMode = showMode;
    }

    public void ParseXML(string xml)
    {
        pieces.Clear();
        XmlDocument doc = new XmlDocument();
        // The <r> wrapper lets the fragment have several top-level elements and bare text.
        // Malformed XML makes LoadXml throw, leaving pieces empty and preferredHeight unchanged.
        doc.LoadXml("<r>" + xml + "</r>");
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            Piece piece = new Piece();
            if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace)
            {
                piece.kind = "text";
                piece.value = node.Value;
            }
            else if (node.NodeType == XmlNodeType.Element)
            {
                piece.kind = node.Name;
                piece.value = node.Name == "emoji" ? GetAttribute(node, "id") : node.InnerText;
                piece.href = GetAttribute(node, "href");
                piece.color = GetAttribute(node, "color");
            }
            else
            {
                // Comments, CDATA sections and other node types are dropped.
                continue;
            }
            pieces.Add(piece);
        }
        preferredHeight = CalculateHeight();
    }

    private static string GetAttribute(XmlNode node, string name)
    {
        XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
        return attribute == null ? null : attribute.Value;
    }

    private float LineHeight
    {
        // For example, a font size of 20 gives a line height of 24.
        get { return RichTextManager.Instance.DefaultFontSize * 1.2f; }
    }

    /// <summary>
    /// Lines the pieces take at preferredWidth (a character is about half the font size wide, an emoji one font size).
    /// </summary>
    private float CalculateHeight()
    {
        if (showMode == RichTextManager.ShowMode.SingleLine)
        {
            return LineHeight;
        }
        float fontSize = RichTextManager.Instance.DefaultFontSize;
        float x = 0f;
        int lines = 1;
        for (int i = 0; i < pieces.Count; i++)
        {
            Piece piece = pieces[i];
            if (piece.kind == "br")
            {
                lines++;
                x = 0f;
                continue;
            }
            // Example: font size 20, preferredWidth 100 and 25 characters give a width of 250; the
            // loop below takes it to 150 with 2 lines, then 50 with 3 lines, so the height is 3 ×
            // 24 = 72. A preferredWidth of 0 or less turns wrapping off.
            float width = piece.kind == "emoji" ? fontSize : (piece.value == null ? 0 : piece.value.Length) * fontSize * 0.5f;
            x += width;
            while (x > preferredWidth && preferredWidth > 0)
            {
                lines++;
                x -= preferredWidth;
            }
        }
        return lines * LineHeight;
    }

    public void Fill(Action<string> onClick)
    {
        Clear();
        RichTextManager manager = RichTextManager.Instance;
        for (int i = 0; i < pieces.Count; i++)
        {
            Piece piece = pieces[i];
            if (piece.kind == "emoji")
            {
                Sprite sprite;
                // The ?? "" avoids passing a null key to the dictionary, which would throw; an
                // emoji with no template or no sprite for its id is skipped.
                if (manager._Image == null || manager.SpriteDict == null || !manager.SpriteDict.TryGetValue(piece.value ?? "", out sprite))
                {
                    continue;
                }
                GameObject go = UnityEngine.Object.Instantiate(manager._Image.gameObject);
                go.transform.SetParent(gameObject.transform);
                go.GetComponent<MyImage>().sprite = sprite;
                go.SetActive(true);
                created.Add(go);
            }
            else if (piece.kind != "br" && manager._Text != null)
            {
                // Text, link and any unknown kind get a Text object; br creates nothing.
                GameObject go = UnityEngine.Object.Instantiate(manager._Text.gameObject);
                go.transform.SetParent(gameObject.transform);
                Text text = go.GetComponent<Text>();
                text.text = piece.value;
                Color color;
                // A missing or unparsable color falls back to manager.DefaultTextColor.
                text.color = piece.color != null && ColorUtility.TryParseHtmlString(piece.color, out color) ? color : manager.DefaultTextColor;
                if (piece.kind == "link" && onClick != null)
                {
                    // Copied into a local so each button's listener keeps its own href.
                    string href = piece.href;
                    Button button = go.AddComponent<Button>();
                    button.onClick.AddListener(() => onClick(href));
                }
                go.SetActive(true);
                created.Add(go);
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < created.Count; i++)
        {
            // Unity's == reports destroyed objects as null, so objects already destroyed elsewhere
            // are skipped.
            if (created[i] != null)
            {
                UnityEngine.Object.Destroy(created[i]);
            }
        }
        created.Clear();
    }
}
