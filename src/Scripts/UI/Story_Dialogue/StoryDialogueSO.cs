/*
 * A story dialogue scene stored as an asset: an ordered list of steps, plus settings for how the
 * scene looks and what comes after it. Iterating the asset walks the steps in list order. Most
 * settings are set in the inspector and exposed read-only. Three things can change at run time:
 * the custom right character and the two boxer portraits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "StoryDialogue", menuName = "ScriptableObjects/Story Dialogue")]
    public class StoryDialogueSO : ScriptableObject, IEnumerable<StoryDialogueStep>
    {
        /// <summary>
        /// The enumerator is this list's own, so adding or removing steps while iterating throws.
        /// </summary>
        [SerializeField] private List<StoryDialogueStep> storyDialogueSteps = new List<StoryDialogueStep>();

        [Header("Presentation")]
        [SerializeField] private bool isNarrative;
        [SerializeField] private Sprite bgSprite;
        [SerializeField] private AudioClip ambiance;
        [SerializeField] private string customLeftCharName;
        [SerializeField] private Sprite customLeftCharSprite;
        [SerializeField] private string customRightCharName;
        [SerializeField] private Sprite customRightCharSprite;
        [Tooltip("Character shown with a boxer portrait on the left, once its customization is set.")]
        [SerializeField] private string leftBoxerPortraitCharName;
        [Tooltip("Character shown with a boxer portrait on the right, once its customization is set.")]
        [SerializeField] private string rightBoxerPortraitCharName;

        [Header("Flow")]
        [Tooltip("Story progress is saved when this scene starts.")]
        [SerializeField] private bool checkpoint;
        [SerializeField] private string actionIdentifier = "";
        [SerializeField] private string dialogueModifyIdentifier;
        [SerializeField] private SceneName startScene = SceneName.None;
        [SerializeField] private SceneName endScene = SceneName.None;
        [SerializeField] private bool isCinematic;
        [SerializeField] private bool isUnlockingBoxer;
        [SerializeField] private bool isFinalDialogue;
        [Tooltip("The story stops after this scene until something plays the next one.")]
        [SerializeField] private bool breakDialogue;
        /// <summary>
        /// Each choice's NextDialogue names the scene that follows when that choice is picked.
        /// </summary>
        [SerializeField] private StoryDialogueChoice[] dialogueChoices;
        [SerializeField] private bool callCustomAction;
        [SerializeField] private StoryDialogueSO customNextDialogue;
        [SerializeField] private StoryDialogueSO[] dialogueBranches;

        /// <summary>
        /// Set only through SetLeftBoxerPortrait and SetRightBoxerPortrait. NonSerialized keeps
        /// them out of the stored asset, so they are null after load until set.
        /// </summary>
        [NonSerialized] private BoxerCustomization leftBoxerCustomization;
        [NonSerialized] private BoxerCustomization rightBoxerCustomization;

        private StoryDialogueSO()
        {
        }

        /// <summary>
        /// Builds a dialogue straight from a step list; every other setting keeps its field
        /// default, so dialogueChoices and dialogueBranches stay null and both scenes are
        /// SceneName.None.
        /// </summary>
        public StoryDialogueSO(List<StoryDialogueStep> storyDialogueSteps)
        {
            this.storyDialogueSteps = storyDialogueSteps;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it change this dialogue's
        /// steps.
        /// </summary>
        public List<StoryDialogueStep> StoryDialogueSteps => storyDialogueSteps;

        public bool IsNarrative => isNarrative;
        public Sprite BgSprite => bgSprite;
        public AudioClip Ambiance => ambiance;
        public string CustomLeftCharName => customLeftCharName;
        public Sprite CustomLeftCharSprite => customLeftCharSprite;
        public string CustomRightCharName => customRightCharName;
        public Sprite CustomRightCharSprite => customRightCharSprite;
        public string LeftBoxerPortraitCharName => leftBoxerPortraitCharName;
        public string RightBoxerPortraitCharName => rightBoxerPortraitCharName;
        public BoxerCustomization LeftBoxerCustomization => leftBoxerCustomization;
        public BoxerCustomization RightBoxerCustomization => rightBoxerCustomization;

        public bool Checkpoint => checkpoint;
        public string ActionIdentifier => actionIdentifier;
        public string DialogueModifyIdentifier => dialogueModifyIdentifier;
        public SceneName StartScene => startScene;
        public SceneName EndScene => endScene;
        public bool IsCinematic => isCinematic;
        public bool IsUnlockingBoxer => isUnlockingBoxer;
        public bool IsFinalDialogue => isFinalDialogue;
        public bool BreakDialogue => breakDialogue;
        /// <summary>
        /// May be null, for example on a dialogue built with the list constructor.
        /// </summary>
        public StoryDialogueChoice[] DialogueChoices => dialogueChoices;
        public bool CallCustomAction => callCustomAction;
        public StoryDialogueSO CustomNextDialogue => customNextDialogue;
        public StoryDialogueSO[] DialogueBranches => dialogueBranches;

        /// <summary>
        /// Shows someone else on the right: this sprite and name replace the steps' own.
        /// </summary>
        public void SetCustomRightCharacter(Sprite sprite, string charName)
        {
            customRightCharSprite = sprite;
            customRightCharName = charName;
        }

        /// <summary>
        /// A null customization clears the portrait.
        /// </summary>
        public void SetLeftBoxerPortrait(BoxerCustomization customization)
        {
            leftBoxerCustomization = customization;
        }

        public void SetRightBoxerPortrait(BoxerCustomization customization)
        {
            rightBoxerCustomization = customization;
        }

        public IEnumerator<StoryDialogueStep> GetEnumerator()
        {
            return storyDialogueSteps.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
