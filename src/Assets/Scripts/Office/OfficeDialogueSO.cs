using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A short dialogue a boxer has in the office (when there are no fights, after a championship is won):
    /// its steps and the ambiance played under it.
    /// </summary>
    [CreateAssetMenu(fileName = "Office Dialogue", menuName = "ScriptableObjects/Office Dialogue")]
    public class OfficeDialogueSO : ScriptableObject
    {
        [SerializeField] private List<StoryDialogueStep> dialogueSteps = new List<StoryDialogueStep>();
        [SerializeField] private AudioClip ambiance;

        public List<StoryDialogueStep> DialogueSteps => dialogueSteps;
        public AudioClip Ambiance => ambiance;
    }
}
