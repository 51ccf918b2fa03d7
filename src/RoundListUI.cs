/*
 * Plays the end-of-fight scorecard. Display restarts a coroutine that shows both boxers' names,
 * then one line per round with each judge's scores and the round totals, then the fight totals,
 * waiting between steps for the delays set in the inspector. The first Enter sets CloseScreen,
 * which turns every remaining step delay to zero so the card fills at once. Once the totals are
 * shown the flag is reset, and a second Enter plays the exit animation, invokes the callback after
 * callbackDelay and then deactivates the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Febucci.UI;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class RoundListUI : MonoBehaviour
    {
        /// <summary>
        /// All delays are in seconds between 0 and 1; the step delays drop to 0 once CloseScreen is
        /// set, but callbackDelay and disableObjectDelay always apply.
        /// </summary>
        [Tooltip("Delay BEFORE starting to show boxer names")] [SerializeField] [Range(0f, 1f)] protected float boxerNamesBeforeDisplayDelay = 1;
        [Tooltip("Delay AFTER starting to show boxer names")] [SerializeField] [Range(0f, 1f)] protected float boxerNamesAfterDisplayDelay = 1;
        [Tooltip("Delay AFTER starting to show round number")] [SerializeField] [Range(0f, 1f)] protected float roundNumberAfterDisplayDelay = 1;
        [Tooltip("Delay AFTER starting to show individual judge scores")] [SerializeField] [Range(0f, 1f)] protected float judgeScoresAfterDisplayDelay = 1;
        [Tooltip("Delay AFTER starting to show round totals")] [SerializeField] [Range(0f, 1f)] protected float roundTotalAfterDisplayDelay = 1;
        [Tooltip("Delay BEFORE starting to show final total")] [SerializeField] [Range(0f, 1f)] protected float finalTotalBeforeDisplayDelay = 1;
        [Tooltip("Delay BEFORE invoking the callback (once the screen starts closing)")] [SerializeField] [Range(0f, 1f)] protected float callbackDelay = 1;
        [Tooltip("Delay BEFORE disabling the game object (only starts counting AFTER callback is invoked)")] [SerializeField] [Range(0f, 1f)] protected float disableObjectDelay = 1;

        [SerializeField] protected UnityEngine.Animator mainAnimator;
        [SerializeField] protected TextAnimatorPlayer tap_playerBoxerName;
        [SerializeField] protected TextAnimatorPlayer tap_opponentBoxerName;
        [SerializeField] protected TextAnimatorPlayer tap_playerTotal;
        [SerializeField] protected TextAnimatorPlayer tap_opponentTotal;
        [SerializeField] protected Transform roundLinesParent;
        [SerializeField] protected TextMeshProUGUI promptButton;

        protected EasyCoroutine displayCoroutine;

        /// <summary>
        /// Holds one cached wrapper per round row, created when GetLine first needs it; the array
        /// size limits how many rounds can be shown.
        /// </summary>
        protected RoundLineTextAnimatorPlayers[] lines = new RoundLineTextAnimatorPlayers[FightSceneController.MAX_ROUNDS];

        public bool CloseScreen { get; set; }
        public FightSceneController controller;

        protected virtual void OnEnable() {
            if (App.InputManager != null) {  
                App.InputManager.OnInput += InputHandler;
            }
        }

        protected virtual void OnDisable() {
            if (App.InputManager != null) {  
                App.InputManager.OnInput -= InputHandler;
            }
        }

        protected virtual void InputHandler(Key key) {
            // An Enter pressed while the game is paused does not advance the card.
            if (PauseGame.IsGamePaused()) {
                return;
            }
            
            switch (key) {
                case Key.Enter:
                    // The sound plays only on the first press; later presses just set the flag and
                    // the prompt text again.
                    if (!CloseScreen) {
                        App.AudioManager.PlaySfx("window pop up");
                    }
                    CloseScreen = true;

                    promptButton.text = "Close";
                    break;
            }
        }

        public void CleanUpTextFields() {
            tap_playerBoxerName.ShowText(" ");
            tap_opponentBoxerName.ShowText(" ");
            tap_playerTotal.ShowText(" ");
            tap_opponentTotal.ShowText(" ");

            // Only rows that GetLine has already created are cleared.
            foreach (RoundLineTextAnimatorPlayers line in lines?.Where(a => a != null)) {
                line.Rounds.ShowText(" ");
                line.PlayerScore.ShowText(" ");
                line.OpponentScore.ShowText(" ");
                line.PlayerTotal.ShowText(" ");
                line.OpponentTotal.ShowText(" ");
            }
        }

        public void Display(FightSceneController fightSceneController, Action callback) {
            EasyCoroutine.StartNew(ref displayCoroutine, DisplayRoutine(fightSceneController, callback));
        }

        protected System.Collections.IEnumerator DisplayRoutine(FightSceneController fightSceneController, Action callback) {
            gameObject.SetActive(true);
            mainAnimator.SetBool("Enabled", true);
            // Cleared before the first wait so that a press left over from an earlier showing does
            // not skip this one.
            CloseScreen = false;
            CleanUpTextFields();
            
            // The delay is picked when the wait object is created, so a press during a wait
            // shortens only the waits that follow, not the one already running.
            yield return new WaitForSeconds(CloseScreen ? 0f : boxerNamesBeforeDisplayDelay);
            tap_playerBoxerName.ShowText(fightSceneController.PlayerController.Boxer.GetFullName());
            tap_opponentBoxerName.ShowText(fightSceneController.OpponentController.Boxer.GetFullName());

            yield return new WaitForSeconds(CloseScreen ? 0f : boxerNamesAfterDisplayDelay);

            // One row per scored round, so 12 rounds fill rows 0 to 11; the count must stay within
            // MAX_ROUNDS and within the child count of roundLinesParent.
            for (int i = 0; i < fightSceneController.FightJudges.RoundsCount; i++) {
                yield return DisplayLine(fightSceneController, i);
            }

            yield return new WaitForSeconds(CloseScreen ? 0f : finalTotalBeforeDisplayDelay);
            tap_playerTotal.ShowText(fightSceneController.FightJudges.PlayerTotal.ToString());
            tap_opponentTotal.ShowText(fightSceneController.FightJudges.OpponentTotal.ToString());

            // Cleared again so the press that skipped the animation does not also close the card;
            // a new Enter is needed after Continue appears.
            CloseScreen = false;
            promptButton.text = "Continue";
            yield return new WaitUntil(() => CloseScreen);

            // The waits below use scaled time, so they stall while Time.timeScale is 0.
            mainAnimator.SetBool("Enabled", false);

            yield return new WaitForSeconds(callbackDelay);
            callback?.Invoke();

            yield return new WaitForSeconds(disableObjectDelay);
            gameObject.SetActive(false);
        }

        protected System.Collections.IEnumerator DisplayLine(FightSceneController fightSceneController, int index) {
            RoundLineTextAnimatorPlayers animators = GetLine(index);
            RoundScores roundScores = fightSceneController.FightJudges[index];

            // Rows are labeled from 1, so index 0 shows round 1.
            animators.Rounds.ShowText((index + 1).ToString());
            yield return new WaitForSeconds(CloseScreen ? 0f : roundNumberAfterDisplayDelay);

            // Joins one score per judge with hyphens, so three judges scoring 10, 10 and 9 show
            // 10-10-9.
            animators.PlayerScore.ShowText(string.Join("-", roundScores.Select(rs => rs.PlayerScore)));
            animators.OpponentScore.ShowText(string.Join("-", roundScores.Select(rs => rs.OpponentScore)));
            yield return new WaitForSeconds(CloseScreen ? 0f : judgeScoresAfterDisplayDelay);

            animators.PlayerTotal.ShowText(roundScores.PlayerTotal.ToString());
            animators.OpponentTotal.ShowText(roundScores.OpponentTotal.ToString());
            yield return new WaitForSeconds(CloseScreen ? 0f : roundTotalAfterDisplayDelay);
        }

        protected RoundLineTextAnimatorPlayers GetLine(int index)
            => lines[index] ?? (lines[index] = new RoundLineTextAnimatorPlayers(roundLinesParent.GetChild(index)));

        protected class RoundLineTextAnimatorPlayers
        {
            public TextAnimatorPlayer PlayerScore { get; }
            public TextAnimatorPlayer PlayerTotal { get; }
            public TextAnimatorPlayer Rounds { get; }
            public TextAnimatorPlayer OpponentTotal { get; }
            public TextAnimatorPlayer OpponentScore { get; }

            public RoundLineTextAnimatorPlayers(Transform parent) {
                // Each row's child order is fixed as player score, player total, round number,
                // opponent total, opponent score; reordering those children in the scene puts text
                // in the wrong columns.
                PlayerScore = parent.GetChild(0).GetComponent<TextAnimatorPlayer>();
                PlayerTotal = parent.GetChild(1).GetComponent<TextAnimatorPlayer>();
                Rounds = parent.GetChild(2).GetComponent<TextAnimatorPlayer>();
                OpponentTotal = parent.GetChild(3).GetComponent<TextAnimatorPlayer>();
                OpponentScore = parent.GetChild(4).GetComponent<TextAnimatorPlayer>();
            }
        }
    }
}
