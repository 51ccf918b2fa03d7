/*
 * Drives the title screen through the Game test harness. Each test reaches the title with
 * StartAtTitle. It then calls layout handlers by name with Commands.Call, or simulates input with
 * Commands.Press, and uses Wait calls between steps. Assertions read live state from
 * App.GameManager, GameData, Engine and scene objects, and read the settings JSON at
 * DataManager.SettingsPath from disk. The options tests then call Engine.Boot("Initialization") to
 * check that a fresh start applies what was saved.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// Boots a new Game, waits, presses Submit once and waits again, so the title main layout's
        /// handlers can be called. The caller owns the returned Game and disposes it with using.
        /// </summary>
        internal static Game StartAtTitle()
        {
            var game = new Game();
            game.Wait(8);
            game.Commands.Press("Submit");
            game.Wait(3);
            return game;
        }

        /// <summary>
        /// Looked up again on each read, so it gives the layout current after the latest Wait
        /// rather than a snapshot.
        /// </summary>
        private static LayoutController CurrentLayout => App.GameManager.CurrentSceneController.CurrentLayout;

        [Fact]
        public void CareerNewGameCreatesTheSaveSlotAndGoesToRecruitment()
        {
            using var game = StartAtTitle();
            // The handler takes the name of the layout to open as its single argument.
            game.Commands.Call("TitleMainLayout.OnSelectCareerMode", new[] { "TitleCareerLayout" });
            game.Wait(2);
            Assert.IsType<TitleCareerLayout>(CurrentLayout);

            game.Commands.Call("TitleCareerLayout.OnSelectNewGame", new string[0]);
            game.Wait(5);

            // A new career has the career game mode and no owned boxers, and has swapped the Title
            // scene for Recruitment.
            Assert.Equal(GameMode.CareerMode, GameData.GetGameMode());
            Assert.Empty(GameData.GetOwnedBoxers());
            Assert.Contains("Recruitment", Engine.LoadedSceneNames);
            Assert.DoesNotContain("Title", Engine.LoadedSceneNames);
        }

        [Theory]
        [InlineData("OnSelectCareerMode", "TitleCareerLayout")]
        [InlineData("OnSelectStoryMode", "TitleStoryLayout")]
        public void BackFromAGameModeLayoutReturnsToTheMainLayout(string handler, string layout)
        {
            using var game = StartAtTitle();
            // The handler name is prefixed with the class name, and the layout's type name must
            // equal the second theory argument.
            game.Commands.Call("TitleMainLayout." + handler, new[] { layout });
            game.Wait(2);
            Assert.Equal(layout, CurrentLayout.GetType().Name);

            game.Commands.Press("Back");
            game.Wait(2);

            Assert.IsType<TitleMainLayout>(CurrentLayout);
            // Input must be unblocked again after the return, or the main menu would ignore
            // further presses.
            Assert.False(App.GameManager.CurrentSceneController.BlockInput);
        }

        [Fact]
        public void OptionsWriteTheChosenSettingsAndTheNextStartAppliesThem()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            game.Commands.Press("Left");                              // resolution 1920 x 1080 -> 1600 x 900
            // Three Down presses move the selection from the resolution row to the language row.
            foreach (int i in Enumerable.Range(0, 3)) game.Commands.Press("Down");
            game.Commands.Press("Right");                             // language English -> Spanish
            game.Commands.Press("Secondary");                         // apply: the new resolution waits for confirmation
            game.Wait(2);
            game.Commands.Press("Secondary");
            game.Wait(0.3f);
            game.Commands.Press("Secondary");                         // confirmed twice: saved and closed
            game.Wait(2);

            // Reading the file from disk checks what was persisted rather than in-memory values;
            // language is stored as the index 1, which comes back as "Spanish" after the restart.
            JObject settings = JObject.Parse(File.ReadAllText(DataManager.SettingsPath));
            Assert.Equal(1600, (int)settings["screenWidth"]);
            Assert.Equal(900, (int)settings["screenHeight"]);
            Assert.Equal(1, (int)settings["language"]);
            Assert.False(Object.FindObjectOfType<OptionsController>(true).gameObject.activeSelf);
            Assert.False(App.GameManager.CurrentSceneController.BlockInput);

            // The screen is forced back to 1920 x 1080 windowed first, so the 1600 x 900 seen
            // after Boot can only come from the saved file.
            Screen.SetResolution(1920, 1080, FullScreenMode.Windowed);
            Engine.Boot("Initialization");
            game.Wait(1);
            Assert.Equal((1600, 900), (Screen.width, Screen.height));
            // The full-screen mode is stored as an int and cast back to the enum to compare.
            Assert.Equal((FullScreenMode)(int)settings["fullScreenMode"], Screen.fullScreenMode);
            Assert.Equal("Spanish", EasyLocalizationManager.Language);
        }

        [Fact]
        public void ASelectedVolumeSliderStepsOnLeftAndRightAndTheNextStartAppliesIt()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            // Seven Down presses from the first row reach the MasterVolume slider, which the next
            // line checks.
            foreach (int i in Enumerable.Range(0, 7)) game.Commands.Press("Down");
            Assert.Equal("MasterVolume", EventSystem.current.currentSelectedGameObject.name);
            game.Commands.Press("Left");
            game.Commands.Press("Left");
            game.Commands.Press("Right");                             // 1 -> 0.9 -> 0.8 -> 0.9
            Assert.Equal("MasterVolume", EventSystem.current.currentSelectedGameObject.name);
            // The applied volume is the slider value times 0.55: 0.9 * 0.55 = 0.495, compared to
            // four decimal places.
            Assert.Equal(0.9f * 0.55f, App.AudioManager.MasterVolume, 4);
            game.Commands.Press("Secondary");                         // apply
            game.Wait(2);
            // The file keeps the unscaled slider value 0.9, not the 0.495 applied to audio.
            Assert.Equal(0.9f, (float)JObject.Parse(File.ReadAllText(DataManager.SettingsPath))["masterVolume"], 4);

            Engine.Boot("Initialization");
            game.Wait(1);
            // After the restart the saved 0.9 yields the same 0.495 again.
            Assert.Equal(0.9f * 0.55f, App.AudioManager.MasterVolume, 4);
        }

        [Fact]
        public void CameraShakeAndFogSwitchOffAsToggleGroupsAndStayOffAtTheNextStart()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            // Five Down presses reach the camera shake row; one more Down reaches fog.
            foreach (int i in Enumerable.Range(0, 5)) game.Commands.Press("Down");
            game.Commands.Press("Left");                              // camera shake: Off
            game.Commands.Press("Down");
            game.Commands.Press("Left");                              // fog: Off
            game.Commands.Press("Secondary");                         // apply
            game.Wait(2);
            JObject settings = JObject.Parse(File.ReadAllText(DataManager.SettingsPath));
            Assert.False((bool)settings["cameraShakeEnabled"]);
            Assert.False((bool)settings["fogEnabled"]);

            Engine.Boot("Initialization");
            // Boot returns to the start, so the same waits and Submit as StartAtTitle are needed
            // to reach the title again.
            game.Wait(8);
            game.Commands.Press("Submit");
            game.Wait(3);
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            Transform options = Object.FindObjectOfType<OptionsController>().transform;
            // Looks up each toggle by its child path under the options object.
            bool IsOn(string toggle) => options.Find(toggle).GetComponent<Toggle>().isOn;
            // Both groups must show Off selected and On cleared, in the order camera shake On,
            // Off, then fog On, Off.
            Assert.Equal(new[] { false, true, false, true }, new[] { IsOn("CameraShake/On"), IsOn("CameraShake/Off"), IsOn("Fog/On"), IsOn("Fog/Off") });
        }

        [Fact]
        public void AnUnconfirmedResolutionIsRevertedAndNotSaved()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            // Left lowers the resolution to 1600 x 900, and Secondary applies it pending
            // confirmation; no confirming press follows.
            game.Commands.Press("Left");
            game.Commands.Press("Secondary");
            game.Wait(1);
            Assert.Equal(1600, Screen.width);

            // Twelve seconds pass with no input, so the pending resolution is never confirmed.
            game.Wait(12);

            Assert.Equal((1920, 1080), (Screen.width, Screen.height));
            Assert.Equal(1920, (int)JObject.Parse(File.ReadAllText(DataManager.SettingsPath))["screenWidth"]);
        }

        [Fact]
        public void KnowledgeDictionaryMovesThroughPagesAndCategoriesAndCloses()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectKnowledge", new string[0]);
            game.Wait(1);
            var dictionary = Object.FindObjectOfType<DictionaryOnePageController>();
            // The dictionary opens on BagGloves; Down steps within a category, Right and Left
            // change category.
            Assert.Equal(KnowledgeItem.BagGloves, dictionary.actualList[dictionary.curIndex].item);

            game.Commands.Press("Down");
            Assert.Equal(KnowledgeItem.SparringGloves, dictionary.actualList[dictionary.curIndex].item);
            game.Commands.Press("Right");
            Assert.Equal(KnowledgeItem.Headgear, dictionary.actualList[dictionary.curIndex].item);
            game.Commands.Press("Left");
            game.Commands.Press("Left");                              // wraps round to the last category
            Assert.Equal(KnowledgeItem.Jab, dictionary.actualList[dictionary.curIndex].item);
            // After the category change the input selection is the first entry of the new list.
            Assert.Equal(App.InputManager.GetCurrentSelection(), dictionary.actualList[0].gameObject);

            game.Commands.Press("Back");
            game.Wait(1);

            // Closing the dictionary empties its list.
            Assert.Empty(dictionary.actualList);
            Assert.IsType<TitleMainLayout>(CurrentLayout);
            Assert.False(App.GameManager.CurrentSceneController.BlockInput);
        }

        [Fact]
        public void CreditsOpenFromOptionsAndCloseBackToThem()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectOptions", new string[0]);
            game.Wait(1);
            game.Commands.Call("OptionsController.OnSelectCredits", new string[0]);
            game.Wait(1);
            var options = Object.FindObjectOfType<OptionsController>();
            Assert.True(Object.FindObjectOfType<Credits>().gameObject.activeInHierarchy);
            // While credits are open, the options menu's own controls are blocked.
            Assert.True(options.blockOptionControls);

            game.Commands.Press("Back");
            game.Wait(1);

            // Closing removes the Credits object from the scene, returns control to options and
            // restores the selection to the button that opened it.
            Assert.Null(Object.FindObjectOfType<Credits>());
            Assert.False(options.blockOptionControls);
            Assert.True(options.gameObject.activeSelf);
            Assert.Equal("CreditsButton", App.InputManager.GetCurrentSelection().name);
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            using var game = StartAtTitle();
            game.Commands.Call("TitleMainLayout.OnSelectQuit", new string[0]);
            // Checked straight after the call with no Wait, so the flag is set within the handler
            // call itself.
            Assert.True(Engine.QuitRequested);
        }
    }
}
