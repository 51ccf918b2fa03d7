// Stand-in for EasyLocalizationManager (Whinarn Localization Editor runtime, global namespace as its users reach it): the current language and key lookup.
using System.Threading.Tasks;
using Whinarn.LocalizationEditor;

public static class EasyLocalizationManager
{
    private static LocalizationTable table;

    // The game's own language until another is chosen.
    private static LocalizationTable Table => table ??= LocalizationTable.Load("English");

    public static string Language => Table.Language;

    public static Task<bool> TrySetLanguage(string language)
    {
        if (string.IsNullOrEmpty(language))
        {
            return Task.FromResult(false);
        }

        table = LocalizationTable.Load(language);
        return Task.FromResult(true);
    }

    // The text of key in the current language; a key the table lacks comes back as written.
    public static string GetLocalizedString(string key)
    {
        if (key == null)
        {
            return null;
        }
        return Table.TryTranslate(key, out string text) ? text : key;
    }
}
