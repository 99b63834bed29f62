// Stand-in for Unity's API: UnityEngine.UI layout and scrolling (LayoutGroup, LayoutElement, ScrollRect, GraphicRaycaster).
// Values are kept; no automatic layout pass runs (nothing is drawn). ScrollRect's normalized positions are computed from the
// content's anchored position and the content/viewport sizes (content anchored at the viewport's top left).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Layout and scroll settings are kept as plain fields, and ScrollRect moves its content's
    /// anchored position directly, from drag deltas or normalized positions, raising onValueChanged
    /// at once.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();
        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Active children that take part in layout.
        protected List<RectTransform> rectChildren
        {
            // The list is rebuilt on every read, skipping inactive children and those whose
            // LayoutElement ignores layout; Unity fills it in CalculateLayoutInputHorizontal and
            // honors any ILayoutIgnorer.
            get
            {
                m_RectChildren.Clear();
                foreach (Transform t in transform)
                {
                    RectTransform rt = t as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    LayoutElement le = rt.GetComponent<LayoutElement>();
                    if (le != null && le.ignoreLayout)
                    {
                        continue;
                    }
                    m_RectChildren.Add(rt);
                }
                return m_RectChildren;
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>
        /// These are fixed at zero here; in Unity they report totals from the last layout
        /// calculation.
        /// </summary>
        public virtual float preferredWidth { get { return 0f; } }
        public virtual float preferredHeight { get { return 0f; } }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        /// <summary>
        /// This does nothing here; Unity queues the group for a layout rebuild.
        /// </summary>
        protected void SetDirty()
        {
        }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        bool m_IgnoreLayout;
        [SerializeField]
        float m_PreferredWidth = -1f;
        [SerializeField]
        float m_PreferredHeight = -1f;

        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        RectTransform m_Content;
        [SerializeField]
        bool m_Horizontal = true;
        [SerializeField]
        bool m_Vertical = true;
        [SerializeField]
        float m_DecelerationRate = 0.135f;
        [SerializeField]
        RectTransform m_Viewport;
        [SerializeField]
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Velocity;
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        float Overflow(int axis)
        {
            if (m_Content == null || viewRect == null)
            {
                return 0f;
            }
            return m_Content.rect.size[axis] - viewRect.rect.size[axis];
        }

        float GetNormalizedPosition(int axis)
        {
            float overflow = Overflow(axis);
            if (m_Content == null || overflow <= 0f)
            {
                return axis == 0 ? 0f : 1f;
            }
            float pos = m_Content.anchoredPosition[axis];
            return axis == 0 ? -pos / overflow : 1f - pos / overflow;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            float overflow = Math.Max(0f, Overflow(axis));
            Vector2 pos = m_Content.anchoredPosition;
            float newPos = axis == 0 ? -value * overflow : (1f - value) * overflow;
            if (pos[axis] == newPos)
            {
                return;
            }
            pos[axis] = newPos;
            m_Content.anchoredPosition = pos;
            // The event fires right away and velocity is left alone; Unity zeroes that axis's
            // velocity and raises the event later, in LateUpdate.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal)
            {
                position.x = m_Content.anchoredPosition.x;
            }
            if (!m_Vertical)
            {
                position.y = m_Content.anchoredPosition.y;
            }
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
        }

        /// <summary>
        /// The pointer delta is added directly, with no left-button or active check and no
        /// elasticity, unlike Unity.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content != null)
            {
                SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }

    /// <summary>
    /// This casts no rays here; Unity's version hit-tests the canvas's graphics.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
