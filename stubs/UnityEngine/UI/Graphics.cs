// Stand-in for Unity's API: UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, Shadow, VertexHelper).
// Values are kept; nothing is drawn. Text sizes are estimates (half the font size a character).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Graphics keep colours, materials, sprites and text settings as plain fields. Text estimates
    /// its layout from the string alone, one line per '\n', and VertexHelper only holds vertex and
    /// index lists that Clear empties.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;
        [SerializeField]
        protected Material m_Material;
        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// Null in this stub. Unity's Graphic returns a default white texture instead.
        /// </summary>
        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        /// <summary>
        /// Sets the colour's alpha at once and ignores duration. Unity's CrossFadeAlpha tweens the
        /// CanvasRenderer's alpha and leaves color unchanged.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_Color.a = alpha;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        Font m_Font;
        [SerializeField]
        int m_FontSize = 14;
        [SerializeField]
        FontStyle m_FontStyle;
        [SerializeField]
        TextAnchor m_Alignment;
        [SerializeField]
        bool m_RichText = true;
        [SerializeField]
        bool m_BestFit;
        [SerializeField]
        int m_MinSize = 10;
        [SerializeField]
        int m_MaxSize = 40;
        [SerializeField]
        float m_LineSpacing = 1f;
        [SerializeField]
        HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField]
        VerticalWrapMode m_VerticalOverflow;
        TextGenerator m_Generator;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value == null ? "" : value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings s = new TextGenerationSettings();
            s.generationExtents = extents;
            s.font = m_Font;
            s.fontSize = m_FontSize;
            s.fontStyle = m_FontStyle;
            s.lineSpacing = m_LineSpacing;
            s.richText = m_RichText;
            s.color = m_Color;
            s.textAnchor = m_Alignment;
            s.resizeTextForBestFit = m_BestFit;
            s.resizeTextMinSize = m_MinSize;
            s.resizeTextMaxSize = m_MaxSize;
            s.horizontalOverflow = m_HorizontalOverflow;
            s.verticalOverflow = m_VerticalOverflow;
            s.scaleFactor = 1f;
            s.pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
            return s;
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        // Lines laid out from the text: one per '\n', no wrapping.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_Generator == null)
                {
                    m_Generator = new TextGenerator();
                }
                m_Generator.Fill(m_Text, m_FontSize, m_LineSpacing);
                return m_Generator;
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }


        /// <summary>
        /// The widest line times half the font size, so "Hello" at size 14 gives 5 × 14 × 0.5 = 35.
        /// Unity measures the font's glyphs.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in m_Text.Split('\n'))
                {
                    widest = Math.Max(widest, line.Length * m_FontSize * 0.5f);
                }
                return widest;
            }
        }



        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
        }



        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        Type m_Type;
        [SerializeField]
        float m_FillAmount = 1f;
        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Null without a sprite in this stub. Unity's Image falls back to the material's texture
        /// or a white texture.
        /// </summary>
        public override Texture mainTexture
        {
            get { return m_Sprite == null ? null : m_Sprite.texture; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }


        public virtual float preferredWidth
        {
            get { return m_Sprite == null ? 0f : m_Sprite.rect.width; }
        }



        public virtual float preferredHeight
        {
            get { return m_Sprite == null ? 0f : m_Sprite.rect.height; }
        }


    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        Vector2 m_EffectDistance = new Vector2(1f, -1f);
        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    // Mesh data of a graphic; nothing is drawn, the lists just hold what the code adds.
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
