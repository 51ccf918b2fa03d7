/*
 * Lets any string call LocalizationManager.RealtimeTextLocalization on itself.
 */
namespace wcbm
{
    public static class LocalizationExtensions
    {
        public static string RealtimeTextLocalization(this string text) => LocalizationManager.RealtimeTextLocalization(text);
    }
}
