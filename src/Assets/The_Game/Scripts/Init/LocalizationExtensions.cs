namespace wcbm
{
    /// <summary>
    /// LocalizationManager.RealtimeTextLocalization called on the text itself.
    /// </summary>
    public static class LocalizationExtensions
    {
        public static string RealtimeTextLocalization(this string text) => LocalizationManager.RealtimeTextLocalization(text);
    }
}
