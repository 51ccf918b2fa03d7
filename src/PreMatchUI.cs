/*
 * Fills the pre-match screen for the player on the left and the opponent on the right, and drives
 * it from loading through to closing. Show stores the controller and the close callback, then
 * Setup writes names, portraits, win/loss/draw and KO counts and the title, and starts
 * IntroRoutine. IntroRoutine waits for loading, may open the fights tutorial, and schedules
 * PlayIntro. PlayIntro starts the intro clip and ShowBoxersRoutine, which fills the stats and
 * triggers the exit animation. Enter closes the screen only once isWaitBeforeClose is set, which
 * happens after the exit trigger and once no tutorial is open; closing unsubscribes from input and
 * fires the callback a single time.
 */
using System.Collections;
using System.Collections.Generic;
using NoxLibrary;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm {
public class PreMatchUI : MonoBehaviour {
    [SerializeField] private TMP_Text leftBoxerName;
    [SerializeField] private TMP_Text rightBoxerName;
    [SerializeField] private TMP_Text leftWLD;
    [SerializeField] private TMP_Text rightWLD;
    [SerializeField] private TMP_Text leftKOs;
    [SerializeField] private TMP_Text rightKOs;

    [SerializeField] private BoxerPortrait leftBoxerPortrait;
    [SerializeField] private BoxerPortrait rightBoxerPortrait;

    [SerializeField] private BoxerPortrait leftFemaleBoxerPortrait;
    [SerializeField] private BoxerPortrait rightFemaleBoxerPortrait;

    [SerializeField] private TMP_Text battleTitle;
    [SerializeField] private TMP_Text battleType;

    [SerializeField] private TMP_Text leftBoxerStatsName;
    [SerializeField] private TMP_Text rightBoxerStatsName;

    [Header("Left Boxer Stats")]
    [SerializeField] private Image leftBoxerStrengthBar;
    [SerializeField] private Image leftBoxerSpeedBar;
    [SerializeField] private Image leftBoxerAccuracyBar;
    [SerializeField] private Image leftBoxerEnduranceBar;
    [SerializeField] private Image leftBoxerBlockingBar;
    [SerializeField] private Image leftBoxerFootworkBar;
    [SerializeField] private Image leftBoxerTechniqueBar;

    [Header("Right Boxer Stats Text")]
    [SerializeField] private TMP_Text rightBoxerStrengthText;
    [SerializeField] private TMP_Text rightBoxerSpeedText;
    [SerializeField] private TMP_Text rightBoxerAccuracyText;
    [SerializeField] private TMP_Text rightBoxerEnduranceText;
    [SerializeField] private TMP_Text rightBoxerBlockingText;
    [SerializeField] private TMP_Text rightBoxerFootworkText;
    [SerializeField] private TMP_Text rightBoxerTechniqueText;
    
    [Header("Right Boxer Stats Bar")]
    [SerializeField] private Image rightBoxerStrengthBar;
    [SerializeField] private Image rightBoxerSpeedBar;
    [SerializeField] private Image rightBoxerAccuracyBar;
    [SerializeField] private Image rightBoxerEnduranceBar;
    [SerializeField] private Image rightBoxerBlockingBar;
    [SerializeField] private Image rightBoxerFootworkBar;
    [SerializeField] private Image rightBoxerTechniqueBar;

    [Header("Pre-Match Stat Text")]
    [SerializeField] private PreMatchStatTextSO reallyLowPreMatchStatTextSO;
    [SerializeField] private PreMatchStatTextSO slightlyLowPreMatchStatTextSO;
    [SerializeField] private PreMatchStatTextSO averagePreMatchStatTextSO;
    [SerializeField] private PreMatchStatTextSO slightlyHighPreMatchStatTextSO;
    [SerializeField] private PreMatchStatTextSO reallyHighPreMatchStatTextSO;
    
    /// <summary>
    /// Fetched lazily from this object's Animator component by whichever of PlayIntro or PlayOut
    /// runs first.
    /// </summary>
    private Animator animator;
    /// <summary>
    /// Set by Show and cleared right after it is invoked in ClosePreMatch, so one Show yields at
    /// most one callback.
    /// </summary>
    private System.Action onClosed;
    /// <summary>
    /// Gate for the Enter key: false until ShowBoxersRoutine or WaitBeforeClose sets it, and reset
    /// to false on close.
    /// </summary>
    private bool isWaitBeforeClose;

    /// <summary>
    /// Source of both boxers, the fight event, the knockout UI and the scheduler; set in Show and
    /// read by every later step.
    /// </summary>
    private FightSceneController controller;

    [Header("LOADING RELATED")]
    [SerializeField] private FightSimpleLoading fightLoading;

    /// <summary>
    /// Activates the object before Setup, because Unity cannot start coroutines on an inactive
    /// GameObject and Setup starts one.
    /// </summary>
    public void Show(FightSceneController controller, System.Action callback) {
        gameObject.SetActive(true);
        this.controller = controller;
        onClosed = callback;
        Setup(controller);
    }

    private void Setup(FightSceneController controller) {
        // The handler is removed only in ClosePreMatch.
        if(App.InputManager != null) {
            App.InputManager.OnInput += InputHandler;
        }

        leftBoxerName.text = controller.BoxerPlayer.GetFullName();
        rightBoxerName.text = controller.BoxerOpponent.GetFullName();
        // The short stats header shows the surname and falls back to the given name when the
        // surname is empty.
        leftBoxerStatsName.text = controller.BoxerPlayer.GetSurName().Length == 0 ? controller.BoxerPlayer.GetName() : controller.BoxerPlayer.GetSurName();
        rightBoxerStatsName.text = controller.BoxerOpponent.GetSurName().Length == 0 ? controller.BoxerOpponent.GetName() : controller.BoxerOpponent.GetSurName();

        LayoutController.UpdatePortrait(leftBoxerPortrait, leftFemaleBoxerPortrait, controller.BoxerPlayer);
        LayoutController.UpdatePortrait(rightBoxerPortrait, rightFemaleBoxerPortrait, controller.BoxerOpponent);

        // generate the wld if it hasn't been generated before
        if(controller.BoxerOpponent.GetTotalMatches() <= 0) {
            // Runs only when the opponent has zero or fewer recorded matches, so an existing
            // record is kept; it must run before the W/L/D lines below read the record.
            controller.BoxerOpponent.GenerateWLD(controller.BoxerPlayer, controller.BoxerOpponent);
        }

        // Records are shown as wins/losses/draws, e.g. "12/3/1".
        leftWLD.text = string.Format("{0}/{1}/{2}", controller.BoxerPlayer.GetWins(), controller.BoxerPlayer.GetLosses(), controller.BoxerPlayer.GetDraws());
        rightWLD.text = string.Format("{0}/{1}/{2}", controller.BoxerOpponent.GetWins(), controller.BoxerOpponent.GetLosses(), controller.BoxerOpponent.GetDraws());
        leftKOs.text = controller.BoxerPlayer.GetKOs().ToString();
        rightKOs.text = controller.BoxerOpponent.GetKOs().ToString();
        
        battleTitle.text = LocalizationManager.RealtimeTextLocalization(StoryManager.GetTournamentName(controller.GetFightTypeName()));
        // The fight type line is blanked on every Show.
        battleType.text = "";

        StartCoroutine(IntroRoutine());
    }

    #region Intro

    /// <summary>
    /// The tutorial check and the intro wait until the loading screen reports LoadingFinished.
    /// Reset then readies the loading screen for reuse, and the intro is handed to the controller's
    /// Scheduler with 0 rather than called directly.
    /// </summary>
    private IEnumerator IntroRoutine() {
        yield return new WaitUntil(() => fightLoading.LoadingFinished);
        if(!GameData.GetTutorialCompleted(TutorialType.Fights.ToString())) {
            App.TutorialManager.ShowTutorial(TutorialType.Fights);
        }
        fightLoading.Reset();
        controller.Scheduler(PlayIntro, 0);
    }

    /// <summary>
    /// Starts the intro clip and, in the same frame, ShowBoxersRoutine, so the stats are filled
    /// while the clip plays.
    /// </summary>
    private void PlayIntro() {
        if(animator == null) {
            animator = GetComponent<Animator>();
        }

        animator.Play("Canvas_NewIntro");
        StartCoroutine(ShowBoxersRoutine());
    }

    /// <summary>
    /// Fills one side of the stats panel. For the opponent it normally writes comparison texts and
    /// returns without touching its bars. Only when the secretary's full name contains the checked
    /// name does it hide those texts and fall through to fill the opponent's bars with raw numbers.
    /// For the player it always fills the bars, with any trinket bonus included.
    /// </summary>
    private void UpdateBoxerStats(Boxer boxer, Image strengthBar, Image speedBar, Image accuracyBar, Image enduranceBar, Image blockingBar, Image footworkBar, Image techniqueBar) {
        // Shows the bar's parent, then sets the fill and the label from the stat plus any trinket
        // bonus; the label truncates, so 57.8 shows "57".
        void SetBarUI(Image bar, float value, BoxerAttributes boxerAttributes) {
            bar.gameObject.GetParent().SetActive(true);
            float val = value + GetTrinketStatBonus(value, boxerAttributes);
            // The fill comes from val placed between Boxer.MIN_STAT and Boxer.MAX_STAT by
            // Mathn.ToRelative.
            bar.fillAmount = Mathn.ToRelative(val, Boxer.MIN_STAT, Boxer.MAX_STAT);
            bar.gameObject.GetParent().GetComponentInChildren<TMP_Text>().text = ((int)val).ToString();
        }

        // Returns a random phrase from one of five text sets, chosen by how far the opponent's
        // stat sits above or below the player's stat plus trinket bonus.
        string AnalyzeStat(float playerStat, float opponentStat, BoxerAttributes boxerAttributes) {
            float relativeStat = playerStat + GetTrinketStatBonus(playerStat, boxerAttributes);

            // Relative difference, traced with a player stat of 40: an opponent at 60 gives 0.5
            // (really high), 45 gives 0.125 (slightly high), 40 gives 0 (close), 30 gives -0.25
            // (slightly low) and 20 gives -0.5 (really low).
            float value = (opponentStat - relativeStat) / relativeStat;

            // At the band edges, exactly -0.125 falls into the lower branch, while exactly 0.125
            // and 0.5 fall into the higher bands.
            if(value > -.125f) {
                if(value >= .5f) {
                    //OP stats are really high
                    return reallyHighPreMatchStatTextSO.stringAnalysis.GetRandom();
                } else if(value >= .125f) {
                    //OP stats are higher
                    return slightlyHighPreMatchStatTextSO.stringAnalysis.GetRandom();
                } else {
                    //OP stats are close
                    return averagePreMatchStatTextSO.stringAnalysis.GetRandom();
                }
            } else {
                if(value <= -.5f) {
                    //OP stats are really low
                    return reallyLowPreMatchStatTextSO.stringAnalysis.GetRandom();
                } else {
                    //OP stats are lower
                    return slightlyLowPreMatchStatTextSO.stringAnalysis.GetRandom();
                }
            }
        }

        // Returns the trinket's bonus only when the captured outer boxer is the player, a trinket
        // is equipped, and the attribute is its main or secondary one; otherwise it returns 0. It
        // checks the outer boxer rather than the stat's owner, so calls made while filling the
        // opponent get 0 unless both references are the same boxer.
        float GetTrinketStatBonus(float value, BoxerAttributes boxerAttributes) {
            float bonusValue = 0;
            if(boxer == controller.BoxerPlayer && controller.PlayerController.Model.Trinket != null) {
                if(controller.PlayerController.Model.Trinket.MainAttribute == boxerAttributes || controller.PlayerController.Model.Trinket.SecondaryAttribute == boxerAttributes) {
                    bonusValue = controller.PlayerController.Model.Trinket.GetStatBonus(boxerAttributes, value);
                }
            }
            return bonusValue;
        }

        if(boxer == controller.BoxerOpponent) { // op stats text to be updated
            if(GameData.GetSecretary().GetFullName().Contains("Beatrice")) {
                rightBoxerStrengthText.gameObject.SetActive(false);
                rightBoxerSpeedText.gameObject.SetActive(false);
                rightBoxerAccuracyText.gameObject.SetActive(false);
                rightBoxerEnduranceText.gameObject.SetActive(false);
                rightBoxerBlockingText.gameObject.SetActive(false);
                rightBoxerFootworkText.gameObject.SetActive(false);
                rightBoxerTechniqueText.gameObject.SetActive(false);
            }
            else {
                rightBoxerStrengthText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetStrength(),   controller.BoxerOpponent.GetStrength(),   BoxerAttributes.Strength));
                rightBoxerSpeedText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetSpeed(),          controller.BoxerOpponent.GetSpeed(),      BoxerAttributes.Speed));
                rightBoxerAccuracyText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetAccuracy(),    controller.BoxerOpponent.GetAccuracy(),   BoxerAttributes.Accuracy));
                rightBoxerEnduranceText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetEndurance(),  controller.BoxerOpponent.GetEndurance(),  BoxerAttributes.Endurance));
                rightBoxerBlockingText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetBlocking(),   controller.BoxerOpponent.GetBlocking(),   BoxerAttributes.Blocking));
                rightBoxerFootworkText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetFootwork(),   controller.BoxerOpponent.GetFootwork(),   BoxerAttributes.Footwork));
                rightBoxerTechniqueText.text = LocalizationManager.RealtimeTextLocalization(AnalyzeStat(controller.BoxerPlayer.GetTechnique(), controller.BoxerOpponent.GetTechnique(), BoxerAttributes.Technique));
                // Returning here leaves the opponent's bars untouched.
                return;
            }
        }

        // Reached for the player, and for the opponent only when its comparison texts were hidden
        // above.
        SetBarUI(strengthBar, boxer.GetStrength(), BoxerAttributes.Strength);
        SetBarUI(speedBar, boxer.GetSpeed(), BoxerAttributes.Speed);
        SetBarUI(accuracyBar, boxer.GetAccuracy(), BoxerAttributes.Accuracy);
        SetBarUI(enduranceBar, boxer.GetEndurance(), BoxerAttributes.Endurance);
        SetBarUI(blockingBar, boxer.GetBlocking(), BoxerAttributes.Blocking);
        SetBarUI(footworkBar, boxer.GetFootwork(), BoxerAttributes.Footwork);
        SetBarUI(techniqueBar, boxer.GetTechnique(), BoxerAttributes.Technique);
    }

    /// <summary>
    /// The player side is filled first, then the opponent side. Exhibition, local and champion
    /// fights fire the exit trigger at once; other fight types first wait until the knockout UI
    /// stops showing.
    /// </summary>
    private IEnumerator ShowBoxersRoutine() {
        UpdateBoxerStats(controller.BoxerPlayer, leftBoxerStrengthBar, leftBoxerSpeedBar, leftBoxerAccuracyBar, leftBoxerEnduranceBar, leftBoxerBlockingBar, leftBoxerFootworkBar, leftBoxerTechniqueBar);
        UpdateBoxerStats(controller.BoxerOpponent,  rightBoxerStrengthBar, rightBoxerSpeedBar, rightBoxerAccuracyBar, rightBoxerEnduranceBar, rightBoxerBlockingBar, rightBoxerFootworkBar, rightBoxerTechniqueBar);

        FightType ftype = controller.FightEvent.fight.fightType;
        if(
            ftype == FightType.Exhibition ||
            ftype == FightType.LocalMatch ||
            ftype == FightType.ChampionFight
        ) {
            PlayOut();
        }
        else {
            // If stage clear ko is still active wait until is done before intro
            yield return new WaitUntil(() => !controller.KnockOutUI.isShowing);
            PlayOut();
        }
        // With the tutorial open, Enter stays disabled until it closes; otherwise Enter is enabled
        // right away.
        if(App.TutorialManager.IsOpen) {
            StartCoroutine(WaitBeforeClose());
        }
        else {
            isWaitBeforeClose = true;
        }
    }
    
    #endregion

    /// <summary>
    /// Only sets the "PlayOut" trigger; the animator controller decides when the transition runs.
    /// </summary>
    private void PlayOut() {
        if(animator == null) {
            animator = GetComponent<Animator>();
        }
        animator.SetTrigger("PlayOut");
    }

    /// <summary>
    /// Polls each frame until the tutorial closes, then enables Enter.
    /// </summary>
    private IEnumerator WaitBeforeClose() {
        yield return new WaitUntil(() => !App.TutorialManager.IsOpen); // Tutorial is skippable
        isWaitBeforeClose = true;
    }

    /// <summary>
    /// Ignores every key except Enter, and ignores Enter while the gate is still closed.
    /// </summary>
    private void InputHandler(Key key) {
        if(key == Key.Enter && isWaitBeforeClose) {
            ClosePreMatch();
        }
    }

    /// <summary>
    /// Unsubscribes first so later Enter presses do not reach a closed screen, then invokes and
    /// clears the callback so it cannot fire twice.
    /// </summary>
    private void ClosePreMatch() {
        if(App.InputManager != null) {
            App.InputManager.OnInput -= InputHandler;
        }
        isWaitBeforeClose = false;
        onClosed?.Invoke();
        onClosed = null;
    }

}}
