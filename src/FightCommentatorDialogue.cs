using System;
using UnityEngine;

namespace wcbm
{
    [Serializable]
    public class FightCommentatorDialogue
    {
        private const string VOFolder = "Assets/Audio/Commentators";

        [SerializeField] private string identifier;
        [SerializeField] private FightCommentatorDialogueCondition condition;
        [SerializeField, TextArea] private string dialogueLine;

        public string Identifier => identifier;

        public FightCommentatorDialogueCondition Condition => condition;

        /// <summary>
        /// The line's text in the current language.
        /// </summary>
        public string DialogueLine => LocalizationManager.RealtimeTextLocalization(dialogueLine);

        /// <summary>
        /// Addressable path of the line as recorded by the given commentator ("A" to "F").
        /// </summary>
        public string GetVOPath(string commentatorID)
        {
            // Example: identifier "KO_01" and commentator "B" give
            // "Assets/Audio/Commentators/B/KO_01_B.wav". The ID is both the folder name and the
            // file suffix.
            return $"{VOFolder}/{commentatorID}/{identifier}_{commentatorID}.wav";
        }
    }
}
