/*
 * Plays an office conversation one step at a time in a coroutine. A step with no line only plays
 * its sound and waits its delay. A spoken step shows the speaker's name and the localized line,
 * plays its voice clip, and waits for Enter. The input handler, subscribed while the component is
 * enabled, only sets a flag that the coroutine polls, and it ignores input while the game is
 * paused. Starting a new dialogue stops any dialogue still running, and the finished callback
 * fires only when the whole step list is played through.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class OfficeDialogueUI : MonoBehaviour
    {
        [SerializeField] private BoxerPortrait malePortrait;
        [SerializeField] private BoxerPortrait femalePortrait;
        [SerializeField] private TMP_Text speakerName;
        [SerializeField] private TMP_Text dialogueText;
        [SerializeField] private GameObject nextButton;

        private Boxer speaker;
        private bool advancePressed;
        private Coroutine dialogueCoroutine;

        private void OnEnable()
        {
            // If the input manager does not exist yet at enable time, there is no subscription
            // until the component is next enabled.
            if (App.InputManager != null) App.InputManager.OnInput += InputHandler;
        }

        private void OnDisable()
        {
            if (App.InputManager != null) App.InputManager.OnInput -= InputHandler;
        }

        /// <summary>
        /// Call this before playing a dialogue whose steps leave LeftCharName empty. speaker
        /// supplies that name, and a null speaker shows no name.
        /// </summary>
        public void SetPortraits(Boxer boxer)
        {
            speaker = boxer;
            LayoutController.UpdatePortrait(malePortrait, femalePortrait, boxer);
        }

        public void PlayDialogue(OfficeDialogueSO officeDialogue, Action finishedCallback)
        {
            // A stopped routine never reaches its callback, so a replaced dialogue never reports
            // that it finished.
            if (dialogueCoroutine != null) StopCoroutine(dialogueCoroutine);
            dialogueCoroutine = StartCoroutine(DialogueRoutine(officeDialogue, finishedCallback));
        }

        private IEnumerator DialogueRoutine(OfficeDialogueSO officeDialogue, Action finishedCallback)
        {
            foreach (StoryDialogueStep step in officeDialogue.DialogueSteps)
            {
                if (step.SFXClip != null) App.AudioManager.PlaySfx(step.SFXClip);

                // The wait uses scaled time, so a step with a delay does not advance while time is
                // scaled to zero.
                if (string.IsNullOrEmpty(step.DialogueLine))
                {
                    nextButton.SetActive(false);
                    yield return new WaitForSeconds(step.Delay);
                    continue;
                }

                speakerName.text = string.IsNullOrEmpty(step.LeftCharName) ? speaker?.GetFullName() : step.LeftCharName;
                dialogueText.text = LocalizationManager.RealtimeTextLocalization(step.DialogueLine);
                nextButton.SetActive(true);

                if (step.VoiceClip != null) App.AudioManager.PlayDialogue(step.VoiceClip);

                // Cleared before waiting so an Enter pressed during earlier steps cannot skip this
                // line. Cleared again after, so the same press is not left pending.
                advancePressed = false;
                yield return new WaitUntil(() => advancePressed);
                advancePressed = false;

                // Cuts off the voice line immediately when the player advances.
                App.AudioManager.StopDialogue(0f);
            }

            nextButton.SetActive(false);
            // Cleared before the callback, so a PlayDialogue called from inside the callback
            // starts a new routine without trying to stop this one.
            dialogueCoroutine = null;
            finishedCallback?.Invoke();
        }

        private void InputHandler(Key key)
        {
            // Enter is ignored while the game is paused.
            if (PauseGame.IsGamePaused()) return;

            if (key == Key.Enter) advancePressed = true;
        }
    }
}
