// Stand-in for UnityEngine.HideInInspector: editor-only marker.
namespace UnityEngine
{
    public sealed class HideInInspector : System.Attribute
    {
    }
}
