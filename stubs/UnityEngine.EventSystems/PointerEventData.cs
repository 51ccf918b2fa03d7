// Stand-in for UnityEngine.EventSystems.PointerEventData: how far the scroll wheel turned.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public Vector2 scrollDelta { get; set; }
    }
}
