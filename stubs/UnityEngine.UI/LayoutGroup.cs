// Stand-in for UnityEngine.UI.LayoutGroup: the padding shared by layout groups (no layout is computed headless).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
}
