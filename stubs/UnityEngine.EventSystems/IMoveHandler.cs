// Stand-in for UnityEngine.EventSystems.IMoveHandler: receives a move (the controller's navigate) on the selected object.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
