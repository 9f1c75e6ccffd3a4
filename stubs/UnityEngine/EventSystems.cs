// Stand-in for Unity's UnityEngine.EventSystems: the event system, pointer/submit events and handlers, ExecuteEvents, and the host's taps and value changes.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

        // Calls every active, enabled component of target implementing T (Unity logs a handler's exception and goes on).
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                handled = true;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handled;
        }

        // Sends the event to target, or to its nearest ancestor that handles it; returns the object that did.
        public static GameObject ExecuteHierarchy<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, functor))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        // Stand-in call (the host's tap): press, release and click on target (each going up to the nearest handler, as
        // Unity's input module does); with no handler, an object with a Collider2D gets a tap at its screen point, which
        // Input shows to the next frame. Returns false when nothing took the tap.
        public static bool Click(GameObject target)
        {
            var data = new PointerEventData(current) { pointerPress = target };
            bool down = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) != null;
            bool up = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler) != null;
            bool click = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler) != null;
            if (down || up || click)
            {
                return true;
            }
            Collider2D collider = target.GetComponent<Collider2D>();
            Camera camera = Camera.main;
            if (collider == null || camera == null)
            {
                return false;
            }
            Input.Tap(camera.WorldToScreenPoint(collider.WorldCenter()));
            return true;
        }

        // Stand-in call (the host's set): the player sets a Toggle (on/off), Slider (number) or Dropdown/TMP_Dropdown
        // (option index) on target; onValueChanged is raised when the value changes. False if no usable control took it.
        public static bool SetValue(GameObject target, string value)
        {
            foreach (Selectable s in target.GetComponents<Selectable>())
            {
                if (s.Usable && s.SetFromText(value))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
