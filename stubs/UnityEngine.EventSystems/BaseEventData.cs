// Stand-in for UnityEngine.EventSystems.BaseEventData: event data tied to the EventSystem that sends it.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }
}
