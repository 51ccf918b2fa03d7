/*
 * Runs the story actions for the scenario built around Rocky. It recruits a Gold-tier Rocky,
 * renames his surname later, books single, double or immediate fights for boxer index 0, waits
 * days, unlocks him, and grants an achievement. Scene advancement depends only on
 * CheckElapsedDays.
 */
using System.Linq;
using UnityEngine;

namespace wcbm {
    
    public class Scenario_RockyMarciano : ScenarioController {
        //Constructor
        public Scenario_RockyMarciano(StorySceneController controller) : base(controller) {

        }

        /// <summary>
        /// Dispatches on the text before the first '|' of StoryManager.ActionIdentifier after the
        /// base handling. Unmatched actions are ignored.
        /// </summary>
        public override void CheckActionIdentifiers(StoryDialogueSO currentScene) {
            base.CheckActionIdentifiers(currentScene);
            var identifier = StoryManager.ActionIdentifier.Split('|');
            string action = "";
            if (identifier[0] != null) { action = identifier[0]; }

            switch (action) {
                case "Recruit_Rocky":
                    // The guard prevents a duplicate Rocky if the action runs again.
                    if (!HasBoxer("Rocky")) {
                        var boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Gold, "Rocky", "Marchegiano");
                        GameData.AddBoxer(boxer);
                        SetFacilitiesRank(boxer);
                    }
                    break;
                case "Recruit_Marciano":
                    // Needs an owned boxer whose name contains "Rocky", otherwise First throws.
                    // Only the surname changes.
                    GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Rocky")).SetSurName("Marciano");
                    break;
                case "Schedule_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Schedule_2_Fights":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    // The second booking is 42 days out, 21 days after the first, both for boxer
                    // index 0.
                    BookFight(42, 0, FightType.LocalMatch, true, 2, true, false, "", 2);
                    break;
                case "Fight_Now_Military":
                    // This differs from Fight_Now only in passing 6 where the other calls pass 2.
                    BookFight(0, 0, FightType.LocalMatch, true, 6, true);
                    // Logs the current scene and whether the Fight scene is open right after the
                    // immediate booking.
                    Debug.Log($"On Rocky: {App.GameManager.CurrentScene} && {App.GameManager.CheckSceneOpen(SceneName.Fight.ToString())}");
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Schedule_Joe_Louis":
                    // Uses the same arguments as Schedule_Fight, and nothing here selects a
                    // particular opponent.
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Schedule_JJ_Walker":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true);
                    break;
                case "Wait_21_Days":
                    WaitNextDays(21);
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_ROCKY", 1);
                    try {
                        // The unlock flag is saved first. A missing Rocky makes First throw, which
                        // is caught by moving to the next scene.
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Rocky")));
                    }
                    catch (System.Exception) {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Susie QFTW").SetProgressIfHigher(1);
                    break;
                default:
                    break;
            }
        }

        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene) {
            // Advancement is exactly the result of CheckElapsedDays.
            if (CheckElapsedDays()) {
                return true;
            }
            return false;
        }
    }
}
