/*
 * Runs the gym scene. It sets the background from the gym's rank or the story scenario, and holds
 * the six gym layouts by fixed index in layouts, along with the boxer being worked on and the
 * skill chosen for training. Stat training moves from the first page to the second and then to
 * presets, resetting schedule state only when a different boxer is picked. Skill training depends
 * on call order: CheckAvailableSkills must fill the prefix and suffix pools for SelectedBoxer
 * before GetRandomChosenSkill draws ChosenSkill from them, and that must happen before
 * ScheduleSkillTraining uses it.
 */
using NoxLibrary;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class GymSceneController : SceneController
    {
        [SerializeField] private Sprite restDaySprite;
        [SerializeField] private Sprite fightDaySprite;
        [SerializeField] private Sprite skillTrainingSprite;
        [SerializeField] private Sprite[] gymBackgrounds;
        [SerializeField] private FacilityImprovementUI facilityImprovement;
        [SerializeField] private FacilitySO gymUpgrades;
        [SerializeField] private Image staffImage;
        [SerializeField] private Image background;
        /// <summary>
        /// Pools rebuilt by GetAvailableSkillTrainings for the current SelectedBoxer;
        /// GetRandomChosenSkill draws from them.
        /// </summary>
        private List<BoxerSkillPrefixSO> availablePrefixes = new List<BoxerSkillPrefixSO>();
        private List<BoxerSkillSuffixSO> availableSuffixes = new List<BoxerSkillSuffixSO>();
        /// <summary>
        /// Id of the boxer last sent to the second stat page; it starts at -1, so the first boxer
        /// counts as new unless its id is -1.
        /// </summary>
        private int previousBoxerId = -1;
        
        /// <summary>
        /// Each layout is fetched by fixed position in layouts, and the as cast gives null if a
        /// different type sits there, so the list order must match these indexes.
        /// </summary>
        public GymMainLayout gymMainLayout => layouts[0] as GymMainLayout;
        public StatTrainingFirstLayout statTrainingFirstLayout => layouts[1] as StatTrainingFirstLayout;
        public StatTrainingSecondLayout statTrainingSecondLayout => layouts[2] as StatTrainingSecondLayout;
        public SkillTrainingLayout skillTrainingLayout => layouts[3] as SkillTrainingLayout;
        public GymBoxerListLayout boxerListLayout => layouts[4] as GymBoxerListLayout;
        public StatTrainingPresetLayout statTrainingPresetLayout => layouts[5] as StatTrainingPresetLayout;
        public Sprite RestDaySprite => restDaySprite;
        public Sprite FightDaySprite => fightDaySprite;
        public Sprite SkillTrainingSprite => skillTrainingSprite;
        public Skill ChosenSkill { get; private set; }
        public Boxer SelectedBoxer { get; set; }
        /// <summary>
        /// Set false by GoToStatPresetPage; while it is false, GoToPreviousLayout calls Back on the
        /// current layout but does not step back.
        /// </summary>
        public bool CanBackPreviousLayout { get; set; } = true;

        protected override void Start()
        {
            // Set before base.Start so the base setup already sees it as false.
            canDisableLayouts = false;
            base.Start();
            UpdateFacilityBackground();
            App.AudioManager.PlayLoop("Gym ambience loop");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Refreshes the trainer portrait on every enable.
            SetStaffSprite(staffImage, GameData.GetTrainer());
        }

        public void GoToStatTrainingSecondPage(Boxer boxer)
        {
            statTrainingFirstLayout.gameObject.SetActive(false);

            // Only reset the schedules when we select a new boxer
            if (previousBoxerId != boxer.GetId())
            {
                statTrainingSecondLayout.ResetSchedulePointer();
                statTrainingPresetLayout.SetIndex(0);
            }

            // Recorded after the check, so the next call compares against this boxer.
            previousBoxerId = boxer.GetId();
            statTrainingSecondLayout.Init(boxer);
            ChangeLayout(statTrainingSecondLayout);
        }

        public void GoToStatPresetPage(Boxer boxer)
        {
            statTrainingSecondLayout.gameObject.SetActive(false);
            ChangeLayout(statTrainingPresetLayout);
            // Set after switching, so the preset page is not left through GoToPreviousLayout's
            // default step.
            CanBackPreviousLayout = false;
            statTrainingPresetLayout.Initialize(boxer);
        }

        public override void GoToPreviousLayout()
        {
            // Back runs on the current layout in every case, before the step-back decision.
            currentLayout.Back();
            if (CanBackPreviousLayout)
            {
                base.GoToPreviousLayout();
            }
            
            // Checked after any step back; landing on the first stat page re-enables all main menu
            // selectables.
            if (currentLayout == statTrainingFirstLayout)
            {
                gymMainLayout.SetInteractableAllSelectables(true);
            }
        }
        

        public void OpenFacilityImprovement()
        {
            // At WorldClass rank there is no upgrade left, so an alert is shown and OK reselects
            // the last input.
            if (GameData.GetGym().rank == BoxerTier.WorldClass)
            {
                App.InputManager.StoreCurrentSelection();
                App.AlertManager.ShowAlert("Facility Improvement", "The facility you are trying to upgrade is already at MAX.", "OK", App.InputManager.ReselectLastInput);
            }
            else
            {
                facilityImprovement.Setup(GameData.GetGym(), gymUpgrades, true);
                facilityImprovement.gameObject.SetActive(true);
            }
        }
        
        public void UpdateFacilityBackground()
        {
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                // This story scenario overrides the rank and uses background 4.
                if (GameData.GetCurrentStoryScenario().Equals(StoryScenario.Teddy_Roosevelt))
                {
                    background.sprite = gymBackgrounds[4];
                    return;
                }
            }

            // Rank picks the background: Tomato 0, Novice or Bronze 1, Silver or Gold 2,
            // WorldClass 3; any other rank keeps the current sprite.
            if (GameData.GetGym().rank == BoxerTier.Tomato) background.sprite = gymBackgrounds[0];
            else if (GameData.GetGym().rank == BoxerTier.Novice || GameData.GetGym().rank == BoxerTier.Bronze) background.sprite = gymBackgrounds[1];
            else if (GameData.GetGym().rank == BoxerTier.Gold || GameData.GetGym().rank == BoxerTier.Silver) background.sprite = gymBackgrounds[2];
            else if (GameData.GetGym().rank == BoxerTier.WorldClass) background.sprite = gymBackgrounds[3];
        }
        
        public void OpenBoxerList()
        {
            ChangeLayout(boxerListLayout);
        }

        public bool HasSkillInCurrentTier()
        {
            // True when the boxer's current rank appears in its per-tier skill list.
            var tier = SelectedBoxer.GetBoxerRank();
            foreach (BoxerTier boxerTier in SelectedBoxer.GetSkillPerTier())
            {
                if (boxerTier == tier) return true;
            }

            return false;
        }
        
        public bool CheckAvailableSkills()
        {
            // Rebuilds both pools first, so the result reflects the current SelectedBoxer; returns
            // false if either pool is empty.
            GetAvailableSkillTrainings();
            if (availablePrefixes.Count == 0)
            {
                Debug.Log("<color=red>No available Skill Prefixes</color>");
                return false;
            }
            if (availableSuffixes.Count == 0)
            {
                Debug.Log("<color=red>No available Skill Suffixes</color>");
                return false;
            }

            return true;
        }

        private void GetAvailableSkillTrainings()
        {
            // Fresh lists each call, so entries from a previously selected boxer do not carry
            // over; Utils.AddSkills handles each entry.
            availablePrefixes = new List<BoxerSkillPrefixSO>();
            foreach (var prefix in App.BoxersManager.SkillPrefixTrainings)
            {
                Utils.AddSkills(availablePrefixes, prefix, prefix.statRequirement, prefix.requirementAmount, SelectedBoxer);
            }

            availableSuffixes = new List<BoxerSkillSuffixSO>();
            foreach (var suffix in App.BoxersManager.SkillSuffixTrainings)
            {
                Utils.AddSkills(availableSuffixes, suffix, suffix.statRequirement, suffix.requirementAmount, SelectedBoxer);
            }
        }

        public bool HasSkillTrainingToday()
        {
            // Checks only the first entry of the schedule.
            if(SelectedBoxer.GetScheduledTrainings()[0].workout == WorkoutType.SkillTraining)
                return true;

            return false;
        }
        
        public bool CheckFightSchedule()
        {
            var currentDate = GameData.GetCurrentDate();
            // A seven-day window that includes the current date: on date 10 it covers dates 10 to
            // 16.
            var futureDate = currentDate + 6;
            // Only fight events scheduled for SelectedBoxer count.
            var events = GameData.GetCalendar().Where(c => c.date >= currentDate && c.date <= futureDate && c.calendarEvent == CalendarEventType.FightEvent && c.fight.scheduledBoxerId == SelectedBoxer.GetId());
            if (events?.Any() == true)
            {
                Debug.Log("<color=red>New skills can't be trained during a week where a fight is scheduled.</color>");
                return true;
            }
            return false;
        }
        
        public Skill GetRandomChosenSkill()
        {
            var currentSkills = SelectedBoxer.GetInnateSkills();

            // Drops prefixes and suffixes the boxer already has, and those whose stat requirement
            // it fails.
            var unlockedPrefixes = availablePrefixes
                .Where(prefixSO => !currentSkills.Any(skill => skill.prefix == prefixSO.prefix) && Utils.CheckSkillRequirement(prefixSO.statRequirement, prefixSO.requirementAmount, SelectedBoxer));

            var unlockedSuffixes = availableSuffixes
                .Where(suffixSO => !currentSkills.Any(skill => skill.suffix == suffixSO.suffix) && Utils.CheckSkillRequirement(suffixSO.statRequirement, suffixSO.requirementAmount, SelectedBoxer));

            Skill newSkill = null;

            // A skill needs both a prefix and a suffix; if either list is empty, ChosenSkill
            // becomes null.
            if (unlockedPrefixes.Any() && unlockedSuffixes.Any())
            {
                newSkill = new Skill();
                newSkill.prefix = unlockedPrefixes.Random().prefix;
                newSkill.suffix = unlockedSuffixes.Random().suffix;
            }

            ChosenSkill = newSkill;
            return newSkill;
        }

        public void ScheduleSkillTraining()
        {
            // All seven days become skill training, replacing the whole existing schedule.
            var schedule = new Training[7];
            for (int i = 0; i < schedule.Length; i++)
            {
                schedule[i] = new Training(WorkoutType.SkillTraining);
            }
            SelectedBoxer.SetTrainingsSchedule(schedule);
            // Uses whatever GetRandomChosenSkill last stored in ChosenSkill.
            SelectedBoxer.SetSkillInProgress(ChosenSkill);
            // Saved immediately only outside story mode.
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }

            Debug.Log("<color=red>SKILL TRAINING SUCCESFULLY SCHEDULED!!!</color>");

        }
    }
}
