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
            game.Wait(7);
            game.Commands.Call("TitleMainLayout.OnSelectStoryMode", new[] { "TitleStoryLayout" });
            game.Wait(2);
            game.Commands.Call("TitleStoryLayout.OnSelectNewGame", new string[0]);
            game.Wait(1);
            for (int i = 0; i < right; i++) game.Commands.Press("Right");
            game.Commands.Press("Submit");
            game.Wait(4);
        }

        // Submit, as a player reading each line, until the condition holds.
        private static void AdvanceUntil(Game game, Func<bool> done, int presses = 30)
        {
            for (int i = 0; i < presses && !done(); i++)
            {
                game.Commands.Press("Submit");
                game.Wait(3);
            }
            Assert.True(done());
        }

        private static string CurrentDialogue() => UnityEngine.Object.FindObjectOfType<StorySceneController>()?.CurrentScene?.name;

        private static bool PromptOpen() => UnityEngine.Object.FindObjectsOfType<StoryDialoguePrompt>(true).Any(p => p.gameObject.activeSelf);

        // The Office's Clock out button, the days chosen with Right, confirmed twice (prompt, then "are you sure"), the summary closed.
        private static void ClockOut(Game game, int days)
        {
            OfficeTests.ClockOut(game, days - 1);
            game.Wait(2);
            game.Commands.Press("Submit");
            game.Wait(3);
        }

        [Fact]
        public void ChoosingTheFirstScenarioStartsAStorySaveAndItsFirstDialogue()
        {
            using var game = new Game();
            StartScenario(game, 0);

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
            StartScenario(game, 1);

            Assert.Equal(new[] { "System", "Title" }, Engine.LoadedSceneNames.ToArray());
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(game.DataFolder, "StoryMode")));
        }

        [Theory]
        [InlineData(0, 1, "05_Together")]
        [InlineData(1, -1, "05_Alone")]
        public void AChoiceChangesTheStandingAndTheEndingUnlocksTheBoxer(int choice, int axel, string branch)
        {
            using var game = new Game();
            StartScenario(game, 0);
            AdvanceUntil(game, PromptOpen);
            for (int i = 0; i < choice; i++) game.Commands.Press("Down");
            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.Equal(axel, GameData.GetScenarioData("Axel"));

            AdvanceUntil(game, () => CurrentDialogue() == branch);
            Assert.Equal(0, PlayerPrefs.GetInt("UNLOCK_AXEL"));
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Title"));

            Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_AXEL"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedScenarios"));
        }

        [Theory]
        [InlineData(1, "Sugar Ray", "Robinson", 7)]
        [InlineData(5, "Sue", "Fox", 21)]
        public void AScenarioRecruitsItsBoxerBooksItsFightAndHandsControlToTheOffice(int right, string name, string surname, int waitDays)
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, right);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));

            Boxer boxer = GameData.GetOwnedBoxers().Single();
            Assert.Equal(name, boxer.GetName());
            Assert.Equal(surname, boxer.GetSurName());
            Assert.Contains(GameData.GetCalendar(), e => e.fight.isStoryMode && e.fight.scheduledBoxerId == boxer.GetId()
                && e.date == GameData.GetCurrentDate() + 21);
            Assert.Equal((GameData.GetCurrentDate() + waitDays).elapsedDays, GameData.GetScenarioData("Wait_X_Days"));
            Assert.Equal("09_ReturnControl", CurrentDialogue());
        }

        [Fact]
        public void AStorySaveContinuesIntoTheStorySceneAfterARestart()
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, 1);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.DataFolder, "StoryMode", "Save_02_00.json")));

            Engine.Boot("Initialization");
            game.Wait(7);
            game.Commands.Call("TitleMainLayout.OnSelectStoryMode", new[] { "TitleStoryLayout" });
            game.Wait(2);
            Assert.True(DataManager.LoadingComplete);
            game.Commands.Call("TitleStoryLayout.OnSelectContinue", new string[0]);
            game.Wait(4);

            Assert.Equal(new[] { "System", "Story", "Office" }, Engine.LoadedSceneNames.ToArray());
            Assert.Equal(StoryScenario.The_Pride_of_Harlem, GameData.GetCurrentStoryScenario());
            Assert.Equal("Sugar Ray Robinson", GameData.GetOwnedBoxers().Single().GetFullName());
            Assert.Equal("09_ReturnControl", CurrentDialogue());
        }

        [Fact]
        public void ClockingOutPastTheWaitDaysPlaysTheNextDialogueAndReturnsToTheOfficeBeforeTheFight()
        {
            using var game = new Game();
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
            StartScenario(game, 1);
            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            AdvanceUntil(game, () => !App.AlertManager.IsOpen);      // "Get Prepared", "New Fight", the championship

            ClockOut(game, 7);                                        // the goal wants more than 7 days
            Assert.Equal(7, GameData.GetCurrentDate().elapsedDays);
            Assert.Equal("09_ReturnControl", CurrentDialogue());
            ClockOut(game, 1);
            Assert.Equal(8, GameData.GetCurrentDate().elapsedDays);
            Assert.Equal("10_Goal", CurrentDialogue());

            AdvanceUntil(game, () => Engine.LoadedSceneNames.Contains("Office"));
            Assert.Equal("11_ReturnControl", CurrentDialogue());
            Assert.Equal(0, GameData.GetScenarioData("Wait_X_Days"));
            Assert.Contains(GameData.GetCalendar(), e => e.fight.isStoryMode && e.date.elapsedDays == 21);
            Assert.Empty(game.Errors);
        }
    }
}
