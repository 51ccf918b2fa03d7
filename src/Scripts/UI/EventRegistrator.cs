using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace wcbm
{
    /// <summary>
    /// Lets code attach pointer callbacks to UI objects through Unity's EventTrigger.
    /// </summary>
    public static class EventRegistrator
    {
        public static void RegisterHandler(List<Selectable> selectables, EventTriggerType triggerType, UnityAction<PointerEventData> action)
        {
            for (int i = 0; i < selectables.Count; i++)
            {
                EventTrigger trigger = selectables[i].GetComponent<EventTrigger>();
                // An existing EventTrigger is reused and one is added only when absent. Calling
                // again appends another entry, so the action can then fire more than once per
                // event.
                if (trigger == null)
                {
                    trigger = selectables[i].gameObject.AddComponent<EventTrigger>();
                }
                RegisterTrigger(trigger, triggerType, action);
            }
        }

        // Method to abstract the Unity EventTrigger in order to create simple events easily through code
        public static void RegisterTrigger(EventTrigger eventTrigger, EventTriggerType triggerType, UnityAction<PointerEventData> action)
        {
            // Creating event that calls the customized action with the EventHandler to pass a PointerEventData
            EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
            // Only pointer trigger types deliver PointerEventData; other trigger types fail this
            // cast when the event fires.
            triggerEvent.AddListener((eventData) => { action((PointerEventData)eventData); });
            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                callback = triggerEvent,
                eventID = triggerType
            };
            eventTrigger.triggers.Add(entry);
        }
    }
}
