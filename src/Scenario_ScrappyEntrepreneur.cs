/*
 * Runs the scenario whose lead is the player's first owned boxer, shown in dialogue as "Axel".
 * Actions book fights and tournaments, wait fixed days or until the next tournament, hand control
 * back to the office, unlock Axel and grant an achievement. Dialogue modifiers swap in the hired
 * trainer's sprite and name. The "Axel" scenario value decides the final branches, and one branch
 * also books an immediate fight.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
// A Scrappy Entrepreneur

namespace wcbm {

    public class Scenario_ScrappyEntrepreneur : ScenarioController {

        public Scenario_ScrappyEntrepreneur(StorySceneController controller) : base(controller) {
        }

        /// <summary>
        /// Acts on the part of StoryManager.ActionIdentifier before the first '|' once the base
        /// handling is done.
        /// </summary>
        public override void CheckActionIdentifiers(StoryDialogueSO currentScene) {
            base.CheckActionIdentifiers(currentScene);
            var identifier = StoryManager.ActionIdentifier.Split('|');
            string action = "";
            if (identifier[0] != null) { action = identifier[0]; }

            switch (action) {
                case "Recruit_Staff":
                    // Applies the facilities rank to whichever boxer is first in the owned list.
                    SetFacilitiesRank(GameData.GetOwnedBoxers()[0]);
                    break;
                case "Wait_21_Days":
                    WaitNextDays(20);
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Schedule_WeeklyTournament":
                    BookFight(21, 0, FightType.WeeklyTournament, true, 2, true);
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Wait_Next_Fight":
                    // Does nothing when no tournament is found, so dialogue keeps playing.
                    if(GameData.TryGetNextTournament(out LocalDate nextTournamentDate)){
                        // The day gap from today to the tournament is added back onto today. For
                        // example, a tournament 5 days ahead gives a finalDate 5 days later, and
                        // that date's elapsedDays is saved under "Wait_X_Days".
                        var daysToWait = nextTournamentDate.ToDateTime() - GameData.GetCurrentDate().ToDateTime();
                        LocalDate finalDate = GameData.GetCurrentDate() + daysToWait.Days;
                        GameData.SetScenarioData("Wait_X_Days", finalDate.elapsedDays);
                        // The null-conditional calls skip highlighting when no scene controller or
                        // layout is present.
                        App.GameManager.CurrentSceneController?.CurrentLayout?.HighlightSelectable();
                        StoryManager.SetDialoguePlaying(false);
                    }
                    break;
                case "Wait_21_Days_and_ReturnControl":
                    WaitNextDays(21);
                    StoryManager.SetDialoguePlaying(false);
                    StoryManager.SetReturningToOffice(true);
                    // FindObjectOfType returns null when no office controller is in the loaded
                    // scenes, and highlighting is then skipped.
                    var officeSceneController = Object.FindObjectOfType<OfficeSceneController>();
                    if (officeSceneController != null) {
                        officeSceneController.HighlightAButtonInMenu();
                    }
                    break;
                case "Book_2_Fights":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    BookFight(42, 0, FightType.LocalMatch, true, 2, true, false, "", 2);
                    break;
                case "Fight_Final_Tournament":
                    BookFight(21, 0, FightType.WeeklyTournament, true, 2, true);
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
                    try {
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Axel")));
                    }
                    catch (System.Exception) {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Rags to Riches").SetProgressIfHigher(1);
                    break;
                default:
                    break;
            }
        }

        //Dialogue
        public override void CheckDialogueModifiers(StoryDialogueSO currentScene) {
            // An empty or null modifier leaves the scene unchanged.
            if (string.IsNullOrEmpty(currentScene.DialogueModifyIdentifier)) { return; }
            switch (currentScene.DialogueModifyIdentifier) {
                case "Custom_Staff":
                    var trainer = GameData.GetTrainer();
                    // Single requires exactly one staff entry whose staffName equals the trainer's
                    // name. Zero or several matches throw.
                    currentScene.SetCustomRightCharacter(App.StaffsManager.StaffSO.Single(staff => staff.staffName == trainer.name).staffSprite, trainer.name);
                    break;
                default:
                    break;
            }
        }

        public override void CheckCharacterPortrait(StoryDialogueSO currentScene) {
            // Each side is checked on its own, so "Axel" on either or both sides shows the first
            // owned boxer's customization.
            if (!string.IsNullOrEmpty(currentScene.RightBoxerPortraitCharName) && currentScene.RightBoxerPortraitCharName.Equals("Axel")) {
                currentScene.SetRightBoxerPortrait(GameData.GetOwnedBoxers()[0].GetBoxerCustomization());
            }
            if (!string.IsNullOrEmpty(currentScene.LeftBoxerPortraitCharName) && currentScene.LeftBoxerPortraitCharName.Equals("Axel")) {
                currentScene.SetLeftBoxerPortrait(GameData.GetOwnedBoxers()[0].GetBoxerCustomization());
            }
        }

        public override void CheckDialogueBranches(StoryDialogueSO currentScene) {
            switch (currentScene.ActionIdentifier) {
                case "Scrappy_Entrepreneur_Final_A":
                    // Unloads the Fight scene if it is still open before the branch plays.
                    if (App.GameManager.CheckSceneOpen(SceneName.Fight.ToString())) { App.GameManager.UnloadScene(SceneName.Fight.ToString()); }
                    // A value of 0 or less takes branch 0. Any positive value takes branch 1.
                    if(GameData.GetScenarioData("Axel") <= 0) {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    } else {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                case "Scrappy_Entrepreneur_Final_B":
                    // For example, 4 takes branch 0, while 5 books an immediate fight for boxer 0
                    // and then plays branch 1.
                    if (GameData.GetScenarioData("Axel") < 5) {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    } else {
                        BookFight(0, 0, FightType.LocalMatch, true, 2, true);
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                default:
                    break;
            }
            
        }
        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene) {
            // Returns the result of CheckElapsedDays as is.
            if (CheckElapsedDays()) {
                return true;
            }
            return false;
        }
    }
}
