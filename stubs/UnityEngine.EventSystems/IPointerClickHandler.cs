// Stand-in for UnityEngine.EventSystems.IPointerClickHandler: receives a click on an object.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
