/*
 * An asset for one office conversation: an ordered list of dialogue steps, which OfficeDialogueUI
 * plays, plus an ambiance clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Office Dialogue", menuName = "ScriptableObjects/Office Dialogue")]
    public class OfficeDialogueSO : ScriptableObject
    {
        [SerializeField] private List<StoryDialogueStep> dialogueSteps = new List<StoryDialogueStep>();
        [SerializeField] private AudioClip ambiance;

        public List<StoryDialogueStep> DialogueSteps => dialogueSteps;
        public AudioClip Ambiance => ambiance;
    }
}
