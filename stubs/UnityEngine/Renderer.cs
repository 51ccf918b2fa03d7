// Stand-in for UnityEngine.Renderer: draws nothing; keeps enabled state, material and sorting layer.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material currentMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => currentMaterial != null ? currentMaterial : currentMaterial = new Material();
            set => currentMaterial = value;
        }
    }
}
