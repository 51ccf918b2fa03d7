// Stand-in for Febucci.UI.TextAnimatorPlayer (Febucci Text Animator): the typewriter component the game talks to; it waits longer after punctuation.
using Febucci.UI.Core;

namespace Febucci.UI
{
    public class TextAnimatorPlayer : TypewriterCore
    {
        public float waitForNormalChars = 0.03f;
        public float waitLong = 0.6f;
        public float waitMiddle = 0.2f;

        protected override float GetWaitAppearanceTimeOf(int charIndex)
        {
            switch (TextAnimator.Text[charIndex])
            {
                case '.':
                case '!':
                case '?':
                    return waitLong;
                case ',':
                case ';':
                case ':':
                case ')':
                case '-':
                    return waitMiddle;
                default:
                    return waitForNormalChars;
            }
        }
    }
}
