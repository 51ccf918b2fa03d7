/*
 * Fills the match-result screen with the player's and the opponent's stats side by side. Both
 * columns are filled by the same UpdateUI routine, each from its own FightBoxerController and
 * Boxer. ShowResults must run every time the screen opens, because it also resets isEnterClicked.
 * Submit and Back both close the screen through the controller only once, and repeats are ignored
 * until ShowResults runs again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace wcbm
{
    public class MatchResultLayout : LayoutController
    {
        public FightSceneController Controller
        {
            // Null when the assigned controller is not a FightSceneController.
            get { return controller as FightSceneController; }
        }

         [SerializeField] private TMP_Text matchType;
        
        [Header("Player's Boxer")]
        [SerializeField] private TMP_Text playerBoxerName;
         [SerializeField] private TMP_Text playerRounds;
         [SerializeField] private TMP_Text playerHighestDamage;
         [SerializeField] private TMP_Text playerPunchesThrown;
         /// <summary>
         /// FormerlySerializedAs keeps the inspector reference that was saved under the earlier
         /// field name.
         /// </summary>
         [FormerlySerializedAs("playerDamageTaken")] [SerializeField] private TMP_Text playerDamageDealt;
         [SerializeField] private TMP_Text playerRoundsBoxed;

        [SerializeField] private BoxerPortrait playerPortrait;
        [SerializeField] private BoxerPortrait playerFemalePortrait;
        [SerializeField] private MatchResultStamp playerStamp;

        [Header("Opponent's Info")] [SerializeField]
        private TMP_Text opponentBoxerName;
        [SerializeField] private TMP_Text opponentRounds;
        [SerializeField] private TMP_Text opponentHighestDamage;
         [SerializeField] private TMP_Text opponentPunchesThrown;
         [FormerlySerializedAs("opponentDamageTaken")] [SerializeField] private TMP_Text opponentDamageDealt;
         [SerializeField] private TMP_Text opponentRoundsBoxed;

        [SerializeField] private BoxerPortrait opponentPortrait;
        [SerializeField] private BoxerPortrait opponentFemalePortrait;
        [SerializeField] private MatchResultStamp opponentStamp;

        /// <summary>
        /// Guards against closing the results twice. It is cleared in ShowResults and set by the
        /// first Submit or Back.
        /// </summary>
        private bool isEnterClicked;
        
        public void ShowResults()
        {
            matchType.text = LocalizationManager.RealtimeTextLocalization(StoryManager.GetTournamentName(Controller.GetFightTypeName()));
            isEnterClicked = false;
            UpdateUI(Controller.PlayerController, Controller.BoxerPlayer, playerBoxerName,  playerStamp, playerRounds, playerHighestDamage, playerPunchesThrown, playerDamageDealt, playerRoundsBoxed, playerPortrait, playerFemalePortrait);
            UpdateUI(Controller.OpponentController, Controller.BoxerOpponent, opponentBoxerName, opponentStamp, opponentRounds, opponentHighestDamage, opponentPunchesThrown, opponentDamageDealt, opponentRoundsBoxed, opponentPortrait, opponentFemalePortrait);

        }

        private void UpdateUI(FightBoxerController boxerController, Boxer boxer, TMP_Text boxerName,
                              MatchResultStamp stamp, TMP_Text rounds, TMP_Text highestDamage, TMP_Text punchesThrown, TMP_Text damageDealt, TMP_Text roundsBoxed, BoxerPortrait boxerPortrait, BoxerPortrait femalePortrait)
        {
            boxerName.text = boxer.GetFullName();
            // Called once per boxer, so the stamp sound plays twice for each ShowResults.
            App.AudioManager.PlaySfx("win lose stamp");
            stamp.SetResult(boxerController.GetFightResult());
            // The rounds field is always shown as a dash.
            rounds.text =  "-";
            // "F2" gives two decimals, for example 12.5 becomes "12.50".
            highestDamage.text = boxerController.HighestDamage.ToString("F2");
            // Accuracy is a floored percentage, with zero throws giving 0 instead of dividing by
            // zero. For example, 7 hits from 9 punches gives 700/9 = 77.8, floored to 77.
            int accuracy = boxerController.PunchesThrown <= 0 ? 0 : Mathf.FloorToInt((100 * boxerController.PunchesSuccess) / boxerController.PunchesThrown);
            punchesThrown.text = string.Format("{0} ({1}%)", boxerController.PunchesThrown, accuracy);
            damageDealt.text = boxerController.DamageDealt.ToString("F2") ;
            roundsBoxed.text = boxerController.RoundsBoxed.ToString();
            UpdatePortrait(boxerPortrait, femalePortrait, boxer);
        }

        public override void Submit()
        {
            // Only the first confirm closes the results. Later ones return until ShowResults
            // resets the flag.
            if (isEnterClicked)
                return;
            isEnterClicked = true;
            Controller.CloseMatchResults();
        }

        public override void Back(System.Action callback = null)
        {
            // Back shares the same one-shot flag as Submit, so pressing either one closes the
            // screen exactly once.
            if (isEnterClicked)
                return;
            isEnterClicked = true;
            Controller.CloseMatchResults();
        }
    }
}
