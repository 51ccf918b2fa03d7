/*
 * Clinic treatment screen with two input modes, tracked by isChoosingOffer. While browsing,
 * vertical input moves through the owned boxers and shows the highlighted boxer's stats and weekly
 * schedule. Submit checks that boxer with the controller and opens the offers popup. While
 * choosing an offer, vertical input moves through the offers, and Submit checks that the offer is
 * unlocked and opens TreatmentPrompt. isConfirming blocks repeat submits while the prompt is open.
 * The boxer list is rebuilt on every enable and destroyed on every disable.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace wcbm
{
    public class TreatmentLayout : LayoutController
    {
        #region General

        [Header("GENERAL")]
        [SerializeField]
        private Popup treatmentOffers = default;

        private readonly float valueBarMaxWidth = 187;

        /// <summary>
        /// False while browsing boxers and true while the offers popup is open. It decides what
        /// vertical input, Submit and Back do.
        /// </summary>
        private bool isChoosingOffer;

        #endregion

        #region Boxers List related

        [Header("BOXERS LIST RELATED")]
        [SerializeField]
        private BoxerListItem boxerItem = default;
        [SerializeField]
        private Slider sliderBar = default;
        [SerializeField]
        private GameObject sliderHandle = default;
        [SerializeField]
        private ScrollRect scrollRect = default;
        [SerializeField]
        private Transform content = default;

        private List<BoxerListItem> boxersList;
        /// <summary>
        /// Index into both boxersList and GetOwnedBoxers(). Both share one order because the list
        /// is built by walking the owned boxers.
        /// </summary>
        private int boxerSelectedIndex;

        #endregion

        #region Boxer info related

        [Header("BOXER INFO RELATED")]
        [SerializeField]
        private TMP_Text boxerName = default;
        [SerializeField]
        private BoxerPortrait boxerPortrait = default;
        [SerializeField]
        private BoxerPortrait femaleBoxerPortrait = default;
        [SerializeField]
        private Image strengthBar = default;
        [SerializeField]
        private Image blockingBar = default;
        [SerializeField]
        private Image enduranceBar = default;
        [SerializeField]
        private Image footworkBar = default;
        [SerializeField]
        private Image accuracyBar = default;
        [SerializeField]
        private Image speedBar = default;
        [SerializeField]
        private Image techniqueBar = default;
        [SerializeField]
        private Image reputationBar = default;

        [SerializeField]
        private Image[] trainingImages = default;

        [SerializeField]
        private GameObject energyGo = default;
        [SerializeField]
        private Image energyBar = default;
        [SerializeField]
        private TMP_Text energyText = default;

        #endregion

        #region Treatment Offers Related

        [Header("TREATMENT OFFERS RELATED")]
        [SerializeField]
        private ClinicLoungeOfferUI[] offerUis = default;

        /// <summary>
        /// The offer under the cursor. It indexes offerUis and, in the controller,
        /// clinicTreatments.
        /// </summary>
        private int selectedOfferIndex = 0;
        private int selectedBoxerItemCurrent = 0;

        /// <summary>
        /// Set while TreatmentPrompt is open so Submit can't open a second prompt. It is cleared by
        /// the prompt callbacks, by Back and by OnTreatmentResult.
        /// </summary>
        private bool isConfirming = false;

        [SerializeField]
        private TreatmentPrompt treatmentPrompt = default;

        #endregion

        public ClinicSceneController Controller { get { return controller as ClinicSceneController; } }

        protected override void OnEnable()
        {
            base.OnEnable();

            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            // The scroll handle is shown only when there are at least 8 owned boxers.
            sliderHandle.SetActive(GameData.GetOwnedBoxers().Count >= 8);

            boxersList = new();
            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                BoxerListItem item = Instantiate(boxerItem, content);

                if(item.TryGetComponent(out CustomButton button))
                {
                    // Each click passes its own item to Select, so clicking acts like keyboard
                    // movement plus submit.
                    button.onClick.AddListener(() => Select(item));
                }

                item.Setup(boxer.GetFullName(), BoxerListType.Treatment);
                boxersList.Add(item);
            }

            for (int i = 0; i < offerUis.Length; i++)
            {
                // Uses the same index as offerUis, so ClinicTreatments must have at least as many
                // entries as offerUis.
                ClinicTreatmentSO clinicTreatmentSO = Controller.ClinicTreatments[i];

                // In career mode the shown gain is energyRestore times the doctor multiplier times
                // the clinic's pointGain, truncated by the int cast. For example 20 × 1.25 × 1.1 =
                // 27.5 shows "+27".
                if (GameData.GetGameMode() == GameMode.CareerMode)
                {
                    offerUis[i].Setup(clinicTreatmentSO.GetCost(), 
                        $"+{(int)(clinicTreatmentSO.energyRestore * GameData.GetDoctor().GetEnergyRecoveryMultiplier() * GameData.GetClinic().pointGain)} {LocalizationManager.RealtimeTextLocalization("Energy")}");
                }
                else
                {
                    // Other modes leave out the doctor and round halves up instead. For example 25
                    // × 1.1 = 27.5 shows "+28".
                    offerUis[i].Setup(clinicTreatmentSO.GetCost(), 
                        $"+{(int)System.MathF.Round(clinicTreatmentSO.energyRestore * GameData.GetClinic().pointGain, System.MidpointRounding.AwayFromZero)} {LocalizationManager.RealtimeTextLocalization("Energy")}");
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Removes the listener added in OnEnable so that repeated enables don't stack
            // handlers.
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            foreach (BoxerListItem item in boxersList)
            {
                Destroy(item.gameObject);
            }
            boxersList.Clear();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Needs at least one owned boxer, because the first list item is selected. The
            // selection is deferred through the controller's Scheduler with zero delay rather than
            // made at once.
            Controller.Scheduler(() =>
            {
                App.InputManager.StoreSelection(boxersList[0].gameObject);
                boxerSelectedIndex = 0;
                OnBoxerHighlighted(0);

            }, 0);

            // Reactivation always starts in browsing mode with input unblocked.
            Controller.BlockInput = false;
            this.isChoosingOffer = false;
        }

        protected void Select(BoxerListItem item)
        {
            // Clicks are ignored while an alert is showing.
            if (App.AlertManager.IsOpen)
            {
                return;
            }

            // Assumes the item's sibling index equals its list index, which holds while content
            // holds only these items in creation order.
            int currentSelectedIndex = item.GetSiblingIndex();

            if (boxerSelectedIndex == currentSelectedIndex)
            {
                Submit();
                return;
            }

            selectedBoxerItemCurrent = currentSelectedIndex;

            // Turns the click into a relative step. For example, with boxer 1 highlighted,
            // clicking item 4 moves 3 steps to index 4.
            this.ChangeSelectionVertically(selectedBoxerItemCurrent - boxerSelectedIndex);
        }

        /// <summary>
        /// Slider 1 scrolls to the bottom and slider 0 to the top. For example, 0.25 gives a
        /// vertical normalized position of 0.75.
        /// </summary>
        public void OnMoveSlider(float value)
        {
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        /// <summary>
        /// All movement is ignored while the controller blocks input, for example while
        /// TreatmentPrompt is open.
        /// </summary>
        protected override void ChangeSelectionVertically(int dir)
        {
            if (Controller.BlockInput)
            {
                return;
            }

            if (!this.isChoosingOffer)
            {
                // Clamped with no wrapping. With 3 boxers and index 2, a step of +1 stays at 2,
                // and the stats are not refreshed.
                int index = Mathf.Clamp(boxerSelectedIndex + dir, 0, boxersList.Count - 1);

                if (index != boxerSelectedIndex)
                {
                    App.InputManager.StoreSelection(boxersList[index].gameObject);
                    boxerSelectedIndex = index;
                    OnBoxerHighlighted(boxerSelectedIndex);
                }
            }
            else
            {
                //Hide the last selected.
                offerUis[selectedOfferIndex].SetEnable(false);

                selectedOfferIndex = Mathf.Clamp(selectedOfferIndex + dir, 0, offerUis.Length - 1);

                //Show the new selected.
                offerUis[selectedOfferIndex].SetEnable(true);

                App.InputManager.StoreSelection(offerUis[selectedOfferIndex].gameObject);
            }
        }

        public override void Submit()
        {
            // Blocked while the prompt is open, which stops a second prompt and a double charge
            // from opening.
            if (Controller.BlockInput || this.isConfirming)
            {
                return;
            }

            if (!this.isChoosingOffer)
            {
                // Check whether the boxer can be treated
                if (Controller.CheckTreatment())
                {
                    Controller.Scheduler(() =>
                    {
                        // Opening is deferred with zero delay. The alert flag is cleared and the
                        // offer cursor resets to the first offer.
                        treatmentOffers.gameObject.SetActive(true);
                        App.AlertManager.IsOpen = false;
                        this.isChoosingOffer = true;
                        this.selectedOfferIndex = 0;

                        // Hide other offers
                        for (int i = 0; i < offerUis.Length; i++)
                        {
                            offerUis[i].SetEnable(false);
                        }

                        //Show selected
                        offerUis[0].SetEnable(true);

                        // Holds the controller's back navigation so the next back press closes
                        // only the offers.
                        Controller.CanBackPreviousLayout = false;
                    }, 0);
                }
            }
            else
            {
                if (Controller.CheckUnlockedTreatment(this.selectedOfferIndex))
                {
                    // The current selection is stored before the prompt takes focus.
                    App.InputManager.StoreCurrentSelection();
                    this.isConfirming = true;

                    treatmentPrompt.ShowMessage(Controller.SelectedBoxer.GetFullName(),
                        Controller.SelectedTreatment, OnTreatmentResult,
                        // Allow confirming again when cash is insufficient
                        () =>
                        {
                            // Runs before the prompt checks cash. If cash is short the prompt
                            // shows a "Not enough money" alert, and this lets the player confirm
                            // again afterward.
                            if (Controller.SelectedTreatment.GetCost() > GameData.GetCash())
                            {
                                this.isConfirming = false;
                            }
                        },
                        // Make it so could select energy restoration again
                        () =>
                        {
                            this.isConfirming = false;
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Runs before the controller decides whether to leave the layout. While browsing it allows
        /// leaving and hides the popup. While choosing it only closes the offers and returns to
        /// browsing.
        /// </summary>
        public override void Back(System.Action callback = null)
        {
            App.AudioManager.PlaySfx("UI back 2", 0.7f);

            if (!this.isChoosingOffer)
            {
                Controller.CanBackPreviousLayout = true;

                treatmentOffers.gameObject.SetActive(false);
                App.AlertManager.IsOpen = false;

                this.isConfirming = false;
            }
            else
            {
                treatmentOffers.ClosePopup();
                this.isChoosingOffer = false;

                this.isConfirming = false;
            }
        }

        /// <summary>
        /// Called by the controller after a treatment so the energy shown matches the new value.
        /// </summary>
        public void UpdateCurrentBoxerStats()
        {
            this.OnBoxerHighlighted(this.boxerSelectedIndex);
        }

        #region private methods

        private void OnBoxerHighlighted(int index)
        {
            // Indexes GetOwnedBoxers() directly, which relies on its order matching boxersList.
            Boxer boxer = GameData.GetOwnedBoxers()[index];
            // Later steps rely on this: CheckTreatment, the prompt's name and DoTreatment all read
            // SelectedBoxer.
            this.Controller.SelectedBoxer = boxer;

            boxerName.text = Controller.SelectedBoxer.GetFullName();

            // Only one of the two portrait objects is active at a time, chosen by the boxer's
            // gender flag.
            if (boxer.GetIsFemale())
            {
                boxerPortrait.gameObject.SetActive(false);

                femaleBoxerPortrait.gameObject.SetActive(true);
                femaleBoxerPortrait.UpdatePortrait(boxer);
            }
            else
            {
                boxerPortrait.gameObject.SetActive(true);

                femaleBoxerPortrait.gameObject.SetActive(false);
                boxerPortrait.UpdatePortrait(boxer);
            }

            SetBarWidth(strengthBar, boxer.GetStrength());
            SetBarWidth(blockingBar, boxer.GetBlocking());
            SetBarWidth(enduranceBar, boxer.GetEndurance());
            SetBarWidth(footworkBar, boxer.GetFootwork());
            SetBarWidth(accuracyBar, boxer.GetAccuracy());
            SetBarWidth(speedBar, boxer.GetSpeed());
            SetBarWidth(techniqueBar, boxer.GetTechnique());
            SetBarWidth(reputationBar, boxer.GetReputation());

            SetBarWidth(energyBar, boxer.GetEnergy(), 228);
            // Shown as a floored whole number, so 57.9 displays as "57".
            energyText.text = Mathf.FloorToInt(boxer.GetEnergy()).ToString();

            UpdateTrainingSchedule();
        }

        /// <summary>
        /// Fill is val / 100, so stats are expected on a 0–100 scale. For example 45 fills 0.45,
        /// and values above 100 are clamped by Image.fillAmount.
        /// </summary>
        private void SetBarWidth(Image img, float val, int customWidth = 0)
        {
            img.fillAmount = val / 100;
        }

        /// <summary>
        /// Fills one icon per day for 7 days, so both the scheduled trainings array and
        /// trainingImages need at least 7 entries. Days with no matching stats training show the
        /// fight-day or rest sprite. Matching days show the skill-training sprite, the fight-day
        /// sprite or the training's own image.
        /// </summary>
        private void UpdateTrainingSchedule()
        {
            Training[] trainings = Controller.SelectedBoxer.GetScheduledTrainings();
            for (int i = 0; i < 7; i++)
            {
                // FirstOrDefault returns the first entry whose workout matches, or null if none
                // does.
                StatsTrainingSO statsTraining = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == trainings[i].workout);
                if (statsTraining.IsNull())
                {
                    if (trainings[i].workout == WorkoutType.FightDay)
                    {                        
                        trainingImages[i].sprite = Controller.FightDaySprite;
                    }
                    else
                    {                        
                        trainingImages[i].sprite = Controller.RestDaySprite;
                    }
                }
                else
                {
                    if(statsTraining.workout == WorkoutType.SkillTraining)
                    {
                        trainingImages[i].sprite = Controller.SkillTrainingSprite;
                    }
                    else
                    if(statsTraining.workout == WorkoutType.FightDay)
                    {
                        trainingImages[i].sprite = Controller.FightDaySprite;
                    }
                    else
                    {
                        trainingImages[i].sprite = statsTraining.trainingImage;
                    }
                }
            }
        }

        private void OnTreatmentResult(bool result)
        {
            // Runs whether or not the player paid. Focus returns to the highlighted boxer after a
            // 0.1 second delay.
            this.isConfirming = false;
            App.InputManager.ClearSelection();
            Controller.Scheduler(() => App.InputManager.StoreSelection(boxersList[boxerSelectedIndex].gameObject), 0.1f);

            // When unpaid, the offers stay open so another choice can be made.
            if (!result)
            {
                return;
            }

            // Treatment is deferred with zero delay, and the offers popup then closes, going back
            // to browsing mode.
            Controller.Scheduler(Controller.DoTreatment, 0);

            treatmentOffers.ClosePopup();
            this.isChoosingOffer = false;
        }

        public void SetSelectedTreamentIndex(int index)
        {
            this.selectedOfferIndex = index;
        }

        #endregion

        /// <summary>
        /// Left empty, so calling it on this layout changes no selection. Selection here is set
        /// only through StoreSelection.
        /// </summary>
        public override void HighlightSelectable()
        {

        }
    }
}
