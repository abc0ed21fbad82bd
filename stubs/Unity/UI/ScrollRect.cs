// Stand-in for Unity's UnityEngine.UI.ScrollRect (holds the normalized scroll position, raises onValueChanged).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [System.Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        // Starts at the content's top-left: x 0 (left), y 1 (top).
        [SerializeField] private Vector2 m_Normalized = new Vector2(0f, 1f);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                // Only the stored value changes here, and onValueChanged fires at once, while
                // Unity moves the content and raises the event from its own update.
                if (value == m_Normalized) return;
                m_Normalized = value;
                m_OnValueChanged.Invoke(m_Normalized);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_Normalized.x;
            set => normalizedPosition = new Vector2(value, m_Normalized.y);
        }

        public float verticalNormalizedPosition
        {
            get => m_Normalized.y;
            set => normalizedPosition = new Vector2(m_Normalized.x, value);
        }
    }
}
