/*
 * Integration tests for services that span scenes: achievements, music, tutorials, pausing a fight
 * and the Sandbox test methods. Each test builds a Game in a using block and drives it through its
 * command interface with button presses and named method calls, waiting in game time between
 * steps. It then checks scene objects, TMP texts, the achievements file and GameData. The helpers
 * find components and texts even when inactive and start a career with a hired manager, marking
 * chosen tutorials done so their prompts do not block the scenes.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// The true argument includes inactive objects, so a hidden notification or tutorial panel
        /// is still found; null when none exists.
        /// </summary>
        private static T Find<T>() where T : Component => Object.FindObjectsOfType<T>(true).FirstOrDefault();

        /// <summary>
        /// Matches the full hierarchy path exactly, e.g.
        /// "AchievementsNotification/achievementTitle" is a child named achievementTitle under a
        /// root named AchievementsNotification; throws if nothing matches.
        /// </summary>
        private static string Text(string path) => Object.FindObjectsOfType<TMP_Text>(true).First(t => Path(t.transform) == path).text;

        /// <summary>
        /// Recurses up through the parents, so the path reads from the root down, joined with
        /// slashes.
        /// </summary>
        private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        private static void Tap(Game game, params string[] keys)
        {
            // Half a second after each press lets the UI react before the next key.
            foreach (string key in keys) { game.Commands.Press(key); game.Wait(0.5f); }
        }

        // The achievements' progress is loaded once per process (AchievementsData.Current): a fresh start has none loaded.
        private static void ForgetLoadedAchievements() =>
            typeof(AchievementsData).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        /// <summary>
        /// Waits eight seconds for the boot, then starts a career with a hired manager taken from
        /// the first manager definition and dated today. Each given tutorial is marked done under
        /// its enum name, the same key GetTutorialCompleted is later queried with.
        /// </summary>
        private static void NewCareer(Game game, params TutorialType[] tutorialsDone)
        {
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            GameData.SetManager(new Manager { isHired = true, name = App.ManagersManager.ManagerSO[0].managerName, hiredDate = GameData.GetCurrentDate() });
            foreach (TutorialType tutorial in tutorialsDone) GameData.SetTutorialCompleted(tutorial.ToString());
        }

        /// <summary>
        /// Without the true argument only active texts count, so these are the rows of the opened
        /// achievements list, each read as title, two spaces, progress.
        /// </summary>
        private static string[] AchievementRows() =>
            Object.FindObjectsOfType<TMP_Text>().Where(t => t.name.StartsWith("achievementItemPrefab")).Select(t => t.text).ToArray();

        [Fact]
        public void AnAchievementReachedInPlayIsSavedNotifiedListedAndKeptAfterARestart()
        {
            using var game = new Game();
            // Clearing the process-wide cache first means the progress checked below comes only
            // from this run.
            ForgetLoadedAchievements();
            NewCareer(game);
            // Puts the career into boxer recruitment so the Recruitment scene runs the hiring flow
            // that earns the achievement.
            GameData.Current.IsBoxerRecruitment = true;
            App.GameManager.UnloadAndGo(SceneName.Recruitment);
            game.Wait(1.5f);
            Tap(game, "Submit", "Secondary", "Submit", "Submit"); // recruitment tutorial, customize, its tutorial, "Ready?"
            game.Commands.Press("Submit");                         // hired as customized
            game.Wait(0.5f);

            var notification = Find<AchievementsNotification>();
            Assert.True(notification.gameObject.activeSelf);
            Assert.Equal("Strict Standards", Text("AchievementsNotification/achievementTitle"));
            // Progress is written to the achievements file at once, keyed by the achievement's
            // title.
            Assert.Contains("\"Strict Standards\": 1", File.ReadAllText(DataManager.AchievementsPath));
            // Three and a half seconds lets the notification's clip finish.
            game.Wait(3.5f);
            Assert.False(notification.gameObject.activeSelf); // the Intro clip's end hides it

            Tap(game, "Submit"); // the Office's tutorial
            game.Commands.Call("OfficeSceneController.OpenAchievementsUI", new string[0]);
            game.Wait(1);
            Assert.Contains("Strict Standards  1", AchievementRows());

            // Rebooting and clearing the cache again forces progress to be read back from the
            // file, which shows it survives a restart. OfficeHub is pre-completed so its tutorial
            // does not cover the menu.
            Engine.Boot("Initialization");
            ForgetLoadedAchievements();
            NewCareer(game, TutorialType.OfficeHub);
            OfficeTests.Hire();
            App.GameManager.UnloadAndGo(SceneName.Office);
            game.Wait(2);
            game.Commands.Call("OfficeSceneController.OpenAchievementsUI", new string[0]);
            game.Wait(1);
            Assert.Contains("Strict Standards  1", AchievementRows());
            // An achievement not yet earned is still listed, with progress 0.
            Assert.Contains("First Punch  0", AchievementRows());
        }

        [Fact]
        public void MusicChangesWithTheScene()
        {
            using var game = new Game();
            // Twelve seconds reaches the title screen and its music.
            game.Wait(12);
            Assert.True(App.AudioManager.IsPlayingMusicType(MusicType.Title));

            NewCareer(game, TutorialType.OfficeHub);
            OfficeTests.Hire();
            App.GameManager.UnloadAndGo(SceneName.Office);
            game.Wait(2);
            Assert.True(App.AudioManager.IsPlayingMusicType(MusicType.Office));
            // Entering the Office replaces the title music rather than layering over it.
            Assert.False(App.AudioManager.IsPlayingMusicType(MusicType.Title));
        }

        [Fact]
        public void ATutorialShowsOnceAndNotAgain()
        {
            using var game = new Game();
            // No tutorial is pre-completed, so the Office opens its hub tutorial.
            NewCareer(game);
            OfficeTests.Hire();
            App.GameManager.UnloadAndGo(SceneName.Office);
            game.Wait(2);
            Assert.True(App.TutorialManager.IsOpen);
            Assert.Equal("The office", Find<TutorialUI>().GetComponentsInChildren<TMP_Text>().First(t => t.name == "textTitle").text);

            Tap(game, "Submit");
            Assert.False(App.TutorialManager.IsOpen);
            Assert.False(Find<TutorialUI>().gameObject.activeSelf);
            // Closing the prompt records completion under the enum name.
            Assert.True(GameData.GetTutorialCompleted(TutorialType.OfficeHub.ToString()));

            // Reloading the same scene checks that the stored flag keeps the prompt closed.
            App.GameManager.UnloadAndGo(SceneName.Office);
            game.Wait(2);
            Assert.False(App.TutorialManager.IsOpen);
            Assert.False(Find<TutorialUI>().gameObject.activeSelf);
        }

        [Fact]
        public void PauseStopsTheFightClockAndResumes()
        {
            using var game = new Game();
            // Every fight-related tutorial is marked done so no prompt interrupts the fight or
            // pauses it on its own.
            NewCareer(game, TutorialType.Fights, TutorialType.FightSpeed, TutorialType.TacticsAndEndOfRound, TutorialType.Items, TutorialType.PostMatch);
            Boxer boxer = OfficeTests.Hire();
            // An exhibition for the hired boxer, booked for today, is what the Fight scene loads.
            GameData.AddCalendarEvent(new CalendarEvent(GameData.GetCurrentDate(), CalendarEventType.FightEvent, new Fight(FightType.Exhibition, boxer.GetId())));
            App.GameManager.UnloadAndGo(SceneName.Fight);
            game.Wait(3);
            var fight = Find<FightSceneController>();
            Tap(game, "Submit", "Submit"); // leaves the pre-match, picks the first tactic
            // Polls up to 40 times, 20 seconds in all, until the round timer leaves its starting
            // 20, which shows the clock is running.
            for (int i = 0; i < 40 && Text("FightSceneController/Round Timer") == "20"; i++) game.Wait(0.5f);
            Assert.True(fight.IsFightOngoing);

            game.Commands.Press("Back");
            Assert.True(PauseGame.IsGamePaused());
            // Pausing sets the global time scale to zero, so the timer text must not change over
            // the next three seconds.
            Assert.Equal(0f, Time.timeScale);
            string paused = Text("FightSceneController/Round Timer");
            game.Wait(3);
            Assert.Equal(paused, Text("FightSceneController/Round Timer"));

            game.Commands.Press("Back");
            Assert.False(PauseGame.IsGamePaused());
            game.Wait(2.1f);
            // After 2.1 seconds unpaused, the parsed timer must be strictly lower than the value
            // shown while paused.
            Assert.True(int.Parse(Text("FightSceneController/Round Timer")) < int.Parse(paused));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void SandboxTestMethodsActOnTheRunningGame()
        {
            using var game = new Game();
            game.Wait(12);
            // Loads the Sandbox scene through the game manager's named method so its test methods
            // can be called.
            game.Commands.Call("GameManager.LoadScene", new[] { "Sandbox" });
            game.Wait(1);
            void Call(string method, params string[] args) => game.Commands.Call("Sandbox." + method, args);

            Call("TestNewGame");
            // TestNewGame leaves exactly one owned boxer.
            Boxer boxer = Assert.Single(GameData.GetOwnedBoxers());

            Call("TestAddTrainingStats");
            // After TestAddTrainingStats, the second scheduled training (index 1) is Archery.
            Assert.Equal(WorkoutType.Archery, boxer.GetScheduledTrainings()[1].workout);

            Call("TestImproveGym");                 // Novice costs 5000: refused
            Assert.Equal(BoxerTier.Amateur, GameData.GetGym().rank);
            // With 6000 cash the upgrade goes through and 5000 is taken, leaving 1000.
            GameData.SetCash(6000);
            Call("TestImproveGym");
            Assert.Equal(BoxerTier.Novice, GameData.GetGym().rank);
            Assert.Equal(1000, GameData.GetCash());

            Call("Test");
            // Test books a fight event on the current date.
            Assert.Contains(GameData.GetCalendar(), e => e.calendarEvent == CalendarEventType.FightEvent && e.date == GameData.GetCurrentDate());
            Assert.Empty(game.Errors);
        }
    }
}
