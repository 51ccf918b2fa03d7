/*
 * Runs the timed window between fight rounds, where the player picks one medical item and one
 * tactic before the next round. Appear stores the fight controller, syncs the HP/ST preview bars
 * and starts DisplayCoroutine. That coroutine unlocks buttons by item lockout and picks the first
 * focus. It then waits while Update counts down, and on timeout or confirmation it applies the
 * chosen item and tactic to the player's boxer. Each frame, Update passes cursor moves to
 * UpdateSelection, which refreshes the description text, the links between panels, the scrollbars
 * and the projected bars, and marks the entry as applied. Enter (via InputHandler) or Submit moves
 * from the medical panel to tactics, then closes the window. Boost items are locked for three
 * rounds per boxer through itemUsabilityRoundDictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Febucci.UI;
using Febucci.UI.Core;
using MoreLinq.Extensions;
using NoxLibrary;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace wcbm
{
    /// <summary>
    /// Mouse-wheel scrolling arrives through IScrollHandler.OnScroll and moves the cursor within
    /// the panel given by currentPanelId.
    /// </summary>
    public class EndOfRoundUI : MonoBehaviour, IScrollHandler
    {
        [SerializeField] protected Animator animator;
        /// <summary>
        /// Seconds the window stays open before it closes by itself; DisplayCoroutine copies it
        /// into remainingTime each time the window opens.
        /// </summary>
        [SerializeField] protected float maxDuration;
        /// <summary>
        /// Seconds to wait after the close animation is triggered before the animator object is
        /// deactivated and the buttons become interactable again.
        /// </summary>
        [SerializeField] protected float disableTime;
        [Tooltip("When the warning SFX start playing.")]
        [SerializeField] protected int countdownWarningStart = 10;
        [SerializeField] protected TextAnimatorPlayer timerTextPlayer;
        [SerializeField] protected TextMeshProUGUI timerTMPro;
        [SerializeField] protected TextMeshProUGUI roundNumberTMPro;
        [SerializeField] protected TextAnimatorPlayer selectedNameTextPlayer;
        [SerializeField] protected TextAnimatorPlayer selectedDescTextPlayer;
        [SerializeField] protected Scrollbar medicalScrollbar;
        [SerializeField] protected RectTransform medicalContent;
        [SerializeField] protected CustomButton[] medicalButtons;
        /// <summary>
        /// Parallel to medicalButtons: entry i is the localization key for button i's name, and
        /// medicItemDescriptions uses the same index.
        /// </summary>
        [SerializeField] protected string[] medicItemNames;
        [SerializeField, TextArea] protected string[] medicItemDescriptions;
        [SerializeField] protected Scrollbar tacticsScrollbar;
        [SerializeField] protected RectTransform tacticsContent;
        [SerializeField] protected CustomButton[] tacticsButtons;
        /// <summary>
        /// Parallel to tacticsButtons, indexed the same way as the medical name and description
        /// arrays.
        /// </summary>
        [SerializeField] protected string[] tacticsNames;
        [SerializeField, TextArea] protected string[] tacticsDescriptions;
        
        [SerializeField] protected BoxerPortrait boxerPortrait;
        [SerializeField] protected BoxerPortrait boxerFemalePortrait;

        [SerializeField] protected FightSceneController fightSceneController;

        /// <summary>
        /// Another end-of-round window whose AppliedTactic seeds this one's selected and applied
        /// tactic the first time Appear runs.
        /// </summary>
        [SerializeField]
        private EndOfRoundUI startRoundReference;

        /// <summary>
        /// These objects are switched off every time this window is enabled; OnDisable does not
        /// switch them back on.
        /// </summary>
        [SerializeField] protected GameObject[] disableOnEnable;

        protected EasyCoroutine displayCoroutine;
        /// <summary>
        /// Set by Submit or ReturnToFight to end the countdown early, and it also freezes the timer
        /// in Update. DisplayCoroutine resets it each time the window opens.
        /// </summary>
        protected bool skipRemainingTime = false;
        /// <summary>
        /// Update decrements this without a lower bound, so it goes below zero after timeout, which
        /// is the condition DisplayCoroutine waits for.
        /// </summary>
        protected float remainingTime;

        /// <summary>
        /// Round number seen when the window last opened; a smaller CurrentRound later means round
        /// numbering restarted, so lockouts are cleared.
        /// </summary>
        protected int lastPlayedRound;

        /// <summary>
        /// Coroutine slots for the lasting HP/ST boosts, one per boxer, passed by ref to
        /// OnItemChosen.
        /// </summary>
        protected EasyCoroutine playerRegenCoroutine;
        protected EasyCoroutine opponentRegenCoroutine;

        /// <summary>
        /// Key is (item is for the player, item index); value is the first round in which that item
        /// may be used again. A missing key means no lockout.
        /// </summary>
        protected Dictionary<(bool, int), int> itemUsabilityRoundDictionary = new Dictionary<(bool, int), int>();

        /// <summary>
        /// Item indices; they match positions in medicalButtons and medicItemNames and the switch
        /// cases in OnItemChosen and OnItemApplied.
        /// </summary>
        public const int ITEM_INSTANT_HP_REGEN = 0;
        public const int ITEM_INSTANT_ST_REGEN = 1;
        public const int ITEM_HP_BOOST = 2;
        public const int ITEM_ST_BOOST = 3;

        private bool alreadyAppliedStartingTactic = false;

        /// <summary>
        /// Selected* follow the cursor; Applied* are the confirmed choices that show the applied
        /// tag and are used when the window closes.
        /// </summary>
        public int SelectedMedical { get; protected set; }
        public int SelectedTactic { get; protected set; }
        public int AppliedMedical { get; protected set; } = 0;
        public int AppliedTactic { get; protected set; } = 0;
        // Scroll related
        [Header("SCROLL RELATED")]
        public int currentPanelId = 0;

        /// <summary>
        /// Cursor positions used only by OnScroll, clamped to 0..3.
        /// </summary>
        public int medicalIndex = 0;
        public int tacticalIndex = 0;

        // Changeable HP/ST bar upon usage of med items
        [Header("REALTIME HP/ST MED RELATED")]
        [SerializeField] protected Image hPBar;
        /// <summary>
        /// Projected bars preview the effect of the chosen medical item on top of the live HP/ST
        /// bars.
        /// </summary>
        [SerializeField] protected Image projectedHpBar;
        [SerializeField] protected Image sTBar;
        [SerializeField] protected Image projectedStBar;
        private int selectedItem;

        public bool Visible => animator.gameObject.activeSelf;

        /// <summary>
        /// callback is run by DisplayCoroutine once the window closes. When no tutorial is pending,
        /// isStart puts the first focus on the first tactic instead of the selected medical item.
        /// </summary>
        public void Appear(FightSceneController controller, Action callback, bool isStart = false)
        {
            fightSceneController = controller;
            App.AudioManager.PlaySfx("window pop in");
            // Runs once per instance, so later rounds keep whatever tactic the player applied in
            // this window.
            if (!alreadyAppliedStartingTactic && startRoundReference)
            {
                SelectedTactic = startRoundReference.AppliedTactic;
                AppliedTactic = startRoundReference.AppliedTactic;
                alreadyAppliedStartingTactic = true;
            }

            //Update Realtime HP Changes
            hPBar.fillAmount = fightSceneController.PlayerController.HpBar.fillAmount;
            // The real bars and the projected bars all start as copies of the player's live bars,
            // so the projection shows no change until an item is applied.
            sTBar.fillAmount = fightSceneController.PlayerController.StBar.fillAmount;
            projectedHpBar.fillAmount = fightSceneController.PlayerController.HpBar.fillAmount;
            projectedStBar.fillAmount = fightSceneController.PlayerController.StBar.fillAmount;

            // Starts the open, countdown and close sequence; callback runs after the countdown
            // ends.
            EasyCoroutine.StartNew(ref displayCoroutine, DisplayCoroutine(callback));
            // Before a boxer is assigned, the portrait uses the scheduled boxer.
            if (controller.BoxerPlayer == null)
            {
                LayoutController.UpdatePortrait(boxerPortrait, boxerFemalePortrait, controller.GetScheduledBoxer());
            }
            else
            {
                LayoutController.UpdatePortrait(boxerPortrait, boxerFemalePortrait, controller.BoxerPlayer);
            }

            // Pending tutorials take focus first: the selection is cleared and the tutorial points
            // at the first tactic. For the items tutorial outside story mode it points at the
            // first medical entry instead.
            if (!GameData.GetTutorialCompleted(TutorialType.TacticsAndEndOfRound.ToString()))
            {
                App.InputManager.ClearSelection();
                App.TutorialManager.ShowTutorial(TutorialType.TacticsAndEndOfRound, GetTacticObj(0));
            }
            else if (!GameData.GetTutorialCompleted(TutorialType.Items.ToString()))
            {
                App.InputManager.ClearSelection();
                if (StoryManager.IsActive()) App.TutorialManager.ShowTutorial(TutorialType.Items, GetTacticObj(0));
                else App.TutorialManager.ShowTutorial(TutorialType.Items, GetMedicalObj(0));
            }
            else
            {
                if (isStart)
                {
                    App.InputManager.StoreSelection(GetTacticObj(0));
                }
                else
                {
                    App.InputManager.StoreSelection(GetMedicalObj(SelectedMedical));
                }
            }
        }

        /// <summary>
        /// Hides the pause button and subscribes to key input while the window is shown; OnDisable
        /// undoes both.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Disable Pause Button
            if (PauseGame.Instance != null)
            {
                PauseGame.Instance.gameObject.SetActive(false);
            }

            if (App.InputManager != null) App.InputManager.OnInput += InputHandler;

            if (disableOnEnable != null)
            {
                foreach (var obj in disableOnEnable)
                {
                    obj.SetActive(false);
                }
            }
        }
        protected virtual void OnDisable()
        {
            // Enable  Pause Button
            if (PauseGame.Instance != null)
            {
                PauseGame.Instance.gameObject.SetActive(true);
            }
            
            if (App.InputManager != null) App.InputManager.OnInput -= InputHandler;

            App.InputManager.ClearSelection();
        }

        /// <summary>
        /// Locks or unlocks every button in both panels; used to freeze input while the close
        /// animation plays.
        /// </summary>
        private void SetInteractableAllButtons(bool isInteractable)
        {
            foreach (var tacticsButton in tacticsButtons)
            {
                tacticsButton.interactable = isInteractable;
            }

            foreach (var medicalButton in medicalButtons)
            {
                medicalButton.interactable = isInteractable;
            }
        }

        /// <summary>
        /// Each content child is an entry whose first child is the button and whose second child is
        /// the applied tag (see SetAppliedTagActive).
        /// </summary>
        protected virtual GameObject GetMedicalObj(int index)
        {
            return medicalContent.GetChild(index).GetChild(0).gameObject;
        }

        protected virtual GameObject GetTacticObj(int index)
        {
            return tacticsContent.GetChild(index).GetChild(0).gameObject;
        }

        /// <summary>
        /// Rebuilds the up/down links so vertical movement skips locked items. When no usable item
        /// lies in a direction, that link is set to null.
        /// </summary>
        protected virtual void UpdateMedicalInnerNavigation()
        {
            Selectable GetSelectable_Up(int index)
            {
                for (int i = index - 1; i >= 0; i--)
                {
                    if (medicalButtons[i].interactable)
                    {
                        return medicalButtons[i];
                    }
                }

                return null;
            }

            Selectable GetSelectable_Down(int index)
            {
                for (int i = index + 1; i < medicalButtons.Length; i++)
                {
                    if (medicalButtons[i].interactable)
                    {
                        return medicalButtons[i];
                    }
                }

                return null;
            }

            for (int i = 0; i < medicalButtons.Length; i++)
            {
                Navigation navigation = medicalButtons[i].navigation;

                navigation.selectOnUp = GetSelectable_Up(i);
                navigation.selectOnDown = GetSelectable_Down(i);

                medicalButtons[i].navigation = navigation;
            }
        }

        /// <summary>
        /// Moving right from any medical entry lands on the currently selected tactic, so crossing
        /// panels returns to the last tactic visited.
        /// </summary>
        protected virtual void UpdateMedicalNavigation()
        {
            for (int i = 0; i < medicalButtons.Length; i++)
            {
                Navigation navigation = medicalButtons[i].navigation;
                navigation.selectOnRight = tacticsButtons[SelectedTactic];
                medicalButtons[i].navigation = navigation;
            }
        }

        /// <summary>
        /// Mirror of UpdateMedicalNavigation: moving left from any tactic lands on the currently
        /// selected medical item.
        /// </summary>
        protected virtual void UpdateTacticalNavigation()
        {
            for (int i = 0; i < tacticsButtons.Length; i++)
            {
                Navigation navigation = tacticsButtons[i].navigation;
                navigation.selectOnLeft = medicalButtons[SelectedMedical];
                tacticsButtons[i].navigation = navigation;
            }
        }

        /// <summary>
        /// Scrollbars link sideways to the selected entries of the neighbouring panels.
        /// </summary>
        protected virtual void UpdateScrollbarNavigation()
        {
            Navigation navigation = medicalScrollbar.navigation;
            navigation.selectOnLeft = medicalButtons[SelectedMedical];
            navigation.selectOnRight = tacticsButtons[SelectedTactic];
            medicalScrollbar.navigation = navigation;

            navigation = tacticsScrollbar.navigation;
            navigation.selectOnLeft = tacticsButtons[SelectedTactic];
            tacticsScrollbar.navigation = navigation;
        }

        /// <summary>
        /// Keeps the selected entry in view for a four-entry list. Index 0 sets the value to 1 and
        /// index 3 sets it to 0. Indices 1 and 2 move the bar only if it sits on the wrong side of
        /// 0.5; for example, value 0.2 with index 1 becomes 0.5, while 0.8 stays. Other indices
        /// leave it unchanged.
        /// </summary>
        protected virtual void UpdateScrollbarValue(Scrollbar scrollbar, int selectedIndex)
        {
            switch (selectedIndex)
            {
                case 0:
                    scrollbar.value = 1f;
                    break;
                case 1:
                    scrollbar.value = scrollbar.value.AtLeast(0.5f);
                    break;
                case 2:
                    scrollbar.value = scrollbar.value.AtMost(0.5f);
                    break;
                case 3:
                    scrollbar.value = 0f;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The tag is the button's sibling at index 1 within its entry.
        /// </summary>
        protected virtual void SetAppliedTagActive(CustomButton customButton, bool value)
        {
            customButton.transform.parent.GetChild(1).SetActive(value);
        }

        /// <summary>
        /// Focuses the given object and then applies it.
        /// </summary>
        public virtual void ApplySelection(GameObject selection)
        {
            Select(selection, true);
            ApplySelection(out CustomButton _);
        }

        public virtual void ApplySelection()
        {
            ApplySelection(out CustomButton _);
        }

        /// <summary>
        /// Applies whatever the cursor is on. appliedButton stays null when the selection is
        /// neither a medical nor a tactic button, or when the selected entry is locked. The old
        /// applied entry loses its tag before the new one gets it, and AppliedMedical/AppliedTactic
        /// are assigned inside the call.
        /// </summary>
        protected virtual void ApplySelection(out CustomButton appliedButton)
        {
            var currentSelection = App.InputManager.GetCurrentSelection();
            appliedButton = null;
            // A locked (non-interactable) item cannot be applied, so the previous choice and its
            // tag remain.
            if (medicalButtons.IndexOf(btn => btn.gameObject == currentSelection) >= 0 && medicalButtons[SelectedMedical].interactable)
            {
                SetAppliedTagActive(medicalButtons[AppliedMedical], false);
                SetAppliedTagActive(appliedButton = medicalButtons[AppliedMedical = SelectedMedical], true);
                
                OnItemApplied(SelectedMedical);
            }

            if (tacticsButtons.IndexOf(btn => btn.gameObject == currentSelection) >= 0 && tacticsButtons[SelectedTactic].interactable)
            {
                SetAppliedTagActive(tacticsButtons[AppliedTactic], false);
                SetAppliedTagActive(appliedButton = tacticsButtons[AppliedTactic = SelectedTactic], true);
            }
        }

        /// <summary>
        /// Does work only when the cursor moved since the last stored selection, unless forced. It
        /// updates the index, the links between panels, the scrollbar and the text for whichever
        /// panel holds the selection, and applies it when apply is set. Storing the selection at
        /// the end makes repeated calls do nothing until the cursor moves again.
        /// </summary>
        protected virtual void UpdateSelection(bool force = false, bool apply = true)
        {
            var currentSelection = App.InputManager.GetCurrentSelection();

            if (force || currentSelection != App.InputManager.LastSelection)
            {
                var index = medicalButtons.IndexOf(btn => btn.gameObject == currentSelection);
             
                if (index >= 0)
                {
                    SelectedMedical = index;
                    UpdateTacticalNavigation();
                    UpdateScrollbarNavigation();
                    UpdateScrollbarValue(medicalScrollbar, SelectedMedical);
                    
                    var medicineItemName
                        = LocalizationManager.RealtimeTextLocalization(medicItemNames[SelectedMedical]);
                    var medicineItemDesc = LocalizationManager
                        .RealtimeTextLocalization(medicItemDescriptions[SelectedMedical]);
                    selectedNameTextPlayer.ShowText(medicineItemName);
                    selectedDescTextPlayer.ShowText(medicineItemDesc);
                    
                    if (apply)
                    {
                        ApplySelection();
                        OnItemApplied(SelectedMedical);
                    }
                }

                index = tacticsButtons.IndexOf(btn => btn.gameObject == currentSelection);
                
                if (index >= 0)
                {
                    SelectedTactic = index;
                    UpdateMedicalNavigation();
                    UpdateScrollbarNavigation();
                    UpdateScrollbarValue(tacticsScrollbar, SelectedTactic);
               
                   var tacticName
                       = LocalizationManager.RealtimeTextLocalization(tacticsNames[SelectedTactic]);
                   var tacticsDesc = LocalizationManager
                       .RealtimeTextLocalization(tacticsDescriptions[SelectedTactic]);
                   
                   selectedNameTextPlayer.ShowText(tacticName);
                   selectedDescTextPlayer.ShowText(tacticsDesc);
                    
                    if (apply)
                    {
                        ApplySelection();
                    }
                }

                App.InputManager.StoreCurrentSelection();
            }
        }

        /// <summary>
        /// Stores the object as the current selection and processes it at once. With apply left
        /// false, the entry is focused and described but not made the applied choice.
        /// </summary>
        public virtual void Select(GameObject gameObject, bool apply = false)
        {
            App.InputManager.StoreSelection(gameObject);
            UpdateSelection(apply: apply);
        }

        /// <summary>
        /// Every frame, cursor changes are processed with apply on, so moving the cursor applies
        /// items. Then the window ends on any knockout, and otherwise the countdown runs.
        /// </summary>
        protected virtual void Update()
        {
            UpdateSelection(apply: true);
            // A knockout during the window hands control to the fight controller and hides this
            // object, which unsubscribes input in OnDisable.
            if(fightSceneController.PlayerController.CurHP <= 0 || fightSceneController.OpponentController.CurHP <= 0)
            {
                fightSceneController.KnockedOut();
                gameObject.SetActive(false);
                return;
            }

            if (App.TutorialManager.IsOpen || skipRemainingTime)
                return;

            // The field itself is decremented and may go negative; only the displayed value is
            // floored at 0 and cut to whole seconds. For example, 9.7 after a 0.02 s frame becomes
            // 9.68 and shows as 9.
            var currentTime = (int)((remainingTime -= Time.deltaTime).AtLeast(0f));

            // The text is rewritten only when the whole-second value changes, or when the text is
            // not a number. So the warning click plays once per second at or below
            // countdownWarningStart, for example at 10, 9 and so on down to 0.
            if (!int.TryParse(timerTMPro.text, out int resultTime) || currentTime != resultTime)
            {
                timerTextPlayer.ShowText(currentTime.ToString());

                if (currentTime <= countdownWarningStart)
                {
                    App.AudioManager.PlaySfx("countdown click");
              
                }
            }
        }

        /// <summary>
        /// Only Enter does anything here, and not while a tutorial is open or the game is paused.
        /// </summary>
        protected virtual void InputHandler(Key key)
        {
            if (App.TutorialManager.IsOpen) return;
            if (PauseGame.IsGamePaused()) return;
            
            if (key == Key.Enter)
            {
                Submit();
            }
        }

        /// <summary>
        /// Confirms in two steps. On a medical entry it applies the item, then moves to the applied
        /// tactic and applies that. On a tactic it applies it and ends the countdown. While the
        /// pre-match screen is open, only the sound can play.
        /// </summary>
        public void Submit()
        {
            // The sound plays only while the countdown is still running.
            if (!skipRemainingTime && remainingTime >= 0)
            {
                App.AudioManager.PlaySfx("UI select 2");
            }
            if(!fightSceneController.IsPreMatchOpen)
            {
                ApplySelection(out CustomButton appliedButton);

                if (medicalButtons.Contains(appliedButton))
                {
                    Select(GetTacticObj(AppliedTactic), true);
                }
                else if (tacticsButtons.Contains(appliedButton))
                {
                    skipRemainingTime = true;
                }
            }
     
        }

        /// <summary>
        /// Ends the countdown at once with the current applied choices.
        /// </summary>
        public void ReturnToFight()
        {
            App.AudioManager.PlaySfx("UI select 2");
            
            skipRemainingTime = true;
        }


        /// <summary>
        /// Casts the index to FightTactic and does nothing if it equals the current tactic. On a
        /// change, the opponent is given the player's previous tactic.
        /// </summary>
        protected virtual void OnPlayerTacticChosen(int selection)
        {
            FightTactic playerTactics = fightSceneController.PlayerController.CurrentTactic;
            FightTactic tactic = (FightTactic) selection;
            if (playerTactics != tactic)
            {
                fightSceneController.PlayerController.CurrentTactic = tactic;
                fightSceneController.OpponentController.CheckOtherBoxerTacticsStrategy(playerTactics);
            }
        }

        public virtual void OnPlayerItemChosen(int selection)
        {
            OnItemChosen(fightSceneController.PlayerController, ref playerRegenCoroutine, selection);
        }

        public virtual void OnOpponentItemChosen(int selection)
        {
            OnItemChosen(fightSceneController.OpponentController, ref opponentRegenCoroutine, selection);
        }

        /// <summary>
        /// Items are never usable in round 0. For example, an HP boost used in round 2 stores 5, so
        /// it is usable again from round 5.
        /// </summary>
        public virtual bool CanPlayerUseItem(int selection)
        {
            return fightSceneController.CurrentRound > 0 && (!itemUsabilityRoundDictionary.TryGetValue((true, selection), out int availableRound) || fightSceneController.CurrentRound >= availableRound);
        }

        public virtual bool CanOpponentUseItem(int selection)
        {
            return fightSceneController.CurrentRound > 0 && (!itemUsabilityRoundDictionary.TryGetValue((false, selection), out int availableRound) || fightSceneController.CurrentRound >= availableRound);
        }

        /// <summary>
        /// Applies the item's effect to the given boxer. Instant items act now with no lockout;
        /// boosts start a coroutine in that boxer's slot and lock the item for 3 rounds. Other
        /// indices do nothing.
        /// </summary>
        protected virtual void OnItemChosen(FightBoxerController boxerController, ref EasyCoroutine easyCoroutine, int selection)
        {
            int unavailableRounds = 0;
            selectedItem = selection;

            switch (selection)
            {
                case ITEM_INSTANT_HP_REGEN:
                    // 20% of max HP, or three quarters of that after a crit last round: MaxHP 200
                    // gives 40, or 30.
                    boxerController.AddHP(boxerController.MaxHP * 0.2f * (boxerController.TookCritLastRound ? 0.75f : 1f));
                    break;
                case ITEM_INSTANT_ST_REGEN:
                    // 30% of max ST, scaled by 0.67 after a crit: MaxST 100 gives 30, or about
                    // 20.1.
                    boxerController.CurST += boxerController.MaxST * 0.3f * (boxerController.TookCritLastRound ? 0.67f : 1f);
                    break;
                case ITEM_HP_BOOST:
                    EasyCoroutine.StartNew(ref easyCoroutine, RegenHPCoroutine(boxerController));
                    unavailableRounds = 3;
                    break;
                case ITEM_ST_BOOST:
                    EasyCoroutine.StartNew(ref easyCoroutine, RegenSTCoroutine(boxerController));
                    unavailableRounds = 3;
                    break;
            }
            
            if (unavailableRounds > 0)
            {
                // The first part of the key is true only for the player's controller.
                itemUsabilityRoundDictionary[(boxerController == fightSceneController.PlayerController, selection)] 
                    = fightSceneController.CurrentRound + unavailableRounds;
            }
        }

        /// <summary>
        /// Preview only; no stats change. The projected bars are reset to the live bars first, so
        /// switching items drops the earlier preview. The amounts use the same formulas as
        /// OnItemChosen and the boost coroutines, and the fill is floored at 0.02.
        /// </summary>
        protected virtual void OnItemApplied(int selectedMedItemIndex)
        {
            FightBoxerController playerController = fightSceneController.PlayerController;
            projectedHpBar.fillAmount = hPBar.fillAmount;
            projectedStBar.fillAmount = sTBar.fillAmount;
            
            switch (selectedMedItemIndex)
            {
                case ITEM_INSTANT_HP_REGEN:
                    var regenHpAmount = playerController.MaxHP * 0.2f * (playerController.TookCritLastRound ? 0.75f : 1f);
                    projectedHpBar.fillAmount = ((playerController.CurHP + regenHpAmount) / playerController.MaxHP).AtLeast(0.02f);
                    break;
                case ITEM_INSTANT_ST_REGEN:
                    var regenStAmount = playerController.MaxST * 0.3f * (playerController.TookCritLastRound ? 0.67f : 1f);
                    projectedStBar.fillAmount = ((playerController.CurST + regenStAmount) / playerController.MaxST).AtLeast(0.02f);
                    break;
                case ITEM_HP_BOOST:
                    // The boost share is 60% (45% after a crit), capped at the missing fraction.
                    // For example, MaxHP 100 and CurHP 70 give min(0.6, 0.3) = 0.3, which is 30 HP
                    // and a full projected bar.
                    regenHpAmount = (0.6f * (playerController.TookCritLastRound ? 0.75f : 1f)).AtMost((playerController.MaxHP - playerController.CurHP) / playerController.MaxHP);
                    regenHpAmount = playerController.MaxHP * regenHpAmount ;
                    projectedHpBar.fillAmount = ((playerController.CurHP + regenHpAmount) / playerController.MaxHP).AtLeast(0.02f);
                    break;
                case ITEM_ST_BOOST:
                    // The ST boost uses 80%, scaled by 0.75 after a crit, with the same cap at the
                    // missing fraction.
                    regenStAmount = (0.8f * (playerController.TookCritLastRound ? 0.75f : 1f)).AtMost((playerController.MaxST - playerController.CurST) / playerController.MaxST);
                    regenStAmount = playerController.MaxST * regenStAmount;
                    projectedStBar.fillAmount = ((playerController.CurST + regenStAmount) / playerController.MaxST).AtLeast(0.02f);
                    break;
            }
        }

        /// <summary>
        /// The open, wait and close sequence: it starts the countdown, applies the chosen item and
        /// tactic at the end and then calls callback.
        /// </summary>
        protected IEnumerator DisplayCoroutine(Action callback)
        {
            if (SingletonMB<FightSpeedHandler>.Instance) SingletonMB<FightSpeedHandler>.Instance.DisableChangeSpeed();
            animator.gameObject.SetActive(true);

            animator.SetBool("Enabled", true);

            // Locked items are made non-interactable before the links are rebuilt, so the up/down
            // links skip them.
            for (int i = 0; i < medicalButtons.Length; i++)
            {
                medicalButtons[i].interactable = CanPlayerUseItem(i);    
            }

            UpdateMedicalInnerNavigation();

            // The first focus is the applied medical item if it is still usable, otherwise the
            // first medical entry. If the medical panel is hidden, the focus goes to the applied
            // tactic.
            if (GetMedicalObj(0).activeInHierarchy)
            {
                App.InputManager.StoreSelection(CanPlayerUseItem(AppliedMedical)
                    ? GetMedicalObj(AppliedMedical)
                    : GetMedicalObj(0));
            }
            else App.InputManager.StoreSelection(GetTacticObj(AppliedTactic > 0 ? AppliedTactic : 0));

            // Forced so the focus is processed even if it equals the last stored selection; this
            // also applies it.
            UpdateSelection(true);

            // If the item applied earlier is locked this round, the current selection is applied
            // in its place when it is usable.
            if (!CanPlayerUseItem(AppliedMedical))
            {
                ApplySelection();
            }

            SetAppliedTagActive(medicalButtons[AppliedMedical], true);
            SetAppliedTagActive(tacticsButtons[AppliedTactic], true);

            // Round numbering went back, so lockouts from earlier rounds are dropped; later
            // CanPlayerUseItem calls, including the one at close, see the cleared state.
            if (fightSceneController.CurrentRound < lastPlayedRound)
            {
                itemUsabilityRoundDictionary.Clear();
            }

            lastPlayedRound = fightSceneController.CurrentRound;

            roundNumberTMPro.text = LocalizationManager.RealtimeTextLocalization("before round");
            // Appends CurrentRound + 1, so CurrentRound 0 appends " 1".
            roundNumberTMPro.text += string.Format(" {0}", fightSceneController.CurrentRound + 1);

            skipRemainingTime = false;
            remainingTime = maxDuration;
            // Ends on Submit or ReturnToFight, or once Update has taken remainingTime below zero.
            yield return new WaitUntil(() => skipRemainingTime || remainingTime < 0);

            // The applied item is used only if its lockout has passed; the applied tactic is
            // always passed on.
            if (CanPlayerUseItem(AppliedMedical))
            {
                OnPlayerItemChosen(AppliedMedical);
            }

            OnPlayerTacticChosen(AppliedTactic);

            animator.SetBool("Enabled", false);
            callback?.Invoke();

            // The buttons stay locked for disableTime while the close animation plays, then are
            // unlocked for the next opening.
            SetInteractableAllButtons(false);

            yield return new WaitForSeconds(disableTime);

            animator.gameObject.SetActive(false);
            SetInteractableAllButtons(true);

            // Speed changes stay disabled while the ring girl animation is running.
            if (SingletonMB<FightSpeedHandler>.Instance && !fightSceneController.isRingGirlAnimating)
                SingletonMB<FightSpeedHandler>.Instance.EnableChangeSpeed();
        }

        /// <summary>
        /// Gives an immediate HP gain, waits until the fight resumes and then 10 more seconds,
        /// after which half the gain wears off. For example, MaxHP 100, CurHP 70 and no crit give
        /// +30 HP, then 15 HP are removed over about 3 s.
        /// </summary>
        protected IEnumerator RegenHPCoroutine(FightBoxerController boxer)
        {
            var regenAmount = (0.6f * (boxer.TookCritLastRound ? 0.75f : 1f)).AtMost((boxer.MaxHP - boxer.CurHP) / boxer.MaxHP);
            boxer.AddHP(boxer.MaxHP * regenAmount);
            boxer.PlaySwabParticle();

            yield return new WaitUntil(() => fightSceneController.IsFightOngoing);
            yield return new WaitForSeconds(10f);

            
            var wearOffTime = 3f;
            var wearOffAmount = boxer.MaxHP * regenAmount * 0.5f;
            var wearOffElapsed = 0f;

            boxer.StopSwabParticle();
            
            // Runs for at least 3 s and until the removed amount reaches the target. Each frame
            // removes at most 1 HP and counts the actual drop in CurHP, so a drop limited inside
            // AddHP is counted as it happened.
            for (float elapsed = 0f; elapsed < wearOffTime || wearOffElapsed < wearOffAmount; elapsed += Time.deltaTime)
            {
                var beforeAmount = boxer.CurHP;
                var subtractAmount = wearOffAmount * Time.deltaTime / wearOffTime;
                boxer.AddHP(-subtractAmount.AtMost(wearOffAmount - wearOffElapsed).AtMost(1f));
                wearOffElapsed += beforeAmount - boxer.CurHP;

                // The wear-off stops early once HP falls below 5.
                if (boxer.CurHP < 5f)
                {
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Same pattern for stamina: an 80% share (60% after a crit) capped at the missing fraction
        /// and a 10 s hold, then half wears off, with no per-frame cap and no early stop.
        /// </summary>
        protected IEnumerator RegenSTCoroutine(FightBoxerController boxer)
        {
            var regenAmount = (0.8f * (boxer.TookCritLastRound ? 0.75f : 1f)).AtMost((boxer.MaxST - boxer.CurST) / boxer.MaxST);
            boxer.CurST += boxer.MaxST * regenAmount;
            boxer.PlayIceParticle();

            yield return new WaitUntil(() => fightSceneController.IsFightOngoing);
            yield return new WaitForSeconds(10f);
            
            var wearOffTime = 3f;
            var wearOffAmount = boxer.MaxST * regenAmount * 0.5f;
            var wearOffElapsed = 0f;
            boxer.StopIceParticle();

            for (float elapsed = 0f; elapsed < wearOffTime || wearOffElapsed < wearOffAmount; elapsed += Time.deltaTime)
            {
                var beforeAmount = boxer.CurST;
                var subtractAmount = wearOffAmount * Time.deltaTime / wearOffTime;
                boxer.CurST -= subtractAmount.AtMost(wearOffAmount - wearOffElapsed);
                wearOffElapsed += beforeAmount - boxer.CurST;

                yield return null;
            }
        }

        /// <summary>
        /// Zero entries make all four items usable again for both boxers from round 1 on, since the
        /// CanUseItem checks still require a round above 0.
        /// </summary>
        public void ClearItemUsabilityRoundDictionary()
        {
            for (int i = 0; i < 4; i++)
            {
                itemUsabilityRoundDictionary[(true, i)] = 0;
                itemUsabilityRoundDictionary[(false, i)] = 0;
            }
        }

        /// <summary>
        /// Wheel up moves toward index 0 and wheel down toward 3, within the panel chosen by
        /// currentPanelId.
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            int setScroll = eventData.scrollDelta.normalized.y > 0 ? -1 : 1;
            switch (currentPanelId)
            {
                case 0:
                    medicalIndex = Mathf.Clamp(medicalIndex + setScroll, 0, 3);

                    var canUseHpBoost = CanPlayerUseItem(ITEM_HP_BOOST);
                    var canUseStBoost = CanPlayerUseItem(ITEM_ST_BOOST);
                    
                    // Moving down into the boost rows skips locked boosts. With neither boost
                    // usable the cursor stays on 1, with only the HP boost usable it stops at 2,
                    // and with only the ST boost usable it goes to 3. For example, index 1 with
                    // only the ST boost usable becomes 2, then 3.
                    if (medicalIndex > 1 && setScroll == 1  )
                    {
                        if (!canUseHpBoost && !canUseStBoost)
                        {
                            medicalIndex = 1;
                        }
                        else if (canUseHpBoost && !canUseStBoost)
                        {
                            medicalIndex = 2;
                        }
                        else if (!canUseHpBoost && canUseStBoost)
                        {
                            medicalIndex = 3;
                        }
    
                    }
                    else if (medicalIndex > 1 && setScroll == -1 )
                    {
                        if ( !canUseHpBoost && canUseStBoost)
                        {
                            medicalIndex = 1;
                        }
                    }
                    

            
                    // Focus only: Select is called without apply, so the entry is not applied
                    // here.
                    Select(GetMedicalObj(medicalIndex));
                    break;
                case 1:
                    tacticalIndex = Mathf.Clamp(tacticalIndex + setScroll, 0, 3);
                    Select(GetTacticObj(tacticalIndex));
                    break;
                default:
                    break;
            }
        }
    }
}
