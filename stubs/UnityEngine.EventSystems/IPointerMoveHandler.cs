// Stand-in for UnityEngine.EventSystems.IPointerMoveHandler: receives the pointer moving over an object.
namespace UnityEngine.EventSystems
{
    public interface IPointerMoveHandler : IEventSystemHandler
    {
        void OnPointerMove(PointerEventData eventData);
    }
}
