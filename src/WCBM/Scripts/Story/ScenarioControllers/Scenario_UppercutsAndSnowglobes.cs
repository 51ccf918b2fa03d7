/*
 * Runs the Uppercuts and Snowglobes story. The usual action switch recruits Sid, books fights,
 * sets a 21-day wait, sets Sid's stats, clears the calendar before a final championship, and
 * unlocks the boxer and grants an achievement. It also overrides CheckDialogueBranches, which
 * picks the next dialogue branch from a stored "Reiner" score or from the first owned boxer's last
 * fight result. Its ChangeStats sets a stat to a random value instead of scaling the current one.
 */
using System;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class Scenario_UppercutsAndSnowglobes : ScenarioController
    {
        /// <summary>
        /// Matched by exact name "Sid" and re-read on each access; FirstOrDefault yields null if
        /// Sid is not owned.
        /// </summary>
        Boxer boxer => GameData.GetOwnedBoxers().FirstOrDefault(boxer => boxer.GetName() == "Sid");
        public Scenario_UppercutsAndSnowglobes(StorySceneController controller) : base(controller)
        {
        }

        public override void CheckActionIdentifiers(StoryDialogueSO currentScene)
        {
            base.CheckActionIdentifiers(currentScene);

            string[] identifiersSplit = StoryManager.ActionIdentifier.Split('|');

            string identifierType = "";
            if (identifiersSplit[0] != null)
                identifierType = identifiersSplit[0];

            switch (identifierType)
            {
                case "Recruit_Sid":
                    if (!HasBoxer("Sid"))
                    {
                        var sid = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Sid", "", false, false, true, false);
                        GameData.AddBoxer(sid);
                        SetFacilitiesRank(sid);
                    }
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Wait_21_Days":
                    var date = GameData.GetCurrentDate() + 21;
                    GameData.SetScenarioData("Wait_X_Days", date.elapsedDays);
                    break;
                case "Increase_Stats":
                    // With the default bounds, each call sets the stat to a random value from 40
                    // to 80, whatever its current value was.
                    ChangeStats(BoxerAttributes.Strength, true);
                    ChangeStats(BoxerAttributes.Speed, true);
                    ChangeStats(BoxerAttributes.Accuracy, true);
                    ChangeStats(BoxerAttributes.Technique, true);
                    ChangeStats(BoxerAttributes.Endurance, true);
                    ChangeStats(BoxerAttributes.Blocking, true);
                    ChangeStats(BoxerAttributes.Footwork, true);

                    boxer.AddReputation(50);
                    break;
                case "Schedule_Qualifier":
                    // Books a challenger tournament only 6 days out.
                    BookFight(6, 0, FightType.ChallengerTournament, true, 2, true, false, "", 1);
                    break;
                case "Final_Tournament":
                    // Every calendar event is removed, story fights included, before the
                    // championship is booked 21 days later.
                    var events = GameData.GetCalendar().ToArray();
                    if (events != null)
                    {
                        for (int i = events.Count() - 1; i >= 0; i--)
                        {
                            GameData.RemoveCalendarEvent(events[i]);
                        }
                    }

                    BookFight(21, 0, FightType.Championship, true, 5, true, false, "Championship", 1);
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_SID", 1);

                    try
                    {
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Sid")));
                    }
                    catch (Exception)
                    {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("On the Razor's Edge").SetProgressIfHigher(1);
                    break;
            }
        }

        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene)
        {
            if (CheckElapsedDays())
                return true;

            return false;
        }

        public override void CheckDialogueBranches(StoryDialogueSO currentScene)
        {
            // Branches on the scene's own ActionIdentifier, not on StoryManager's.
            switch (currentScene.ActionIdentifier)
            {
                case "Uppercuts_And_Snowglobes":
                    // A score of 5 or more goes to branch 0, 0 to 4 goes to branch 2, and a
                    // negative score goes to branch 1. For example, a score of 3 plays branch 2.
                    if (GameData.GetScenarioData("Reiner") >= 5)
                    {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    }
                    else if (GameData.GetScenarioData("Reiner") >= 0)
                    {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[2]);
                    }
                    else
                    {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                case "Check_Fight_Result":
                    // Only Loser selects branch 0; any other result of the first owned boxer's
                    // last match plays branch 1.
                    if (GameData.GetOwnedBoxers()[0].GetLastMatchResults().fightResult == FightResult.Loser)
                    {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    }
                    else
                    {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Multiplies a random value in [min, max] by -1 when increase is false, and sets the stat
        /// to the result.
        /// </summary>
        void ChangeStats(BoxerAttributes attribute, bool increase, float min = 40, float max = 80)
        {
            boxer.SetStatValueByBoxerAttributes(attribute, UnityEngine.Random.Range(min, max) * (increase ? 1 : -1));
        }
    }
}
