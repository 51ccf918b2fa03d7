/*
 * Runs the clinic scene. It holds the treatment data, the sprites for the schedule icons and the
 * backgrounds, and the upgrade UI. It also keeps the boxer and treatment currently chosen by
 * TreatmentLayout. The layout calls CheckTreatment, then CheckUnlockedTreatment, which stores
 * SelectedTreatment, and after payment DoTreatment, which applies recovery to SelectedBoxer and
 * saves. The background sprite follows the clinic's rank, except in one story scenario.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class ClinicSceneController : SceneController
    {
        [SerializeField]
        private ClinicTreatmentSO[] clinicTreatments = default;
        [SerializeField]
        private Sprite restDaySprite = default;
        [SerializeField]
        private Sprite fightDaySprite = default;
        [SerializeField]
        private Sprite skillTrainingSprite = default;
        /// <summary>
        /// Needs at least four sprites. Indexes 0 to 2 are chosen by rank band and index 3 by the
        /// Teddy Roosevelt scenario.
        /// </summary>
        [SerializeField]
        private Sprite[] clinicBackgrounds = default;
        [SerializeField]
        private FacilityImprovementUI facilityImprovement = default;
        [SerializeField]
        private FacilitySO clinicUpgrades = default;
        [SerializeField]
        private Image staffImage = default;
        [SerializeField]
        private Image background = default;

        /// <summary>
        /// Assumes the second entry of layouts is a TreatmentLayout. Otherwise the as cast yields
        /// null and OpenTreatmentScreen and DoTreatment fail.
        /// </summary>
        public TreatmentLayout treatmentLayout { get { return layouts[1] as TreatmentLayout; } }

        public ClinicTreatmentSO[] ClinicTreatments { get { return clinicTreatments; } }

        public Sprite RestDaySprite { get { return restDaySprite; } }

        public Sprite FightDaySprite { get { return fightDaySprite; } }

        public Sprite SkillTrainingSprite { get { return skillTrainingSprite; } }

        public Boxer SelectedBoxer { get; set; }

        public ClinicTreatmentSO SelectedTreatment { get; set; }

        /// <summary>
        /// TreatmentLayout sets this to false while its offers popup is open, so a back press
        /// closes only the popup instead of leaving the layout.
        /// </summary>
        public bool CanBackPreviousLayout { get; set; } = true;

        protected override void Start()
        {
            canDisableLayouts = false;

            base.Start();

            if (!GameData.GetTutorialCompleted(TutorialType.Clinic.ToString()))
            {
                App.TutorialManager.ShowTutorial(TutorialType.Clinic);
            }

            UpdateFacilityBackground();

            App.AudioManager.PlayLoop("clinic atmosphere loop");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            SetStaffSprite(staffImage, GameData.GetDoctor());
        }

        /// <summary>
        /// Back runs on the current layout before the flag is read, because Back may change the
        /// flag. With offers open, TreatmentLayout.Back closes them and leaves the flag false, so
        /// the layout stays. A second press finds offers closed, sets the flag true, and the base
        /// returns to the previous layout.
        /// </summary>
        public override void GoToPreviousLayout()
        {
            currentLayout.Back();

            if (this.CanBackPreviousLayout)
            {
                base.GoToPreviousLayout();
            }
        }

        public void OpenTreatmentScreen()
        {
            ChangeLayout(treatmentLayout);
        }

        public void OpenFacilityImprovement()
        {
            // World Class is treated as the maximum rank. At that rank no upgrade UI opens, and
            // the alert's callback restores the highlight on the current layout.
            if (GameData.GetClinic().rank == BoxerTier.WorldClass)
            {
                App.AlertManager.ShowAlert("Facility Improvement", "The facility you are trying to upgrade is already at MAX.", "OK",
                () =>
                {
                    currentLayout.HighlightSelectable();
                });
            }
            else
            {
                facilityImprovement.gameObject.SetActive(true);
                facilityImprovement.Setup(GameData.GetClinic(), clinicUpgrades, false);
            }
        }

        /// <summary>
        /// The story check comes first and returns early, so the rank bands below don't override
        /// the scenario sprite.
        /// </summary>
        public void UpdateFacilityBackground()
        {
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                var scenario = GameData.GetCurrentStoryScenario();

                if (scenario.Equals(StoryScenario.Teddy_Roosevelt))
                {
                    background.sprite = clinicBackgrounds[3];

                    return;
                }
            }

            // Ranks map to bands: None and Novice use 0, Bronze and Silver use 1, Gold and World
            // Class use 2. Any other rank value leaves the sprite unchanged.
            if (GameData.GetClinic().rank == BoxerTier.None || GameData.GetClinic().rank == BoxerTier.Novice)
            {
                background.sprite = clinicBackgrounds[0];
            }
            else if (GameData.GetClinic().rank == BoxerTier.Bronze || GameData.GetClinic().rank == BoxerTier.Silver)
            {
                background.sprite = clinicBackgrounds[1];
            }
            else if (GameData.GetClinic().rank == BoxerTier.Gold || GameData.GetClinic().rank == BoxerTier.WorldClass)
            {
                background.sprite = clinicBackgrounds[2];
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure shows one alert and returns false.
        /// The order is: no doctor or doctor not hired, doctor not working today, boxer already
        /// treated today, energy at 100 or more. SelectedBoxer must already be set, which
        /// TreatmentLayout does when a boxer is highlighted.
        /// </summary>
        public bool CheckTreatment()
        {
            var doctor = GameData.GetDoctor();

            if (doctor == null || !doctor.isHired)
            {
                App.AlertManager.ShowAlert("Treatment", "You don't have a doctor.\nPlease, hire one and try again!", "Continue");

                return false;
            }

            if (!doctor.isWorking)
            {
                // The literal text with braces is the localization key, and the name is
                // substituted after translation. Translations must therefore keep the placeholder
                // text exactly.
                string replace = "{doctor.GetFullName()} isn't working today!";
                replace = LocalizationManager.RealtimeTextLocalization(replace);
                replace = replace.Replace("{doctor.GetFullName()}", doctor.GetFullName());

                App.AlertManager.ShowAlert("Treatment", replace, "Continue");

                return false;
            }

            if (this.SelectedBoxer.HasDoneTreatment())
            {
                App.AlertManager.ShowAlert("Treatment", "Boxers can only be treated at the Clinic once per day!", "Continue");

                return false;
            }

            if (this.SelectedBoxer.GetEnergy() >= 100)
            {
                string replace = "{SelectedBoxer.GetFullName()} is already healthy!";
                replace = LocalizationManager.RealtimeTextLocalization(replace);
                replace = replace.Replace("{SelectedBoxer.GetFullName()}", this.SelectedBoxer.GetFullName());

                App.AlertManager.ShowAlert("Treatment", replace, "Continue");

                return false;
            }

            else
            {
                return true;
            }
        }

        /// <summary>
        /// Relies on the order of BoxerTier values: a clinic rank that compares lower than the
        /// treatment's unlock tier is refused. Only a passing check stores SelectedTreatment, which
        /// the prompt and DoTreatment then read. The index must be within clinicTreatments.
        /// </summary>
        public bool CheckUnlockedTreatment(int i)
        {
            if (GameData.GetClinic().rank < clinicTreatments[i].unlockTier)
            {
                string replace = "Unlocked at {clinicTreatments[i].unlockTier} Rank.";
                replace = LocalizationManager.RealtimeTextLocalization(replace);

                if (clinicTreatments[i].unlockTier == BoxerTier.WorldClass)
                {
                    // The enum name WorldClass has no space, so it is spelled out here. Other
                    // tiers print their enum name, for example "Silver".
                    replace = replace.Replace("{clinicTreatments[i].unlockTier}", "World Class");
                }
                else
                {
                    replace = replace.Replace("{clinicTreatments[i].unlockTier}", $"{clinicTreatments[i].unlockTier}");
                }

                App.AlertManager.ShowAlert("Treatment", replace, "Continue");

                return false;
            }

            this.SelectedTreatment = clinicTreatments[i];

            return true;
        }

        /// <summary>
        /// Applies recovery to the boxer and treatment chosen earlier, then refreshes the shown
        /// stats. It saves except in story mode, where nothing is saved here.
        /// </summary>
        public void DoTreatment()
        {
            Doctor.ApplyRecoveryEffects(this.SelectedBoxer, this.SelectedTreatment);

            this.treatmentLayout.UpdateCurrentBoxerStats();

            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }
        }
    }
}
