/*
 * Checks career and story saves through the real DataManager file paths: listing after a restart,
 * loading, falling back to the backup, and deleting a slot. Each test starts at the Title via
 * TitleTests.StartAtTitle and blocks on SaveGameAsync, so the files exist before any assertion.
 * Results are read back from the Title's career menu and from DataManager.GameDatas.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class SaveTests
    {
        // A career with one boxer and some cash, set up through the game's own calls and saved.
        private static void SaveCareer(int cash)
        {
            DataManager.NewGame(GameMode.CareerMode);
            OfficeTests.Hire();
            GameData.SetCash(cash);
            DataManager.SaveGameAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Opens the career menu and then its load list, waiting after each step.
        /// </summary>
        private static void OpenCareerLoadList(Game game)
        {
            game.Commands.Call("TitleMainLayout.OnSelectCareerMode", new[] { "TitleCareerLayout" });
            game.Wait(2);
            game.Commands.Call("TitleCareerLayout.OnSelectLoad", new string[0]);
            game.Wait(1);
        }

        [Fact]
        public void ASavedCareerIsListedAfterARestartAndLoadsIntoTheOffice()
        {
            using var game = TitleTests.StartAtTitle();
            SaveCareer(1234);
            string boxer = GameData.GetOwnedBoxers().Single().GetFullName();
            string file = DataManager.GetSaveSlotLocation(GameMode.CareerMode);
            Assert.True(File.Exists(file));
            Assert.True(File.Exists(file + DataManager.BACKUP_ADDITIONAL_EXTENSION));
            GameData.SetCash(5);                                      // not saved: the load must bring back 1234

            // Rebooting from Initialization in the same data folder shows the save is read back
            // from disk, not from memory.
            Engine.Boot("Initialization");
            game.Wait(8);
            game.Commands.Press("Submit");
            game.Wait(3);
            OpenCareerLoadList(game);

            // Single also asserts that the saved career is the only slot listed.
            var slot = Object.FindObjectsOfType<LoadSlot>().Single();
            string body = slot.GetComponentsInChildren<TMPro.TMP_Text>().Single(t => t.name == "BodyText").text;
            Assert.Contains("Cash: $1234 - Total Boxers Hired: 1", body);
            Assert.Contains("CAREER MODE", body);

            // Submit loads that slot and goes to the Office.
            game.Commands.Press("Submit");
            game.Wait(4);

            Assert.Contains("Office", Engine.LoadedSceneNames);
            Assert.Equal(1234, GameData.GetCash());
            // Dates are compared as strings. No day passes between saving and loading, so the date
            // is still the start date.
            Assert.Equal(GameData.StartDate.ToString(), GameData.GetCurrentDate().ToString());
            Assert.Equal(boxer, GameData.GetOwnedBoxers().Single().GetFullName());
        }

        [Fact]
        public void AStoryGameIsSavedInTheStoryFolder()
        {
            using var game = TitleTests.StartAtTitle();
            // Story mode is started in slot 2, and the save is expected in a StoryMode subfolder
            // of the data folder. No CareerMode folder should be created.
            DataManager.NewGame(GameMode.StoryMode, 2);
            DataManager.SaveGameAsync().GetAwaiter().GetResult();

            Assert.True(File.Exists(Path.Combine(game.DataFolder, "StoryMode", "Save_02_00.json")));
            Assert.False(Directory.Exists(Path.Combine(game.DataFolder, "CareerMode")));
        }

        [Theory]
        [InlineData("{ not json", true, 1)]
        [InlineData("{ not json", false, 0)]
        [InlineData("", true, 1)]                                     // emptied, as by a crash while writing
        public void AnUnreadableSaveFallsBackToItsBackupOrTheSlotIsEmpty(string content, bool keepBackup, int listed)
        {
            using var game = TitleTests.StartAtTitle();
            SaveCareer(777);
            // The slot is captured now, so the matching GameDatas entry can be looked up after
            // reloading.
            byte saveSlot = DataManager.CurrentSaveSlot;
            string file = DataManager.GetSaveSlotLocation(GameMode.CareerMode);
            // Only the primary file is overwritten. The backup keeps the saved 777 unless the case
            // deletes it.
            File.WriteAllText(file, content);
            if (!keepBackup) File.Delete(file + DataManager.BACKUP_ADDITIONAL_EXTENSION);

            game.Commands.Call("TitleMainLayout.OnSelectCareerMode", new[] { "TitleCareerLayout" });
            game.Wait(2);
            // A JSON reader error is logged only for non-empty content. The list is cleared so
            // later checks start from no errors.
            if (content != "")
                Assert.StartsWith("Newtonsoft.Json.JsonReaderException", Assert.Single(game.Errors)); // the game logs the unreadable file
            game.Errors.Clear();

            Assert.True(DataManager.LoadingComplete);
            // Only non-null entries count as listed slots.
            Assert.Equal(listed, DataManager.GameDatas.Count(kvp => kvp.Value != null));
            if (keepBackup) Assert.Equal(777, DataManager.GameDatas[saveSlot].Cash);
            var career = Object.FindObjectOfType<TitleCareerLayout>();
            // Selectables[2] is the Load game button. It is interactable only when a slot was
            // read.
            Assert.Equal(keepBackup, career.Selectables[2].interactable);   // Load game
        }

        [Fact]
        public void DeletingASlotRemovesItsFiles()
        {
            using var game = TitleTests.StartAtTitle();
            SaveCareer(100);
            string file = DataManager.GetSaveSlotLocation(GameMode.CareerMode);
            OpenCareerLoadList(game);

            // Delete on the selected slot asks for confirmation, and Submit confirms it.
            game.Commands.Press("Delete");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(2);

            Assert.False(File.Exists(file));
            Assert.False(File.Exists(file + DataManager.BACKUP_ADDITIONAL_EXTENSION));
            // Both files are gone and GameDatas is empty, and the menu stays on the career layout.
            Assert.Empty(DataManager.GameDatas);
            Assert.IsType<TitleCareerLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
        }
    }
}
