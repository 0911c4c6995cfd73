// Stand-in for Unity's UI, event system and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): the components keep what the scripts set and fire their events as Unity's
// do; nothing is drawn. The host reads them to print the screen and to deliver clicks.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>
    /// Setting isOn to a new value calls onValueChanged with it, as a click does.
    /// </summary>
    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_IsOn = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>
    /// The value is held between 0 and maxValue.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, 0f, m_MaxValue); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Answers from what the host says is under the finger this frame.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return Input.pointerOverUI;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public enum EventTriggerType
    {
        PointerDown = 2
    }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public void OnPointerDown(BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerDown)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Stand-in: the namespace exists because a script imports it; nothing in it is used.
    /// </summary>
    public static class RenderingNamespace
    {
    }
}
