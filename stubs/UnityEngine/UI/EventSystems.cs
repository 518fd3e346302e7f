// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, event data, EventTrigger, pointer handler interfaces); the player's click calls them
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The last one enabled, as in Unity.</summary>
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// This only stores the object. Unity's EventSystem also sends a deselect event to the old
        /// selection and a select event to the new one, which this stub does not.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;
        GameObject m_selected;
        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }
        /// <summary>The event system's selected object when there is one, else the one set here.</summary>
        public GameObject selectedObject
        {
            get { return m_eventSystem != null ? m_eventSystem.currentSelectedGameObject : m_selected; }
            set { if (m_eventSystem != null) m_eventSystem.SetSelectedGameObject(value); else m_selected = value; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    public class EventTrigger : MonoBehaviour
    {
        [System.Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [System.Serializable] public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }
}
