// Stand-in for UnityEngine.Canvas: draws nothing; keeps its render settings.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public string sortingLayerName { get; set; } = "Default";
    }
}
