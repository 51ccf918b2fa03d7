/*
 * One line of a story dialogue: the text; the name, animation and sprite for each of the left and
 * right characters; and optional voice and sound clips with their timing. The constructor takes
 * only the text, both names, both animations and the left sprite. The right sprite, the clips and
 * both delays come only from serialized data, so a step built in code keeps them at null and 0.
 * Everything is read-only after construction, so a step can't be edited at run time.
 */
using System;
using UnityEngine;

namespace wcbm
{
    [Serializable]
    public class StoryDialogueStep
    {
        [SerializeField, TextArea] private string dialogueLine;
        [SerializeField] private string leftCharName;
        [SerializeField] private string rightCharName;
        [SerializeField] private string leftAnimName;
        [SerializeField] private string rightAnimName;
        [SerializeField] private Sprite leftCharSprite;
        [SerializeField] private Sprite rightCharSprite;
        [SerializeField] private AudioClip voiceClip;
        [Tooltip("Seconds before the voice starts.")]
        [SerializeField] private float delayVoice;
        [SerializeField] private AudioClip sfxClip;
        [Tooltip("Seconds the step lasts when it has no line.")]
        [SerializeField] private float delay;

        private StoryDialogueStep()
        {
        }

        public StoryDialogueStep(string dialogueLine, string leftCharName, string rightCharName, string leftAnimName, string rightAnimName, Sprite leftCharSprite)
        {
            this.dialogueLine = dialogueLine;
            this.leftCharName = leftCharName;
            this.rightCharName = rightCharName;
            this.leftAnimName = leftAnimName;
            this.rightAnimName = rightAnimName;
            this.leftCharSprite = leftCharSprite;
        }

        public string DialogueLine => dialogueLine;
        public string LeftCharName => leftCharName;
        public string RightCharName => rightCharName;
        public string LeftAnimName => leftAnimName;
        public string RightAnimName => rightAnimName;
        public Sprite LeftCharSprite => leftCharSprite;
        public Sprite RightCharSprite => rightCharSprite;
        public AudioClip VoiceClip => voiceClip;
        public float DelayVoice => delayVoice;
        public AudioClip SFXClip => sfxClip;
        public float Delay => delay;
    }
}
