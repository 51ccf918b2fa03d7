// Stand-in for UnityEngine.UI.LayoutRebuilder: no layout is computed headless, so a rebuild has nothing to do.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
