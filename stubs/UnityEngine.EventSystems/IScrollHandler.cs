// Stand-in for UnityEngine.EventSystems.IScrollHandler: receives the scroll wheel over an object.
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
