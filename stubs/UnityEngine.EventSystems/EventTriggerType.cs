// Stand-in for UnityEngine.EventSystems.EventTriggerType: the events an EventTrigger entry can answer (numbered as in Unity).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerClick = 4,
        Scroll = 7,
        Select = 9,
        Deselect = 10,
        Submit = 15
    }
}
