/*
 * Shows the bracket as rows of slots, one row per stage; SetupTable fills the current row from the
 * contender list. UpdateResults runs an animation that stamps each slot of a stage as won or
 * knocked out, then copies the survivors into the next row, or into the winner slot after the last
 * row. Enter first speeds the animation up; once the animation ends, the next Enter invokes the
 * supplied callback. Input comes from the app's input event while the table is enabled, gated by
 * canInteract and pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm {
    public class KnockoutTable : MonoBehaviour
    {
        [SerializeField] private KnockoutStage[] knockoutStages;
        [SerializeField] private KnockoutItem winnerItem;

        /// <summary>
        /// Slot names are reset to "-" only on the first setup or on a reset, so later calls keep
        /// the names earlier stages filled in.
        /// </summary>
        private bool hasInit = false;
        private List<Boxer> _contenders;
        private TMP_Text buttonText;
        private Action onFinishedResults;
        
        /// <summary>
        /// canPressSkip opens one second into the results animation. Enter then sets canSpeedUp,
        /// which shortens every later wait from DEFAULT_TIME to SPEED_UP_TIME.
        /// </summary>
        private bool canPressSkip;
        private bool canSpeedUp;
        private const float SPEED_UP_TIME = 0.15f;
        private const float DEFAULT_TIME = 0.5f;
        
        /// <summary>
        /// Set when the results animation ends, so the next Enter runs onFinishedResults.
        /// </summary>
        private bool isRoutineFinished;
        private bool canInteract;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable ties input handling to the table being
        /// active. The null check covers enabling before the input manager exists.
        /// </summary>
        private void OnEnable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
        }

        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }
        
        private void InputHandler(Key obj)
        {
            if (!canInteract) return;
            if (PauseGame.IsGamePaused()) return;
            
            if (obj == Key.Enter)
            {
                if (isRoutineFinished)
                {
                    // The flag is cleared before the callback, so further presses do nothing until
                    // another animation finishes.
                    isRoutineFinished = false;
                    onFinishedResults?.Invoke();
                    return;
                }

                if (!canPressSkip) return;

                // Skipping works once per animation: canPressSkip is cleared as speeding up is
                // turned on.
                canPressSkip = false;
                canSpeedUp = true;
            }
        }

        public void SetInteractionState(bool state)
        {
            canInteract = state;
        }
        

        public void SetupTable(List<Boxer> contenders, int currentStage, bool isResetting, TMP_Text text)
        {
            if (!hasInit || isResetting)
            {
                hasInit = true;
                foreach (KnockoutStage knockoutStage in knockoutStages)
                {
                    foreach (KnockoutItem knockoutItem in knockoutStage.KnockoutItems)
                    {
                        knockoutItem.SetContenderName("-");
                    }
                }
                
                winnerItem.SetContenderName("-");
            }
            
            // Activating the table here also triggers the input subscription in OnEnable.
            gameObject.SetActive(true);
            _contenders = contenders;
            buttonText = text;
            UpdateTable(currentStage, isResetting);
        }

        /// <summary>
        /// Fills the row for currentStage slot by slot in list order, so the row needs at least as
        /// many slots as there are contenders. On a reset, each slot's animation goes back to idle.
        /// </summary>
        private void UpdateTable(int currentStage, bool isResetting)
        {
            KnockoutStage curStage = knockoutStages[currentStage];
            for (int i = 0; i < _contenders.Count; i++)
            {
                KnockoutItem item = curStage.KnockoutItems[i];
                item.SetContenderName(_contenders[i].GetFullName());
                if (isResetting)
                {
                    item.ResetState();
                }
            }
        }

        public void UpdateResults(int stage, List<int> winnersIndexes, List<Boxer> contenders, Action onFinishResults)
        {
            onFinishedResults = onFinishResults;
            StartCoroutine(UpdateResultsAnim(stage, winnersIndexes, contenders));
        }

        /// <summary>
        /// Timeline: the button reads Skip and there is a 1 s pause. Each slot in the stage row is
        /// then stamped after 0.5 s (0.15 s once skipped): a win if its index is in winnersIndexes,
        /// otherwise a knockout. After that the next row or winner slot is filled, there is a final
        /// 1 s pause, and the button reads Continue.
        /// </summary>
        private IEnumerator UpdateResultsAnim(int stage, List<int> winnersIndexes, List<Boxer> contenders)
        {
            // contenders is the post-stage winners list, so the names copied below are the
            // survivors.
            _contenders = contenders;
            buttonText.text = LocalizationManager.RealtimeTextLocalization("Skip");

            yield return new WaitForSeconds(1f);
            
            canPressSkip = true;

            KnockoutStage curStage = knockoutStages[stage];
            for (int i = 0; i < curStage.KnockoutItems.Length; i++)
            {
                KnockoutItem item = curStage.KnockoutItems[i];
                
                yield return new WaitForSeconds(canSpeedUp ? SPEED_UP_TIME : DEFAULT_TIME);
                // winnersIndexes are positions in this stage's row, the same pre-stage indexes
                // ProcessStageResults records. canSpeedUp is read at every wait, so a skip speeds
                // up the remaining stamps.
                if (winnersIndexes.Any(x => x == i))
                {
                    item.AnimateWin();
                    App.AudioManager.PlaySfx("stamp");
                }
                else
                {
                    item.AnimateKnockOut();
                    App.AudioManager.PlaySfx("win lose stamp");
                }
            }
            
            yield return new WaitForSeconds(canSpeedUp ? SPEED_UP_TIME : DEFAULT_TIME);
            
            stage++;
            if (stage < knockoutStages.Length)
            {
                curStage = knockoutStages[stage];
                // Winners fill the next row in order. In a 4-entrant row, winners from slots 1 and
                // 2 go to slots 0 and 1.
                for (int i = 0; i < contenders.Count; i++)
                {
                    curStage.KnockoutItems[i].SetContenderName(_contenders[i].GetFullName());
                }
            }
            else
            {
                // Past the last row, the single remaining contender is written into the winner
                // slot.
                winnerItem.SetContenderName(_contenders[0].GetFullName());
                yield return new WaitForSeconds(canSpeedUp ? SPEED_UP_TIME : DEFAULT_TIME);
            }
            
            yield return new WaitForSeconds(1f);
            
            buttonText.text = LocalizationManager.RealtimeTextLocalization("Continue");
            
            canPressSkip = false;
            // The speed flags are cleared so the next stage's animation starts at normal speed.
            canSpeedUp = false;
            isRoutineFinished = true;
        }
    }

    
    /// <summary>
    /// A serializable row of bracket slots, so each stage's slots can be assigned in the inspector.
    /// </summary>
    [Serializable]
    public class KnockoutStage
    {
        [SerializeField] private KnockoutItem[] knockoutItems;
        public KnockoutItem[] KnockoutItems => knockoutItems;
    }
}
