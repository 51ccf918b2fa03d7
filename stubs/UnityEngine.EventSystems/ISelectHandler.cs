// Stand-in for UnityEngine.EventSystems.ISelectHandler: receives an object becoming the selected one.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
