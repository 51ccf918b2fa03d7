// Stand-in for UnityEngine.EventSystems.IDeselectHandler: receives an object ceasing to be the selected one.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
