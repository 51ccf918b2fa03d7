// Stand-in for UnityEngine.EventSystems.AxisEventData: the direction of a move.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public MoveDirection moveDir { get; set; }
    }
}
