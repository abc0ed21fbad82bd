// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem (selection), BaseEventData, select handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is ignored here, while Unity's BaseEventData keeps it and
        /// exposes its selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems, the most recently enabled first.
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        private static EventSystem s_Fallback;

        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        // The most recently enabled one; with none, one made on first read and kept across scene loads.
        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                if (s_Enabled.Count > 0) return s_Enabled[0];
                // With no enabled event system, this stub makes and keeps one, unlike Unity, whose
                // current gives null.
                if (s_Fallback == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Fallback = go.AddComponent<EventSystem>();
                }
                return s_Fallback;
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        protected override void OnEnable()
        {
            s_Enabled.Remove(this);
            // The newest enabled one becomes current here, while Unity appends it, so the earliest
            // enabled one stays current.
            s_Enabled.Insert(0, this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData eventData)
        {
            // A nested selection call returns silently here, while Unity also logs an error.
            if (m_Selecting || selected == m_CurrentSelected) return;
            m_Selecting = true;
            try
            {
                foreach (var handler in Handlers<IDeselectHandler>(m_CurrentSelected))
                    handler.OnDeselect(eventData);
                m_CurrentSelected = selected;
                foreach (var handler in Handlers<ISelectHandler>(m_CurrentSelected))
                    handler.OnSelect(eventData);
            }
            finally
            {
                m_Selecting = false;
            }
        }

        // The object's components that implement T and are active and enabled.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (c is T handler) list.Add(handler);
            }
            return list;
        }
    }
}
