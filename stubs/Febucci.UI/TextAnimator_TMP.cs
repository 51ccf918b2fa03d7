// Stand-in for Febucci Text Animator's TextAnimator_TMP: holds the text of the TMP_Text on its object and how many of its letters are visible.
using TMPro;
using UnityEngine;

namespace Febucci.TextAnimatorForUnity
{
    public class TextAnimator_TMP : MonoBehaviour
    {
        private TMP_Text tmpText;

        public int VisibleCharacters { get; set; }

        public string Text => TmpText.text ?? "";

        // The text component the animator drives; one is added if the object has none, as the package requires.
        private TMP_Text TmpText
        {
            get
            {
                if (tmpText == null)
                {
                    tmpText = GetComponent<TMP_Text>();
                }
                if (tmpText == null)
                {
                    tmpText = gameObject.AddComponent<TextMeshProUGUI>();
                }
                return tmpText;
            }
        }

        public void SetText(string text)
        {
            TmpText.text = text;
        }
    }
}
