/*
 * Runs the Teddy story's actions, with the case chosen by the first '|'-separated segment of the
 * current action identifier. The cases recruit and remove boxers and book fights at fixed day
 * offsets. Others record scenario flags such as Teddy's age, the White House location and the
 * disabling of tournaments. Some clear non-story events from the calendar or unload the fight
 * scene, and the last unlock the boxer and grant an achievement. Scene advance waits only on the
 * base class's elapsed-days check.
 */
using System;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class Scenario_Teddy : ScenarioController
    {
        public Scenario_Teddy(StorySceneController controller) : base(controller)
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
                case "Recruit_Teddy_And_William":
                    // Each recruit is guarded separately, so a replay adds only the boxer that is
                    // missing; only Teddy gets a facilities rank.
                    if (!HasBoxer("Teddy"))
                    {
                        var teddy = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Teddy", "Roosevelt", false, false, true, false);
                        GameData.AddBoxer(teddy);
                        SetFacilitiesRank(teddy);
                    }

                    if (!HasBoxer("William"))
                    {
                        var william = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "William", "", false, false, true, false);
                        GameData.AddBoxer(william);
                    }
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Remove_William":
                    if (HasBoxer("William"))
                    {
                        // Removes the first owned boxer whose name contains "William", not only an
                        // exact match.
                        var boxer = GameData.GetOwnedBoxers().First(b => b.GetName().Contains("William"));
                        GameData.RemoveBoxer(boxer);
                    }
                    break;
                case "Schedule_Qualifier":
                    BookFight(21, 0, FightType.Qualifier, true, 2, true, false, "", 1);
                    break;
                case "Book_4_Tournaments":
                    BookFight(14, 0, FightType.WeeklyTournament, true, 2, true, true, "", 1);
                    BookFight(28, 0, FightType.WeeklyTournament, true, 2, false, false, "", 2);
                    BookFight(42, 0, FightType.WeeklyTournament, true, 2, false, false, "", 3);
                    BookFight(56, 0, FightType.WeeklyTournament, true, 2, false, false, "", 4);
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 6, true, false, "", 1);
                    break;
                case "Wait_21_Days":
                    var current = GameData.GetCurrentDate() + 21;
                    GameData.SetScenarioData("Wait_X_Days", current.elapsedDays);
                    break;
                case "Set_Age_Young":
                    // Age is stored as a code: 0 for young, 1 for middle and 2 for old.
                    GameData.SetScenarioData("Teddy_Age", 0);
                    break;
                case "Set_Age_Middle":
                    GameData.SetScenarioData("Teddy_Age", 1);
                    break;
                case "Set_Age_Old":
                    GameData.SetScenarioData("Teddy_Age", 2);
                    break;
                case "Set_Location_WhiteHouse":
                    GameData.SetScenarioData("In_White_House", 1);
                    break;
                case "Book_4_WhiteHouse":
                    BookFight(14, 0, FightType.LocalMatch, true, 6, true, true, "", 1);
                    BookFight(28, 0, FightType.LocalMatch, true, 6, false, false, "", 2);
                    break;
                case "Book_1_WhiteHouse":
                    BookFight(21, 0, FightType.LocalMatch, true, 6, true, false, "", 1);
                    break;
                case "Unload_FightScene":
                    // Runs only while the fight scene is loaded. The music is stopped before the
                    // scene unloads, and story music resumes afterward at 0.7.
                    if (App.GameManager.CurrentScene == SceneName.Fight.ToString())
                    {
                        App.AudioManager.StopMusic(0);
                        App.GameManager.UnloadScene(App.GameManager.CurrentScene);
                        App.AudioManager.PlayMusic(MusicType.Story, 0.7f, 0.7f);
                    }
                    break;
                case "Disable_Tournaments":
                    // The flag is stored before the calendar cleanup, so it is set even when no
                    // event is removed.
                    GameData.SetScenarioData("Disable_Tournaments", 1);

                    // ToArray copies the matching events, so removing them from the calendar does
                    // not change the sequence being looped over; the loop walks the copy from last
                    // to first.
                    var tournaments = GameData.GetCalendar().Where(cal => !cal.fight.isStoryMode).ToArray();
                    if (tournaments != null)
                    {
                        for (int i = tournaments.Count() - 1; i >= 0; i--)
                        {
                            GameData.RemoveCalendarEvent(tournaments[i]);
                        }
                    }
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_TEDDY", 1);
                    try
                    {
                        // First throws when no owned boxer's name contains "Teddy", and the catch
                        // then skips to the next scene.
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Teddy")));
                    }
                    catch (Exception)
                    {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Bull Moose").SetProgressIfHigher(1);
                    break;
            }
        }

        /// <summary>
        /// Advances only when the base elapsed-days check passes.
        /// </summary>
        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene)
        {
            if (CheckElapsedDays())
                return true;

            return false;
        }
    }
}
