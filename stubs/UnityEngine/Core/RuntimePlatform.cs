// Stand-in for UnityEngine.RuntimePlatform.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        WindowsEditor
    }
}
