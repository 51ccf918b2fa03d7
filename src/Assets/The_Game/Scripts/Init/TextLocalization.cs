/*
 * Keeps a TextMeshPro text translated. It registers with LocalizationManager on Awake and
 * translates on each enable. It remembers the untranslated text as the key, so the text can be
 * translated again or restored by Revert.
 */
using TMPro;
using UnityEngine;

namespace wcbm
{
    [RequireComponent(typeof(TMP_Text))]
    public class TextLocalization : MonoBehaviour
    {
        private TMP_Text text;
        private string originalText;
        private string translatedText;

        private void Awake()
        {
            text = GetComponent<TMP_Text>();
            LocalizationManager.AddToTranslationList(this);
        }

        private void OnEnable()
        {
            Translate();
        }

        private void OnDestroy()
        {
            // Unregisters so the manager does not keep a destroyed component in its list.
            LocalizationManager.RemoveToTranslationList(this);
        }

        public void Translate()
        {
            if (text == null) return;

            // If the text changed since the last translation, the new text is the key.
            if (originalText == null || text.text != translatedText)
            {
                // Example: "Play" was shown as "Jouer". If code later sets "Quit", the text no
                // longer matches "Jouer", so "Quit" becomes the new key.
                originalText = text.text;
            }

            translatedText = LocalizationManager.RealtimeTextLocalization(originalText);
            text.text = translatedText;
        }

        public void Revert()
        {
            if (text == null || originalText == null) return;

            // Restores the key only if nothing has overwritten the translation. Both fields are
            // cleared so the next Translate reads the current text fresh.
            if (text.text == translatedText)
            {
                text.text = originalText;
            }
            translatedText = null;
            originalText = null;
        }
    }
}
