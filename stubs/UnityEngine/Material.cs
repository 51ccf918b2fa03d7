// Stand-in for UnityEngine.Material: a blank placeholder asset (no shader headless).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
        }
    }
}
