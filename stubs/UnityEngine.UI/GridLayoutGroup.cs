// Stand-in for UnityEngine.UI.GridLayoutGroup: keeps its spacing (no layout is computed headless).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing { get; set; } = Vector2.zero;
    }
}
