// Stand-in for the Whinarn Localization Editor's table of one language: key to translated text, read from Resources/Localization/<Language> (a JSON object).
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Whinarn.LocalizationEditor
{
    public class LocalizationTable
    {
        private readonly Dictionary<string, string> entries;

        private LocalizationTable(Dictionary<string, string> entries)
        {
            this.entries = entries;
        }

        public string Language { get; private set; }

        // The table of a language; a language without a file has no entries, so its keys stay as written.
        public static LocalizationTable Load(string language)
        {
            var asset = Resources.Load<TextAsset>("Localization/" + language);
            var entries = asset == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            return new LocalizationTable(entries ?? new Dictionary<string, string>()) { Language = language };
        }

        public bool TryTranslate(string key, out string text)
        {
            return entries.TryGetValue(key, out text) && !string.IsNullOrEmpty(text);
        }
    }
}
