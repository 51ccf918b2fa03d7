/*
 * Runs the end-of-day sequence that moves the game forward by one or more days.
 * StartClockTransition stores the scene controller and the day count, blocks input, updates
 * tutorial flags and boxers' days without training, then plays the intro animation.
 * OnFinishedIntro, OnFinishedDate and OnFinishedOut continue the sequence stage by stage and read
 * the stored fields, so StartClockTransition must run first. DayClosure does the game-state work
 * once per skipped day: it applies each owned boxer's scheduled workout, shifts the weekly
 * schedule left and advances the date. OnFinishedOut starts the new day and unblocks input.
 */
using TMPro;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static wcbm.LocalizationManager;

namespace wcbm
{
    /**
     *  This class manages the logic for the transition between ending a day and the next.
     */
    public class ClockOutTransition : MonoBehaviour
    {
        /// <summary>
        /// Set by StartClockTransition and used by the later callbacks to schedule animations and
        /// start the next day.
        /// </summary>
        private OfficeSceneController sceneController;
        /// <summary>
        /// Animator state names for the intro, date and out stages, played in that order through
        /// clockOutAnim.
        /// </summary>
        [SerializeField] private string introAnim;
        [SerializeField] private string dateAnim;
        [SerializeField] private string outAnim;
        [SerializeField] private Animator clockOutAnim;

        [SerializeField] private TMP_Text monthYearText;
        [SerializeField] private TMP_Text weekDayText;
        [Header("VISUAL RELATED")]
        [SerializeField] private GameObject comingFromFightCover;
        
        /// <summary>
        /// Number of days this clock-out skips; DayClosure repeats its per-day work this many
        /// times.
        /// </summary>
        private int daysAmount;

        public void StartClockTransition(OfficeSceneController controller, int days)
        {
            _ = GameData.GetCurrentDate().Month;
            
            sceneController = controller;
            sceneController.isCurrentlyClockingOut = true;
            // Input stays blocked until OnFinishedOut clears this flag.
            App.InputManager.BlockInputManagerUpdate = true;

            daysAmount = days;
            App.InputManager.ClearSelection();
            
            //PLAY Opening cinematic
            gameObject.SetActive(true);
            clockOutAnim.Play(introAnim);

            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                // Because this is an else-if chain, at most one of these two flags is set per
                // call: the first clock-out sets "Clocked On Tuesday Finished", and only a later
                // one can set "Booked on Friday 2".
                if (!GameData.GetTutorialCompleted("Clocked On Tuesday Finished"))
                {
                    GameData.SetTutorialCompleted("Clocked On Tuesday Finished", true);
                }
                else if (GameData.GetTutorialCompleted("Booked on Friday") &&
                         !GameData.GetTutorialCompleted("Booked on Friday 2"))
                {
                    GameData.SetTutorialCompleted("Booked on Friday 2", true);
                }

                // Checked separately from the chain above, so AfterBookingFriday is set on any
                // non-story clock-out once "Booked on Friday" is done.
                if (GameData.GetTutorialCompleted("Booked on Friday"))
                {
                    if (!GameData.GetTutorialCompleted(TutorialType.AfterBookingFriday.ToString()))
                    {
                        GameData.SetTutorialCompleted(TutorialType.AfterBookingFriday.ToString(), true);
                    }
                }
            }
            //Track days without training per boxer
            var boxers = GameData.GetOwnedBoxers();
            // The whole span is added in one call per boxer, before DayClosure advances the date.
            foreach (var boxer in boxers)
            {
                boxer.AddDaysWithoutTraining(daysAmount);
            }
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                // This save happens before DayClosure runs, so it holds the date from before the
                // skip.
                GameData.Save();
            }
            //StoryMode check
            if (StoryManager.GetActionIdentifier("Clock_Out"))
            {
                StoryManager.PlayNextScene();
            }

