// Stand-in for UnityEngine.CanvasGroup: draws nothing; its alpha and interactable flags are kept, and Selectables below it honour interactable.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
