/*
 * One selectable answer in a story dialogue: the line shown, the scenario data key it changes, an
 * int effect amount, and the dialogue that follows.
 */
using System;
using UnityEngine;

namespace wcbm
{
    [Serializable]
    public class StoryDialogueChoice
    {
        [SerializeField] private string choiceLine;
        [Tooltip("Scenario data key changed by the choice.")]
        [SerializeField] private string affectedCharacter;
        [SerializeField] private int decisionEffect;
        [SerializeField] private StoryDialogueSO nextDialogue;

        public string ChoiceLine => choiceLine;
        public string AffectedCharacter => affectedCharacter;
        public int DecisionEffect => decisionEffect;
        public StoryDialogueSO NextDialogue => nextDialogue;
    }
}
