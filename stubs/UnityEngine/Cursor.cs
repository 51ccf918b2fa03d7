// Stand-in for UnityEngine.Cursor: no pointer headless; visibility and lock state are kept.
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
