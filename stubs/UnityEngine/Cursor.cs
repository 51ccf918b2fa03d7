// Stand-in for UnityEngine.Cursor: no pointer headless; the lock state is kept.
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
