/*
 * Runs the facility upgrade panel for the clinic, lounge or gym. Setup blocks scene input,
 * subscribes the key handler, shows the current and next rank with their effects and cost, and
 * records the button that opened the panel. Confirming opens a payment prompt. If payment is
 * accepted, OnAskedPayment raises the facility's rank, stores it in game data, updates
 * achievements and the scene background, and then either reopens the panel for the next rank or
 * closes it at the top rank. OnClose unsubscribes the handler and restores scene input and
 * selection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Linq;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class FacilityImprovementUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text previousRankText;
        [SerializeField] private TMP_Text nextRankText;

        [SerializeField] private TMP_Text improvementDesc;
        [SerializeField] private TMP_Text facilityName;

        [SerializeField] private TMP_Text previousEffect;
        [SerializeField] private TMP_Text nextEffects;

        [SerializeField] private TMP_Text upgradeCost;

        [SerializeField] private Button confirmButton;
        [SerializeField] private Button declineButton;

        [SerializeField] private RectTransform improvementEffectDescription;

        [SerializeField] private DateCurrencyUI dateCurrencyUI;

        private int cost;
        private Facilities currentFacility;
        private FacilitySO currentFacilitySO;
        private int nextRank;

        /// <summary>
        /// Gates key handling. It is cleared while the payment prompt is pending and stays false at
        /// the top rank, where both buttons are disabled.
        /// </summary>
        private bool canInput;
        private bool isMaxLevel;
        private bool isPromptOpen;
        /// <summary>
        /// The button that opened the panel. It is stored only when the input manager's last
        /// selection has that object name, and OnClose returns focus to it.
        /// </summary>
        private  GameObject facilityImprovementButton;

        private void OnEnable()
        {
            StartCoroutine(RebuildRoutine());
        }

        private void OnDisable()
        {
            foreach (TextLocalization localization in transform.GetComponentsInChildren<TextLocalization>())
            {
                localization.Revert(); 
            }
        }

        private IEnumerator RebuildRoutine()
        {
            yield return new WaitForSeconds(0.2f);
            foreach (TextLocalization localization in transform.GetComponentsInChildren<TextLocalization>())
            {
                localization.Translate();
            }
            // The forced rebuild runs after translation, so the effect description is laid out for
            // the translated text lengths.
            LayoutRebuilder.ForceRebuildLayoutImmediate(improvementEffectDescription);
        }

        /// <summary>
        /// reselect is true when the panel closes for good (Escape, or the top rank is reached). It
        /// is false when the panel is about to reopen for the next rank. Only a true value restores
        /// back navigation and selection.
        /// </summary>
        private void OnClose(bool reselect)
        {
            if (App.InputManager != null)
            {
                // Balances the subscription made in Setup. Without it, each reopen would add
                // another handler and a single key press would act several times.
                App.InputManager.OnInput -= InputHandler;
            }

            App.AudioManager.PlaySfx("UI back 2");
            gameObject.SetActive(false);
            App.GameManager.CurrentSceneController.BlockInput = false;

            if(reselect)
            {
                if(App.GameManager.CurrentSceneController is ClinicSceneController)
                    ((ClinicSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = true;
                else if (App.GameManager.CurrentSceneController is LoungeSceneController)
                    ((LoungeSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = true;
                else if (App.GameManager.CurrentSceneController is GymSceneController)
                    ((GymSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = true;
                

                if (facilityImprovementButton != null)
                {
                    App.InputManager.StoreLastSelection(facilityImprovementButton);
                    App.InputManager.ReselectLastInput();
                } 
                else
                {
                    // With no stored button, the current layout's highlight is handed to the scene
                    // scheduler with a delay of 0.
                    App.GameManager.CurrentSceneController.Scheduler(App.GameManager.CurrentSceneController.CurrentLayout.HighlightSelectable, 0f);
                }
            }
        }

        private void InputHandler(Key key)
        {
            if (!canInput)
                return;

            // Keys are ignored while a tutorial is showing, even when canInput is set.
            if (App.TutorialManager.IsOpen)
                return;

            switch (key)
            {
                case Key.Enter:
                    OnConfirm();
                    break;

                case Key.Escape:
                    OnClose(true);
                    break;
            }
        }

        public void Setup(Facilities facilities, FacilitySO facilitySO, bool isGym)
        {
            // Scene input stays blocked while the panel is open; OnClose clears the flag. The
            // current selection is stored, and then the panel itself is stored as a selection.
            App.GameManager.CurrentSceneController.BlockInput = true;
            App.InputManager.StoreCurrentSelection();
            App.InputManager.StoreSelection(gameObject);            

            if(App.GameManager.CurrentSceneController is ClinicSceneController)
            {
                ((ClinicSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = false;
                dateCurrencyUI.SetLocation("CLINIC");
            }
            else if (App.GameManager.CurrentSceneController is LoungeSceneController)
            {
                ((LoungeSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = false;
                dateCurrencyUI.SetLocation("LOUNGE");
            }
            else if (App.GameManager.CurrentSceneController is GymSceneController)
            {
                ((GymSceneController)App.GameManager.CurrentSceneController).CanBackPreviousLayout = false;
                dateCurrencyUI.SetLocation("GYM");
            }


            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }

            // On the first visit the facilities tutorial is shown. Its close callback turns key
            // handling on and keeps scene input blocked.
            if (!GameData.GetTutorialCompleted(TutorialType.Facilities.ToString()))
            {
                canInput = false;
                App.TutorialManager.ShowTutorial(TutorialType.Facilities, null, delegate
                {
                    canInput = true;
                    App.GameManager.CurrentSceneController.BlockInput = true;
                });
            }

            // If the last selection has a different name, the field keeps its earlier value. A
            // panel reopened after an upgrade therefore still remembers the original button.
            if (App.InputManager.LastSelection?.name == "FacilityImprovement_Button")
                facilityImprovementButton = App.InputManager.LastSelection;

            currentFacility = facilities;
            currentFacilitySO = facilitySO;

            // WorldClass is the top rank. At that rank the buttons are disabled and keys are not
            // handled.
            isMaxLevel = facilities.rank == BoxerTier.WorldClass;
            canInput = !isMaxLevel;
            confirmButton.interactable = canInput;
            declineButton.interactable = canInput;

            int curRank = (int)facilities.rank;
            // For example, at rank value 2, nextRank is 3 and the cost comes from facilityRank[3].
            // While the MyCarpenterUncle event is active the cost is halved with integer division,
            // so 1501 becomes 750.
            nextRank = (int)facilities.rank + 1;
            cost = facilitySO.facilityRank[nextRank].cost;
            if (DailyEventManager.MyCarpenterUncle.IsActive()) cost /= 2;
            UpdateUpgradeInfo(facilities, facilitySO, isGym, curRank);
        }

        private void UpdateUpgradeInfo(Facilities facilities, FacilitySO facilitySO, bool isGym, int curRank)
        {
            previousRankText.text = LocalizationManager.RealtimeTextLocalization(facilities.rank.ToString());
            // WorldClass is spelled out as "World Class" before localisation. At max level the
            // label is simply "MAX".
            nextRankText.text = isMaxLevel ? "MAX": (((BoxerTier)nextRank).ToString().Equals("WorldClass")? "World Class" : ((BoxerTier)nextRank).ToString());
            nextRankText.text = LocalizationManager.RealtimeTextLocalization(nextRankText.text);
            improvementDesc.text = LocalizationManager.RealtimeTextLocalization(facilitySO.effectDescription);
            facilityName.text = LocalizationManager.RealtimeTextLocalization(facilitySO.facilityBonusTitle);

            string prevEffectText = "";
            string nextEffectText = "";

            if (isGym)
            {
                // The gym effect is shown per 10 sessions: a pointGain of 1.5 reads as "15 pts per
                // 10 sessions".
                float prevVal = facilitySO.facilityRank[curRank].pointGain * 10;
                float nextVal = facilitySO.facilityRank[nextRank].pointGain * 10;

                prevEffectText = LocalizationManager.RealtimeTextLocalization("{prevGain} pts per 10 sessions").Replace("{prevGain}", string.Format("{0}", prevVal));
                nextEffectText = LocalizationManager.RealtimeTextLocalization("{nextGain} pts per 10 sessions").Replace("{nextGain}", string.Format("{0}", nextVal));
            }
            else
            {
                // Other facilities show pointGain as a percentage above 1, so 1.25 becomes 25%.
                // Only the current value is clamped at 0%.
                float prevVal = Mathf.Max(0, facilitySO.facilityRank[curRank].pointGain * 100 - 100);
                float nextVal = facilitySO.facilityRank[nextRank].pointGain * 100 - 100;
                prevEffectText = string.Format("{0}%", prevVal);
                nextEffectText = string.Format("{0}%", nextVal);
            }

            // Achievement progress is refreshed every time the panel is filled, not only after an
            // upgrade.
            CheckFacilitiesTier();
            previousEffect.text = LocalizationManager.RealtimeTextLocalization(prevEffectText);
            nextEffects.text = isMaxLevel ? "-" : LocalizationManager.RealtimeTextLocalization(nextEffectText);

            upgradeCost.text = isMaxLevel ? "-" : string.Format("${0}", cost);
        }

        public void OnConfirm()
        {
            // Key handling stays off while the payment prompt is open. The prompt's second
            // callback and the declined branch of OnAskedPayment turn it back on.
            canInput = false;
            string message = "Do you confirm the payment of ${cost}?";
            message = LocalizationManager.RealtimeTextLocalization(message);
            // The cost is formatted with the current culture's group separators, for example 12500
            // becomes 12,500 in English.
            message = message.Replace("{cost}", string.Format("{0:n0}", cost));

            isPromptOpen = true;
            App.AlertManager.ShowPayment("Facility Improvement", message, cost, "Confirm", "Decline", OnAskedPayment, delegate
            {
                App.GameManager.CurrentSceneController.BlockInput = true;
                canInput = true;

            }, null);
        }

        private void OnAskedPayment(bool result)
        {
            // Scene input is kept blocked before either outcome is handled, because the panel is
            // still open when the prompt answers.
            App.GameManager.CurrentSceneController.BlockInput = true;

            if (!result)
            {
                canInput = true;
                return;
            }

            App.AudioManager.PlaySfx("UI select 2", 0.7f);

            // The MyCarpenterUncle event, whose halving was applied in Setup, is reset only when
            // an upgrade is actually paid for. Declining leaves it untouched.
            if (DailyEventManager.MyCarpenterUncle.IsActive())
            {
                DailyEventManager.MyCarpenterUncle.ResetSavedData();
            }
            // The rank and point gain come from the next rank's data. A new facility object of the
            // matching type carrying these values is then stored in game data.
            currentFacility.rank = currentFacilitySO.facilityRank[nextRank].tier;
            currentFacility.pointGain = currentFacilitySO.facilityRank[nextRank].pointGain;

            if (currentFacility is Clinic)
            {
                GameData.SetClinic(new Clinic(currentFacility.rank, currentFacility.pointGain));
            }
            else if (currentFacility is Lounge)
            {
                GameData.SetLounge(new Lounge(currentFacility.rank, currentFacility. pointGain));
            }
            else if (currentFacility is Gym)
            {
                GameData.SetGym(new Gym(currentFacility.rank, currentFacility.pointGain));
            }

            // Switches on the asset's name, so progress counts only for assets named exactly
            // Clinic, Gym or Lounge. The progress value is the new rank's number.
            switch (currentFacilitySO.name)
            {
                case "Clinic":
                    AchievementsManager.GetAchievement("Commendable Cure").SetProgressIfHigher((int)GameData.GetClinic().rank);
                    break;

                case "Gym":
                    AchievementsManager.GetAchievement("Golden Gains").SetProgressIfHigher((int)GameData.GetGym().rank);
                    break;

                case "Lounge":
                    AchievementsManager.GetAchievement("Leading Leisure").SetProgressIfHigher((int)GameData.GetLounge().rank);
                    break;
            }

            CheckFacilitiesTier();

            // Saved straight away only outside story mode.
            if (GameData.GetGameMode() != GameMode.StoryMode) GameData.Save();

            if (currentFacility is Clinic)
            {
                ((ClinicSceneController)FindObjectOfType(typeof(ClinicSceneController))).UpdateFacilityBackground();
            }
            else if (currentFacility is Lounge)
            {
                ((LoungeSceneController)FindObjectOfType(typeof(LoungeSceneController))).UpdateFacilityBackground();
            }
            else if (currentFacility is Gym)
            {
                ((GymSceneController)FindObjectOfType(typeof(GymSceneController))).UpdateFacilityBackground();
            }
                

            canInput = true;
            // Below the top rank, the panel closes without restoring selection and the scene opens
            // it again for the next upgrade. At the top rank it closes normally and restores
            // selection.
            if (currentFacility.rank < BoxerTier.WorldClass)
            {
                OnClose(false);

                if (currentFacility is Clinic)
                    ((ClinicSceneController)FindObjectOfType(typeof(ClinicSceneController))).OpenFacilityImprovement();
                else if (currentFacility is Lounge)
                    ((LoungeSceneController)FindObjectOfType(typeof(LoungeSceneController))).OpenFacilityImprovement();
                else if (currentFacility is Gym)
                    ((GymSceneController)FindObjectOfType(typeof(GymSceneController))).OpenFacilityImprovement();
            }
            else
            {
                OnClose(true);
            }
            
        }

        public void CheckFacilitiesTier()
        {
            // Counts the facilities at WorldClass, from 0 to 3, as progress for the Executive
            // Lounge achievement. For example, a maxed gym and clinic give 2.
            var gymMaxed = GameData.GetGym().rank == BoxerTier.WorldClass ? 1 : 0;
            var clinicMaxed = GameData.GetClinic().rank == BoxerTier.WorldClass ? 1 : 0;
            var loungeMaxed = GameData.GetLounge().rank == BoxerTier.WorldClass ? 1 : 0;

            AchievementsManager.GetAchievement("Executive Lounge").SetProgressIfHigher(gymMaxed + clinicMaxed + loungeMaxed);
        }
    }

}
