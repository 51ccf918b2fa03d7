// Stand-in for UnityEngine.EventSystems.ExecuteEvents: sends an event to the active, enabled handlers on one object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<ISelectHandler> selectHandler = (handler, data) => handler.OnSelect(data);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (handler, data) => handler.OnDeselect(data);
        public static readonly EventFunction<IMoveHandler> moveHandler = (handler, data) => handler.OnMove((AxisEventData)data);

        // True when at least one handler received the event.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            var handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            foreach (T handler in handlers)
            {
                // An exception thrown by a handler leaves this loop and skips the rest, whereas
                // Unity's ExecuteEvents logs it and goes on to the next handler.
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }
    }
}
