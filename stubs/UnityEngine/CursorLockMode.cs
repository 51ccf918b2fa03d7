// Stand-in for UnityEngine.CursorLockMode: how the pointer is held.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }
}
