/*
 * Shows the booking summary for the schedule screen: the selected boxer's record and stats, the
 * trinket equipped for the selected day, and the current fight's info, all read from the
 * ScheduleSceneController. OnActivated refreshes all three panels, and ReloadLayout clears the
 * selected boxer first so every panel falls back to its placeholders. Submit and the navigation
 * methods send the player to the boxer or trinket selection layouts, while OnFinalizeBooking asks
 * for confirmation before calling Controller.OnBook. OnDisable also calls OnBook for any
 * still-selected boxer, then clears the selected boxer and trinket on the shared controller.
 */
using DG.Tweening;
using MoreLinq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class ChangeBoxerLayout : LayoutController
    {
        // ========== BOXER INFO RELATED ==========
        [Header("BOXER INFO RELATED")]
        [SerializeField] private BoxerPortrait maleBoxerPortrait;
        [SerializeField] private BoxerPortrait femaleBoxerPortrait;
        [SerializeField] private TMP_Text boxerName;
        [SerializeField] private TMP_Text boxerWins;
        [SerializeField] private TMP_Text boxerLosses;
        [SerializeField] private TMP_Text boxerDraws;
        [SerializeField] private TMP_Text strengthText;
        [SerializeField] private TMP_Text speedText;
        [SerializeField] private TMP_Text techniqueText;
        [SerializeField] private TMP_Text reputationText;
        [SerializeField] private TMP_Text accuracyText;
        [SerializeField] private TMP_Text enduranceText;
        [SerializeField] private TMP_Text blockingText;
        [SerializeField] private TMP_Text footworkText;
        /// <summary>
        /// Text colour for stats with no trinket bonus; bonusColor marks stats that the selected
        /// trinket boosts.
        /// </summary>
        [SerializeField] private Color defaultColor;
        [SerializeField] private Color bonusColor;

        // ========== TRINKET INFO RELATED ==========
        [Header("TRINKET INFO RELATED")]
        [SerializeField] private Image trinketImage;
        [SerializeField] private TMP_Text trinketName;
        [SerializeField] private TMP_Text trinketStatName1;
        [SerializeField] private TMP_Text trinketStatValue1;
        [SerializeField] private TMP_Text trinketStatName2;
        [SerializeField] private TMP_Text trinketStatValue2;

        // ========== FIGHT INFO RELATED ==========
        [Header("FIGHT INFO RELATED")]
        [SerializeField] private TMP_Text fightNameText;
        [SerializeField] private TMP_Text fightTypeText;
        [SerializeField] private TMP_Text fightTierText;
        [SerializeField] private TMP_Text fightDescriptionText;
        [SerializeField] private Image fightImage;
        /// <summary>
        /// Indexed by the selected boxer's rank cast to int, or by a fixed index when no boxer is
        /// selected, so it needs an entry for every rank value.
        /// </summary>
        [SerializeField] private Sprite[] arenaPreviews;

        // ========== SELECTION RELATED ==========
        [Header("SELECTION RELATED")]
        [SerializeField] private GameObject changeBoxerSelectionObject;

        // =========== COMPONENTS & VARIABLES ===========
        public ScheduleSceneController Controller { get => controller as ScheduleSceneController; }

        // =========== ACTIVATION METHODS ===========

        public override void OnActivated()
        {
            // The boxer panel runs first because it also reads Controller.SelectedTrinket to
            // decide which stats show a bonus.
            UpdateBoxerInfo(Controller.SelectedBoxer);
            UpdateTrinketInfo();
            UpdateFightInfo();
            // Stores the first selectable, the change-boxer control that Submit checks for, as the
            // current input selection.
            App.InputManager.StoreSelection(selectables[0].gameObject);

            // The booking tutorial points at changeBoxerSelectionObject and only appears until the
            // tutorial is recorded as completed.
            if (!GameData.GetTutorialCompleted(TutorialType.AccessingBooking.ToString()))
                App.TutorialManager.ShowTutorial(TutorialType.AccessingBooking, changeBoxerSelectionObject);

            SetInteractableAllSelectables(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // OnBook runs before ResetLayout because ResetLayout sets SelectedBoxer to null.
            if (Controller.SelectedBoxer != null)
                Controller.OnBook(Controller.SelectedBoxer, true);

            ResetLayout();
            // The trinket is cleared here but not in ResetLayout, so ReloadLayout keeps the
            // trinket while dropping the boxer.
            Controller.SelectedTrinket = null;
        }

        public void OnStartOutroAnim()
        {
            // Locks all selectables while the outro plays; OnActivated unlocks them again.
            SetInteractableAllSelectables(false);
        }

        public void ReloadLayout()
        {
            ResetLayout();
            // With SelectedBoxer now null, the boxer panel shows "-" placeholders, the trinket
            // panel shows "Select Trinket", and the arena image uses the no-boxer preview.
            OnActivated();
        }

        private void ResetLayout()
        {
            Controller.SelectedBoxer = null;
        }

        // =========== SELECTION METHODS ===========

        public override void Submit()
        {
            if (App.TutorialManager.IsOpen)
                return;

            // The first selectable is the boxer control; any other selection is treated as the
            // trinket control.
            if (App.InputManager.GetCurrentSelection() == selectables[0].gameObject)
                OnChangeBoxer();
            else
                OnChangeTrinket();
        }

        public override void SecondaryAction() { } // Overriding empty action to prevent unnecessary validation

        // ========== BOXER INFO RELATED ==========
        // Updating boxer info with new equipped trinket related styling

        private void UpdateBoxerInfo(Boxer boxer)
        {
            // The portrait matching the boxer's gender is shown and the other is hidden; a null
            // boxer hides both.
            if (boxer == null)
            {
                maleBoxerPortrait.gameObject.SetActive(false);
                femaleBoxerPortrait.gameObject.SetActive(false);
            }
            else if (boxer.GetIsFemale())
            {
                maleBoxerPortrait.gameObject.SetActive(false);
                femaleBoxerPortrait.gameObject.SetActive(true);
                femaleBoxerPortrait.UpdatePortrait(boxer);
            }
            else
            {
                femaleBoxerPortrait.gameObject.SetActive(false);
                maleBoxerPortrait.gameObject.SetActive(true);
                maleBoxerPortrait.UpdatePortrait(boxer);
            }

            boxerName.text = boxer == null ? LocalizationManager.RealtimeTextLocalization("Select Boxer") : boxer.GetFullName();
            boxerWins.text = boxer == null ? "-" : boxer.GetWins().ToString();
            boxerLosses.text = boxer == null ? "-" : boxer.GetLosses().ToString();
            boxerDraws.text = boxer == null ? "-" : boxer.GetDraws().ToString();

            // Reused for each attribute; each bonus branch overwrites it before it is read.
            var bonusStat = 0f;

            // A stat shows a bonus only when a boxer and a trinket are both selected and the stat
            // is the trinket's main or secondary attribute; for example, a trinket with main
            // Strength turns a strength of 10 into "10.00 (+b)" in bonusColor, where b is
            // GetStatBonus for that strength, both formatted to two decimals.
            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Strength && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Strength))
            {
                strengthText.text = boxer == null ? "-" : boxer.GetStrength().ToString("F2");
                strengthText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Strength, boxer.GetStrength());
                strengthText.text = boxer == null ? "-" : boxer.GetStrength().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                strengthText.color = bonusColor;
            }

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Speed && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Speed))
            {
                speedText.text = boxer == null ? "-" : boxer.GetSpeed().ToString("F2");
                speedText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Speed, boxer.GetSpeed());
                speedText.text = boxer == null ? "-" : boxer.GetSpeed().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                speedText.color = bonusColor;
            }

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Technique && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Technique))
            {
                techniqueText.text = boxer == null ? "-" : boxer.GetTechnique().ToString("F2");
                techniqueText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Technique, boxer.GetTechnique());
                techniqueText.text = boxer == null ? "-" : boxer.GetTechnique().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                techniqueText.color = bonusColor;
            }

            // Reputation is never checked against the trinket, so it always shows the plain value
            // and keeps whatever colour the text already has.
            reputationText.text = boxer == null ? "-" : boxer.GetReputation().ToString("F2");

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Accuracy && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Accuracy))
            {
                accuracyText.text = boxer == null ? "-" : boxer.GetAccuracy().ToString("F2");
                accuracyText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Accuracy, boxer.GetAccuracy());
                accuracyText.text = boxer == null ? "-" : boxer.GetAccuracy().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                accuracyText.color = bonusColor;
            }

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Endurance && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Endurance))
            {
                enduranceText.text = boxer == null ? "-" : boxer.GetEndurance().ToString("F2");
                enduranceText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Endurance, boxer.GetEndurance());
                enduranceText.text = boxer == null ? "-" : boxer.GetEndurance().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                enduranceText.color = bonusColor;
            }

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Blocking && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Blocking))
            {
                blockingText.text = boxer == null ? "-" : boxer.GetBlocking().ToString("F2");
                blockingText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Blocking, boxer.GetBlocking());
                blockingText.text = boxer == null ? "-" : boxer.GetBlocking().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                blockingText.color = bonusColor;
            }

            if (boxer == null || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.MainAttribute != BoxerAttributes.Footwork && Controller.SelectedTrinket.SecondaryAttribute != BoxerAttributes.Footwork))
            {
                footworkText.text = boxer == null ? "-" : boxer.GetFootwork().ToString("F2");
                footworkText.color = defaultColor;
            }
            else
            {
                bonusStat = Controller.SelectedTrinket.GetStatBonus(BoxerAttributes.Footwork, boxer.GetFootwork());
                footworkText.text = boxer == null ? "-" : boxer.GetFootwork().ToString("F2") + " (+" + bonusStat.ToString("F2") + ")";
                footworkText.color = bonusColor;
            }
        }

        // ========== TRINKET INFO RELATED ==========
        // Updating trinket info with equipped trinket if it exists

        private void UpdateTrinketInfo()
        {
            // Shown by default; every path that finds no usable icon hides it again.
            trinketImage.gameObject.SetActive(true);

            if (Controller.SelectedBoxer != null)
            {
                var ownedTrinkets = GameData.GetOwnedTrinkets();
                foreach (var trinket in ownedTrinkets)
                {
                    // Only a trinket equipped on this boxer for the selected day counts; the first
                    // match in owned order fills the panel and returns.
                    if (trinket.EquippedBoxerId == Controller.SelectedBoxer.GetId() && trinket.EquippedDate.Day == Controller.SelectedDay)
                    {
                        // If no text entry exists for the trinket, only the image is hidden; the
                        // name falls back to an empty string and the stat rows are still filled.
                        if (TrinketTextSO.TryGetText(trinket, out var name, out var description, out var icon, out var order))
                            trinketImage.sprite = TrinketTextSO.GetTrinketText(order).Icon;
                        else
                        {
                            trinketImage.sprite = null;
                            trinketImage.gameObject.SetActive(false);
                        }
                        trinketName.text = LocalizationManager.RealtimeTextLocalization(name ?? "");
                        trinketStatName1.text = LocalizationManager.RealtimeTextLocalization(trinket.MainAttribute.ToString());
                        // Attribute values are stored as fractions, so 0.15 is shown as "15.00%".
                        trinketStatValue1.text = (100f * trinket.MainAttributeValue).ToString("F2") + "%";
                        trinketStatName2.text = LocalizationManager.RealtimeTextLocalization(trinket.SecondaryAttribute.ToString());
                        trinketStatValue2.text = (100f * trinket.SecondaryAttributeValue).ToString("F2") + "%";

                        return;
                    }
                }
            }

            // Hide trinket image if boxer doesnt has no equipped trinket for current day and setting information to default state
            trinketImage.sprite = null;
            trinketImage.gameObject.SetActive(false);
            trinketName.text = LocalizationManager.RealtimeTextLocalization("Select Trinket");
            trinketStatName1.text = "-";
            trinketStatValue1.text = "-";
            trinketStatName2.text = "-";
            trinketStatValue2.text = "-";
        }

        // ========== FIGHT INFO RELATED ==========
        // Updating fight name and description related texts

        private void UpdateFightInfo()
        {
            // Named tournaments take their info from the selected day; every other fight type uses
            // the info for that type.
            Controller.CurrentFightInfo = Controller.CurrentFightType != FightType.NamedTournament ? Controller.GetFightInfo(Controller.CurrentFightType) : Controller.GetNamedTournamentInfo(Controller.SelectedDay);
            fightImage.enabled = true;

            if (Controller.SelectedBoxer != null)
                fightImage.sprite = arenaPreviews[(int)Controller.SelectedBoxer.GetBoxerRank()];
            else
                fightImage.sprite = arenaPreviews[6];

            // The text fields are filled later through Controller.Scheduler with a delay of 0.12,
            // reading CurrentFightInfo at that time.
            Controller.Scheduler(() => UpdateTexts(), 0.12f);
        }

        private void UpdateTexts()
        {
            fightNameText.text = LocalizationManager.RealtimeTextLocalization(Controller.CurrentFightInfo.fightName);
            // Only fightType falls back to an empty string when null; name and description are
            // passed as they are.
            fightTypeText.text = LocalizationManager.RealtimeTextLocalization(Controller.CurrentFightInfo.fightType ?? "");
            fightDescriptionText.text = LocalizationManager.RealtimeTextLocalization(Controller.CurrentFightInfo.fightDescription);
        }

        // =========== NAVIGATION METHODS ===========

        public void OnChangeBoxer()
        {
            // Ignored while a tutorial is open or when the boxer selection layout is already
            // current.
            if (App.TutorialManager.IsOpen || Controller.CurrentLayout == Controller.boxerSelectionLayout)
                return;

            Controller.ChangeLayout(Controller.boxerSelectionLayout);
        }

        public void OnChangeTrinket()
        {
            if (Controller.SelectedBoxer == null)
            {
                // Trinkets need a boxer; closing the alert calls HighlightSelectable.
                App.AlertManager.ShowAlert("Trinkets", "You need to select a boxer first!", "Continue", () => HighlightSelectable());
                return;
            }

            if (Controller.CurrentLayout == Controller.trinketsSelectionLayout)
                return;

            Controller.ChangeLayout(Controller.trinketsSelectionLayout);
        }

        public void OnFinalizeBooking()
        {
            if (Controller.SelectedBoxer == null)
            {
                App.AlertManager.ShowAlert("Fight Event", "You need to select a boxer first!", "Continue", () => HighlightSelectable());
            }
            else
            {
                // The template is localized with its placeholder tokens in place, then each token
                // is replaced with the fight type and the boxer's full name, so translations must
                // keep both tokens unchanged.
                var promptText = LocalizationManager.RealtimeTextLocalization("Confirm {Controller.CurrentFightInfo.fightType} event for {Controller.SelectedBoxer.GetFullName()}?")
                                .Replace("{Controller.CurrentFightInfo.fightType}", Controller.CurrentFightInfo.fightType)
                                                                 .Replace("{Controller.SelectedBoxer.GetFullName()}", Controller.SelectedBoxer.GetFullName());

                // Confirm books the boxer with false as the second argument, unlike OnDisable, and
                // shows previousPromptButtons; Decline calls HighlightNextInteractable.
                App.AlertManager.ShowPrompt("Fight Event", promptText, "Confirm", "Decline", () =>
                {
                    Controller.OnBook(Controller.SelectedBoxer, false);
                    previousPromptButtons.SetActive(true);
                },
                () => HighlightNextInteractable());
            }
        }
    }
}
