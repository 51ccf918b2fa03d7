/*
 * Drives the scenario centred on Jacqui. Action identifiers recruit her, turn the first owned
 * boxer into a rival, book a fight now or in 21 days, unlock her, or grant an achievement.
 * Dialogue branches are chosen from the "Jacqui" scenario value against fixed thresholds. Portrait
 * handling is overridden with an empty body, so no portrait adjustments happen in this scenario.
 */
using System.Linq;
using UnityEngine;
//Family Feud

namespace wcbm {
    public class Scenario_FamilyFeud : ScenarioController {

        public Scenario_FamilyFeud(StorySceneController controller) : base(controller) {

        }

        /// <summary>
        /// Matches the part of StoryManager.ActionIdentifier before the first '|' after the base
        /// handling has run.
        /// </summary>
        public override void CheckActionIdentifiers(StoryDialogueSO currentScene) {
            base.CheckActionIdentifiers(currentScene);
            var identifier = StoryManager.ActionIdentifier.Split('|');
            string action = "";
            if (identifier[0] != null) { action = identifier[0]; }

            switch (action) {
                case "Recruit_Jacqui":
                    // Leaving early keeps a repeated recruit action from adding a second Jacqui.
                    if (HasBoxer("Jacqui")) { break; }
                    var boxer_Jacqui = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Jacqui", "Jefferson", false, true);
                    GameData.AddBoxer(boxer_Jacqui);
                    SetFacilitiesRank(boxer_Jacqui);
                    break;
                case "Recruit_Boxer":
                    // Takes whatever boxer is at index 0 of the owned list, not a boxer found by
                    // name.
                    var boxer_dick = GameData.GetOwnedBoxers()[0];
                    if (boxer_dick != null) { GameData.TurnOwnedBoxerToRival(boxer_dick); }
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_JACQUI", 1);
                    try {
                        // The unlock flag is already saved. If no owned boxer name contains
                        // "Jacqui", First throws and the story moves on to the next scene instead.
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Jacqui")));
                    }
                    catch(System.Exception) {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Thicker than Water").SetProgressIfHigher(1);
                    break;
                default:
                    break;
            }
        }

        public override void CheckCharacterPortrait(StoryDialogueSO currentScene) {
        }

        public override void CheckDialogueBranches(StoryDialogueSO currentScene) {
            var identifier = currentScene.ActionIdentifier;
            switch (identifier) {
                case "Family_Feud_Sponsorship":
                    // A value below -1 goes to branch 0. For example, -2 takes branch 0 while -1
                    // takes branch 1.
                    if (GameData.GetScenarioData("Jacqui") < -1) {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    } else {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                case "Family_Feud_Scene_13A":
                    // The bound is inclusive here, so exactly -10 takes branch 0.
                    if (GameData.GetScenarioData("Jacqui") <= -10) {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    } else {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                case "Family_Feud_10B":
                    // Here a high value picks branch 0. For example, 2 takes branch 0 and 1 takes
                    // branch 1.
                    if (GameData.GetScenarioData("Jacqui") >= 2) {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[0]);
                    } else {
                        sceneController.PlayNextScene(currentScene.DialogueBranches[1]);
                    }
                    break;
                // Unknown identifiers play no next scene from this method.
                default:
                    break;
            }
        }
    }
}
