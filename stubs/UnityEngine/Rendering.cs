// Stand-in for Unity's API: art assets (blank placeholders) and the drawing/sound/animation components, which keep their
// values and draw or play nothing: Sprite, Texture, Texture2D, Material, Shader, Font, AudioClip, Mesh, Canvas, CanvasGroup,
// CanvasRenderer, Renderer, MeshRenderer, MeshFilter, LineRenderer, TextMesh, Animator, Animation, ParticleSystem, AudioSource, Light.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds text-layout enums, placeholder art assets and drawing, sound and animation components
    /// whose members mostly store what they are given and hand it back. Mesh and TextGenerator do
    /// most of the computing: Mesh merges arrays and derives bounds from its vertices, and
    /// TextGenerator gives cursor positions derived from the font size.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        internal Texture2D() : this(0, 0)
        {
        }

        /// <summary>
        /// Empty here, whereas Unity's Apply uploads the texture's pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        internal Texture2D m_Texture;
        internal Rect m_Rect;

        internal Sprite()
        {
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D();
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>
        /// Unlike Unity, whose sprite bounds are in world units (pixel size divided by pixels per
        /// unit) and offset by the pivot, these bounds are the rect's pixel size centred on the
        /// origin.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width, m_Rect.height, 0f)); }
        }

        /// <summary>
        /// The pivot is ignored here, while Unity uses it to place the sprite's origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.name = texture != null ? texture.name : "";
            return s;
        }

        /// <summary>
        /// pixelsPerUnit is dropped here, while Unity uses it to scale the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find; this stub returns a new Shader of
        /// that name for any string.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Shader m_Shader;
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
        public int renderQueue;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "";
        }

        /// <summary>
        /// Unlike Unity, which copies every property of the source material, this copy leaves
        /// mainTextureOffset and renderQueue at their defaults.
        /// </summary>
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            mainTexture = source.mainTexture;
            color = source.color;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.m_Values)
            {
                m_Values[kv.Key] = kv.Value;
            }
        }

        internal Material()
        {
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return m_Values.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        /// <summary>
        /// In Unity, setting the main colour or main texture by property name also changes color
        /// and mainTexture; here the named values and those fields are kept apart.
        /// </summary>
        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[name] = value;
        }

        public void SetInt(string name, int value)
        {
            m_Values[name] = value;
        }
    }

    public class Font : Object
    {
        public Material material;

        public bool dynamic
        {
            get { return true; }
        }
    }

    public class AudioClip : Object
    {
        public float length
        {
            // Fixed at zero here, while Unity reports the clip's real length in seconds.
            get { return 0f; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector2[] uv3 = new Vector2[0];
        public Vector2[] uv4 = new Vector2[0];
        public Bounds bounds;

        public Color32[] colors32
        {
            get
            {
                Color32[] c = new Color32[colors.Length];
                for (int i = 0; i < c.Length; i++)
                {
                    c[i] = colors[i];
                }
                return c;
            }
            set
            {
                colors = new Color[value == null ? 0 : value.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = value[i];
                }
            }
        }

        /// <summary>
        /// Unity's Clear also empties uv2, uv3 and uv4, which this stub leaves as they were.
        /// </summary>
        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            normals = new Vector3[0];
        }

        /// <summary>
        /// Empty here, while Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        /// <summary>
        /// mergeSubMeshes and each instance's subMeshIndex are ignored, and colours and normals are
        /// not carried over into the combined mesh, unlike Unity.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int> tris = new List<int>();
            List<Vector2> uvs = new List<Vector2>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                int start = verts.Count;
                foreach (Vector3 v in ci.mesh.vertices)
                {
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                }
                foreach (int t in ci.mesh.triangles)
                {
                    tris.Add(start + t);
                }
                uvs.AddRange(ci.mesh.uv);
            }
            vertices = verts.ToArray();
            triangles = tris.ToArray();
            uv = uvs.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // A Canvas lives on a RectTransform; a root canvas covers the screen (RectTransform.rect).
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
        public float scaleFactor = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        /// <summary>
        /// Both setters are empty here, while Unity's CanvasRenderer applies the alpha and colour
        /// when it draws.
        /// </summary>
        public void SetAlpha(float alpha)
        {
        }

        public void SetColor(Color color)
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        Material[] m_Materials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Unity's material getter gives this renderer its own copy of the shared material; here
        /// material and sharedMaterial return the same instance.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[] { new Material() };
                }
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return m_Materials; }
            set { m_Materials = value ?? new Material[0]; }
        }

        /// <summary>
        /// Unity gives the world-space box around the rotated, scaled mesh; this stub centres a
        /// scaled mesh size on the transform's position and ignores rotation and the mesh's own
        /// centre.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Vector3 size = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.size : Vector3.zero;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        Vector3[] m_Positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public Font font;
        public TextAnchor anchor;
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float range = 10f;
    }

    // Keeps the state it is given; plays no clip.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        string m_State = "";

        /// <summary>
        /// The layer and normalizedTime of the other overloads are ignored as well.
        /// </summary>
        public void Play(string stateName)
        {
            m_State = stateName;
        }

        public void Play(string stateName, int layer)
        {
            m_State = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
        }

        public void SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return m_Parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    // Keeps which clip was asked to play; plays nothing (a clip ends at once).
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        string m_Playing;

        /// <summary>
        /// Fixed at false here, while Unity reports true while a clip is playing.
        /// </summary>
        public bool isPlaying
        {
            get { return false; }
        }

        public bool Play()
        {
            m_Playing = clip != null ? clip.name : "";
            return true;
        }

        public bool Play(string animation)
        {
            m_Playing = animation;
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }

        public void Stop(string name)
        {
            if (m_Playing == name)
            {
                m_Playing = null;
            }
        }
    }

    // Keeps its settings; emits nothing.
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        public float duration = 5f;
        public bool loop = true;
        public Color startColor = Color.white;
        public bool enableEmission = true;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Play(bool withChildren)
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        /// <summary>
        /// Empty here, while Unity removes the particles already emitted.
        /// </summary>
        public void Clear()
        {
        }
    }

    // Keeps clip, volume and the playing flag; sounds nothing.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public static UIVertex simpleVert
        {
            get
            {
                UIVertex v = new UIVertex();
                v.normal = Vector3.back;
                v.tangent = new Vector4(1f, 0f, 0f, -1f);
                v.color = new Color32(255, 255, 255, 255);
                return v;
            }
        }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    // Results of laying out a Text: one line per '\n', characters of half the font size wide (nothing is drawn).
    public sealed class TextGenerator
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        /// <summary>
        /// Of the settings only fontSize and lineSpacing are used, so wrapping, extents, best fit
        /// and pivot have no effect, unlike Unity.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            Fill(str, settings.fontSize, settings.lineSpacing);
            return true;
        }

        internal void Fill(string text, int fontSize, float lineSpacing)
        {
            m_Lines.Clear();
            m_Chars.Clear();
            m_Verts.Clear();
            float y = 0f;
            int start = 0;
            string[] lines = (text ?? "").Split('\n');
            foreach (string line in lines)
            {
                UILineInfo info = new UILineInfo();
                info.startCharIdx = start;
                info.height = fontSize;
                info.topY = y;
                m_Lines.Add(info);
                for (int i = 0; i <= line.Length; i++)
                {
                    UICharInfo ci = new UICharInfo();
                    ci.cursorPos = new Vector2(i * fontSize * 0.5f, y);
                    ci.charWidth = i < line.Length ? fontSize * 0.5f : 0f;
                    if (start + i < (text ?? "").Length || i < line.Length)
                    {
                        m_Chars.Add(ci);
                    }
                }
                start += line.Length + 1;
                y -= fontSize * lineSpacing;
            }
        }

        public IList<UILineInfo> lines
        {
            get { return m_Lines; }
        }

        public IList<UICharInfo> characters
        {
            get { return m_Chars; }
        }

        public IList<UIVertex> verts
        {
            // Stays empty here, while Unity fills it with the quads of the laid-out glyphs.
            get { return m_Verts; }
        }
    }
}