            GameData.DaysToClockOut = 0;
        }

        public void OnFinishedIntro()
        {
             // The date animation is delayed by 1 while DayClosure runs at once, so the date texts
             // are already filled when dateAnim plays.
             sceneController.Scheduler(() =>
             {
                clockOutAnim.Play(dateAnim);
            },1f);
            DayClosure();
        }

        public void OnFinishedDate()
        {
            sceneController.Scheduler(() =>
            {
                clockOutAnim.Play(outAnim);
            },2f);
        }

        public void OnFinishedOut()
        {
            comingFromFightCover.SetActive(false);
            sceneController.StartNewDay();
            sceneController.isCurrentlyClockingOut = false;
            App.InputManager.BlockInputManagerUpdate = false;
            
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// If daysAmount is 0, no training or date change happens, but the achievement checks,
        /// ShowDate and OnDailyReset(0) still run.
        /// </summary>
        private void DayClosure()
        {
            //Save prev boxers' stats for progress tracking
            StoreBoxerData();
            // The snapshot above is taken once, so progress compares against the stats from before
            // the first skipped day.
            for (int i = 0; i < daysAmount; i++)
            {
                //Process Boxers' Trainings
                TrainingGains();
                //Move Date
                GameData.AdvanceOneDay();
                //Reset Daily Events data
                if(DailyEventManager.AGoodNightsSleep.IsActive())
                    DailyEventManager.AGoodNightsSleep.ResetSavedData();
                if(DailyEventManager.ExcellentWeatherConditions.IsActive())
                    DailyEventManager.ExcellentWeatherConditions.ResetSavedData();
                if(DailyEventManager.CommunityRecognition.IsActive())
                    DailyEventManager.CommunityRecognition.ResetSavedData();
            }
            // Tracks total days played, for example 130 current elapsed days minus 100 at start
            // gives 30.
            AchievementsManager.GetAchievement("Anniversary").SetProgressIfHigher(GameData.GetCurrentDate().GetElapsedDays - GameData.StartDate.GetElapsedDays);
            // Counts only when a single clock-out skips a week or more.
            if (daysAmount >= 7)
            {
                AchievementsManager.GetAchievement("Time Traveling").SetProgressIfHigher(1);
            }
            
            ShowDate();
            DailyEventManager.OnDailyReset(daysAmount);
        }

        private void TrainingGains()
        {
            var boxers = GameData.GetOwnedBoxers();
            for (var b = 0; b < boxers.Count; b++)
            {
                Boxer boxer = boxers[b];
                boxer.SetTreatment(false);
                boxer.SetTherapy(false);
                
                // Slot 0 holds today's workout; a null entry is treated as a rest day.
                Training currentTraining = boxer.GetScheduledTrainings()[0];
                if (currentTraining == null || currentTraining.workout == WorkoutType.RestDay)
                {
                    //--REST DAY
                    ExecuteRestDay(boxer);
                }
                else if (currentTraining.workout == WorkoutType.SkillTraining)
                {
                    // Skill training finishes when tomorrow's slot, index 1, holds a different
                    // workout.
                    bool lastDay = boxer.GetScheduledTrainings()[1].workout != WorkoutType.SkillTraining;
                    SkillTrainingGains(boxer, lastDay);
                }
                else if (currentTraining != null && currentTraining.workout != WorkoutType.FightDay && !DailyEventManager.ApocalypticWeather.IsActive())
                {
                    //STAT TRAININGS
                    StatsTrainingGains(boxer, currentTraining);
                }
                else if (DailyEventManager.ApocalypticWeather.IsActive())
                {
                    ExecuteRestDay(boxer);
                }


                //Prepare next day's workout
                Training[] currentTrainings = boxer.GetScheduledTrainings();

                //Move elements left
                Training[] nextTrainings = new Training[7];
                // Drops today's entry; for example [A,B,C,D,E,F,G] becomes [B,C,D,E,F,G,Rest],
                // since the emptied last slot is filled below.
                Array.Copy(currentTrainings, 1, nextTrainings, 0, currentTrainings.Length - 1);
                for (int i = 0; i < nextTrainings.Length; i++)
                {
                    if (nextTrainings[i] == null)
                    {
                        nextTrainings[i] = new Training(WorkoutType.RestDay);
                    }
                }

                //Add FightDay where necessary
                LocalDate nextWeekDate = GameData.GetCurrentDate() + 7;
                if (GameData.GetCalendar().Any(c =>
                        c.date == nextWeekDate && c.calendarEvent == CalendarEventType.FightEvent &&
                        c.fight.scheduledBoxerId == boxer.GetId()))
                {
                    nextTrainings[6] = new Training(WorkoutType.FightDay);
                }

                boxer.SetTrainingsSchedule(nextTrainings);
                boxer.CheckTraining();
            }

            // Runs once per processed day, after every boxer has been handled.
            if (DailyEventManager.ApocalypticWeather.IsActive())
                DailyEventManager.ApocalypticWeather.OnDailyReset(1);
        }

        private static void ExecuteRestDay(Boxer boxer)
        {
            // Energy and stress both change by the rest constants, and workout sessions are set
            // back to 1.
            boxer.AddEnergy(App.GameManager.ENERGY_GAIN_PER_REST);
            boxer.AddStress(App.GameManager.STRESS_REDUCE_PER_REST);
            boxer.SetWorkoutSessions(1);
        }

        private void SkillTrainingGains(Boxer boxer, bool lastDay)
        {
            // On the last day, the in-progress skill becomes innate, is logged in GameData and is
            // cleared; the energy change below applies on every skill day.
            if (lastDay)
            {
                //Get skill, set learned and unassign
                var skillInProgress = boxer.GetSkillInProgress();
                boxer.AddInnateSkills(skillInProgress);
                AchievementsManager.GetAchievement("Tricks of the Trade").SetProgressIfHigher(1);
                GameData.AddLearnedSkill(boxer.GetName(), boxer.GetSurName(), skillInProgress.GetSkillName(), skillInProgress.GetDescription());
                boxer.SetSkillInProgress(null);
                // Progress is the boxer's innate skill count after the new skill is added.
                AchievementsManager.GetAchievement("Three of a Kind").SetProgressIfHigher(boxer.GetInnateSkills().Count);
            }

            boxer.AddEnergy(App.GameManager.ENERGY_DECREASE_PER_SKILL);
        }

        private void StatsTrainingGains(Boxer boxer, Training currentTraining)
        {
            float multiplier = boxer.CalculateStatGains();
            
            Trainer.ApplyTrainingEffects(boxer, currentTraining, multiplier);
            // New workouts can only be unlocked while stress is below 100.
            if (boxer.GetStress() < 100)
            {
                WorkoutType unlocked = App.BoxersManager.HasUnlockedTraining(boxer, currentTraining.workout);
                // HasUnlockedTraining returns RestDay to mean nothing new was unlocked.
                if (unlocked != WorkoutType.RestDay)
                {
                    // The workout id is appended to the available list and the list is sorted
                    // whenever an unlock is reported. The boxer record and the GameData entry are
                    // added only the first time.
                    List<int> training = boxer.GetAvailableWorkouts();
                    training.Add((int) unlocked);
                    training.Sort();
                    boxer.SetAvailableWorkouts(training);
                    var n = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == unlocked);
                    // The name is empty when no stats training matches the unlocked type.
                    var name = n != null ? n.trainingName : "";
                    var unlockedTraining = new UnlockedTraining(boxer.GetFullName(), name, unlocked);
                    if (!boxer.HasUnlockedWorkout(unlocked))
                    {
                        boxer.AddUnlockedWorkout(unlocked);
                        GameData.AddUnlockedTraining(unlockedTraining);
                    }
                }
            }
        }

        private void StoreBoxerData()
        {
            var boxers = GameData.GetOwnedBoxers();
            for (var b = 0; b < boxers.Count; b++)
            {
                // The flag skips exactly one snapshot; it is cleared so the next closure stores
                // data again.
                if (boxers[b].DontOverridePreviousStats)
                {
                    boxers[b].DontOverridePreviousStats = false;
                    continue;
                }

                boxers[b].StorePreviousData();
            }
        }
        
        //UI
        private void ShowDate()
        {
            LocalDate currentDate = GameData.GetCurrentDate();
            // With no current date, the texts keep their previous values.
            if (currentDate == null) return;
            
            // Abbreviated month name in the culture from LocalizationManager, then passed through
            // RealtimeTextLocalization.
            string month = currentDate.ToDateTime().ToString("MMM", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo()));
            month = RealtimeTextLocalization(month);
            
            // The month, the localized word for year and the year number, all uppercased.
            monthYearText.text = (month + " " + RealtimeTextLocalization("Year") + " " + currentDate.Year).ToUpper();
            // Week number and day of week come straight from the LocalDate fields.
            weekDayText.text = $"{RealtimeTextLocalization("WEEK")} {currentDate.Week}, {RealtimeTextLocalization("DAY")} {currentDate.DayOfWeek}";
        }
    }
}
