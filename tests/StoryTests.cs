/*
 * Integration tests for story mode: starting scenarios from the title, story saves and load slots,
 * pausing dialogue, dialogue choices that set scenario values, boxer unlocks kept in PlayerPrefs,
 * and a scenario's handover to the Office through to its booked fight. The helpers open the
 * title's story menus by named calls and pick a scenario by how many times Right moves the list.
 * They step through dialogue with Submit until a condition holds and report the current dialogue
 * and whether the choice or unlock prompt shows. The first scenario stays locked unless
 * UNLOCK_AXEL is 1, so several tests set it first.
 */
using System;
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class StoryTests
    {
        // From the title: story layout, new story, the scenario list moved right `right` times, Submit.
        private static void StartScenario(Game game, int right)
        {
            // Seven seconds reaches the title, and each later wait lets the next layout open
            // before input arrives.
            game.Wait(7);
            game.Commands.Call("TitleMainLayout.OnSelectStoryMode", new[] { "TitleStoryLayout" });
            game.Wait(2);
            game.Commands.Call("TitleStoryLayout.OnSelectNewGame", new string[0]);
            game.Wait(1);
            // No press keeps the first scenario, one picks An Underdog Story, and six picks the
            // seventh, as the tests below use.
            for (int i = 0; i < right; i++) game.Commands.Press("Right");
            game.Commands.Press("Submit");
            game.Wait(4);
        }

        // Submit, as a player reading each line, until the condition holds.
        private static void AdvanceUntil(Game game, Func<bool> done, int presses = 30)
        {
            // The condition is checked before each press, so nothing is pressed once it holds. At
            // most presses Submits follow, three seconds apart, and the test fails if the
            // condition still does not hold.
            for (int i = 0; i < presses && !done(); i++)
            {
                game.Commands.Press("Submit");
                game.Wait(3);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Null when there is no story controller or no current scene, so comparisons fail instead
        /// of throwing.
        /// </summary>
        private static string CurrentDialogue() => UnityEngine.Object.FindObjectOfType<StorySceneController>()?.CurrentScene?.name;

        /// <summary>
        /// Searches inactive prompts too, then counts only one whose own object is active.
        /// </summary>
        private static bool PromptOpen() => UnityEngine.Object.FindObjectsOfType<StoryDialoguePrompt>(true).Any(p => p.gameObject.activeSelf);

        private static bool UnlockPromptOpen() => UnityEngine.Object.FindObjectsOfType<NewUnlockableBoxerUI>(true).Any(p => p.gameObject.activeSelf);

        /// <summary>
        /// Only texts directly under NewUnlockableBoxer count, since a name like BoxerName can
        /// occur elsewhere.
        /// </summary>
        private static string UnlockPromptText(string name) =>
            UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>(true).First(t => t.name == name && t.transform.parent.name == "NewUnlockableBoxer").text;

        // The Office's Clock out button, the days chosen with Right, confirmed twice (prompt, then "are you sure"), the summary closed.
        private static void ClockOut(Game game, int days)
        {
            // Passes days - 1 Right presses, so ClockOut(game, 7) moves day 0 to day 7, as a test
            // below asserts; the Submit after it closes the summary.
            OfficeTests.ClockOut(game, days - 1);
            game.Wait(2);
            game.Commands.Press("Submit");
            game.Wait(3);
        }

        [Fact]
        public void ChoosingAnUnderdogStoryStartsAStorySaveAndItsFirstDialogue()
        {
            using var game = new Game();
            StartScenario(game, 1);

            // A started story replaces Title with Story, next to System.
            Assert.Equal(new[] { "System", "Story" }, Engine.LoadedSceneNames.ToArray());
            Assert.Equal(GameMode.StoryMode, GameData.GetGameMode());
            Assert.Equal(StoryScenario.An_Underdog_Story, GameData.GetCurrentStoryScenario());
            Assert.Equal("01_Intro", CurrentDialogue());
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ALockedScenarioDoesNotStart()
        {
            using var game = new Game();
            StartScenario(game, 0);

            Assert.Equal(new[] { "System", "Title" }, Engine.LoadedSceneNames.ToArray());
            // No StoryMode folder in the data folder means no story save was written.
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(game.DataFolder, "StoryMode")));
        }

        [Fact]
        public void BackPausesAStorysDialogueAndResumesIt()
        {
            using var game = new Game();
            StartScenario(game, 1);
            game.Commands.Press("Back");
            Assert.True(PauseGame.IsGamePaused());
            Assert.Equal(0, Time.timeScale);
            game.Wait(0.5f);
            game.Commands.Press("Back");
            Assert.False(PauseGame.IsGamePaused());
        }

        [Fact]
        public void LoadNamesAStorySlotAfterItsOwnStoryAndLoadsIt()
        {
            using var game = new Game();
            StartScenario(game, 1);                                   // An Underdog Story, saved in its own slot

            // Booting again from Initialization with the same data folder stands for a restart.
            Engine.Boot("Initialization");
            game.Wait(7);
            game.Commands.Call("TitleMainLayout.OnSelectStoryMode", new[] { "TitleStoryLayout" });
            game.Wait(2);
            game.Commands.Call("TitleStoryLayout.OnSelectLoad", new string[0]);
            game.Wait(1);
            LoadSlot slot = UnityEngine.Object.FindObjectsOfType<LoadSlot>().Single();
            // The only slot is the story just started, and its label must equal the expected slot
            // name.
            Assert.Equal("Scrappy Entrepreneur", slot.GetComponentsInChildren<TMPro.TMP_Text>().Single(t => t.name == "SlotText").text);

            game.Commands.Press("Submit");
            game.Wait(6);
            Assert.Equal(StoryScenario.An_Underdog_Story, GameData.GetCurrentStoryScenario());
            Assert.Equal("01_Intro", CurrentDialogue());
        }

        [Fact]
        public void BackslashOnTheTitleUnlocksEveryStoryBoxer()
        {
            using var game = new Game();
            game.Wait(7);
            game.Commands.Press("Backslash");
            // Each story boxer's unlock is a PlayerPrefs int under "UNLOCK_" plus its key, 1 once
            // unlocked.
            foreach (string boxer in new[] { "SUGARRAY", "AXEL", "JACQUI", "SID", "DICK", "ROCKY", "SUE", "TEDDY" })
                Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_" + boxer));
        }

        /// <summary>
        /// Choice 0 (no Down press) sets the scenario value Axel to 1 and leads to 05_Together;
        /// choice 1 (one Down) sets -1 and leads to 05_Alone.
        /// </summary>
        [Theory]
        [InlineData(0, 1, "05_Together")]
        [InlineData(1, -1, "05_Alone")]
        public void AChoiceChangesTheStandingAndTheEndingUnlocksTheBoxer(int choice, int axel, string branch)
        {
            using var game = new Game();
            StartScenario(game, 1);
            AdvanceUntil(game, PromptOpen);
            Assert.Equal("Axel", GameData.GetOwnedBoxers().Single().GetName());    // recruited in the Recruitment scene
            for (int i = 0; i < choice; i++) game.Commands.Press("Down");
            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.Equal(axel, GameData.GetScenarioData("Axel"));

            AdvanceUntil(game, () => CurrentDialogue() == branch);
            // Reaching the branch does not unlock the boxer yet; only the ending does.
            Assert.Equal(0, PlayerPrefs.GetInt("UNLOCK_AXEL"));
            AdvanceUntil(game, UnlockPromptOpen);
            Assert.Equal("Axel", UnlockPromptText("BoxerName"));
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Title"));

            Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_AXEL"));
            // Finishing the story also stores UnlockedScenarios as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedScenarios"));
            Assert.Empty(game.Errors);
        }

        /// <summary>
        /// right 0 is the first scenario, with a 7-day wait; right 6 recruits another boxer, with a
        /// 21-day wait.
        /// </summary>
        [Theory]
        [InlineData(0, "Sugar Ray", "Robinson", 7)]
        [InlineData(6, "Sue", "Fox", 21)]
        public void AScenarioRecruitsItsBoxerBooksItsFightAndHandsControlToTheOffice(int right, string name, string surname, int waitDays)
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, right);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));

            Boxer boxer = GameData.GetOwnedBoxers().Single();
            Assert.Equal(name, boxer.GetName());
            Assert.Equal(surname, boxer.GetSurName());
            // In both cases the story fight is booked 21 days ahead.
            Assert.Contains(GameData.GetCalendar(), e => e.fight.isStoryMode && e.fight.scheduledBoxerId == boxer.GetId()
                && e.date == GameData.GetCurrentDate() + 21);
            // Wait_X_Days holds an absolute elapsed-day count, e.g. day 0 plus 7 stores 7, not a
            // countdown.
            Assert.Equal((GameData.GetCurrentDate() + waitDays).elapsedDays, GameData.GetScenarioData("Wait_X_Days"));
            Assert.Equal("09_ReturnControl", CurrentDialogue());
        }

        [Fact]
        public void AStorySaveContinuesIntoTheStorySceneAfterARestart()
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, 0);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            // This story save file is what Continue must find after the restart.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.DataFolder, "StoryMode", "Save_01_00.json")));

            Engine.Boot("Initialization");
            game.Wait(7);
            game.Commands.Call("TitleMainLayout.OnSelectStoryMode", new[] { "TitleStoryLayout" });
            game.Wait(2);
            // Loading of saved data must be done before Continue is used.
            Assert.True(DataManager.LoadingComplete);
            game.Commands.Call("TitleStoryLayout.OnSelectContinue", new string[0]);
            game.Wait(4);

            // Continue reopens Story with Office loaded over it, at the same return-control
            // dialogue.
            Assert.Equal(new[] { "System", "Story", "Office" }, Engine.LoadedSceneNames.ToArray());
            Assert.Equal(StoryScenario.The_Pride_of_Harlem, GameData.GetCurrentStoryScenario());
            Assert.Equal("Sugar Ray Robinson", GameData.GetOwnedBoxers().Single().GetFullName());
            Assert.Equal("09_ReturnControl", CurrentDialogue());
        }

        [Fact]
        public void ThePrideOfHarlemClocksOutPastItsGoalThenFightsItsBookedFightToItsEnding()
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, 0);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            AdvanceUntil(game, () => !App.AlertManager.IsOpen);      // "Get Prepared", "New Fight", the championship

            ClockOut(game, 7);                                        // the goal wants more than 7 days
            Assert.Equal(7, GameData.GetCurrentDate().elapsedDays);
            Assert.Equal("09_ReturnControl", CurrentDialogue());
            // One more day reaches day 8, beyond the stored goal of 7, and moves the story to
            // 10_Goal.
            ClockOut(game, 1);
            Assert.Equal(8, GameData.GetCurrentDate().elapsedDays);
            Assert.Equal("10_Goal", CurrentDialogue());

            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            Assert.Equal("11_ReturnControl", CurrentDialogue());
            // The goal is reset to 0 once met.
            Assert.Equal(0, GameData.GetScenarioData("Wait_X_Days"));
            Assert.Contains(GameData.GetCalendar(), e => e.fight.isStoryMode && e.date.elapsedDays == 21);

            // To the fight day, then the Schedule's fight of the day plays the story's fight against its own opponent.
            AdvanceUntil(game, () => !App.AlertManager.IsOpen);
            // From day 8, eight days and then five reach day 21, the booked fight's date.
            ClockOut(game, 8);
            ClockOut(game, 5);
            Assert.Equal(21, GameData.GetCurrentDate().elapsedDays);
            // Opens the Schedule, then two Submits start today's fight.
            game.Commands.Call("OfficeMainLayout.OnSelectSchedule", new string[0]);
            game.Wait(3);
            game.Commands.Press("Submit");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(4);
            Assert.Equal("12_Fight", CurrentDialogue());
            var fight = UnityEngine.Object.FindObjectOfType<FightSceneController>();
            Assert.Equal("Tim Brell", fight.BoxerOpponent.GetFullName());
            Assert.Equal(2, fight.BoxerOpponent.GetBoxerCustomization().head.partIndex);      // the scenario's custom boxer
            Assert.Equal(6, fight.BoxerOpponent.GetBoxerCustomization().gloves.colorIndex);

            // Up to 800 half-second steps (400 seconds) until the unlock prompt shows. A
            // post-match screen takes option 0, a running fight is sped up with RightShoulder
            // until its speed reaches 4, and other fight screens are passed with Submit; steps
            // outside the Fight scene only wait.
            for (float t = 0; t < 400 && !UnlockPromptOpen(); t += 0.5f)
            {
                game.Wait(0.5f);
                if (!Engine.LoadedSceneNames.Contains("Fight")) continue;
                if (UnityEngine.Object.FindObjectsOfType<PostMatchLayout>(true).Any(p => p.gameObject.activeInHierarchy)) game.Commands.Call("PostMatchLayout.OnSelectOption", new[] { "0" });
                else if (fight.IsFightOngoing) { if (FightSpeedHandler.TimeScale < 4) game.Commands.Press("RightShoulder"); }
                else game.Commands.Press("Submit");
            }
            Assert.Equal("Sugar Ray Robinson", UnlockPromptText("BoxerName"));
            Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_SUGARRAY"));
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Title"));
            // Finishing this scenario also sets progress 1 on the Too Sweet achievement.
            Assert.Equal(1, AchievementsManager.GetAchievement("Too Sweet").CurrentProgress);
            Assert.Empty(game.Errors);
        }
    }
}
