// Stand-in for Febucci.UI.Core.TypewriterCore (Febucci Text Animator): shows a text letter by letter on the engine clock and raises its events.
using Febucci.TextAnimatorForUnity;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    public abstract class TypewriterCore : MonoBehaviour
    {
        public UnityEvent onTextShowed = new UnityEvent();
        public UnityEvent onTypewriterStart = new UnityEvent();

        private TextAnimator_TMP textAnimator;
        private bool showing;
        private bool disappearing;
        private float waited;

        protected TextAnimator_TMP TextAnimator
        {
            get
            {
                if (textAnimator == null)
                {
                    textAnimator = GetComponent<TextAnimator_TMP>();
                }
                if (textAnimator == null)
                {
                    textAnimator = gameObject.AddComponent<TextAnimator_TMP>();
                }
                return textAnimator;
            }
        }

        // How long the typewriter waits after showing the letter at charIndex.
        protected abstract float GetWaitAppearanceTimeOf(int charIndex);

        public void ShowText(string text)
        {
            disappearing = false;
            TextAnimator.SetText(text);

            // An empty text, or one on an object that is not running, is shown at once.
            if (string.IsNullOrEmpty(text) || !isActiveAndEnabled)
            {
                showing = false;
                TextAnimator.VisibleCharacters = TextAnimator.Text.Length;
                onTextShowed.Invoke();
                return;
            }

            TextAnimator.VisibleCharacters = 0;
            waited = 0f;
            showing = true;
            onTypewriterStart.Invoke();
        }

        public void SkipTypewriter()
        {
            if (!showing)
            {
                return;
            }

            showing = false;
            TextAnimator.VisibleCharacters = TextAnimator.Text.Length;
            onTextShowed.Invoke();
        }

        public void StartDisappearingText()
        {
            showing = false;
            waited = 0f;
            disappearing = true;
            if (!isActiveAndEnabled)
            {
                FinishDisappearing();
            }
        }

        private void FinishDisappearing()
        {
            disappearing = false;
            TextAnimator.VisibleCharacters = 0;
            TextAnimator.SetText("");
        }

        // The first letter comes at once; each next one after the wait of the letter before it.
        private float WaitBefore(int charIndex)
        {
            return charIndex == 0 ? 0f : GetWaitAppearanceTimeOf(charIndex - 1);
        }

        private void Update()
        {
            if (!showing && !disappearing)
            {
                return;
            }

            waited += Time.deltaTime;
            int length = TextAnimator.Text.Length;

            if (showing)
            {
                while (TextAnimator.VisibleCharacters < length && waited >= WaitBefore(TextAnimator.VisibleCharacters))
                {
                    waited -= WaitBefore(TextAnimator.VisibleCharacters);
                    TextAnimator.VisibleCharacters++;
                }
                if (TextAnimator.VisibleCharacters >= length)
                {
                    showing = false;
                    onTextShowed.Invoke();
                }
                return;
            }

            // Disappearing takes letters away at the same pace as they appeared.
            while (TextAnimator.VisibleCharacters > 0 && waited >= WaitBefore(TextAnimator.VisibleCharacters - 1))
            {
                waited -= WaitBefore(TextAnimator.VisibleCharacters - 1);
                TextAnimator.VisibleCharacters--;
            }
            if (TextAnimator.VisibleCharacters <= 0)
            {
                FinishDisappearing();
            }
        }
    }
}
