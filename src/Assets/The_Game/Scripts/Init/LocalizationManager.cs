/*
 * Static localization hub. At startup it maps the saved language index to a language name and asks
 * EasyLocalizationManager to switch. After a successful switch it re-translates every registered
 * TextLocalization. It also gives per-string lookups and a culture code for the current language.
 * Two font pools record each text's original fontSizeMax, shrink it for Japanese, Simplified
 * Chinese and Russian, and restore it later.
 */
using System.Collections.Generic;
using TMPro;

namespace wcbm
{
    public class LocalizationManager
    {
        /// <summary>
        /// TextLocalization objects register and unregister here. LocalizeAll and
        /// RevertLocalization walk the list. Adding the same object twice translates it twice, and
        /// Remove drops only the first entry.
        /// </summary>
        private static readonly List<TextLocalization> textLocalizations = new List<TextLocalization>();
        
        /// <summary>
        /// Each entry pairs a text with the fontSizeMax it had when added, which RefreshTextPool
        /// puts back.
        /// </summary>
        private static HashSet<(TMP_Text, float)> textReferences;
        private static HashSet<(TMP_Text, float)> optionsTextReferences;

        public static void Initialization()
        {
            // If the settings cannot be loaded, a fresh SettingsData supplies the language index.
            if(!DataManager.TryLoadSettings(out SettingsData data)) 
                data = new SettingsData();
            
            // An index outside 0 to 8 matches no case, so no language is set.
            switch (data.language)
            {
                case 0:
                    SetLanguage("English");
                    break;
                case 1:
                    SetLanguage("Spanish");
                    break;
                case 2:
                    SetLanguage("French");
                    break;
                case 3:
                    SetLanguage("German");
                    break;
                case 4:
                    SetLanguage("Italian");
                    break;
                case 5:
                    SetLanguage("Japanese");
                    break;
                case 6:
                    SetLanguage("Simplified Chinese");
                    break;
                case 7:
                    SetLanguage("Brazilian Portuguese");
                    break;
                case 8:
                    SetLanguage("Russian");
                    break;
            }
        }

        /// <summary>
        /// As async void, it returns to the caller before the switch completes. Texts are
        /// re-translated only when TrySetLanguage reports success.
        /// </summary>
        public static async void SetLanguage(string languageKey)
        {
            if(await EasyLocalizationManager.TrySetLanguage(languageKey))
                LocalizeAll();
        }

        public static string RealtimeTextLocalization(string text)
        {
            return EasyLocalizationManager.GetLocalizedString(text);
        }

        public static void LocalizeAll()
        {
            foreach (var textLocalization in textLocalizations)
            {
                textLocalization.Translate();
            }
        }

        public static void RevertLocalization()
        {
            foreach (var textLocalization in textLocalizations)
            {
                textLocalization.Revert();
            }
        }
        
        public static void AddToTranslationList(TextLocalization text)
        {
            textLocalizations.Add(text);
        }

        public static void RemoveToTranslationList(TextLocalization text)
        {
            textLocalizations.Remove(text);
        }

        public static string GetCultureInfo()
        {
            var localize = EasyLocalizationManager.Language;
            
            // Any language name not listed, English included, maps to en-US.
            return localize switch
            {
                "Spanish" => "es-ES",
                "French" => "fr-FR",
                "German" => "de-DE",
                "Italian" => "it-IT",
                "Japanese" => "ja-JP",
                "Simplified Chinese" => "zh-TW",
                "Brazilian Portuguese" => "pt-BR",
                "Russian" => "ru-RU",
                _ => "en-US"
            };
        }

        public static void AddToTextPool(TMP_Text[] texts)
        {
            // Each call replaces the set. Texts from an earlier call are not restored here.
            textReferences = new HashSet<(TMP_Text, float)>();
            
            foreach (var text in texts)
            {
                textReferences.Add((text, text.fontSizeMax));
            }

            AdditionalTextAdjustments(textReferences);
        }

        public static void AddOptionTextPool(TMP_Text[] texts)
        {
            optionsTextReferences = new();
            
            foreach (var text in texts)
            {
                optionsTextReferences.Add((text, text.fontSizeMax));
            }

            AdditionalTextAdjustments(optionsTextReferences);
        }

        static void AdditionalTextAdjustments(HashSet<(TMP_Text, float)> set)
        {
            // For all other languages the sizes are left untouched.
            if (EasyLocalizationManager.Language != "Japanese" && 
                EasyLocalizationManager.Language != "Simplified Chinese" &&
                EasyLocalizationManager.Language != "Russian")
                return;
            
            foreach (var text in set)
            {
                // For example, a text whose max size was 60 becomes 45. The stored value stays 60
                // for the later restore.
                text.Item1.fontSizeMax = text.Item2 - 15;
            }
        }

        /// <summary>
        /// Needs AddToTextPool to have run first. The set is nulled at the end, and a second call
        /// without a new pool throws on the foreach.
        /// </summary>
        public static void RefreshTextPool()
        {
            foreach (var text in textReferences)
            {
                text.Item1.fontSizeMax = text.Item2;
            }
            
            textReferences.Clear();
            textReferences = null;
        }

        /// <summary>
        /// Unlike RefreshTextPool, this keeps the set, so it can run again. It still needs one
        /// earlier AddOptionTextPool call.
        /// </summary>
        public static void RefreshOptionTextPool()
        {
            foreach (var text in optionsTextReferences)
            {
                text.Item1.fontSizeMax = text.Item2;
            }
        }
    }
}
