// Stand-in for UnityEngine.GUIUtility: the clipboard, kept in memory headless.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
