// Stand-in for UnityEngine.SerializeField: marks a private field as serialized (the engine stand-in applies scene data to it).
namespace UnityEngine
{
    public sealed class SerializeField : System.Attribute
    {
    }
}
