/*
 * Runs the story actions for this scenario. Each dialogue scene's action identifier is matched to
 * steps that recruit, rename or release boxers, book fights, wait days, clear today's calendar
 * events, unlock a boxer or grant an achievement. CheckNextSceneConditions lets the story advance
 * once CheckElapsedDays reports true. CheckDialogueBranches reads the last fight result of Dick or
 * Jackson and picks one of the scene's two dialogue branches.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm {
    public class Scenario_Becoming : ScenarioController {
        public Scenario_Becoming(StorySceneController controller) : base(controller) {

        }

        /// <summary>
        /// Runs the base handling first, then acts on the text before the first '|' of
        /// StoryManager.ActionIdentifier. For example, "Book_Fight|extra" gives "Book_Fight", and
        /// an identifier with no '|' is used whole. Unknown actions do nothing.
        /// </summary>
        public override void CheckActionIdentifiers(StoryDialogueSO currentScene) {
            base.CheckActionIdentifiers(currentScene);
            var identifier = StoryManager.ActionIdentifier.Split('|');
            string action = "";
            if (identifier[0] != null) { action = identifier[0]; }

            switch (action) {
                case "Recruit_Jackson_And_Roach":
                    // The HasBoxer guards keep a replayed action from adding a second Jackson or
                    // Roach. Only Jackson gets SetFacilitiesRank.
                    if (!HasBoxer("Jackson")) {
                        var boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Jackson", "Boyer");
                        GameData.AddBoxer(boxer);
                        SetFacilitiesRank(boxer);
                    }
                    if (!HasBoxer("Roach")) {
                        GameData.AddBoxer(App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Roach"));
                    }
                    break;
                case "Recruit_DickSpencer":
                    GameData.AddBoxer(App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Dick", "Spencer"));
                    break;
                case "Remove_Roach":
                    if (HasBoxer("Roach")) {
                        // First needs an owned boxer whose name contains "Roach". The HasBoxer
                        // check just above guards that case.
                        GameData.TurnOwnedBoxerToRival(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Roach")));
                    }
                    break;
                case "Recruit_VicBladeson":
                    if (HasBoxer("Dick")) {
                        var boxer = GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Dick"));
                        boxer.SetName("Vic");
                        boxer.SetSurName("Bladeson");
                    }
                    // Booked with 0 days, like the Fight_Now cases. It only happens if
                    // GetBoxerIndex finds Jackson.
                    CheckBookFight("Jackson", 0, FightType.LocalMatch, 3);
                    break;
                case "Wait_1_Day":
                    // Each wait case passes a fixed count to WaitNextDays. For example,
                    // Wait_7_Days passes 6.
                    WaitNextDays(0);
                    break;
                case "Wait_3_Days":
                    WaitNextDays(2);
                    break;
                case "Wait_7_Days":
                    WaitNextDays(6);
                    break;
                case "Wait_14_Days":
                    WaitNextDays(13);
                    break;
                case "Wait_21_Days":
                    WaitNextDays(21);
                    break;
                case "Book_Fight":
                    BookFight(7, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Book_2_Fights":
                    // Two bookings at 21 and 42 days, both for boxer index 0. Dialogue playback is
                    // then stopped through SetDialoguePlaying(false).
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, true);
                    BookFight(42, 0, FightType.LocalMatch, true, 2, false, false, "", 2);
                    StoryManager.SetDialoguePlaying(false);
                    break;
                case "Book_Fight_and_Tournament":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, true);
                    BookFight(42, 0, FightType.WeeklyTournament, true, 2, false, false, "", 2);
                    StoryManager.SetDialoguePlaying(false);
                    break;
                case "Book_Dick_Fight":
                    // GetBoxerIndex("Dick") is passed straight to BookFight without the
                    // non-negative check that CheckBookFight applies.
                    BookFight(21, GetBoxerIndex("Dick"), FightType.LocalMatch, true, 2, true);
                    break;
                case "Book_Dick_2_Fights":
                    BookFight(21, GetBoxerIndex("Dick"), FightType.LocalMatch, true, 2, true, true);
                    BookFight(42, GetBoxerIndex("Dick"), FightType.LocalMatch, true, 2, false, false, "", 2);
                    break;
                case "Fight_Now_Dick":
                    CheckBookFight("Dick", 0, FightType.LocalMatch, 3, true);
                    break;
                case "Schedule_Fight_Dick":
                    CheckBookFight("Dick", 21, FightType.LocalMatch, 3, true);
                    break;
                case "Schedule_Tournament_Dick":
                    CheckBookFight("Dick", 21, FightType.WeeklyTournament, 3, true);
                    break;
                case "Fight_Now_Jackson":
                    CheckBookFight("Jackson", 0, FightType.LocalMatch, 3, true);
                    break;
                case "Schedule_Fight_Jackson":
                    CheckBookFight("Jackson", 21, FightType.LocalMatch, 3, true);
                    break;
                case "Schedule_Tournament_Jackson":
                    CheckBookFight("Jackson", 21, FightType.WeeklyTournament, 3, true);
                    break;
                case "Remove_Event_For_Story_Flow":
                    var today = GameData.GetCurrentDate();
                    // ToArray takes a snapshot of today's events first, so removing them from the
                    // calendar does not disturb the Where query while it enumerates.
                    CalendarEvent[] allEvents = GameData.GetCalendar().Where(cal => cal.date == today).ToArray();
                    if (allEvents != null) {
                        for (int i = allEvents.Count() - 1; i >= 0; i--) {
                            GameData.RemoveCalendarEvent(allEvents[i]);
                        }
                    }
                    break;
                case "Unlock_Boxer":
                    // The unlock flag is stored before the lookup, so it persists even if no owned
                    // boxer name contains "Dick". In that case First throws, and the catch simply
                    // advances to the next scene.
                    PlayerPrefs.SetInt("UNLOCK_DICK", 1);
                    try {
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Dick")));
                    } catch (System.Exception) {
                        StoryManager.PlayNextScene();
                    }

                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("In Theory").SetProgressIfHigher(1);
                    break;
                default:
                    break;
            }
        }

        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene) {
            // Returns the result of CheckElapsedDays unchanged.
            if (CheckElapsedDays()) {
                return true;
            }
            return false;
        }

        public override void CheckDialogueBranches(StoryDialogueSO currentScene) {
            // Loser is the default, so an unrecognised identifier always takes branch 0.
            FightResult fightResult = FightResult.Loser;
            switch (currentScene.ActionIdentifier) {
                case "Check_Dick_Fight_Result":
                    // The match here is exact equality on the name, unlike the Contains lookups
                    // used for actions. A boxer with exactly this name must be owned for
                    // GetLastMatchResults to be reached.
                    fightResult = GameData.GetOwnedBoxers().FirstOrDefault(dick => dick.GetName() == "Dick").GetLastMatchResults().fightResult;
                    break;
                case "Check_Jackson_Fight_Result":
                    fightResult = GameData.GetOwnedBoxers().FirstOrDefault(boxer => boxer.GetName() == "Jackson").GetLastMatchResults().fightResult;
                    break;
                default:
                    break;
            }
            // Branch 0 is the losing path. Any other result takes branch 1, so the scene needs at
            // least two DialogueBranches.
            if (fightResult == FightResult.Loser) {
                sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                return;
            }
            sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
        }

        /// <summary>
        /// Books only when GetBoxerIndex returns a non-negative index. Otherwise nothing is
        /// scheduled and no message appears.
        /// </summary>
        private void CheckBookFight(string boxerName, int days, FightType fightType = FightType.LocalMatch, int arena = 3, bool showMessage = true) {
            int boxerIndex = GetBoxerIndex(boxerName);
            if (boxerIndex >= 0) {
                BookFight(days, boxerIndex, fightType, true, 2, showMessage);
            }
        }

    }
}
