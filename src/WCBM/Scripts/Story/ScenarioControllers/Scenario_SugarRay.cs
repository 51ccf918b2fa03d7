/*
 * Runs the Sugar Ray story's scripted actions as the dialogue reaches them. Each action arrives as
 * a '|'-separated identifier, and only its first segment picks a case. Cases rename or recruit
 * boxers, shift the first owned boxer's stats and reputation, book fights at fixed day offsets,
 * store a target day for waiting, or unlock the boxer and grant an achievement. Stat changes go
 * through ChangeStats, which scales each attribute by a random percentage. Scene advance is gated
 * only by the base class's elapsed-days check.
 */
using System;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class Scenario_SugarRay : ScenarioController
    {
        /// <summary>
        /// Re-read from GameData on every access, so it always refers to whichever boxer is first
        /// in the owned list at that moment, not to a cached instance.
        /// </summary>
        Boxer boxer => GameData.GetOwnedBoxers()[0];

        public Scenario_SugarRay(StorySceneController controller) : base(controller)
        {
        }

        public override void CheckActionIdentifiers(StoryDialogueSO currentScene)
        {
            base.CheckActionIdentifiers(currentScene);

            // Only index 0 is used; any segments after the first '|' are ignored by this
            // controller.
            string[] identifiersSplit = StoryManager.ActionIdentifier.Split('|');

            string identifierType = "";
            if (identifiersSplit[0] != null)
                identifierType = identifiersSplit[0];

            switch (identifierType)
            {
                case "Recruit_Walker":
                    // The HasBoxer guard stops a replayed action from adding a second Walker to
                    // the roster.
                    if (!HasBoxer("Walker"))
                    {
                        var walker = App.BoxersManager.GenerateBoxer(BoxerTier.Gold, "Walker", "Smith Jr.", false, false, true, false);
                        GameData.AddBoxer(walker);

                        // Called after AddBoxer, so the new boxer is already owned when its
                        // facilities rank is set.
                        SetFacilitiesRank(walker);
                    }
                    break;
                case "Ray_Robinson":
                    // Renames the first owned boxer, then saves at once so the new name persists;
                    // the Unlock_Boxer case later looks up "Sugar Ray" by this name.
                    boxer.SetName("Ray");
                    boxer.SetSurName("Robinson");
                    GameData.Save();
                    break;
                case "Sugar_Ray":
                    boxer.SetName("Sugar Ray");
                    boxer.SetSurName("Robinson");
                    GameData.Save();
                    break;
                case "Wait_7_Days":
                    // Stores an absolute day count rather than a relative one; for example, if
                    // today is elapsed day 100, 107 is stored. Every wait case here writes the
                    // same "Wait_X_Days" key, so the most recent wait replaces any earlier one.
                    var current7DaysDate = GameData.GetCurrentDate() + 7;
                    GameData.SetScenarioData("Wait_X_Days", current7DaysDate.elapsedDays);
                    break;
                case "Wait_30_Days":
                    var current30DaysDate = GameData.GetCurrentDate() + 30;
                    GameData.SetScenarioData("Wait_X_Days", current30DaysDate.elapsedDays);
                    break;
                case "Wait_Next_Fight":
                    // When no tournament is scheduled, nothing is stored and the dialogue is left
                    // playing.
                    if (GameData.TryGetNextTournament(out var fightDate))
                    {
                        // TimeSpan.Days drops any partial day; for example, with the fight on day
                        // 130 and today on day 100, diffDays.Days is 30 and day 130 is stored as
                        // the wait target.
                        var diffDays = fightDate.ToDateTime() - GameData.GetCurrentDate().ToDateTime();
                        var currentFightDate = GameData.GetCurrentDate() + diffDays.Days;

                        GameData.SetScenarioData("Wait_X_Days", currentFightDate.elapsedDays);

                        // Highlights the current layout and pauses the dialogue so the player can
                        // act in the normal game until the stored day arrives.
                        App.GameManager.CurrentSceneController?.CurrentLayout?.HighlightSelectable();
                        StoryManager.SetDialoguePlaying(false);
                    }
                    break;
                case "Increase_Stats":
                    // The snapshot is taken before any attribute changes, so it holds the
                    // pre-change values; the flag is set right after it, before the changes.
                    boxer.StorePreviousData();
                    boxer.DontOverridePreviousStats = true;
                    // With the default bounds, each attribute grows by a random 10–20% of its
                    // current value.
                    ChangeStats(BoxerAttributes.Strength, true);
                    ChangeStats(BoxerAttributes.Speed, true);
                    ChangeStats(BoxerAttributes.Accuracy, true);
                    ChangeStats(BoxerAttributes.Technique, true);
                    ChangeStats(BoxerAttributes.Endurance, true);
                    ChangeStats(BoxerAttributes.Blocking, true);
                    ChangeStats(BoxerAttributes.Footwork, true);

                    boxer.UpdatePreviousReputation();
                    // The reputation baseline is updated before the +50 is added, so the stored
                    // previous reputation excludes this gain.
                    boxer.AddReputation(50);
                    break;
                case "Reduce_Stats_10_Percent":
                    boxer.StorePreviousData();
                    boxer.DontOverridePreviousStats = true;
                    // Each attribute loses a random 5–10% of its current value.
                    ChangeStats(BoxerAttributes.Strength, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Speed, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Accuracy, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Technique, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Endurance, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Blocking, false, 0.05f, 0.1f);
                    ChangeStats(BoxerAttributes.Footwork, false, 0.05f, 0.1f);

                    boxer.UpdatePreviousReputation();
                    boxer.AddReputation(25);
                    // After the stat loss, the boxer's tier is set to Silver.
                    boxer.SetBoxerRank(BoxerTier.Silver, true);
                    break;
                case "Reduce_Stats_12_Percent":
                    boxer.StorePreviousData();
                    boxer.DontOverridePreviousStats = true;
                    // Uses a 7–12% loss on six attributes; Footwork is not changed in this case.
                    ChangeStats(BoxerAttributes.Strength, false, 0.07f, 0.12f);
                    ChangeStats(BoxerAttributes.Speed, false, 0.07f, 0.12f);
                    ChangeStats(BoxerAttributes.Accuracy, false, 0.07f, 0.12f);
                    ChangeStats(BoxerAttributes.Technique, false, 0.07f, 0.12f);
                    ChangeStats(BoxerAttributes.Endurance, false, 0.07f, 0.12f);
                    ChangeStats(BoxerAttributes.Blocking, false, 0.07f, 0.12f);

                    boxer.UpdatePreviousReputation();
                    boxer.AddReputation(25);
                    boxer.SetBoxerRank(BoxerTier.Silver, true);
                    break;
                case "Book_2_Fights":
                    // Books two local matches 21 and 42 days out, numbered 1 and 2. Only the first
                    // booking passes true for both of the flag arguments that follow the count.
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, true, "", 1);
                    BookFight(42, 0, FightType.LocalMatch, true, 2, false, false, "", 2);
                    break;

                case "Book_3_Fights":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, true, "", 1);
                    BookFight(42, 0, FightType.LocalMatch, true, 2, false, false, "", 2);
                    BookFight(63, 0, FightType.LocalMatch, true, 2, false, false, "", 3);
                    break;

                case "Book_4_Tournaments":
                    int daysToMatch = 0;
                    var nextDate = GameData.GetCurrentDate();
                    // Steps forward one day at a time until the date's Day is a multiple of 7. For
                    // example, Day 10 gives daysToMatch 4 (Day 14), and a Day that is already a
                    // multiple of 7 gives 0.
                    while (nextDate.Day % 7 != 0)
                    {
                        daysToMatch++;
                        nextDate = GameData.GetCurrentDate() + daysToMatch;
                    }

                    // The first tournament is on that aligned day, and the next three follow every
                    // 21 days after it.
                    BookFight(daysToMatch, 0, FightType.WeeklyTournament, true, 2, true, true, "", 1);
                    BookFight(daysToMatch + 21, 0, FightType.WeeklyTournament, true, 2, false, false, "", 2);
                    BookFight(daysToMatch + 42, 0, FightType.WeeklyTournament, true, 2, false, false, "", 3);
                    BookFight(daysToMatch + 63, 0, FightType.WeeklyTournament, true, 2, false, false, "", 4);
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Schedule_Title_Shot":
                    BookFight(21, 0, FightType.ChallengerTournament, true, 2, true, false, "Title Shot", 1);
                    break;
                case "Schedule_Tournament":
                    BookFight(0, 0, FightType.WeeklyTournament, true, 2, true, false, "", 1);
                    break;
                case "Schedule_Championship":
                    BookFight(0, 0, FightType.ChallengerTournament, true, 2, true, false, "Championship", 1);
                    break;
                case "Schedule_Championship_21_Days":
                    BookFight(21, 0, FightType.ChallengerTournament, true, 2, true, false, "Championship", 1);
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Fight_Tim_Brell":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Fight_Sugar":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Unlock_Boxer":
                    // The unlock is written to PlayerPrefs, which lives apart from GameData, so it
                    // is kept even if the story save is discarded.
                    PlayerPrefs.SetInt("UNLOCK_SUGARRAY", 1);

                    try
                    {
                        // First throws when no owned boxer's name contains "Sugar Ray", for
                        // example if the Sugar_Ray rename never ran. The catch then moves on to
                        // the next scene instead of showing the unlock.
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Sugar Ray")));
                    }
                    catch (Exception)
                    {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Too Sweet").SetProgressIfHigher(1);
                    break;
            }
        }

        /// <summary>
        /// Depends only on the base class's elapsed-days check; the scene argument is not used.
        /// </summary>
        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene)
        {
            if (CheckElapsedDays())
                return true;

            return false;
        }

        /// <summary>
        /// Adds a signed fraction of the stat's current value. For example, a stat of 50 with a
        /// 0.15 increase becomes 57.5, and with a 0.08 decrease it becomes 46.
        /// UnityEngine.Random.Range with floats can return both min and max.
        /// </summary>
        void ChangeStats(BoxerAttributes attribute, bool increase, float min = 0.1f, float max = 0.2f)
        {
            var currentValue = boxer.GetStatValueByBoxerAttributes(attribute);
            var percentage = UnityEngine.Random.Range(min, max);
            percentage *= increase ? 1f : -1f;

            var valueToAdd = percentage * currentValue;

            boxer.SetStatValueByBoxerAttributes(attribute, currentValue + valueToAdd);
        }
    }
}
