/*
 * Plays a story dialogue asset as one coroutine. It fades in, picks the narrative or normal
 * layout, then walks the steps: for each it sets names, portraits, speaker positions and speaker
 * animations, then either types the line and waits for the advance flag or waits a fixed delay.
 * Keyboard input and UI calls set AdvanceKeyPressed, which the routine polls. Typewriter events
 * and a voice-length timer set textShowed and dialoguePlayed, and once both are set in auto mode,
 * AutoSkip sets the flag itself. The centering flags persist between steps and dialogues. At the
 * end it fades out, clears its handle and then invokes the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Febucci.UI;
using UnityEngine;
using UnityEngine.UI;
using wcbm;

public class StoryDialogueUI : SingletonMB<StoryDialogueUI>
{
    [SerializeField] protected TextAnimatorPlayer textPlayer_narrative;
    [SerializeField] protected Image img_fadeOverlay;
    [SerializeField] protected Image img_background;
    [SerializeField] protected Animator anim_mainContent;
    /// <summary>
    /// Position animators for the portrait groups, driven only by the MoveCenter and MoveBack
    /// triggers.
    /// </summary>
    [SerializeField] protected Animator posLeftCharacter;
    [SerializeField] protected Animator posRightCharacter;
    /// <summary>
    /// Passed as the name-side animator to CheckSpeakerAnimation; their local x is also snapped to
    /// -406 (left side), 456 (right side) or 0 (center).
    /// </summary>
    [SerializeField] protected Animator anim_speakerLeft;
    [SerializeField] protected Animator anim_speakerRight;
    /// <summary>
    /// Passed as the portrait animator to CheckSpeakerAnimation, which plays StartSpeaking and
    /// StopSpeaking on it.
    /// </summary>
    [SerializeField] protected Animator anim_leftCharacter;
    [SerializeField] protected Image img_leftCharacter;
    [SerializeField] protected BoxerPortrait leftBoxerPortrait;
    [SerializeField] protected Animator anim_rightCharacter;
    [SerializeField] protected Image img_rightCharacter;
    [SerializeField] protected BoxerPortrait rightBoxerPortrait;
    [SerializeField] protected Animator anim_nextBtn;
    [SerializeField] protected TextAnimatorPlayer textPlayer_dialogue;
    [SerializeField] protected TextAnimatorPlayer textPlayer_leftName;
    [SerializeField] protected TextAnimatorPlayer textPlayer_rightName;
    [SerializeField] protected Image dialoguePanel;
    /// <summary>
    /// When true, SkipDialogue ignores manual advances and AutoSkip advances each step instead;
    /// ActivateAutoSkip toggles it.
    /// </summary>
    [SerializeField] protected bool autoMode;
    /// <summary>
    /// Shown green while auto mode is on and white while it is off.
    /// </summary>
    [SerializeField] protected TMPro.TextMeshProUGUI infoTextAuto;
    [SerializeField] protected GameObject promptButtons;
    /// <summary>
    /// While this object is active, SkipDialogue does nothing.
    /// </summary>
    [SerializeField] protected GameObject diaoguePrompt;

    /// <summary>
    /// Non-null only between PlayDialogue and the Dispose call at the end of DialogueRoutine, which
    /// is what IsShowingDialogue reports.
    /// </summary>
    protected EasyCoroutine dialogueCoroutine;
    protected StoryDialogueSO playingDialogue;

    /// <summary>
    /// One-shot advance flag. DialogueRoutine clears it before each wait, so a press that arrived
    /// earlier cannot skip the next line.
    /// </summary>
    public bool AdvanceKeyPressed { get; set; }

    /// <summary>
    /// True from the typewriter start event until the text-shown event; while it is true, the first
    /// advance only completes the text.
    /// </summary>
    public bool IsShowingTextTypewriter { get; protected set; }
    public bool IsShowingDialogue => dialogueCoroutine != null;

    /// <summary>
    /// Both flags are reset at the start of each step. textShowed is set when the text finishes;
    /// dialoguePlayed is set when the voice-length timer elapses. Auto skipping needs both.
    /// </summary>
    private bool textShowed;
    private bool dialoguePlayed;
    private float dialogueDuration;
    /// <summary>
    /// Records a side that has already been moved to center, so consecutive single-speaker steps do
    /// not retrigger MoveCenter. They are cleared only when both portraits, or neither, appear, so
    /// they carry into the next dialogue.
    /// </summary>
    private bool fromRightToCenter;
    private bool fromLeftToCenter;
    /// <summary>
    /// Holds the most recent voice coroutine, so an advance can stop a voice that is still waiting
    /// out its DelayVoice.
    /// </summary>
    private IEnumerator playVoiceCoroutine;

    /// <summary>
    /// The assignment inside the argument records playingDialogue. The handle is kept in
    /// dialogueCoroutine, so IsShowingDialogue stays true until the routine disposes it.
    /// </summary>
    public void PlayDialogue(StoryDialogueSO storyDialogue, Action finishedCallback, bool forceCenter = false)
    {
        EasyCoroutine.StartNew(ref dialogueCoroutine, DialogueRoutine(playingDialogue = storyDialogue,
                                                                      finishedCallback, forceCenter));
    }

    /// <summary>
    /// The steps run strictly in sequence, and each waits for an advance or for its Delay. The
    /// callback runs only after the closing fade and after the handle is disposed.
    /// </summary>
    protected IEnumerator DialogueRoutine(StoryDialogueSO storyDialogueSO, Action finishedCallback,
                                          bool forceCenter = false)
    {
        //Check if we are coming back from SBR Fight
        if (App.GameManager.LastScene == SceneName.Fight.ToString())
        {
            // Clearing the last scene makes the two-second settle delay apply once, right after
            // returning from the fight, and not on later dialogues.
            App.GameManager.ClearLastScene();
            yield return new WaitForSeconds(2f);
        }

        ResetUI();
        PauseGame.BlockPause(false);

        //Reset character position
        anim_speakerLeft.gameObject.transform.localPosition =
                new Vector3(-406, anim_speakerLeft.gameObject.transform.localPosition.y,
                            anim_speakerLeft.gameObject.transform.localPosition.z);
        // -406 and 456 are the resting side positions, and 0 is center. ResetCharacters and
        // ForceMoveCenter use the same values.
        anim_speakerRight.gameObject.transform.localPosition =
                new Vector3(456, anim_speakerRight.gameObject.transform.localPosition.y,
                            anim_speakerRight.gameObject.transform.localPosition.z);

        //Dialogue Start Fade
        img_fadeOverlay.color = new Color(0, 0, 0, 1);
        // The overlay starts opaque black and tweens to transparent over one second. The tween
        // does not block, so the first step is set up while the fade runs.
        img_fadeOverlay.DOFade(0, 1f);

        //Check narrative mode (setting needed bool states)
        bool narrativeMode = storyDialogueSO.IsNarrative;

        // Forcely hide and disable main layout on narrative mode. Or Show and Enable after
        // intro if finished with normal mode
        OfficeSceneController officeScene = FindObjectOfType<OfficeSceneController>();
        // The found controller only gates the call; the layout call itself goes through
        // CurrentSceneController, which is assumed to be that office controller.
        if (officeScene != null) {
            if (narrativeMode) {
                App.GameManager.CurrentSceneController
                        .As<OfficeSceneController>().HideMainLayout();
            } else {
                App.GameManager.CurrentSceneController
                        .As<OfficeSceneController>().ShowMainLayout();
            }
        }

        // Default states setup
        textPlayer_narrative.gameObject.SetActive(narrativeMode);
        // Narrative mode shows only the narrative text player, while normal mode shows the main
        // content and starts its Intro state.
        anim_mainContent.gameObject.SetActive(!narrativeMode);
        anim_mainContent.SetBool("Intro", true);

        //Set BGSprite
        if (storyDialogueSO.BgSprite != null)
            img_background.sprite = storyDialogueSO.BgSprite;

        // With no sprite, the image is made fully transparent, so a sprite left from an earlier
        // dialogue stays assigned but is not seen.
        img_background.color = storyDialogueSO.BgSprite == null
                ? new Color(0, 0, 0, 0)
                : Color.white;

        if (storyDialogueSO.IsUnlockingBoxer)
        {
            promptButtons.SetActive(false);
        }

        // The prompt buttons are hidden only for a dialogue with no steps that is neither
        // cinematic nor final.
        if (storyDialogueSO.StoryDialogueSteps.Count == 0 &&
            !storyDialogueSO.IsCinematic &&
            !storyDialogueSO.IsFinalDialogue)
        {
            promptButtons.SetActive(false);
        }
        else
        {
            promptButtons.SetActive(true);
        }

        // Per step: reset the flags, play the SFX, set the names, resolve the portraits, position
        // the speakers, set the speaker animations, then either show the line or wait.
        foreach (var step in storyDialogueSO)
        {
            // These are reset so that completion left over from the previous step cannot trigger
            // an auto advance for this one.
            textShowed = false;
            dialoguePlayed = false;
            dialogueDuration = 0f;

            //play SFX;
            if (step.SFXClip != null)
                App.AudioManager.PlaySfx(step.SFXClip, 1f, 0f);

            if (!string.IsNullOrEmpty(step.LeftCharName))
            {
                textPlayer_leftName.ShowText(step.LeftCharName);
            }
            else
            {
                textPlayer_leftName.ShowText(" ");
            }


            // The right name is only touched while its object is active, the same guard that
            // ResetUI uses.
            if (textPlayer_rightName.gameObject.activeSelf)
            {
                if (!string.IsNullOrEmpty(step.RightCharName))
                {
                    // The custom right name replaces the step's name only when the step has a
                    // right speaker at all.
                    if (!string.IsNullOrEmpty(storyDialogueSO.CustomRightCharName))
                    {
                        textPlayer_rightName.ShowText(storyDialogueSO.CustomRightCharName);
                    }
                    else
                    {
                        textPlayer_rightName.ShowText(step.RightCharName);
                    }
                }
                else
                {
                    textPlayer_rightName.ShowText(" ");
                }
            }

            //Opt for custom character if preset
            if (!string.IsNullOrEmpty(storyDialogueSO.CustomLeftCharName))
            {
                textPlayer_leftName.ShowText(storyDialogueSO.CustomLeftCharName);
            }

            //Check boxers and portraits valid
            bool leftCharPortraitValid = CheckCharacterPortrait(true, storyDialogueSO, step);
            bool rightCharPortraitValid = CheckCharacterPortrait(false, storyDialogueSO, step);

            // All four speaker objects are shown if either side has a portrait, and hidden only
            // when neither does.
            anim_leftCharacter.gameObject.SetActive(leftCharPortraitValid || rightCharPortraitValid);
            anim_rightCharacter.gameObject.SetActive(leftCharPortraitValid || rightCharPortraitValid);
            anim_speakerRight.gameObject.SetActive(leftCharPortraitValid || rightCharPortraitValid);
            anim_speakerLeft.gameObject.SetActive(leftCharPortraitValid || rightCharPortraitValid);


            // Example: for steps of left-only, left-only, then both, the first step centers the
            // left group, the second skips it because fromLeftToCenter is set, and the third sends
            // it back and clears the flag.
            if (leftCharPortraitValid && !rightCharPortraitValid && !fromLeftToCenter)
            {
                anim_speakerLeft.gameObject.transform.localPosition = new Vector3(0,
                                                                                  anim_speakerLeft.gameObject.transform
                                                                                          .localPosition.y,
                                                                                  anim_speakerLeft.gameObject.transform
                                                                                          .localPosition.z);
                anim_speakerRight.gameObject.transform.localPosition =
                        new Vector3(456, anim_speakerRight.gameObject.transform.localPosition.y,
                                    anim_speakerRight.gameObject.transform.localPosition.z);
                posLeftCharacter.SetTrigger("MoveCenter");
                // Clearing a pending MoveBack stops an earlier trigger from firing right after the
                // move to center.
                posLeftCharacter.ResetTrigger("MoveBack");
                fromLeftToCenter = true;
            }
            else if (!leftCharPortraitValid && rightCharPortraitValid && !fromRightToCenter)
            {
                anim_speakerRight.gameObject.transform.localPosition = new Vector3(0,
                                                                                   anim_speakerRight.gameObject.transform
                                                                                           .localPosition.y,
                                                                                   anim_speakerRight.gameObject
                                                                                           .transform.localPosition.z);
                anim_speakerLeft.gameObject.transform.localPosition =
                        new Vector3(-406, anim_speakerLeft.gameObject.transform.localPosition.y,
                                    anim_speakerLeft.gameObject.transform.localPosition.z);
                posRightCharacter.SetTrigger("MoveCenter");
                posRightCharacter.ResetTrigger("MoveBack");
                fromRightToCenter = true;
            }
            else if (leftCharPortraitValid && rightCharPortraitValid)
            {
                if (fromLeftToCenter)
                {
                    anim_speakerLeft.gameObject.transform.localPosition =
                            new Vector3(-406, anim_speakerLeft.gameObject.transform.localPosition.y,
                                        anim_speakerLeft.gameObject.transform.localPosition.z);
                    posLeftCharacter.SetTrigger("MoveBack");
                    fromLeftToCenter = false;
                }

                if (fromRightToCenter)
                {
                    anim_speakerRight.gameObject.transform.localPosition =
                            new Vector3(456, anim_speakerRight.gameObject.transform.localPosition.y,
                                        anim_speakerRight.gameObject.transform.localPosition.z);
                    posRightCharacter.SetTrigger("MoveBack");
                    fromRightToCenter = false;
                }
            }
            else if (!leftCharPortraitValid && !rightCharPortraitValid)
            {
                // With no portraits, both groups go back to their sides and both flags clear, so
                // the next single speaker is centered again.
                ResetCharacters();
                fromLeftToCenter = false;
                fromRightToCenter = false;
            }


            //Narrative always need focus in middle
            if (forceCenter)
            {
                anim_speakerLeft.gameObject.transform.localPosition = new Vector3(0,
                                                                                  anim_speakerLeft.gameObject.transform
                                                                                          .localPosition.y,
                                                                                  anim_speakerLeft.gameObject.transform
                                                                                          .localPosition.z);
                posLeftCharacter.SetTrigger("MoveCenter");
                posLeftCharacter.ResetTrigger("MoveBack");
            }


            // The last-speech flag is true only when this step is the final entry of
            // StoryDialogueSteps. IndexOf finds the first match, so a step object repeated earlier
            // in the list counts at its first position.
            CheckSpeakerAnimation(step.LeftAnimName,
                                  anim_leftCharacter,
                                  anim_speakerLeft,
                                  storyDialogueSO.StoryDialogueSteps.Count - 1 ==
                                  storyDialogueSO.StoryDialogueSteps.IndexOf(step));

            CheckSpeakerAnimation(step.RightAnimName,
                                  anim_rightCharacter,
                                  anim_speakerRight,
                                  storyDialogueSO.StoryDialogueSteps.Count - 1 ==
                                  storyDialogueSO.StoryDialogueSteps.IndexOf(step));

            // Check dialogue
            if (!string.IsNullOrEmpty(step.DialogueLine))
            {
                dialoguePanel.gameObject.SetActive(true);
                string localizedDialogueLine
                        = LocalizationManager.RealtimeTextLocalization(step.DialogueLine);

                Debug.Log("This dialogue should show: \"" + localizedDialogueLine + "\"");

                // Narrative lines use a fixed five-second timer before dialoguePlayed is set, and
                // no voice is played.
                if (narrativeMode)
                {
                    textPlayer_narrative.ShowText(localizedDialogueLine);
                    dialogueDuration = 5f;
                    StartCoroutine(CheckingDialogue());
                }
                else
                {
                    // The default typing speed is 0.05 seconds per character; it is used when
                    // there is no voice clip.
                    float waitStepTime = 0.05f;
                    if (step.VoiceClip != null)
                    {
                        yield return new WaitForEndOfFrame();
                        dialogueDuration = step.VoiceClip.length;


                        StartCoroutine(CheckingDialogue());

                        // The timer starts now, while the voice starts only after DelayVoice. So
                        // dialoguePlayed can come before the voice ends, and that is why AutoSkip
                        // also waits on IsPlayingDialogue.
                        StartCoroutine(playVoiceCoroutine = PlayVoice(step));


                        // The voice length is spread over the characters of the unlocalized line,
                        // which is non-empty here, so there is no division by zero. Example: a
                        // 3-second clip and a 60-character line give 0.05 seconds per character.
                        waitStepTime = dialogueDuration / step.DialogueLine.Length;
                    }
                    else
                    {
                        dialogueDuration = 0f;

                        StartCoroutine(CheckingDialogue());
                    }

                    // All three wait settings get the same value, so every character is paced by
                    // the one computed step time.
                    textPlayer_dialogue.waitForNormalChars = waitStepTime;
                    textPlayer_dialogue.waitLong = waitStepTime;
                    textPlayer_dialogue.waitMiddle = waitStepTime;

                    textPlayer_dialogue.ShowText(localizedDialogueLine);
                }


                // If the typewriter has already finished, one advance ends the step. Otherwise the
                // first advance only completes the text, and a second one is needed.
                AdvanceKeyPressed = false;
                yield return new WaitUntil(() => AdvanceKeyPressed);

                AdvanceKeyPressed = false;
                if (IsShowingTextTypewriter)
                {
                    if (narrativeMode)
                        textPlayer_narrative.SkipTypewriter();
                    else
                        textPlayer_dialogue.SkipTypewriter();

                    AdvanceKeyPressed = false;
                    yield return new WaitUntil(() => AdvanceKeyPressed);
                    AdvanceKeyPressed = false;
                }

                // On advance, the next button is disabled, dialogue audio stops at once and any
                // voice still in its delay is cancelled, so it cannot start over the next step.
                anim_nextBtn.SetBool("Enabled", false);
                App.AudioManager.StopDialogue(0f);
                if (playVoiceCoroutine != null)
                {
                    StopCoroutine(playVoiceCoroutine);
                }
            }
            else
            {
                // Steps with no line hide the panel. Their Delay cannot be shortened by an
                // advance.
                dialoguePanel.gameObject.SetActive(false);

                yield return new WaitForSeconds(step.Delay);
                App.AudioManager.StopDialogue(0f);
                if (playVoiceCoroutine != null)
                {
                    StopCoroutine(playVoiceCoroutine);
                }
            }
        }

        //DialoguEnd
        img_fadeOverlay.DOFade(1, 1f);
        yield return new WaitForSeconds(1);

        // Disposing before the callback means IsShowingDialogue is already false when the callback
        // runs.
        EasyCoroutine.Dispose(ref dialogueCoroutine);
        // In the Fight scene, the time scale is restored from FightSpeedHandler once the dialogue
        // ends.
        if (App.GameManager.CurrentScene.Equals("Fight")) Time.timeScale = (float)FightSpeedHandler.TimeScale;

        finishedCallback?.Invoke();
    }

    /// <summary>
    /// Waits out the step's DelayVoice in seconds, then plays its voice clip through the audio
    /// manager.
    /// </summary>
    private IEnumerator PlayVoice(StoryDialogueStep step)
    {
        yield return new WaitForSeconds(step.DelayVoice);
        App.AudioManager.PlayDialogue(step.VoiceClip, 1, 0);
    }


    /// <summary>
    /// Marks the voice timer as done after dialogueDuration; with no voice this is zero, so it
    /// fires almost immediately. The auto skip it starts exits at once unless the text has already
    /// been shown, so whichever of this timer and the text-shown event finishes last is the one
    /// that advances.
    /// </summary>
    private IEnumerator CheckingDialogue()
    {
        yield return new WaitForSeconds(dialogueDuration);

        dialoguePlayed = true;
        if (autoMode) StartCoroutine(AutoSkip());
    }

    /// <summary>
    /// The overlay is reset to opaque so that the fade-in starts from black. The input subscription
    /// happens only if InputManager exists at enable time, and OnDisable mirrors it.
    /// </summary>
    private void OnEnable()
    {
        img_fadeOverlay.color = new Color(0, 0, 0, 1);

        textPlayer_dialogue.onTypewriterStart.AddListener(OnDialogueTypewriterStart);
        textPlayer_dialogue.onTextShowed.AddListener(OnDialogueTextShowed);
        textPlayer_narrative.onTypewriterStart.AddListener(OnDialogueTypewriterStart);
        textPlayer_narrative.onTextShowed.AddListener(OnDialogueTextShowed);

        if (App.InputManager != null) App.InputManager.OnInput += InputHandler;
    }

    private void OnDisable()
    {
        textPlayer_dialogue.onTypewriterStart.RemoveListener(OnDialogueTypewriterStart);
        textPlayer_dialogue.onTextShowed.RemoveListener(OnDialogueTextShowed);
        textPlayer_narrative.onTypewriterStart.RemoveListener(OnDialogueTypewriterStart);
        textPlayer_narrative.onTextShowed.RemoveListener(OnDialogueTextShowed);

        if (App.InputManager != null) App.InputManager.OnInput -= InputHandler;
    }

    private void OnDialogueTypewriterStart()
    {
        IsShowingTextTypewriter = true;
        anim_nextBtn.SetBool("Enabled", false);
    }

    /// <summary>
    /// The next button is enabled only here. In auto mode it starts AutoSkip only if the voice
    /// timer has already finished; otherwise CheckingDialogue starts it later.
    /// </summary>
    private void OnDialogueTextShowed()
    {
        IsShowingTextTypewriter = false;
        textShowed = true;
        anim_nextBtn.SetBool("Enabled", true);

        if (autoMode && dialoguePlayed) StartCoroutine(AutoSkip());
    }

    /// <summary>
    /// Ignored while paused. Enter acts like the advance button, and Delete toggles auto mode.
    /// </summary>
    private void InputHandler(UnityEngine.InputSystem.Key key)
    {
        if (PauseGame.IsGamePaused()) return;

        switch (key)
        {
            case UnityEngine.InputSystem.Key.Enter:
                SkipDialogue();
                break;
            case UnityEngine.InputSystem.Key.Delete:
                ActivateAutoSkip();
                break;
        }
    }

    /// <summary>
    /// If the current step has already finished both its text and its timer, no further event will
    /// start AutoSkip. So toggling advances at once and stops the voice. This happens whether auto
    /// mode was just turned on or off.
    /// </summary>
    public void ActivateAutoSkip()
    {
        if (PauseGame.IsGamePaused()) return;

        autoMode = !autoMode;

        if (textShowed && dialoguePlayed)
        {
            AdvanceKeyPressed = true;
            App.AudioManager.StopDialogue(0f);
            if (playVoiceCoroutine != null)
            {
                StopCoroutine(playVoiceCoroutine);
            }
        }

        if (autoMode)
        {
            infoTextAuto.color = UnityEngine.Color.green;
        }
        else
        {
            infoTextAuto.color = UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// Advances only if auto mode is still on and the step is complete. It then waits until
    /// dialogue audio stops, plus 0.2 seconds, before setting the flag.
    /// </summary>
    private IEnumerator AutoSkip()
    {
        if (autoMode && textShowed && dialoguePlayed)
        {
            yield return new WaitWhile(() => App.AudioManager.IsPlayingDialogue);
            yield return new WaitForSeconds(0.2f);
            AdvanceKeyPressed = true;
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Names are cleared and both sprite images are hidden. The right name is touched only while
    /// its object is active in the hierarchy.
    /// </summary>
    private void ResetUI()
    {
        textPlayer_leftName.ShowText("");
        if (textPlayer_rightName.gameObject.activeInHierarchy) textPlayer_rightName.ShowText("");

        img_leftCharacter.gameObject.SetActive(false);
        img_rightCharacter.gameObject.SetActive(false);
    }

    //Detect if boxerPortraitCharName is setup + boxerCustomization is set. If that is the case then enables boxerPortrait the the left/right
    //Needed objects and activates it. Otherwise the sprite should be active and disable boxerportrait on right/left
    private bool CheckCharacterPortrait(bool isLeft, StoryDialogueSO storyDialogue, StoryDialogueStep step)
    {
        // Example: if the dialogue names a left boxer portrait character, the step's left name
        // equals it and a customization is set, then the boxer portrait shows and the sprite
        // hides. Otherwise the outcome depends on the step's own sprite.
        string stepBoxerPortraitCharName = isLeft ? step.LeftCharName : step.RightCharName;
        string dialogueBoxerPortraitCharName = isLeft ? storyDialogue.LeftBoxerPortraitCharName : storyDialogue.RightBoxerPortraitCharName;
        BoxerCustomization boxerCustomization = isLeft ? storyDialogue.LeftBoxerCustomization : storyDialogue.RightBoxerCustomization;
        bool displayBoxerPortrait = !string.IsNullOrEmpty(dialogueBoxerPortraitCharName) &&
                                    dialogueBoxerPortraitCharName.Equals(stepBoxerPortraitCharName) &&
                                    boxerCustomization != null;

        BoxerPortrait boxerPortrait = isLeft ? leftBoxerPortrait : rightBoxerPortrait;
        Image imgCharacter = isLeft ? img_leftCharacter : img_rightCharacter;

        Sprite stepCharSprite = isLeft ? step.LeftCharSprite : step.RightCharSprite;
        Sprite customCharSprite = isLeft ? storyDialogue.CustomLeftCharSprite : storyDialogue.CustomRightCharSprite;

        bool characterPortraitValid = false;

        boxerPortrait.gameObject.SetActive(displayBoxerPortrait);
        if (displayBoxerPortrait)
        {
            imgCharacter.gameObject.SetActive(false);
            characterPortraitValid = true;
        }
        else
        {
            if (stepCharSprite != null)
            {
                // The custom sprite replaces the step's sprite, but only when the step supplies
                // one. A step without a sprite hides the image even if a custom sprite exists.
                imgCharacter.sprite = customCharSprite != null ? customCharSprite : stepCharSprite;
                imgCharacter.gameObject.SetActive(true);
                characterPortraitValid = true;
            }

            if (stepCharSprite == null)
            {
                imgCharacter.gameObject.SetActive(false);
                characterPortraitValid = false;
            }
        }

        return characterPortraitValid;
    }

    /// <summary>
    /// Manual advance is ignored while the prompt is visible, while paused, while the Recruitment
    /// scene is open, or in auto mode.
    /// </summary>
    public void SkipDialogue()
    {
        if (diaoguePrompt != null && diaoguePrompt.activeSelf) return;

        if (PauseGame.IsGamePaused()) return;

        if (!App.GameManager.CheckSceneOpen(SceneName.Recruitment.ToString()) && !autoMode)
        {
            AdvanceKeyPressed = true;
        }
    }

    /// <summary>
    /// A non-empty name sets the animator bool of that name to true. Starting "Talking" on a
    /// speaker that is not already talking first restarts from Disabled and plays StartSpeaking on
    /// the portrait. An empty name stops an ongoing talk. Otherwise, unless it is the last speech,
    /// it drops the speaker to Disabled. Idle is cleared in every path.
    /// </summary>
    private void CheckSpeakerAnimation(string animName, Animator portraitSpeaker, Animator nameSpeaker,
                                       bool isLastSpeech = false)
    {
        if (!string.IsNullOrEmpty(animName))
        {
            if (animName.Equals("Talking") && !nameSpeaker.GetBool("Talking"))
            {
                nameSpeaker.Play("Disabled");
                portraitSpeaker.Play("StartSpeaking");
                nameSpeaker.SetBool("Idle", false);
            }

            nameSpeaker.SetBool(animName, true);
            return;
        }


        // Only the Talking bool is cleared here; other bools set from animName stay true.
        if (nameSpeaker.GetBool("Talking"))
        {
            nameSpeaker.SetBool("Talking", false);
            portraitSpeaker.Play("StopSpeaking");
        }
        else if (!isLastSpeech)
        {
            nameSpeaker.Play("Disabled");
        }

        nameSpeaker.SetBool("Idle", false);
    }

    /// <summary>
    /// This moves both groups back but leaves the centering flags untouched; DialogueRoutine clears
    /// them itself after calling this.
    /// </summary>
    public void ResetCharacters()
    {
        anim_speakerLeft.gameObject.transform.localPosition =
                new Vector3(-406, anim_speakerLeft.gameObject.transform.localPosition.y,
                            anim_speakerLeft.gameObject.transform.localPosition.z);
        anim_speakerRight.gameObject.transform.localPosition =
                new Vector3(456, anim_speakerRight.gameObject.transform.localPosition.y,
                            anim_speakerRight.gameObject.transform.localPosition.z);
        posLeftCharacter.SetTrigger("MoveBack");
        posRightCharacter.SetTrigger("MoveBack");
    }

    /// <summary>
    /// Matches the routine's single-speaker centering and sets that side's flag. So later steps
    /// will not retrigger MoveCenter, and a step with both portraits will send the group back.
    /// </summary>
    public void ForceMoveCenter(bool isLeft)
    {
        if (isLeft)
        {
            anim_speakerLeft.gameObject.transform.localPosition = new Vector3(0,
                                                                              anim_speakerLeft.gameObject.transform
                                                                                      .localPosition.y,
                                                                              anim_speakerLeft.gameObject.transform
                                                                                      .localPosition.z);
            anim_speakerRight.gameObject.transform.localPosition =
                    new Vector3(456, anim_speakerRight.gameObject.transform.localPosition.y,
                                anim_speakerRight.gameObject.transform.localPosition.z);
            posLeftCharacter.SetTrigger("MoveCenter");
            posLeftCharacter.ResetTrigger("MoveBack");
            fromLeftToCenter = true;
        }
        else
        {
            anim_speakerRight.gameObject.transform.localPosition = new Vector3(0,
                                                                               anim_speakerRight.gameObject.transform
                                                                                       .localPosition.y,
                                                                               anim_speakerRight.gameObject.transform
                                                                                       .localPosition.z);
            anim_speakerLeft.gameObject.transform.localPosition =
                    new Vector3(-406, anim_speakerLeft.gameObject.transform.localPosition.y,
                                anim_speakerLeft.gameObject.transform.localPosition.z);
            posRightCharacter.SetTrigger("MoveCenter");
            posRightCharacter.ResetTrigger("MoveBack");
            fromRightToCenter = true;
        }
    }
}
