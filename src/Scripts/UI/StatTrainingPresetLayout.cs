/*
 * The preset page of stat training, opened for one boxer whose preset schedules are shown in
 * presetItems. Initialize loads the boxer's presets into the items and must run first, since
 * Submit and SecondaryAction do nothing while the boxer is null. Submit writes the highlighted
 * preset onto the boxer's schedule and returns to the previous layout. SecondaryAction saves the
 * boxer's current schedule as the highlighted preset. Outside story mode, both of them save the
 * game.
 */
using System;
using UnityEngine;

namespace wcbm
{
    public class StatTrainingPresetLayout : LayoutController
    {
        [Header("PRESETS RELATED")]
        [SerializeField] private PresetItems[] presetItems;

        private Boxer boxer;
        /// <summary>
        /// Index into presetItems, and also the boxer's preset slot; vertical and horizontal input
        /// both move it the same way.
        /// </summary>
        private int presetIndex;

        public GymSceneController Controller => controller as GymSceneController;

        public void SetIndex(int index)
        {
            presetIndex = index;
        }

        public void Initialize(Boxer boxer)
        {
            this.boxer = boxer;

            for (int i = 0; i < presetItems.Length; i++)
            {
                // Item i shows the boxer's preset slot i, so the number of items sets how many
                // slots are read.
                presetItems[i].ReplacePreset(boxer.GetPresetTrainings(i));
            }

            HighlightPreset();
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            ChangePreset(dir);
        }

        protected override void ChangeSelectionHorizontally(int dir)
        {
            ChangePreset(dir);
        }

        public override void Submit()
        {
            if (App.TutorialManager.IsOpen || boxer == null) return;

            // Apply the preset, keeping the days already taken by a fight or a skill training.
            Training[] preset = presetItems[presetIndex].GetPreset();
            Training[] schedule = boxer.GetScheduledTrainings();
            // Copies only as many days as both arrays have: with a 7-day schedule and a 5-day
            // preset, days 5 and 6 keep their current trainings.
            for (int i = 0; i < schedule.Length && i < preset.Length; i++)
            {
                if (schedule[i] != null && (schedule[i].workout == WorkoutType.FightDay || schedule[i].workout == WorkoutType.SkillTraining))
                {
                    continue;
                }
                // A new Training each day, so later edits to the schedule don't touch the preset
                // item's objects.
                schedule[i] = CopyTraining(preset[i]);
            }
            boxer.SetTrainingsSchedule(schedule);

            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }

            App.AudioManager.PlaySfx("UI-enter confirm");
            Controller.GoToPreviousLayout();
        }

        public override void SecondaryAction()
        {
            if (App.TutorialManager.IsOpen || boxer == null) return;

            // Save a copy of the boxer's schedule as this preset (fight and skill days become rest days).
            Training[] schedule = boxer.GetScheduledTrainings();
            Training[] copy = new Training[schedule.Length];
            for (int i = 0; i < schedule.Length; i++)
            {
                copy[i] = CopyTraining(schedule[i]);
            }

            presetItems[presetIndex].ReplacePreset(copy);
            // The boxer receives what the item returns after the replace, so the item and the
            // boxer hold the same preset.
            boxer.SetPresetTrainings(presetItems[presetIndex].GetPreset(), presetIndex);

            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }

            App.AudioManager.PlaySfx("UI select 2");
        }

        public override void Back(Action callback = null)
        {
            if (App.TutorialManager.IsOpen) return;

            // Return to the boxer's schedule, rebuilt with what the presets changed.
            Controller.CanBackPreviousLayout = true;
            // Unlike Submit, Back doesn't call GoToPreviousLayout; it sets the flag and hands over
            // to the second layout's Init.
            Controller.statTrainingSecondLayout.Init(boxer);
        }

        public override void HighlightSelectable()
        {
        }

        private void ChangePreset(int dir)
        {
            if (App.TutorialManager.IsOpen) return;

            // Clamped, not wrapped: with 3 presets, moving up from 0 stays at 0 and plays no
            // sound, but the highlight is still stored again.
            int newIndex = Mathf.Clamp(presetIndex + dir, 0, presetItems.Length - 1);
            if (newIndex != presetIndex)
            {
                presetIndex = newIndex;
                App.AudioManager.PlaySfx("UI select 2", 0.7f);
            }
            HighlightPreset();
        }

        private void HighlightPreset()
        {
            App.InputManager.StoreSelection(presetItems[presetIndex].gameObject);
        }

        private static Training CopyTraining(Training training)
        {
            // Builds a new Training from the workout, then copies the three increase and decrease
            // fields onto it.
            return new Training(training.workout)
            {
                majorIncrease = training.majorIncrease,
                minorIncrease = training.minorIncrease,
                minorDecrease = training.minorDecrease,
            };
        }
    }
}
